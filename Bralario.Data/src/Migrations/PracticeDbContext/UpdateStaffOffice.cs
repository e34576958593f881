namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    [GeneratedCode("EntityFramework.Migrations", "6.2.0-61023")]
    public sealed class UpdateStaffOffice : DbMigration, IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(UpdateStaffOffice));
        
        string IMigrationMetadata.Id
        {
            get { return "201812190619357_UpdateStaffOffice"; }
        }
        
        string IMigrationMetadata.Source
        {
            get { return null; }
        }
        
        string IMigrationMetadata.Target
        {
            get { return Resources.GetString("Target"); }
        }
        
        public override void Up()
        {
            AddColumn("dbo.Projects", "OfficeId", c => c.Long());
            CreateIndex("dbo.Projects", "OfficeId");
            AddForeignKey("dbo.Projects", "OfficeId", "dbo.Offices", "Id");
        }
        
        public override void Down()
        {
            DropForeignKey("dbo.Projects", "OfficeId", "dbo.Offices");
            DropIndex("dbo.Projects", new[] { "OfficeId" });
            DropColumn("dbo.Projects", "OfficeId");
        }
    }
}
