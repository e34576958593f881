/*
 * Defines an Entity Framework schema migration that adds report-template storage: a templates
 * table tied optionally to an organisation, plus layout and share tables that each point to a
 * template. It also adds a nullable column to the existing report-shares table. The other half of
 * this partial class supplies the migration's identifier and the target model snapshot, read from
 * embedded resources. Up applies the change and Down reverses it.
 */
using System;
using System.Data.Entity.Migrations;
 
namespace Bralario.Data.Migrations.PracticeDbContext
{
    public partial class reportTemplates : DbMigration
    {
        /// <summary>
        /// Each table gets a database-generated long identity key. The audit columns CreatedOn and
        /// ModifiedOn are required, while CreatedBy may be null.
        /// </summary>
        public override void Up()
        {
            // Layout rows must reference a template, since ReportTemplateId is non-nullable. The
            // composite index leads with Id.
            CreateTable(
                "dbo.ReportTemplateLayouts",
                c => new
                    {
                        Id = c.Long(nullable: false, identity: true),
                        ReportTemplateId = c.Long(nullable: false),
                        Content = c.String(),
                        Name = c.String(maxLength: 100),
                        CreatedOn = c.DateTime(nullable: false),
                        CreatedBy = c.String(maxLength: 100),
                        ModifiedOn = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.ReportTemplates", t => t.ReportTemplateId)
                .Index(t => new { t.Id, t.ReportTemplateId }, name: "IX_ReportTemplateLayout_1");
            
            // OrganisationId is nullable, so a template may belong to no organisation.
            CreateTable(
                "dbo.ReportTemplates",
                c => new
                    {
                        Id = c.Long(nullable: false, identity: true),
                        OrganisationId = c.Long(),
                        Name = c.String(maxLength: 100),
                        Description = c.String(maxLength: 1000),
                        AllowOverride = c.Boolean(nullable: false),
                        Media = c.String(),
                        Style = c.String(maxLength: 100),
                        CreatedOn = c.DateTime(nullable: false),
                        CreatedBy = c.String(maxLength: 100),
                        ModifiedOn = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.Organisations", t => t.OrganisationId)
                .Index(t => new { t.Id, t.OrganisationId }, name: "IX_ReportTemplate_1");
            
            // This index puts ReportTemplateId first, which helps queries that filter shares by
            // template.
            CreateTable(
                "dbo.ReportTemplateShares",
                c => new
                    {
                        Id = c.Long(nullable: false, identity: true),
                        ReportTemplateId = c.Long(nullable: false),
                        SecurityLevelId = c.Long(nullable: false),
                        UserId = c.String(maxLength: 100),
                        CreatedOn = c.DateTime(nullable: false),
                        CreatedBy = c.String(maxLength: 100),
                        ModifiedOn = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.ReportTemplates", t => t.ReportTemplateId)
                .Index(t => new { t.ReportTemplateId, t.Id }, name: "IX_ReportTemplateShare_1");
            
            // No nullable flag is passed, so the column is nullable and existing ReportShares rows
            // receive null instead of needing a default.
            AddColumn("dbo.ReportShares", "BaseSecurityLevelId", c => c.Long());
        }
        
        public override void Down()
        {
            // Foreign keys are dropped first because ReportTemplates cannot be dropped while other
            // tables still reference it.
            DropForeignKey("dbo.ReportTemplateShares", "ReportTemplateId", "dbo.ReportTemplates");
            DropForeignKey("dbo.ReportTemplateLayouts", "ReportTemplateId", "dbo.ReportTemplates");
            DropForeignKey("dbo.ReportTemplates", "OrganisationId", "dbo.Organisations");
            DropIndex("dbo.ReportTemplateShares", "IX_ReportTemplateShare_1");
            DropIndex("dbo.ReportTemplates", "IX_ReportTemplate_1");
            DropIndex("dbo.ReportTemplateLayouts", "IX_ReportTemplateLayout_1");
            // This undoes only the added column and leaves the rest of ReportShares as it was.
            DropColumn("dbo.ReportShares", "BaseSecurityLevelId");
            DropTable("dbo.ReportTemplateShares");
            DropTable("dbo.ReportTemplates");
            DropTable("dbo.ReportTemplateLayouts");
        }
    }
}
