/*
 * Makes RateId on ProjectResourcingSummaries nullable and adds a required AllocatedHours column,
 * and Down undoes both.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    public sealed partial class UpdatesToProjResourcingSummary : DbMigration
    {
        public override void Up()
        {
            // SQL Server will not alter a column that an index depends on, so the index is dropped
            // first and rebuilt afterwards.
            DropIndex("dbo.ProjectResourcingSummaries", new[] { "RateId" });
            AddColumn("dbo.ProjectResourcingSummaries", "AllocatedHours", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("dbo.ProjectResourcingSummaries", "RateId", c => c.Long());
            CreateIndex("dbo.ProjectResourcingSummaries", "RateId");
        }
        
        public override void Down()
        {
            DropIndex("dbo.ProjectResourcingSummaries", new[] { "RateId" });
            // Fails if any row still has a null RateId.
            AlterColumn("dbo.ProjectResourcingSummaries", "RateId", c => c.Long(nullable: false));
            DropColumn("dbo.ProjectResourcingSummaries", "AllocatedHours");
            CreateIndex("dbo.ProjectResourcingSummaries", "RateId");
        }
    }
}
