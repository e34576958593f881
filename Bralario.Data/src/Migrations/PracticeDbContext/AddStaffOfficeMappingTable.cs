namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    [GeneratedCode("EntityFramework.Migrations", "6.2.0-61023")]
    public sealed class AddStaffOfficeMappingTable : DbMigration, IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(AddStaffOfficeMappingTable));
        
        string IMigrationMetadata.Id
        {
            get { return "201812170129126_AddStaffOfficeMappingTable"; }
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
            CreateTable(
                "dbo.StaffOffices",
                c => new
                    {
                        Id = c.Long(nullable: false, identity: true),
                        StaffId = c.Long(nullable: false),
                        OfficeId = c.Long(nullable: false),
                        OrganisationId = c.Long(nullable: false),
                        IsMyProject = c.Boolean(nullable: false),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.Offices", t => t.OfficeId)
                .ForeignKey("dbo.Organisations", t => t.OrganisationId)
                .ForeignKey("dbo.Staffs", t => t.StaffId)
                .Index(t => t.StaffId)
                .Index(t => t.OfficeId)
                .Index(t => t.OrganisationId);
            
        }
        
        public override void Down()
        {
            DropForeignKey("dbo.StaffOffices", "StaffId", "dbo.Staffs");
            DropForeignKey("dbo.StaffOffices", "OrganisationId", "dbo.Organisations");
            DropForeignKey("dbo.StaffOffices", "OfficeId", "dbo.Offices");
            DropIndex("dbo.StaffOffices", new[] { "OrganisationId" });
            DropIndex("dbo.StaffOffices", new[] { "OfficeId" });
            DropIndex("dbo.StaffOffices", new[] { "StaffId" });
            DropTable("dbo.StaffOffices");
        }
    }
}
