/*
 * Adds the StageResourcingSummaries table, keyed by an identity Id and linked to projects, rates,
 * contacts and stages, and adds a StageResourcingSummaryId column to ResourcingEstimates. Down
 * undoes the same steps in reverse order.
 */
using System;
using System.Data.Entity.Migrations;
namespace Bralario.Data.Migrations.PracticeDbContext
{
    
    public partial class StageResourcingSummaryTable : DbMigration
    {
        public override void Up()
        {
            // StaffId and RateId are nullable here. The rates hold up to 18 digits with 4 after
            // the point. The named composite index covers lookups by OrganisationId alone or by
            // OrganisationId and StageId together.
            CreateTable(
                "dbo.StageResourcingSummaries",
                c => new
                    {
                        Id = c.Long(nullable: false, identity: true),
                        OrganisationId = c.Long(nullable: false),
                        ProjectId = c.Long(nullable: false),
                        StageId = c.Long(nullable: false),
                        StaffId = c.Long(),
                        RateId = c.Long(),
                        OvertimeRate = c.Decimal(nullable: false, precision: 18, scale: 4),
                        FreeTimeSpentRate = c.Decimal(nullable: false, precision: 18, scale: 4),
                        CostCentre = c.String(maxLength: 100),
                        ModificationDateTime = c.DateTime(nullable: false),
                        ThirdPartyCode = c.String(maxLength: 100),
                        CreationDateTime = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.Projects", t => t.ProjectId)
                .ForeignKey("dbo.Rates", t => t.RateId)
                .ForeignKey("dbo.Contacts", t => t.StaffId)
                .ForeignKey("dbo.Stages", t => t.StageId)
                .Index(t => new { t.OrganisationId, t.StageId }, name: "IX_StageResourcingSumamry_1")
                .Index(t => t.ProjectId)
                .Index(t => t.StaffId)
                .Index(t => t.RateId);
            
            // The column is nullable, so existing estimate rows need no value; this migration
            // gives it neither a foreign key nor an index.
            AddColumn("dbo.ResourcingEstimates", "StageResourcingSummaryId", c => c.Long());
        }
        
        public override void Down()
        {
            // Constraints go first, then indexes, then the column and table, mirroring Up
            // backwards.
            DropForeignKey("dbo.StageResourcingSummaries", "StageId", "dbo.Stages");
            DropForeignKey("dbo.StageResourcingSummaries", "StaffId", "dbo.Contacts");
            DropForeignKey("dbo.StageResourcingSummaries", "RateId", "dbo.Rates");
            DropForeignKey("dbo.StageResourcingSummaries", "ProjectId", "dbo.Projects");
            DropIndex("dbo.StageResourcingSummaries", new[] { "RateId" });
            DropIndex("dbo.StageResourcingSummaries", new[] { "StaffId" });
            DropIndex("dbo.StageResourcingSummaries", new[] { "ProjectId" });
            // Dropped by the exact name given in Up, spelling included.
            DropIndex("dbo.StageResourcingSummaries", "IX_StageResourcingSumamry_1");
            DropColumn("dbo.ResourcingEstimates", "StageResourcingSummaryId");
            // The table is dropped last, once nothing on it remains.
            DropTable("dbo.StageResourcingSummaries");
        }
    }
}
