using Bralario.Models;

namespace Bralario.Business.Practice.Abstract
{
    public interface IWorkBreakdownService
    {
        WorkBreakdownStatus GetWorkbreakdownStatus(long organisationId, long projectId);
        
        /// <summary>
        /// Recalculates task and stage ordering for the whole project.
        /// </summary>
        void UpdatePositions(long organisationId, long projectId);

        void UpdateWbsEditHeaderMessageDismissed(bool WbsEditHeaderMessageDismissed);

        /// <summary>
        /// Performs a TDE on a bottom up WBS.
        /// If the project indicates that it should TDE then update the budgets on the tasks.
        /// Add any new Project Stage, Project Tasks
        /// If there is no corresponding Task/Stage in the Work Breakdown then it is deleted.
        /// Recalculate Stage Budgets and positions for tasks and stages.
        /// </summary>
        WorkBreakdownStructure UpdateWorkBreakdownStructure(long organisationId, long projectId, WorkBreakdownStructure wbs);


        /// <summary>
        /// Performs a TDE on a bottom up WBS.
        /// If the project indicates that it should TDE then update the budgets on the tasks.
        /// Add any new Project Stage, Project Tasks
        /// If there is no corresponding Task/Stage in the Work Breakdown then it is deleted.
        /// Recalculate Stage Budgets and positions for tasks and stages.
        /// </summary>
        /// <param name="projectPhases">Controls whether WBS is saved at phase level rather than stage level.</param>
        /// <param name="userFullName">Used when creating new tasks in WBS. A snapshot of the users full name is stored in Workbreakdown</param>
        /// /// <param name="bottomUpElastic">If false it will use the ProjectTaskMode setting from RS.Company rather than the project.</param>
        WorkBreakdownStructure UpdateWorkBreakdownStructure(long organisationId, long projectId, bool projectPhases, string userFullName, WorkBreakdownStructure wbs, bool bottomUpElastic = true);

        /// <summary>
        /// By default the existence of a work breakdown is checked; pass false to skip that check.
        /// </summary>
        WorkBreakdownStructure GetWorkBreakdownByProjectId(long organisationId, long projectId, bool checkExistanceOfWorkBreakdown = true);

        void UpdateWbsVideoDismissed(bool wbsVideoDismissed);

        System.Collections.Generic.IList<FeeType> GetFeeTypes();

        /// <summary>
        /// Gets a forecast wbs structure with pivoted monthly forecast summaries and comparisons present in the classes returned from the data provider
        /// </summary>
        /// <param name="projectCriteria">The existing usage for this method passes null - however we want to be able to view hours in the forecast, so passing a non-null indicates that we need monthly forecast summaries</param>
        ForecastWorkBreakdown GetForecastWorkBreakdownByProjectId(long organisationId, long projectId, ProjectCriteria projectCriteria = null);

        ForecastWorkBreakdown GetForecastWorkBreakdownWithMonthlyForecastByProjectId(long organisationId, long projectId, System.DateTime currentMonth);

        ForecastWorkBreakdown GetForecastWorkBreakdownByProjectIdAndStaffId(long organisationId, long projectId, long staffId);

        /// <summary>
        /// Internal projects are forecast per staff member over an explicit date range rather than
        /// the whole project.
        /// </summary>
        ForecastWorkBreakdown GetForecastWorkBreakdownForInternalProjectByStaffId(long organisationId, long projectId, long staffId, System.DateTime startDate, System.DateTime endDate);
    }
}
