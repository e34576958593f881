/*
 * Creates the ReportTemplateStars table, where each row ties an organisation, a report template
 * and a contact together. Both of its composite indexes begin with OrganisationId. Down removes
 * the indexes first and then the table.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity;
    using System.Data.Entity.Migrations;
    using System.Linq;
    
    public partial class addReportTemplateStarsTable : DbMigration
    {
        public override void Up()
        {
            // Id is an identity primary key. Type and CreatedBy are nullable and capped at 100
            // characters, while both timestamps are required. The second index matches lookups by
            // organisation, template and contact together.
            CreateTable(
                "dbo.ReportTemplateStars",
                c => new
                    {
                        Id = c.Long(nullable: false, identity: true),
                        OrganisationId = c.Long(nullable: false),
                        ReportTemplateId = c.Long(nullable: false),
                        ContactId = c.Long(nullable: false),
                        Type = c.String(maxLength: 100),
                        CreatedDateTime = c.DateTime(nullable: false),
                        CreatedBy = c.String(maxLength: 100),
                        ModifiedDateTime = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.Id)
                .Index(t => new { t.OrganisationId, t.Id }, name: "IX_ReportTemplateStar_1")
                .Index(t => new { t.OrganisationId, t.ReportTemplateId, t.ContactId }, name: "IX_ReportTemplateStar_2");
            
        }
        
        public override void Down()
        {
            // The indexes are dropped in the reverse of their creation order, and before the table
            // that holds them.
            DropIndex("dbo.ReportTemplateStars", "IX_ReportTemplateStar_2");
            DropIndex("dbo.ReportTemplateStars", "IX_ReportTemplateStar_1");
            DropTable("dbo.ReportTemplateStars");
        }
    }
}
