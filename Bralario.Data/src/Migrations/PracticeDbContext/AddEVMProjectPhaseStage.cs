/*
 * Adds the same set of twenty-five earned-value tracking columns to each of three tables
 * (Projects, Stages and Phases), and removes that set again when the migration is rolled back. The
 * class is partial: its IMigrationMetadata half supplies the migration Id and the Target model
 * snapshot read from the embedded resource, while this half supplies the schema operations. Entity
 * Framework calls Up when the database is moved forward past this migration and Down when it is
 * moved back below it, so the two methods must stay exact mirrors of each other. Any column added
 * to or renamed in Up needs the matching change in Down, or the database will no longer match the
 * model snapshot stored as Target.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class AddEVMProjectPhaseStage : DbMigration
    {
        /// <summary>
        /// Each of the three tables receives the same twenty-five columns in the same order:
        /// eighteen decimals, then six integers and one date. None of the calls sets nullable:
        /// false or a default value, so the columns are created nullable. Rows already in the
        /// tables hold NULL in every new column until something writes them, and code reading these
        /// values must handle that missing case.
        /// </summary>
        public override void Up()
        {
            // Every money and ratio column uses decimal(18, 4): eighteen digits in total with four
            // after the point, which leaves fourteen before it. The largest storable value is
            // therefore 99,999,999,999,999.9999, and a value such as 1.23456 keeps only four
            // decimal places when saved.
            AddColumn("dbo.Projects", "BudgetAtCompletion", c => c.Decimal(precision: 18, scale: 4));
            AddColumn("dbo.Projects", "ActualCost", c => c.Decimal(precision: 18, scale: 4));
            AddColumn("dbo.Projects", "ActualCostPercentage", c => c.Decimal(precision: 18, scale: 4));
            AddColumn("dbo.Projects", "EstimatedValue", c => c.Decimal(precision: 18, scale: 4));
            AddColumn("dbo.Projects", "EstimatedValuePercentage", c => c.Decimal(precision: 18, scale: 4));
            AddColumn("dbo.Projects", "PlannedValue", c => c.Decimal(precision: 18, scale: 4));
            AddColumn("dbo.Projects", "PlannedValuePercentage", c => c.Decimal(precision: 18, scale: 4));
            // CPI and SPI share the decimal(18, 4) type of the amount columns, so an index such as
            // 0.95 is stored as 0.9500.
            AddColumn("dbo.Projects", "CPI", c => c.Decimal(precision: 18, scale: 4));
            AddColumn("dbo.Projects", "SPI", c => c.Decimal(precision: 18, scale: 4));
            AddColumn("dbo.Projects", "CostVariance", c => c.Decimal(precision: 18, scale: 4));
            AddColumn("dbo.Projects", "CostVariancePercentage", c => c.Decimal(precision: 18, scale: 4));
            AddColumn("dbo.Projects", "ScheduleVariance", c => c.Decimal(precision: 18, scale: 4));
            AddColumn("dbo.Projects", "ScheduleVariancePercentage", c => c.Decimal(precision: 18, scale: 4));
            AddColumn("dbo.Projects", "EstimatedCostAtCompletion", c => c.Decimal(precision: 18, scale: 4));
            AddColumn("dbo.Projects", "EstimatedCostToComplete", c => c.Decimal(precision: 18, scale: 4));
            AddColumn("dbo.Projects", "InvoicedValuePercentage", c => c.Decimal(precision: 18, scale: 4));
            AddColumn("dbo.Projects", "CostRecovery", c => c.Decimal(precision: 18, scale: 4));
            AddColumn("dbo.Projects", "CostRecoveryPercentage", c => c.Decimal(precision: 18, scale: 4));
            // The duration columns and the schedule columns that follow are plain int, so they
            // hold whole numbers only. The schema fixes no unit for them, and a fractional value
            // has to be rounded or cut by the caller before it can be saved.
            AddColumn("dbo.Projects", "PlannedDuration", c => c.Int());
            AddColumn("dbo.Projects", "EstimatedDuration", c => c.Int());
            // EstimatedCompletionDate is the only date in the set. c.DateTime() maps to the SQL
            // Server datetime type, whose range begins well after .NET DateTime.MinValue, so an
            // unset DateTime written to it is rejected rather than stored; leaving the value null
            // avoids that.
            AddColumn("dbo.Projects", "EstimatedCompletionDate", c => c.DateTime());
            AddColumn("dbo.Projects", "EstimatedDurationVariance", c => c.Int());
            AddColumn("dbo.Projects", "EarnedSchedule", c => c.Int());
            AddColumn("dbo.Projects", "ActualTime", c => c.Int());
            AddColumn("dbo.Projects", "EarnedScheduleVariance", c => c.Int());
            // The Stages block repeats the Projects block column for column, with the same names,
            // types and order, so a stage row can carry the same figures as a project row. Keeping
            // the three blocks identical is what lets Down follow one mirrored pattern.
            AddColumn("dbo.Stages", "BudgetAtCompletion", c => c.Decimal(precision: 18, scale: 4));
            AddColumn("dbo.Stages", "ActualCost", c => c.Decimal(precision: 18, scale: 4));
            AddColumn("dbo.Stages", "ActualCostPercentage", c => c.Decimal(precision: 18, scale: 4));
            AddColumn("dbo.Stages", "EstimatedValue", c => c.Decimal(precision: 18, scale: 4));
            AddColumn("dbo.Stages", "EstimatedValuePercentage", c => c.Decimal(precision: 18, scale: 4));
            AddColumn("dbo.Stages", "PlannedValue", c => c.Decimal(precision: 18, scale: 4));
            AddColumn("dbo.Stages", "PlannedValuePercentage", c => c.Decimal(precision: 18, scale: 4));
            AddColumn("dbo.Stages", "CPI", c => c.Decimal(precision: 18, scale: 4));
            AddColumn("dbo.Stages", "SPI", c => c.Decimal(precision: 18, scale: 4));
            AddColumn("dbo.Stages", "CostVariance", c => c.Decimal(precision: 18, scale: 4));
            AddColumn("dbo.Stages", "CostVariancePercentage", c => c.Decimal(precision: 18, scale: 4));
            AddColumn("dbo.Stages", "ScheduleVariance", c => c.Decimal(precision: 18, scale: 4));
            AddColumn("dbo.Stages", "ScheduleVariancePercentage", c => c.Decimal(precision: 18, scale: 4));
            AddColumn("dbo.Stages", "EstimatedCostAtCompletion", c => c.Decimal(precision: 18, scale: 4));
            AddColumn("dbo.Stages", "EstimatedCostToComplete", c => c.Decimal(precision: 18, scale: 4));
            AddColumn("dbo.Stages", "InvoicedValuePercentage", c => c.Decimal(precision: 18, scale: 4));
            AddColumn("dbo.Stages", "CostRecovery", c => c.Decimal(precision: 18, scale: 4));
            AddColumn("dbo.Stages", "CostRecoveryPercentage", c => c.Decimal(precision: 18, scale: 4));
            AddColumn("dbo.Stages", "PlannedDuration", c => c.Int());
            AddColumn("dbo.Stages", "EstimatedDuration", c => c.Int());
            AddColumn("dbo.Stages", "EstimatedCompletionDate", c => c.DateTime());
            AddColumn("dbo.Stages", "EstimatedDurationVariance", c => c.Int());
            AddColumn("dbo.Stages", "EarnedSchedule", c => c.Int());
            AddColumn("dbo.Stages", "ActualTime", c => c.Int());
            AddColumn("dbo.Stages", "EarnedScheduleVariance", c => c.Int());
            // Phases gets the third copy of the set. Once this block has run, the three tables
            // hold seventy-five new columns between them.
            AddColumn("dbo.Phases", "BudgetAtCompletion", c => c.Decimal(precision: 18, scale: 4));
            AddColumn("dbo.Phases", "ActualCost", c => c.Decimal(precision: 18, scale: 4));
            AddColumn("dbo.Phases", "ActualCostPercentage", c => c.Decimal(precision: 18, scale: 4));
            AddColumn("dbo.Phases", "EstimatedValue", c => c.Decimal(precision: 18, scale: 4));
            AddColumn("dbo.Phases", "EstimatedValuePercentage", c => c.Decimal(precision: 18, scale: 4));
            AddColumn("dbo.Phases", "PlannedValue", c => c.Decimal(precision: 18, scale: 4));
            AddColumn("dbo.Phases", "PlannedValuePercentage", c => c.Decimal(precision: 18, scale: 4));
            AddColumn("dbo.Phases", "CPI", c => c.Decimal(precision: 18, scale: 4));
            AddColumn("dbo.Phases", "SPI", c => c.Decimal(precision: 18, scale: 4));
            AddColumn("dbo.Phases", "CostVariance", c => c.Decimal(precision: 18, scale: 4));
            AddColumn("dbo.Phases", "CostVariancePercentage", c => c.Decimal(precision: 18, scale: 4));
            AddColumn("dbo.Phases", "ScheduleVariance", c => c.Decimal(precision: 18, scale: 4));
            AddColumn("dbo.Phases", "ScheduleVariancePercentage", c => c.Decimal(precision: 18, scale: 4));
            AddColumn("dbo.Phases", "EstimatedCostAtCompletion", c => c.Decimal(precision: 18, scale: 4));
            AddColumn("dbo.Phases", "EstimatedCostToComplete", c => c.Decimal(precision: 18, scale: 4));
            AddColumn("dbo.Phases", "InvoicedValuePercentage", c => c.Decimal(precision: 18, scale: 4));
            AddColumn("dbo.Phases", "CostRecovery", c => c.Decimal(precision: 18, scale: 4));
            AddColumn("dbo.Phases", "CostRecoveryPercentage", c => c.Decimal(precision: 18, scale: 4));
            AddColumn("dbo.Phases", "PlannedDuration", c => c.Int());
            AddColumn("dbo.Phases", "EstimatedDuration", c => c.Int());
            AddColumn("dbo.Phases", "EstimatedCompletionDate", c => c.DateTime());
            AddColumn("dbo.Phases", "EstimatedDurationVariance", c => c.Int());
            AddColumn("dbo.Phases", "EarnedSchedule", c => c.Int());
            AddColumn("dbo.Phases", "ActualTime", c => c.Int());
            AddColumn("dbo.Phases", "EarnedScheduleVariance", c => c.Int());
        }
        
        /// <summary>
        /// Reverses Up by dropping all seventy-five columns. It walks the tables in the opposite
        /// order (Phases, Stages, Projects) and takes each table's columns from last added to
        /// first. Dropping a column discards whatever values it held, so rolling back past this
        /// migration loses every figure stored in these columns. Running Up again brings the
        /// columns back empty (NULL), not with the old data.
        /// </summary>
        public override void Down()
        {
            // Each DropColumn here must name a column exactly as Up created it on the same table.
            // A name that does not exist on the table makes the generated drop statement fail.
            DropColumn("dbo.Phases", "EarnedScheduleVariance");
            DropColumn("dbo.Phases", "ActualTime");
            DropColumn("dbo.Phases", "EarnedSchedule");
            DropColumn("dbo.Phases", "EstimatedDurationVariance");
            DropColumn("dbo.Phases", "EstimatedCompletionDate");
            DropColumn("dbo.Phases", "EstimatedDuration");
            DropColumn("dbo.Phases", "PlannedDuration");
            DropColumn("dbo.Phases", "CostRecoveryPercentage");
            DropColumn("dbo.Phases", "CostRecovery");
            DropColumn("dbo.Phases", "InvoicedValuePercentage");
            DropColumn("dbo.Phases", "EstimatedCostToComplete");
            DropColumn("dbo.Phases", "EstimatedCostAtCompletion");
            DropColumn("dbo.Phases", "ScheduleVariancePercentage");
            DropColumn("dbo.Phases", "ScheduleVariance");
            DropColumn("dbo.Phases", "CostVariancePercentage");
            DropColumn("dbo.Phases", "CostVariance");
            DropColumn("dbo.Phases", "SPI");
            DropColumn("dbo.Phases", "CPI");
            DropColumn("dbo.Phases", "PlannedValuePercentage");
            DropColumn("dbo.Phases", "PlannedValue");
            DropColumn("dbo.Phases", "EstimatedValuePercentage");
            DropColumn("dbo.Phases", "EstimatedValue");
            DropColumn("dbo.Phases", "ActualCostPercentage");
            DropColumn("dbo.Phases", "ActualCost");
            DropColumn("dbo.Phases", "BudgetAtCompletion");
            // The Stages columns are dropped after the Phases ones, the reverse of their creation
            // order in Up. No key, index or constraint is created on these columns in this
            // migration, so no column depends on another being dropped first; the order only
            // mirrors Up.
            DropColumn("dbo.Stages", "EarnedScheduleVariance");
            DropColumn("dbo.Stages", "ActualTime");
            DropColumn("dbo.Stages", "EarnedSchedule");
            DropColumn("dbo.Stages", "EstimatedDurationVariance");
            DropColumn("dbo.Stages", "EstimatedCompletionDate");
            DropColumn("dbo.Stages", "EstimatedDuration");
            DropColumn("dbo.Stages", "PlannedDuration");
            DropColumn("dbo.Stages", "CostRecoveryPercentage");
            DropColumn("dbo.Stages", "CostRecovery");
            DropColumn("dbo.Stages", "InvoicedValuePercentage");
            DropColumn("dbo.Stages", "EstimatedCostToComplete");
            DropColumn("dbo.Stages", "EstimatedCostAtCompletion");
            DropColumn("dbo.Stages", "ScheduleVariancePercentage");
            DropColumn("dbo.Stages", "ScheduleVariance");
            DropColumn("dbo.Stages", "CostVariancePercentage");
            DropColumn("dbo.Stages", "CostVariance");
            DropColumn("dbo.Stages", "SPI");
            DropColumn("dbo.Stages", "CPI");
            DropColumn("dbo.Stages", "PlannedValuePercentage");
            DropColumn("dbo.Stages", "PlannedValue");
            DropColumn("dbo.Stages", "EstimatedValuePercentage");
            DropColumn("dbo.Stages", "EstimatedValue");
            DropColumn("dbo.Stages", "ActualCostPercentage");
            DropColumn("dbo.Stages", "ActualCost");
            DropColumn("dbo.Stages", "BudgetAtCompletion");
            // The Projects columns go last, from EarnedScheduleVariance back to
            // BudgetAtCompletion, which is the exact reverse of the first block in Up.
            DropColumn("dbo.Projects", "EarnedScheduleVariance");
            DropColumn("dbo.Projects", "ActualTime");
            DropColumn("dbo.Projects", "EarnedSchedule");
            DropColumn("dbo.Projects", "EstimatedDurationVariance");
            DropColumn("dbo.Projects", "EstimatedCompletionDate");
            DropColumn("dbo.Projects", "EstimatedDuration");
            DropColumn("dbo.Projects", "PlannedDuration");
            DropColumn("dbo.Projects", "CostRecoveryPercentage");
            DropColumn("dbo.Projects", "CostRecovery");
            DropColumn("dbo.Projects", "InvoicedValuePercentage");
            DropColumn("dbo.Projects", "EstimatedCostToComplete");
            DropColumn("dbo.Projects", "EstimatedCostAtCompletion");
            DropColumn("dbo.Projects", "ScheduleVariancePercentage");
            DropColumn("dbo.Projects", "ScheduleVariance");
            DropColumn("dbo.Projects", "CostVariancePercentage");
            DropColumn("dbo.Projects", "CostVariance");
            DropColumn("dbo.Projects", "SPI");
            DropColumn("dbo.Projects", "CPI");
            DropColumn("dbo.Projects", "PlannedValuePercentage");
            DropColumn("dbo.Projects", "PlannedValue");
            DropColumn("dbo.Projects", "EstimatedValuePercentage");
            DropColumn("dbo.Projects", "EstimatedValue");
            DropColumn("dbo.Projects", "ActualCostPercentage");
            DropColumn("dbo.Projects", "ActualCost");
            // After this drop, each of the three tables has the column set it had before Up ran,
            // so the schema again matches the model of the migration before this one.
            DropColumn("dbo.Projects", "BudgetAtCompletion");
        }
    }
}
