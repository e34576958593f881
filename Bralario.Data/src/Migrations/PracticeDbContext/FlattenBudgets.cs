/*
 * Merges the TaskRates table into TaskRateStaffs. Up gives each staff row its own StageId, TaskId,
 * RateId and RateVariationId, copied from its parent task rate and that rate's task, then removes
 * the link column and the TaskRates table. Down rebuilds the old schema with its indexes and keys,
 * but contains no statement that copies data back, so the recreated TaskRates table has no rows.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class FlattenBudgets : DbMigration
    {
        public override void Up()
        {
            // These keys reference or leave TaskRates, so they go first; the table can only be
            // dropped at the end once nothing points at it.
            DropForeignKey("dbo.TaskRates", "RateId", "dbo.Rates");
            DropForeignKey("dbo.TaskRates", "RateVariationId", "dbo.RateVariations");
            DropForeignKey("dbo.TaskRates", "TaskId", "dbo.Tasks");
            DropForeignKey("dbo.TaskRateStaffs", "TaskRateId", "dbo.TaskRates");
            // IX_TaskRateStaff_1 covered TaskRateId, as Down shows, so it must go before that
            // column is dropped; its name is reused for a new index below.
            DropIndex("dbo.TaskRates", "IX_TaskRate_2");
            DropIndex("dbo.TaskRates", "IX_TaskRate_1");
            DropIndex("dbo.TaskRates", new[] { "RateVariationId" });
            DropIndex("dbo.TaskRateStaffs", "IX_TaskRateStaff_2");
            DropIndex("dbo.TaskRateStaffs", "IX_TaskRateStaff_1");
            // StageId and RateId are required, while TaskId and RateVariationId allow null.
            AddColumn("dbo.TaskRateStaffs", "StageId", c => c.Long(nullable: false));
            AddColumn("dbo.TaskRateStaffs", "TaskId", c => c.Long());
            AddColumn("dbo.TaskRateStaffs", "RateId", c => c.Long(nullable: false));
            AddColumn("dbo.TaskRateStaffs", "RateVariationId", c => c.Long());
            // ContactId becomes optional here; Down makes it required again.
            AlterColumn("dbo.TaskRateStaffs", "ContactId", c => c.Long());
            // The copy must run after the new columns exist and before TaskRateId and TaskRates
            // are removed, because it reads both. For example, a staff row with TaskRateId 7,
            // whose task rate has TaskId 3 and whose task 3 has StageId 12, receives TaskId 3,
            // StageId 12 and the RateId and RateVariationId of task rate 7. A row with no matching
            // task rate and task is not updated.
            Sql("UPDATE TaskRateStaffs Set TaskId = TaskRates.TaskId, RateId = TaskRates.RateId, RateVariationId = TaskRates.RateVariationId, StageId = Tasks.StageId FROM TaskRates, Tasks WHERE TaskRateStaffs.TaskRateId = TaskRates.Id AND TaskRates.TaskId = Tasks.Id");
            // This replaces both dropped indexes with one keyed on Id, OrganisationId and StageId.
            CreateIndex("dbo.TaskRateStaffs", new[] { "Id", "OrganisationId", "StageId" }, unique: false, name: "IX_TaskRateStaff_1");
            CreateIndex("dbo.TaskRateStaffs", "TaskId");
            CreateIndex("dbo.TaskRateStaffs", "RateId");
            CreateIndex("dbo.TaskRateStaffs", "RateVariationId");
            CreateIndex("dbo.TaskRateStaffs", "ContactId");
            // The keys are added after the copy, so they check the copied values.
            AddForeignKey("dbo.TaskRateStaffs", "TaskId", "dbo.Tasks", "Id");
            AddForeignKey("dbo.TaskRateStaffs", "RateId", "dbo.Rates", "Id");
            AddForeignKey("dbo.TaskRateStaffs", "RateVariationId", "dbo.RateVariations", "Id");
            AddForeignKey("dbo.TaskRateStaffs", "StageId", "dbo.Stages", "Id");
            // The link column and table are removed only after the copy has read them.
            DropColumn("dbo.TaskRateStaffs", "TaskRateId");
            DropTable("dbo.TaskRates");
        }
        
        public override void Down()
        {
            // Only the structure of TaskRates is restored.
            CreateTable(
                "dbo.TaskRates",
                c => new
                    {
                        Id = c.Long(nullable: false, identity: true),
                        TaskId = c.Long(nullable: false),
                        RateId = c.Long(nullable: false),
                        OrganisationId = c.Long(nullable: false),
                        RateVariationId = c.Long(),
                        Description = c.String(maxLength: 500),
                        TotalHours = c.Decimal(nullable: false, precision: 18, scale: 4),
                        TotalFee = c.Decimal(nullable: false, precision: 18, scale: 2),
                        ChargedOut = c.Decimal(nullable: false, precision: 18, scale: 2),
                        TotalCost = c.Decimal(nullable: false, precision: 18, scale: 2),
                        CreatedBy = c.String(maxLength: 100),
                        CreatedUtc = c.DateTime(nullable: false),
                        UpdatedBy = c.String(maxLength: 100),
                        UpdatedUtc = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.Id);
            
            AddColumn("dbo.TaskRateStaffs", "TaskRateId", c => c.Long(nullable: false));
            // The new keys and indexes depend on the added columns, so they are dropped before
            // those columns are.
            DropForeignKey("dbo.TaskRateStaffs", "StageId", "dbo.Stages");
            DropForeignKey("dbo.TaskRateStaffs", "RateVariationId", "dbo.RateVariations");
            DropForeignKey("dbo.TaskRateStaffs", "RateId", "dbo.Rates");
            DropForeignKey("dbo.TaskRateStaffs", "TaskId", "dbo.Tasks");
            DropIndex("dbo.TaskRateStaffs", new[] { "ContactId" });
            DropIndex("dbo.TaskRateStaffs", new[] { "RateVariationId" });
            DropIndex("dbo.TaskRateStaffs", new[] { "RateId" });
            DropIndex("dbo.TaskRateStaffs", new[] { "TaskId" });
            DropIndex("dbo.TaskRateStaffs", "IX_TaskRateStaff_1");
            AlterColumn("dbo.TaskRateStaffs", "ContactId", c => c.Long(nullable: false));
            DropColumn("dbo.TaskRateStaffs", "RateVariationId");
            DropColumn("dbo.TaskRateStaffs", "RateId");
            DropColumn("dbo.TaskRateStaffs", "TaskId");
            DropColumn("dbo.TaskRateStaffs", "StageId");
            // The old index names are recreated only once the TaskRateId column they cover exists
            // again.
            CreateIndex("dbo.TaskRateStaffs", new[] { "TaskRateId", "ContactId" }, unique: false, name: "IX_TaskRateStaff_1");
            CreateIndex("dbo.TaskRateStaffs", new[] { "Id", "OrganisationId" }, unique: false, name: "IX_TaskRateStaff_2");
            CreateIndex("dbo.TaskRates", "RateVariationId");
            CreateIndex("dbo.TaskRates", new[] { "TaskId", "RateId" }, unique: false, name: "IX_TaskRate_1");
            CreateIndex("dbo.TaskRates", new[] { "Id", "OrganisationId" }, unique: false, name: "IX_TaskRate_2");
            // This key is added last, after both the TaskRates table and the TaskRateId column
            // exist.
            AddForeignKey("dbo.TaskRateStaffs", "TaskRateId", "dbo.TaskRates", "Id");
            AddForeignKey("dbo.TaskRates", "TaskId", "dbo.Tasks", "Id");
            AddForeignKey("dbo.TaskRates", "RateVariationId", "dbo.RateVariations", "Id");
            AddForeignKey("dbo.TaskRates", "RateId", "dbo.Rates", "Id");
        }
    }
}
