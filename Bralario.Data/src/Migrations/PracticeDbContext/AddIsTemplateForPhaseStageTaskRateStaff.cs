/*
 * Reverses a schema change in an Entity Framework 6 code-first migration. The Down method removes
 * the IsTemplate bit column from the Tasks and TaskRateStaffs tables and strips a DynamicFilter
 * table annotation from the Phases, TaskRateStaffs, Tasks and Stages tables. EF calls Down when
 * the database is migrated back to a point before this migration, and it runs the queued
 * operations in the order they are written. The class is a partial DbMigration that also
 * implements IMigrationMetadata, the interface through which EF reads a migration's identifier and
 * model snapshots. No state is shared between the calls, because each one only records an
 * operation for the migration runner to execute.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity.Infrastructure.Annotations;
using System.Data.Entity.Migrations;
using System.Data.Entity.Migrations.Infrastructure;
	
namespace Bralario.Data.Migrations.PracticeDbContext
{
    public sealed partial class AddIsTemplateForPhaseStageTaskRateStaff : DbMigration, IMigrationMetadata
    {
        
        /// <summary>
        /// Runs only when migrating down past this migration. Each call below adds a migration
        /// operation to a list rather than touching the database at once, and EF turns that list
        /// into commands in the same order. Columns are dropped only from TaskRateStaffs and Tasks,
        /// while Phases and Stages lose just their filter annotation, so their columns are not
        /// changed by this method.
        /// </summary>
        public override void Down()
        {
            // Drops the non-nullable IsTemplate flag from TaskRateStaffs. Any values stored in it
            // are lost and cannot be brought back by this method. On SQL Server, EF's generator
            // also removes any default constraint bound to the column before dropping it, so a
            // default created for a non-nullable column does not block the drop.
            DropColumn("dbo.TaskRateStaffs", "IsTemplate");
            // Same column removal for Tasks, with the same loss of stored flag values. It is
            // independent of the TaskRateStaffs drop above, so the two lines can swap places
            // without changing the result.
            DropColumn("dbo.Tasks", "IsTemplate");
            // The anonymous type lists the table's columns as EF models them.
            // AlterTableAnnotations needs this shape, but only the annotations dictionary changes
            // anything. An AnnotationValues pair whose old value is the DynamicFilterDefinition
            // type name and whose new value is null tells EF that the annotation is being removed.
            // After this step the model no longer carries the Phase filter. The key follows the
            // DynamicFilter_entity_filter form used by EntityFramework.DynamicFilters, so it must
            // match that entity and filter name exactly to pair with the annotation being removed.
            AlterTableAnnotations(
                "dbo.Phases",
                c => new
                    {
                        Id = c.Long(nullable: false, identity: true),
                        ClientId = c.Long(nullable: false),
                        CompanyId = c.Long(nullable: false),
                        OfficeTypeId = c.Long(nullable: false),
                        BusinessTypeId = c.Long(nullable: false),
                        CreatedById = c.Int(nullable: false),
                        Private = c.Boolean(nullable: false),
                        SourceId = c.Long(),
                        ClientCode = c.String(nullable: false, maxLength: 100),
                        Code = c.String(maxLength: 1000),
                        OfficeCode = c.String(nullable: false, maxLength: 10),
                        IsDefault = c.Boolean(nullable: false),
                        StandardName = c.String(maxLength: 100),
                        Name = c.String(nullable: false, maxLength: 100),
                        Description = c.String(nullable: false, maxLength: 200),
                        Status = c.String(),
                        StandardEstimate = c.String(),
                        IsStandard = c.Boolean(nullable: false),
                        CreatedId = c.String(nullable: false, maxLength: 100),
                        CreatedOn = c.DateTime(nullable: false),
                        UpdatedId = c.String(nullable: false, maxLength: 100),
                        UpdatedOn = c.DateTime(nullable: false),
                        SyncStatus = c.String(),
                    },
                annotations: new Dictionary<string, AnnotationValues>
                {
                    { 
                        "DynamicFilter_Phase_HideTemplatePhases",
                        new AnnotationValues(oldValue: "EntityFramework.DynamicFilters.DynamicFilterDefinition", newValue: null)
                    },
                });
            
            // Removes the TaskRateStaff filter annotation in the same way. Listing IsTemplate in
            // this column shape does not recreate the column dropped earlier, because the list
            // only describes the table to the annotation operation and adds or removes no column.
            // The nullable TaskId, PhaseId and StageId columns are likewise described here, not
            // altered.
            AlterTableAnnotations(
                "dbo.TaskRateStaffs",
                c => new
                    {
                        Id = c.Long(nullable: false, identity: true),
                        ClientId = c.Long(nullable: false),
                        CompanyId = c.Long(nullable: false),
                        OfficeTypeId = c.Long(nullable: false),
                        BusinessTypeId = c.Long(nullable: false),
                        StaffId = c.Long(nullable: false),
                        Working = c.Boolean(),
                        Revised = c.Boolean(),
                        Year = c.String(maxLength: 4),
                        EffectiveFrom = c.DateTime(nullable: false),
                        EffectiveTo = c.DateTime(nullable: false),
                        Sun = c.Decimal(nullable: false, precision: 18, scale: 4),
                        Mon = c.Decimal(nullable: false, precision: 18, scale: 4),
                        Tue = c.Decimal(nullable: false, precision: 18, scale: 4),
                        Wed = c.Decimal(nullable: false, precision: 18, scale: 4),
                        Thu = c.Decimal(nullable: false, precision: 18, scale: 4),
                        Fri = c.Decimal(nullable: false, precision: 18, scale: 4),
                        Sat = c.Decimal(nullable: false, precision: 18, scale: 4),
                        Note = c.String(maxLength: 500),
                        CreatedId = c.String(nullable: false, maxLength: 100),
                        CreatedOn = c.DateTime(nullable: false),
                        UpdatedId = c.String(nullable: false, maxLength: 100),
                        UpdatedOn = c.DateTime(nullable: false),
                        IsTemplate = c.Boolean(nullable: false),
                        TaskId = c.Long(),
                        PhaseId = c.Long(),
                        StageId = c.Long(),
                    },
                annotations: new Dictionary<string, AnnotationValues>
                {
                    { 
                        "DynamicFilter_TaskRateStaff_HideTemplateTaskRateStaffs",
                        new AnnotationValues(oldValue: "EntityFramework.DynamicFilters.DynamicFilterDefinition", newValue: null)
                    },
                });
            
            // Removes the Task filter annotation. The many decimal columns are declared with
            // precision 18 and scale 4, which allows 14 digits before the decimal point and 4
            // after it. For example, 12345678901234.5678 fits, while a fifth decimal place or a
            // fifteenth integer digit does not. Nothing in this call changes those column types.
            // It only repeats them so the operation has the full table shape.
            AlterTableAnnotations(
                "dbo.Tasks",
                c => new
                    {
                        Id = c.Long(nullable: false, identity: true),
                        ClientId = c.Long(nullable: false),
                        CompanyId = c.Long(nullable: false),
                        OfficeTypeId = c.Long(nullable: false),
                        BusinessTypeId = c.Long(nullable: false),
                        CreatedById = c.Int(nullable: false),
                        Private = c.Boolean(nullable: false),
                        SourceId = c.Long(),
                        ClientCode = c.String(nullable: false, maxLength: 100),
                        Code = c.String(maxLength: 500),
                        OfficeCode = c.String(maxLength: 10),
                        OriginalCode = c.String(maxLength: 10),
                        Billable = c.Boolean(nullable: false),
                        Period = c.Decimal(nullable: false, precision: 18, scale: 4),
                        Amount = c.Decimal(nullable: false, precision: 18, scale: 4),
                        Name = c.String(nullable: false, maxLength: 100),
                        Description = c.String(maxLength: 200),
                        NatureOfWork = c.String(maxLength: 10),
                        IsWIP = c.Boolean(nullable: false),
                        FeeType = c.String(nullable: false, maxLength: 10),
                        OriginalValue = c.Decimal(nullable: false, precision: 18, scale: 4),
                        ProductiveHour = c.Decimal(nullable: false, precision: 18, scale: 4),
                        ProductiveCost = c.Decimal(nullable: false, precision: 18, scale: 4),
                        Quantity = c.Decimal(nullable: false, precision: 18, scale: 4),
                        Rate = c.Decimal(nullable: false, precision: 18, scale: 4),
                        Status = c.Boolean(nullable: false),
                        StartDate = c.DateTime(),
                        EndDate = c.DateTime(),
                        Variation = c.Decimal(nullable: false, precision: 18, scale: 4),
                        WriteOffPercentage = c.Decimal(nullable: false, precision: 18, scale: 4),
                        UseSampleSize = c.Boolean(nullable: false),
                        SampleSize = c.Decimal(nullable: false, precision: 18, scale: 4),
                        Estimate = c.Decimal(),
                        SyncStatus = c.String(),
                        IsTemplate = c.Boolean(nullable: false),
                        PhaseId = c.Long(),
                        StageId = c.Long(),
                    },
                annotations: new Dictionary<string, AnnotationValues>
                {
                    { 
                        "DynamicFilter_Task_HideTemplateTasks",
                        new AnnotationValues(oldValue: "EntityFramework.DynamicFilters.DynamicFilterDefinition", newValue: null)
                    },
                });
            
            // Removes the Stage filter annotation, the last step of Down. Stages keeps its
            // IsTemplate, ContactId, CompanyClientContactId and PhaseId columns afterwards, since
            // no DropColumn targets this table. Once all four annotation removals have run, none
            // of the four tables carries a DynamicFilter annotation in the model snapshot.
            AlterTableAnnotations(
                "dbo.Stages",
                c => new
                    {
                        Id = c.Long(nullable: false, identity: true),
                        ClientId = c.Long(nullable: false),
                        CompanyId = c.Long(nullable: false),
                        OfficeTypeId = c.Long(nullable: false),
                        BusinessTypeId = c.Long(nullable: false),
                        CreatedById = c.Int(nullable: false),
                        Private = c.Boolean(nullable: false),
                        SourceId = c.Long(),
                        ClientCode = c.String(nullable: false, maxLength: 100),
                        Code = c.String(maxLength: 1000),
                        OfficeCode = c.String(maxLength: 10),
                        IsDefault = c.Boolean(nullable: false),
                        StandardName = c.String(maxLength: 100),
                        Name = c.String(nullable: false, maxLength: 100),
                        Description = c.String(nullable: false, maxLength: 200),
                        Status = c.String(),
                        StandardEstimate = c.String(),
                        IsStandard = c.Boolean(nullable: false),
                        CreatedId = c.String(nullable: false, maxLength: 100),
                        CreatedOn = c.DateTime(nullable: false),
                        UpdatedId = c.String(nullable: false, maxLength: 100),
                        UpdatedOn = c.DateTime(nullable: false),
                        Billable = c.Boolean(nullable: false),
                        WorkCode = c.String(maxLength: 20),
                        EstimatedWIPDebtor = c.Decimal(nullable: false, precision: 18, scale: 4),
                        EstimatePeriod = c.Decimal(nullable: false, precision: 18, scale: 4),
                        EstimateAmount = c.Decimal(nullable: false, precision: 18, scale: 4),
                        EstimateBudgetRevenue = c.Decimal(nullable: false, precision: 18, scale: 4),
                        EstimateProductiveCost = c.Decimal(nullable: false, precision: 18, scale: 4),
                        EstimateForecast = c.Decimal(nullable: false, precision: 18, scale: 4),
                        EstimateActual = c.Decimal(nullable: false, precision: 18, scale: 4),
                        EstimateBudgetRevenueDelta = c.Decimal(nullable: false, precision: 18, scale: 4),
                        EstimateProductiveCostDelta = c.Decimal(nullable: false, precision: 18, scale: 4),
                        EstimateForecastDelta = c.Decimal(nullable: false, precision: 18, scale: 4),
                        Completed = c.Boolean(nullable: false),
                        Authorised = c.Boolean(nullable: false),
                        WIPPeriod = c.Decimal(nullable: false, precision: 18, scale: 4),
                        WIPAmount = c.Decimal(nullable: false, precision: 18, scale: 4),
                        WIPBudgetRevenue = c.Decimal(nullable: false, precision: 18, scale: 4),
                        WIPProductiveCost = c.Decimal(nullable: false, precision: 18, scale: 4),
                        WIPForecast = c.Decimal(nullable: false, precision: 18, scale: 4),
                        WIPHWCUnbilled = c.Decimal(nullable: false, precision: 18, scale: 4),
                        Billed = c.Decimal(nullable: false, precision: 18, scale: 4),
                        BilledWriteOff = c.Decimal(nullable: false, precision: 18, scale: 4),
                        WriteOff = c.Decimal(nullable: false, precision: 18, scale: 4),
                        WIPLastUpdated = c.DateTime(),
                        WIPLastBillDate = c.DateTime(),
                        WIPDeemedComplete = c.Boolean(nullable: false),
                        WIPDeemedCompleteWriteOffFee = c.Decimal(nullable: false, precision: 18, scale: 4),
                        WIPDeemedCompleteWriteOffTime = c.Decimal(nullable: false, precision: 18, scale: 4),
                        WIPDeemedCompleteWriteOffDisb = c.Decimal(nullable: false, precision: 18, scale: 4),
                        WIPDeemedCompleteWriteOffOth = c.Decimal(nullable: false, precision: 18, scale: 4),
                        CommittedWIPPeriod = c.Decimal(nullable: false, precision: 18, scale: 4),
                        CommittedWIPProductiveCost = c.Decimal(nullable: false, precision: 18, scale: 4),
                        CommittedWIPAmount = c.Decimal(nullable: false, precision: 18, scale: 4),
                        CommittedWIPBudgetRevenue = c.Decimal(nullable: false, precision: 18, scale: 4),
                        CommittedWIPForecast = c.Decimal(nullable: false, precision: 18, scale: 4),
                        CommittedWIPLastUpdated = c.DateTime(),
                        InterimWIPPeriod = c.Decimal(nullable: false, precision: 18, scale: 4),
                        InterimWIPAmount = c.Decimal(nullable: false, precision: 18, scale: 4),
                        InterimWIPBudgetRevenue = c.Decimal(nullable: false, precision: 18, scale: 4),
                        InterimWIPProductiveCost = c.Decimal(nullable: false, precision: 18, scale: 4),
                        InterimWIPForecast = c.Decimal(nullable: false, precision: 18, scale: 4),
                        InterimWIPHWCUnbilled = c.Decimal(nullable: false, precision: 18, scale: 4),
                        InterimWIPLastUpdated = c.DateTime(),
                        OriginalBilled = c.Decimal(nullable: false, precision: 18, scale: 4),
                        StageBilled = c.Decimal(nullable: false, precision: 18, scale: 4),
                        HardWIPWriteOffs = c.Decimal(nullable: false, precision: 18, scale: 4),
                        IsTemplate = c.Boolean(nullable: false),
                        ContactId = c.Long(),
                        CompanyClientContactId = c.Long(),
                        PhaseId = c.Long(),
                    },
                annotations: new Dictionary<string, AnnotationValues>
                {
                    { 
                        "DynamicFilter_Stage_HideTemplateStages",
                        new AnnotationValues(oldValue: "EntityFramework.DynamicFilters.DynamicFilterDefinition", newValue: null)
                    },
                });
            
        }
    }
}
