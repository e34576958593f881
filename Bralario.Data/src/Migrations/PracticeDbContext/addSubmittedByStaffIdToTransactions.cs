namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.Data.Entity.Migrations;
    using System.Resources;
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("EntityFramework.Migrations", "6.2.0-61023")]
    public sealed class addSubmittedByStaffIdToTransactions : DbMigration, System.Data.Entity.Migrations.Infrastructure.IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(addSubmittedByStaffIdToTransactions));

        public override void Up()
        {
            AddColumn("dbo.Transactions", "SubmittedByStaffId", c => c.Long());
            CreateIndex("dbo.Transactions", "SubmittedByStaffId");
            AddForeignKey("dbo.Transactions", "SubmittedByStaffId", "dbo.Contacts", "Id");
        }
        
        public override void Down()
        {
            DropForeignKey("dbo.Transactions", "SubmittedByStaffId", "dbo.Contacts");
            DropIndex("dbo.Transactions", new[] { "SubmittedByStaffId" });
            DropColumn("dbo.Transactions", "SubmittedByStaffId");
        }
        
        string System.Data.Entity.Migrations.Infrastructure.IMigrationMetadata.Id
        {
            get { return "202003300529070_addSubmittedByStaffIdToTransactions"; }
        }
        
        string System.Data.Entity.Migrations.Infrastructure.IMigrationMetadata.Source
        {
            get { return null; }
        }
        
        string System.Data.Entity.Migrations.Infrastructure.IMigrationMetadata.Target
        {
            get { return Resources.GetString("Target"); }
        }
    }
}
