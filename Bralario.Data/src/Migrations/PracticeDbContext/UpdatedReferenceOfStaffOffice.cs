namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    [GeneratedCode("EntityFramework.Migrations", "6.2.0-61023")]
    public sealed class UpdatedReferenceOfStaffOffice : DbMigration, IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(UpdatedReferenceOfStaffOffice));
        
        string IMigrationMetadata.Id
        {
            get { return "201812180527380_UpdatedReferenceOfStaffOffice"; }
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
            DropForeignKey("dbo.StaffOffices", "StaffId", "dbo.Staffs");
            DropIndex("dbo.StaffOffices", new[] { "StaffId" });
            AddColumn("dbo.StaffOffices", "ContactId", c => c.Long(nullable: false));
            CreateIndex("dbo.StaffOffices", "ContactId");
            AddForeignKey("dbo.StaffOffices", "ContactId", "dbo.Contacts", "Id");
            DropColumn("dbo.StaffOffices", "StaffId");
        }
        
        public override void Down()
        {
            AddColumn("dbo.StaffOffices", "StaffId", c => c.Long(nullable: false));
            DropForeignKey("dbo.StaffOffices", "ContactId", "dbo.Contacts");
            DropIndex("dbo.StaffOffices", new[] { "ContactId" });
            DropColumn("dbo.StaffOffices", "ContactId");
            CreateIndex("dbo.StaffOffices", "StaffId");
            AddForeignKey("dbo.StaffOffices", "StaffId", "dbo.Staffs", "Id");
        }
    }
}
