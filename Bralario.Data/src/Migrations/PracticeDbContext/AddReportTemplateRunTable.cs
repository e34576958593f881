/*
 * Entity Framework migration that adds a ReportTemplateRuns table linking runs to contacts. Up
 * creates the table with a foreign key to Contacts and three composite indexes, each led by
 * OrganisationId. Down undoes these steps in reverse order.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class AddReportTemplateRunTable : DbMigration
    {
        public override void Up()
        {
            // Only ContactId gets a foreign key; OrganisationId and ReportTemplateId are plain
            // columns that are reached only through the indexes. The indexes get explicit names so
            // Down can drop them by name.
            CreateTable(
                "dbo.ReportTemplateRuns",
                c => new
                    {
                        Id = c.Long(nullable: false, identity: true),
                        OrganisationId = c.Long(nullable: false),
                        ReportTemplateId = c.Long(nullable: false),
                        Culture = c.Int(nullable: false),
                        ContactId = c.Long(nullable: false),
                        CreatedBy = c.String(maxLength: 100),
                        CreationDate = c.DateTime(nullable: false),
                        ModifiedBy = c.String(maxLength: 100),
                        ModifiedDate = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.Contacts", t => t.ContactId)
                .Index(t => new { t.OrganisationId, t.Id }, name: "IX_ReportTemplateRun_1")
                .Index(t => new { t.OrganisationId, t.ReportTemplateId }, name: "IX_ReportTemplateRun_2")
                .Index(t => new { t.OrganisationId, t.ContactId }, name: "IX_ReportTemplateRun_3");
            
        }
        
        public override void Down()
        {
            // The foreign key and the named indexes are removed before the table that holds them.
            DropForeignKey("dbo.ReportTemplateRuns", "ContactId", "dbo.Contacts");
            DropIndex("dbo.ReportTemplateRuns", "IX_ReportTemplateRun_3");
            DropIndex("dbo.ReportTemplateRuns", "IX_ReportTemplateRun_2");
            DropIndex("dbo.ReportTemplateRuns", "IX_ReportTemplateRun_1");
            DropTable("dbo.ReportTemplateRuns");
        }
    }
}
