/*
 * Migration that creates the dbo.BudgetActuals view, merging staff budget lines with recorded
 * transactions, and drops the view again on rollback.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.Data.Entity.Migrations;
    
    public partial class BudgetActualsView : DbMigration
    {
        public override void Up()
        {
            // Each half of the union fills the other half's measures with 0.0, so grouping and
            // summing gives both sides at once: a 10-unit budget and a 4-unit transaction sum to
            // BudgetUnits 10 and ActualUnits 4. IsNull turns a missing staff or task into 0 so
            // those rows share a key, and UNION ALL keeps identical rows that UNION would merge.
            Sql(@"CREATE VIEW dbo.BudgetActuals as select 
	                TaskRateStaffs.OrganisationId, 
	                TaskRateStaffs.StageId,
	                IsNull(TaskRateStaffs.ContactId, 0) as [StaffId], 
	                TaskRateStaffs.RateId, 
	                IsNull(TaskRateStaffs.TaskId, 0) as [TaskId], 
	                TaskRateStaffs.BudgetUnits, 
	                TaskRateStaffs.Total as [BudgetTotal], 
	                TaskRateStaffs.EstimatedProgress, 
	                0.0 as [ActualUnits], 
	                0.0 as [ActualTotal] 
                from TaskRateStaffs
                UNION ALL
                select 
	                Transactions.OrganisationId, 
	                Transactions.StageId,
	                IsNull(Transactions.StaffId,0) as [StaffId], 
	                Transactions.RateId, 
	                IsNull(Transactions.TaskId,0) as [TaskId], 
	                0.0 as [BudgetUnits], 
	                0.0 as [BudgetTotal], 
	                0.0 as [EstimatedProgress],
	                Units as [ActualUnits], 
	                ValueTotal as [ActualTotal]
                from Transactions ");
        }

        public override void Down()
        {
            Sql(@"DROP VIEW dbo.BudgetActuals");
        }
    }
}
