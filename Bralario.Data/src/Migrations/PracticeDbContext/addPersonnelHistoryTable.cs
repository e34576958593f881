namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    [GeneratedCode("EntityFramework.Migrations", "6.1.3-40302")]
    public sealed class addPersonnelHistoryTable : DbMigration, IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(addPersonnelHistoryTable));
        
        string IMigrationMetadata.Id
        {
            get { return "201801282325125_addPersonnelHistoryTable"; }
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
                "dbo.PersonnelHistories",
                c => new
                    {
                        Id = c.Long(nullable: false, identity: true),
                        OrganisationId = c.Long(nullable: false),
                        ContactId = c.Long(nullable: false),
                        Position = c.String(maxLength: 200),
                        EndDate = c.DateTime(nullable: false),
                        Department = c.String(maxLength: 200),
                        IsPrimaryOrgRecord = c.Boolean(nullable: false),
                        JobTitle = c.String(maxLength: 100),
                        StartDate = c.DateTime(nullable: false),
                        Status = c.String(maxLength: 100),
                        EffectiveDate = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.Contacts", t => t.ContactId)
                .ForeignKey("dbo.Organisations", t => t.OrganisationId)
                .Index(t => new { t.OrganisationId, t.ContactId, t.Id }, name: "IX_PersonnelHistory_1");
            
        }
        
        public override void Down()
        {
            DropForeignKey("dbo.PersonnelHistories", "OrganisationId", "dbo.Organisations");
            DropForeignKey("dbo.PersonnelHistories", "ContactId", "dbo.Contacts");
            DropIndex("dbo.PersonnelHistories", "IX_PersonnelHistory_1");
            DropTable("dbo.PersonnelHistories");
        }
    }
}
