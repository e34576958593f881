/*
 * Declares task operations for projects and stages, mostly scoped by an organisation id. It covers
 * paging, listing and fetching tasks, and creating, updating and deleting them. It also covers
 * staff progress and completion percent, task summaries for timesheets and budgets, staff
 * assignment, and converting task dates between UTC and local time. Several members carry a Fast
 * suffix beside ordinary counterparts.
 */
using System.Collections.Generic;
using Bralario.Business.Practice.Models;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;

namespace Bralario.Business.Practice.Abstract
{
    public interface ITaskService
    {
        TaskRateStaff UpdateStaffProgress(long organisationId, long taskRateStaffId, int estimatedProgress);
        List<Bralario.Models.Task> BlankScheduleList(long organisationId);
        IPagingList<Task> GetPaged(long organisationId, TaskCriteria criteria);
        List<Task> GetAll(long organisationId);
        List<Task> GetForProject(long organisationId, long projectId);
        Task UpdateCompletePercent(long organisationId, long id, decimal percent);
        Task CreateNew(long organisationId, long projectId, Stage stage);
        /// <summary>
        /// suppressAPI is optional and defaults to false.
        /// </summary>
        Task Create(Task task, bool suppressAPI=false);
        Task GetById(long organisationId, long id);
        Task Update(Task task);
        List<Task> UpdateTasks(long organisationId, long projectId, List<Task> tasks);
        Task Delete(long organisationId, long id);
        List<TaskSummary> FindForTimesheets(long organisationId, long stageId);
        List<TaskSummary> FindForBudgets(long organisationId, long stageId);
        List<TaskSummary> GetForStage(long organisationId, long stageId, bool includeStandardTasks = false);
        /// <summary>
        /// Unlike most members, this takes the criteria first and the organisation id second, and
        /// projectId may be null.
        /// </summary>
        IPagingList<Task> MyTasks(FilterCriteria criteria, long organisationId, long? projectId, long staffId);
        IList<TaskRateStaff> GetTasksByStaffId(long organisationId, long staffId);
        IList<TaskRateStaff> GetOpenTasksByStaffId(long organisationId, long staffId);
        TaskDates UpdateTasksDatesBasedUponStage(ElasticRequest elasticRequest, long stageId);
        void RemoveResourceEstimateFast(Bralario.Models.TaskResourceEstimatedProgress taskResourceEstimatedProgress);
        Bralario.Models.Task AddFast(Bralario.Models.Task task);
        List<Bralario.Models.Task> GetByProjectFast(long organisationId, long projectId);
        /// <summary>
        /// ConvertDatesToUtc and ConvertDatesToLocal convert in opposite directions; both take the
        /// organisation id with the task and return a Task.
        /// </summary>
        Task ConvertDatesToUtc(long organisationId, Task task);
        Task ConvertDatesToLocal(long organisationId, Task task);
        /// <summary>
        /// Both searches take a timezoneId string in addition to the criteria.
        /// </summary>
        IPagingList<OpenTask> FindTasksAssignedToStaff(long organisationId, TaskCriteria taskCriteria, string timezoneId);
        IPagingList<Task> SearchTasks(long organisationId, TaskCriteria taskCriteria, string timezoneId);
        void AssignToTasks(long? taskId, long? contactId, long organisationId);
        /// <summary>
        /// Returns whether the contact is assigned to the task; unlike the other members, it takes
        /// no organisation id.
        /// </summary>
        bool CheckTaskAssignedToStaff(long taskId, long contactId);
    }
}
