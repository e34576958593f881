/*
 * Entity Framework migration that redefines the dbo.BudgetActuals view, which reports budget
 * against actual figures per stage, rate, staff member and task. A common table expression stacks
 * budget rows from TaskRateStaffs with actual rows from Transactions, zero-filling the side each
 * source lacks. The outer query sums these rows into one line per key and adds variances. A second
 * branch supplies an all-zero line for every stage that has no budget or actual rows.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.Data.Entity.Migrations;
    
    public partial class Alter_BudgetActualsView : DbMigration
    {
        public override void Up()
        {
            // Null staff and task ids become 0, so all unassigned rows share one group.
            // Transactions whose rate has TypeId 99 are dropped by the join. A rate of TypeId 2
            // counts each transaction as one unit, whatever its Units value. Variance is budget
            // minus actual: 10 budget units and 1000 budget total against transactions of 4 units
            // and 400 give UnitVariance 6 and TotalVariance 600. The zero-filled branch must list
            // 15 values in the same order as the aggregated columns. UNION drops duplicate rows
            // across the two branches.
            Sql(@"ALTER VIEW [dbo].[BudgetActuals] AS 
                    WITH innerQuery (OrganisationID,ProjectId, PhaseId, StageId, Sort, StatusID, StaffId, RateId, TaskId, BudgetUnits, BudgetTotal, ActualUnits, ActualTotal)
                    AS (SELECT        TaskRateStaffs.OrganisationId, Stages.ProjectId, Stages.phaseid AS PhaseId, TaskRateStaffs.StageId, stages.Position AS Sort, stages.StatusId AS [StatusId],
                    IsNull(TaskRateStaffs.ContactId, 0) AS [StaffId], TaskRateStaffs.RateId,IsNull(TaskRateStaffs.TaskId, 0) AS [TaskId], TaskRateStaffs.BudgetUnits, 
	                TaskRateStaffs.Total AS [BudgetTotal], 0.0 AS [ActualUnits], 0.0 AS [ActualTotal]
                    FROM  TaskRateStaffs INNER JOIN
                    Stages ON TaskRateStaffs.StageId = Stages.Id
                    UNION ALL
                    SELECT Transactions.OrganisationId, Transactions.ProjectId, stages.phaseid AS PhaseId, Transactions.StageId, stages.Position AS Sort, stages.StatusId,
                    IsNull(Transactions.StaffId, 0) AS [StaffId], Transactions.RateId, IsNull(Transactions.TaskId, 0) AS [TaskId], 0.0 AS [BudgetUnits], 0.0 AS [BudgetTotal],
					(CASE WHEN rates.TypeId = 2
					 THEN
						 1 
					 ELSE
					     Units
				     END) AS [ActualUnits] , ValueTotal AS [ActualTotal]
                    FROM   Transactions INNER JOIN
                    Rates ON Transactions.RateId = Rates.Id AND Rates.TypeId <> 99 INNER JOIN
	                stages on transactions.stageid = stages.id)

                    SELECT innerQuery.OrganisationId,innerQuery.ProjectId, innerQuery.PhaseId,innerQuery.StageId,innerquery.sort, innerquery.statusid statusid,
                     innerQuery.StaffId,innerQuery.RateId,innerQuery.TaskId,SUM(innerQuery.BudgetUnits) BudgetUnits,Sum(innerQuery.BudgetTotal) BudgetTotal,
                     SUM(innerQuery.ActualUnits) ActualUnits,SUM(innerQuery.ActualTotal) ActualTotal,
                     (SUM(innerQuery.BudgetUnits) - SUM(innerQuery.ActualUnits)) UnitVariance,(Sum(innerQuery.BudgetTotal)-SUM(innerQuery.ActualTotal)) TotalVariance
                     FROM innerQuery
                     GROUP BY OrganisationId,ProjectId,PhaseId,StageId, Sort, StatusID, StaffId,RateId,TaskId 						 
                    UNION
                    SELECT st.organisationid, st.projectid, st.PhaseId, st.id, st.sort, st.StatusId, 0, 0, 0, 0, 0, 0, 0,0,0
                     FROM stages st WHERE st.id NOT IN
                    (SELECT iq.stageid FROM innerQuery iq WHERE iq.OrganisationID = st.OrganisationId AND iq.ProjectId = st.ProjectId AND iq.PhaseId = st.PhaseId AND iq.StageId = st.Id)");
        }
        
        public override void Down()
        {
        }
    }
}
