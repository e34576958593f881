/*
 * Creates the dbo.ResourcingEstimates table, where each row ties a project, rate and stage to
 * decimal rate and cost figures, start and target dates, and budgeted hours and profit target held
 * as text of up to 100 characters. Down removes the foreign keys, then the indexes, then the
 * table.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class ResourcingEstimates : DbMigration
    {
        public override void Up()
        {
            // Id is an identity key; ProjectId, RateId and StageId each get a foreign key and an
            // index, while AccountManagerUserId is a required long with neither.
            CreateTable(
                "dbo.ResourcingEstimates",
                c => new
                    {
                        Id = c.Long(nullable: false, identity: true),
                        ProjectId = c.Long(nullable: false),
                        RateId = c.Long(nullable: false),
                        AccountManagerUserId = c.Long(nullable: false),
                        StageId = c.Long(nullable: false),
                        Rate = c.Decimal(nullable: false, precision: 18, scale: 4),
                        Cost = c.Decimal(nullable: false, precision: 18, scale: 4),
                        BudgetedHours = c.String(maxLength: 100),
                        StartDate = c.DateTime(nullable: false),
                        ProfitToClientTarget = c.String(maxLength: 100),
                        TargetDate = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.Projects", t => t.ProjectId)
                .ForeignKey("dbo.Rates", t => t.RateId)
                .ForeignKey("dbo.Stages", t => t.StageId)
                .Index(t => t.ProjectId)
                .Index(t => t.StageId)
                .Index(t => t.RateId);
        }
        
        public override void Down()
        {
            // Each call names the dependent column and the principal table, matching one
            // ForeignKey call in Up.
            DropForeignKey("dbo.ResourcingEstimates", "StageId", "dbo.Stages");
            DropForeignKey("dbo.ResourcingEstimates", "RateId", "dbo.Rates");
            DropForeignKey("dbo.ResourcingEstimates", "ProjectId", "dbo.Projects");
            // Each index is dropped by its single column, matching one Index call in Up.
            DropIndex("dbo.ResourcingEstimates", new[] { "RateId" });
            DropIndex("dbo.ResourcingEstimates", new[] { "StageId" });
            DropIndex("dbo.ResourcingEstimates", new[] { "ProjectId" });
            DropTable("dbo.ResourcingEstimates");
        }
    }
}
