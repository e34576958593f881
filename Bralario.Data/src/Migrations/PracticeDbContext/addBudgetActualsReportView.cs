/*
 * Recreates the BudgetActuals view so that budget lines from TaskRateStaffs and transactions share
 * one row shape, with zeros in the columns each side lacks.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.Data.Entity.Migrations;
    
    public partial class addBudgetActualsReportView : DbMigration
    {
        public override void Up()
        {
            // Dropping any existing view first lets the CREATE VIEW below succeed whether or not
            // the view already exists.
            Sql(@"IF EXISTS (select 1 from sys.views where name='BudgetActuals' and type='v') DROP VIEW [dbo].[BudgetActuals]");

            // Budget rows get Sort 10 and zero actuals, while transaction rows get Sort 20, Id 0
            // and zero budget figures. Null staff or task ids become 0, and transactions whose
            // rate has TypeId 99 are excluded.
            Sql(@"
                    CREATE VIEW [dbo].[BudgetActuals] as select 
	TaskRateStaffs.Id,
	TaskRateStaffs.OrganisationId, 
	Stages.ProjectId,
	TaskRateStaffs.StageId,
	'' as [BudgetActualsGroup],
	10 as [Sort],
	0 as [StatusId],
	IsNull(TaskRateStaffs.ContactId, 0) as [StaffId], 
	TaskRateStaffs.RateId, 
	IsNull(TaskRateStaffs.TaskId, 0) as [TaskId], 
	TaskRateStaffs.BudgetUnits, 
	TaskRateStaffs.Total as [BudgetTotal], 
	TaskRateStaffs.EstimatedProgress, 
	0.0 as [ActualUnits], 
	0.0 as [ActualTotal],
	TaskRateStaffs.Note as [Note]
from TaskRateStaffs
	INNER JOIN Stages on TaskRateStaffs.StageId = Stages.Id
UNION ALL
select 
	0 as [Id],
	Transactions.OrganisationId, 
	Transactions.ProjectId,
	Transactions.StageId,
	'' as [BudgetActualsGroup],
	20 as [Sort],
	Transactions.StatusId,
	IsNull(Transactions.StaffId,0) as [StaffId], 
	Transactions.RateId, 
	IsNull(Transactions.TaskId,0) as [TaskId], 
	0.0 as [BudgetUnits], 
	0.0 as [BudgetTotal], 
	0.0 as [EstimatedProgress],
	Units as [ActualUnits], 
	ValueTotal as [ActualTotal],
	Transactions.Note as [Note]
from Transactions
	INNER JOIN Rates ON Transactions.RateId = Rates.Id and Rates.TypeId <> 99
                ");
        }
        
        public override void Down()
        {
            // Down drops the view and does not restore any earlier definition.
            Sql(@"
                    DROP VIEW [dbo].[BudgetActuals]
                ");
        }
    }
}
