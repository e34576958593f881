/*
 * Declares the data-access contract for project tasks, scoped by organisation id. It covers
 * creation within a stage, callback-driven updates, deletion, paged searches, per-staff task lists
 * and resource progress. Task is aliased to Bralario.Models.Task, so every Task in these
 * signatures is the domain model.
 */
using System.Collections.Generic;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;
using Task = Bralario.Models.Task;

namespace Bralario.Data.Abstract
{
    public interface ITaskRepository
    {
        /// <summary>
        /// Takes estimated progress as an int and returns a TaskRateStaff rather than a Task.
        /// </summary>
        TaskRateStaff UpdateStaffProgress(long organisationId, long taskRateStaffId, int estimatedProgress);
        Task CreateNew(long organisationId, long projectId, Stage stage);
        IPagingList<Task> GetPagedTasks(TaskCriteria criteria, long organisationId);
        List<Task> GetAll(long organisationId);
        Task GetById(long organisationId, long id);

        /// <summary>
        /// Unlike GetById, this cached lookup also takes the project id.
        /// </summary>
        Task GetByIdCached(long organisationId, long projectId, long id);
        Task GetByTimesheetTaskAndStageId(long organisationId, long stageId, long id);
        Task Create(long organisationId, Stage stage, System.Action<Task> onCreated);
        Task Update(long organisationId, long id, System.Action<Task> onUpdate);
        void Delete(long organisationId, long id);
        bool IsUsed(long organisationId, long id);
        /// <summary>
        /// projectId is nullable, so callers can pass null for it.
        /// </summary>
        IPagingList<Task> MyTasks(FilterCriteria criteria, long organisationId, long? projectId, long staffId);
        List<TaskRateStaff> GetTasksByStaffId(long organisationId, long staffId);
        List<TaskRateStaff> GetOpenTasksByStaffId(long organisationId, long staffId);
        List<Task> GetTaskByStageId(long organisationId, long stageId);
        void UpdateOfficeId(long organisationId, long projectId, long newOfficeId);
        /// <summary>
        /// Takes the stage as an object rather than an id.
        /// </summary>
        long GetLastSort(long organistaionId, Stage stage);
        /// <summary>
        /// Get which projects have been updated with TaskRateStaff's since last complete budget review
        /// </summary>
        IEnumerable<long> GetProjectWithNewTasks(long organisationId, IEnumerable<long> projectIds);

        void RemoveResourceEstimateFast(TaskResourceEstimatedProgress taskResourceEstimatedProgress);

        Task AddFast(Task task);
        List<Task> GetByProjectFast(long organisationId, long projectId);

        /// <summary>
        /// Both searches take a timezone id alongside the criteria; this one pages OpenTask items
        /// rather than Task.
        /// </summary>
        IPagingList<OpenTask> FindTasksAssignedToStaff(long organisationId, TaskCriteria taskCriteria, string timezoneId);

        IPagingList<Task> SearchTasks(long organisationId, TaskCriteria taskCriteria, string timezoneId);
        /// <summary>
        /// Both ids are nullable here, while CheckTaskAssignedToStaff takes them as non-null.
        /// </summary>
        void AssignToTasks(long? taskId, long? contactId, long organisationId);
        bool CheckTaskAssignedToStaff(long taskId, long contactId);
    }
}
