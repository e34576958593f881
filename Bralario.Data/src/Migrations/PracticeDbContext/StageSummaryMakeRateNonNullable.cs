/*
 * Makes StageResourcingSummaries.RateId required and ties
 * ResourcingEstimates.StageResourcingSummaryId to the summaries table with an index and a foreign
 * key; Down reverts both.
 */
using System.Data.Entity.Migrations;
namespace Bralario.Data.Migrations.PracticeDbContext
{
    public partial class StageSummaryMakeRateNonNullable : DbMigration
    {
        public override void Up()
        {
            // SQL Server cannot alter a column that an index depends on, so the RateId index is
            // dropped first and rebuilt afterwards; any row with a null RateId makes the alter
            // fail.
            DropIndex("dbo.StageResourcingSummaries", new[] { "RateId" });
            AlterColumn("dbo.StageResourcingSummaries", "RateId", c => c.Long(nullable: false));
            CreateIndex("dbo.ResourcingEstimates", "StageResourcingSummaryId");
            CreateIndex("dbo.StageResourcingSummaries", "RateId");
            AddForeignKey("dbo.ResourcingEstimates", "StageResourcingSummaryId", "dbo.StageResourcingSummaries", "Id");
        }
        
        public override void Down()
        {
            DropForeignKey("dbo.ResourcingEstimates", "StageResourcingSummaryId", "dbo.StageResourcingSummaries");
            DropIndex("dbo.StageResourcingSummaries", new[] { "RateId" });
            DropIndex("dbo.ResourcingEstimates", new[] { "StageResourcingSummaryId" });
            AlterColumn("dbo.StageResourcingSummaries", "RateId", c => c.Long());
            CreateIndex("dbo.StageResourcingSummaries", "RateId");
        }
    }
}
