/*
 * Declares updates and forecast reads for a project's work breakdown.
 */
using System.Collections.Generic;
using Bralario.Infrastructure;
using Bralario.Models;

namespace Bralario.Data.Abstract
{
	public interface IWorkBreakdownRepository
	{
		/// <summary>
		/// wbExistingTasks is optional and defaults to null.
		/// </summary>
		Task UpdateTask(long organisationId, long projectId, Task task, ObjectAuditer objectAuditer, List<Task> wbExistingTasks = null);
		void UpdatePositions(long organisationId, long projectId, bool projectPhases);
		/// <summary>
		/// projectCriteria is optional and defaults to null; the next overload adds a month, and
		/// the one after adds a staff id.
		/// </summary>
		ForecastWorkBreakdown GetForecastWorkBreakdownByProjectId(long organisationId, long projectId, ProjectCriteria projectCriteria = null);
		ForecastWorkBreakdown GetForecastWorkBreakdownWithMonthlyForecastByProjectId(long organisationId, long projectId, System.DateTime currentMonth);
		ForecastWorkBreakdown GetForecastWorkBreakdownByProjectIdAndStaffId(long organisationId, long projectId, long staffId);
		/// <summary>
		/// Takes a date range and returns a list of ForecastStage rather than a
		/// ForecastWorkBreakdown.
		/// </summary>
		List<ForecastStage> GetForecastWorkBreakdownForInternalProjectByStaffId(long organisationId,
			long projectId, long staffId, System.DateTime startDate, System.DateTime endDate);
		/// <summary>
		/// addToContext is optional and defaults to true, so callers that omit it get the default.
		/// </summary>
		TaskRateStaff AddTaskRateStaffToContextAsTaskAssignment(long organisationId, long staffId, bool addToContext = true);
		TaskRateStaff SetRateVariationForTaskRate(long organisationId, TaskRateStaff taskRateStaff);
	}
}
