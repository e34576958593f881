/*
 * Creates the Forecasts table, keyed by an identity Id and linked to Projects and Stages through
 * foreign keys on ProjectId and StageId, and removes it on rollback. Down undoes each step of Up
 * in reverse order.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class AddForecastTable : DbMigration
    {
        public override void Up()
        {
            // Only the two name columns may be null, and they are capped at 100 characters. The
            // composite index leads with OrganisationId, so it serves lookups by organisation
            // alone or by organisation and project. StageId gets its own index.
            CreateTable(
                "dbo.Forecasts",
                c => new
                    {
                        Id = c.Long(nullable: false, identity: true),
                        OrganisationId = c.Long(nullable: false),
                        ProjectId = c.Long(nullable: false),
                        StageId = c.Long(nullable: false),
                        IsProjectManager = c.Boolean(nullable: false),
                        ProjectManagerName = c.String(maxLength: 100),
                        ProjectCompletion = c.DateTime(nullable: false),
                        QuantitySurveyorName = c.String(maxLength: 100),
                        ForecastEffectiveDate = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.Projects", t => t.ProjectId)
                .ForeignKey("dbo.Stages", t => t.StageId)
                .Index(t => new { t.OrganisationId, t.ProjectId, t.Id }, name: "IX_Forecast_1")
                .Index(t => t.StageId);
        }
        
        public override void Down()
        {
            // Both foreign keys go first, then both indexes, and the table is dropped last.
            DropForeignKey("dbo.Forecasts", "StageId", "dbo.Stages");
            DropForeignKey("dbo.Forecasts", "ProjectId", "dbo.Projects");
            DropIndex("dbo.Forecasts", new[] { "StageId" });
            DropIndex("dbo.Forecasts", "IX_Forecast_1");
            DropTable("dbo.Forecasts");
        }
    }
}
