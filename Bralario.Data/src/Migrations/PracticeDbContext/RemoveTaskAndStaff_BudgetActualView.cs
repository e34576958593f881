/*
 * Entity Framework migration that redefines dbo.BudgetActuals without staff and task columns, so
 * figures are grouped only by organisation, project, phase, stage, sort, status and rate. Budget
 * rows from TaskRateStaffs and actual rows from Transactions are combined in a CTE and summed, and
 * variances are computed from the sums. Stages with no such rows each get one zero line.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.Data.Entity.Migrations;
    
    public partial class RemoveTaskAndStaff_BudgetActualView : DbMigration
    {
        public override void Up()
        {
            // Without staff and task in the key, all budget and transaction rows sharing a stage
            // and rate merge into one line. For example, two staff budgeted 3 and 4 units on the
            // same rate, with 5 units of transactions, give one line with BudgetUnits 7 and
            // UnitVariance 2. TypeId 99 rates are excluded and TypeId 2 counts one unit per
            // transaction. The padding branch lists 13 values, matching the 13 output columns.
            Sql(@"ALTER VIEW [dbo].[BudgetActuals] AS 
                    WITH innerQuery (OrganisationID,ProjectId, PhaseId, StageId, Sort, StatusID, RateId, BudgetUnits, BudgetTotal, ActualUnits, ActualTotal)
                    AS (SELECT        TaskRateStaffs.OrganisationId, Stages.ProjectId, Stages.phaseid AS PhaseId, TaskRateStaffs.StageId, stages.Position AS Sort, stages.StatusId AS [StatusId],
                    TaskRateStaffs.RateId, TaskRateStaffs.BudgetUnits, 
	                TaskRateStaffs.Total AS [BudgetTotal], 0.0 AS [ActualUnits], 0.0 AS [ActualTotal]
                    FROM  TaskRateStaffs INNER JOIN
                    Stages ON TaskRateStaffs.StageId = Stages.Id
                    UNION ALL
                    SELECT Transactions.OrganisationId, Transactions.ProjectId, stages.phaseid AS PhaseId, Transactions.StageId, stages.Position AS Sort, stages.StatusId,
                     Transactions.RateId, 0.0 AS [BudgetUnits], 0.0 AS [BudgetTotal],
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
                     innerQuery.RateId,SUM(innerQuery.BudgetUnits) BudgetUnits,Sum(innerQuery.BudgetTotal) BudgetTotal,
                     SUM(innerQuery.ActualUnits) ActualUnits,SUM(innerQuery.ActualTotal) ActualTotal,
                     (SUM(innerQuery.BudgetUnits) - SUM(innerQuery.ActualUnits)) UnitVariance,(Sum(innerQuery.BudgetTotal)-SUM(innerQuery.ActualTotal)) TotalVariance
                     FROM innerQuery
                     GROUP BY OrganisationId,ProjectId,PhaseId,StageId, Sort, StatusID, RateId						 
                    UNION
                    SELECT st.organisationid, st.projectid, st.PhaseId, st.id, st.sort, st.StatusId, 0, 0, 0, 0, 0, 0, 0
                     FROM stages st WHERE st.id NOT IN
                    (SELECT iq.stageid FROM innerQuery iq WHERE iq.OrganisationID = st.OrganisationId AND iq.ProjectId = st.ProjectId AND iq.PhaseId = st.PhaseId AND iq.StageId = st.Id)");
        }
        
        public override void Down()
        {
        }
    }
}
