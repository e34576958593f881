/*
 * Stores and queries task records for each organisation through an Entity Framework context,
 * together with the staff rows attached to tasks, their progress history and the related notes.
 * Nearly every query filters by OrganisationId, and most methods only change tracked entities and
 * leave saving to the caller. AssignToTasks is the exception: it calls SaveChanges itself, and
 * UpdateOfficeId sends SQL straight to the database. Create and Update run the caller's delegate
 * first and then normalise the task type, milestone fields, dates and completion date. Cache keeps
 * a dictionary of tasks for a single organisation that lives across calls on the same repository
 * instance.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;
using System.Text.RegularExpressions;
using Bralario.Data.Abstract;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.L10n;
using Bralario.Models;
using System.Data.SqlClient;
using static Bralario.Infrastructure.WellKnownConstants;

namespace Bralario.Data.Concrete
{
    /// <summary>
    /// The base EfRepository supplies Query() and Context, which QueryAll and GetPagedTasks use
    /// alongside the _db field that the constructor also receives.
    /// </summary>
    public class TaskRepository : EfRepository<IPracticeDbContext, Task>, ITaskRepository
    {

        private IPracticeDbContext _db;
        private readonly ITableUnitOfWork _tableUnitOfWork;
        private IDatabaseUnitOfWork _unitOfWork;
        private readonly IPracticeBlobContext _blobs;
        /// <summary>
        /// Holds the organisation the cache dictionary belongs to. It starts at 0, so the first
        /// Cache call for any non-zero organisation resets the dictionary.
        /// </summary>
        private long _cacheOrganisationId;
        /// <summary>
        /// Maps task id to Task for _cacheOrganisationId. An entry can hold null when a single-task
        /// lookup found no row.
        /// </summary>
        private Dictionary<long, Task> _caches = new Dictionary<long, Task>();

        public TaskRepository(IPracticeDbContext db, IDatabaseUnitOfWork unitOfWork, ITableUnitOfWork tableUnitOfWork, IPracticeBlobContext blobs)
            : base(db)
        {
            _db = db;
            _tableUnitOfWork = tableUnitOfWork;
            _blobs = blobs;
            _unitOfWork = unitOfWork;
        }

        /// <summary>
        /// Returns a task from the per-instance cache, loading it first if needed. For example,
        /// Cache(5, 12, 40) loads every task of project 12 in organisation 5 and then returns task
        /// 40 if it was among them. Cache(5, 0, 40) queries task 40 alone. A null result is stored,
        /// so later calls for that id return null without querying again.
        /// </summary>
        public Task Cache(long organisationId, long projectId, long id)
        {
            // Switching organisation throws away every cached entry, so calls that alternate
            // between two organisations reload each time.
            if (_cacheOrganisationId != organisationId)
            {
                _caches = new Dictionary<long, Task>();
                _cacheOrganisationId = organisationId;
            }

            // When a project id is given, the project query runs on every call, even if the id is
            // already cached. Existing entries are kept and only new ids are added, so a cached
            // task is never refreshed here.
            if (projectId > 0)
            {
                // Warm up the cache when the given task is not exists
                foreach (var c in _db.Tasks.AsQueryable().Where(c => c.OrganisationId == organisationId && c.ProjectId == projectId).ToList())
                {
                    if (!_caches.ContainsKey(c.Id))
                    {
                        _caches.Add(c.Id, c);
                    }
                }
            }
            else if (!_caches.ContainsKey(id))
            {
                var result = _db.Tasks.AsQueryable().Where(c => c.OrganisationId == organisationId && c.Id == id).FirstOrDefault();
                _caches.Add(id, result);
            }

            // Check again, if the given task is not exists
            if (!_caches.ContainsKey(id))
            {
                TraceLogger.LogError(string.Format("Could not find task {0} when project Id is {1}", id, projectId));
            }

            return _caches.ContainsKey(id) ? _caches[id] : null;
        }

        /// <summary>
        /// Limits the base query to one organisation. GetLastSort builds on it.
        /// </summary>
        private IQueryable<Task> QueryAll(long organisationId)
        {
            return Query().Where(t => t.OrganisationId == organisationId);
        }

        /// <summary>
        /// Builds the filtered, sorted and paged task list. Criteria fields are applied only when
        /// set, and a null criteria skips all filters and uses the default order.
        /// </summary>
        public IPagingList<Task> GetPagedTasks(TaskCriteria criteria, long organisationId)
        {
            // use include parameter to let entity framework select all relation tables
            // by default these table will not be loaded
            // this will add some load to performance, but it will improve size and quantity of
            // query sent to SQL server
            var queryable = Context.Tasks.Where(p => p.OrganisationId == organisationId)
                .Include(p => p.ExpenseType)
                .Include(p => p.Office)
                .Include(p => p.Project)
                .Include(p => p.Stage)
                .Include(p => p.TimesheetTask);

            if (criteria != null)
            {
                // A null ActiveId behaves like 1 and returns active tasks only, 0 returns inactive
                // tasks only, and any other value, such as 2, leaves activity unfiltered.
                if (criteria.ActiveId.GetValueOrDefault(1) == 1)
                {
                    queryable = queryable.Where(x => x.IsActive == true);
                }
                else if (criteria.ActiveId.GetValueOrDefault(1) == 0)
                {
                    queryable = queryable.Where(x => x.IsActive == false);
                }

                if (criteria.TaskId.HasValue)
                {
                    queryable = queryable.Where(t => t.Id == criteria.TaskId);
                }

                if (criteria.TypeId.HasValue)
                {
                    queryable = queryable.Where(t => t.Type == criteria.TypeId);
                }

                // Search matches any part of the name, while Name below requires the whole name to
                // be equal.
                if (!string.IsNullOrEmpty(criteria.Search))
                {
                    queryable = queryable.Where(x => x.Name.Contains(criteria.Search));
                }

                if (!string.IsNullOrWhiteSpace(criteria.Name))
                {
                    queryable = queryable.Where(p => p.Name == criteria.Name);
                }
                if (criteria.ProjectId.HasValue)
                {
                    queryable = queryable.Where(t => t.ProjectId == criteria.ProjectId);
                }
                if (criteria.OfficeId.HasValue)
                {
                    queryable = queryable.Where(t => t.OfficeId == criteria.OfficeId);
                }
                if (criteria.StageId.HasValue)
                {
                    queryable = queryable.Where(t => t.StageId == criteria.StageId);
                }
                // Only the search text is trimmed, so "  ann " becomes "ann" and matches a
                // CreatedBy of "joanne".
                if (!string.IsNullOrWhiteSpace(criteria.CreatedBy))
                {
                    queryable = queryable.Where(p => p.CreatedBy.Contains(criteria.CreatedBy.Trim()));
                }
                // The date filters are lower bounds only: a task matches when it was created on or
                // after the given moment.
                if (criteria.CreatedDate.HasValue)
                {
                    queryable = queryable.Where(p => p.CreatedDate >= criteria.CreatedDate);
                }
                if (!string.IsNullOrWhiteSpace(criteria.UpdatedBy))
                {
                    queryable = queryable.Where(p => p.UpdatedBy.Contains(criteria.UpdatedBy.Trim()));
                }
                if (criteria.UpdatedDate.HasValue)
                {
                    queryable = queryable.Where(p => p.UpdatedDate >= criteria.UpdatedDate);
                }
                // Tags is a comma list, and a task passes when any of its tag rows contains any
                // term, ignoring case and surrounding spaces. For example, "Urgent, site" gives
                // the terms "urgent" and "site", so a tag "Site visit" matches. From here on the
                // query runs in memory over the loaded list, so the sorting and paging below no
                // longer reach SQL.
                if (!string.IsNullOrEmpty(criteria.Tags))
                {
                    string[] tagCol = criteria.Tags.Split(',');
                    List<Task> projectList = queryable.ToList();
                    long[] TaskIds = projectList.Select(a => a.Id).ToArray();
                    // Only tag rows whose ParentTypeId is 9 and whose ParentId is one of the
                    // filtered task ids are considered.
                    var tags = _db.Tags.Where(a => a.ParentTypeId == 9 && TaskIds.Contains(a.ParentId) && tagCol.Any(c => a.Text.ToLower().Trim().Contains(c.ToLower().Trim())));
                    TaskIds = tags.Select(a => a.ParentId).ToArray();
                    queryable = projectList.Where(a => TaskIds.Contains(a.Id)).AsQueryable();
                }
            }

            // A null criteria object falls back to the default order below.
            if (criteria != null && !string.IsNullOrWhiteSpace(criteria.OrderByField))
            {
                // The field name is trimmed and lowercased before matching, so " UpdatedDate"
                // selects the first case. The five named fields are sorted in memory after loading
                // every filtered row. Any other name goes to OrderByField with the text exactly as
                // given.
                switch (criteria.OrderByField.Trim().ToLower())
                {
                    case "updateddate":
                        {
                            var listProject = queryable.ToList();
                            queryable = criteria.OrderByFieldAscending ? listProject.OrderBy(s => s.UpdatedDate).AsQueryable() : listProject.OrderByDescending(s => s.UpdatedDate).AsQueryable();
                            break;
                        }
                    case "createddate":
                        {
                            var listProject = queryable.ToList();
                            queryable = criteria.OrderByFieldAscending ? listProject.OrderBy(s => s.CreatedDate).AsQueryable() : listProject.OrderByDescending(s => s.CreatedDate).AsQueryable();
                            break;
                        }
                    case "name":
                        {
                            var listProject = queryable.ToList();
                            queryable = criteria.OrderByFieldAscending ? listProject.OrderBy(s => s.Name).AsQueryable() : listProject.OrderByDescending(s => s.Name).AsQueryable();
                            break;
                        }
                    case "projectid":
                        {
                            var listProject = queryable.ToList();
                            queryable = criteria.OrderByFieldAscending ? listProject.OrderBy(s => s.ProjectId).AsQueryable() : listProject.OrderByDescending(s => s.ProjectId).AsQueryable();
                            break;
                        }
                    case "officeid":
                        {
                            var listProject = queryable.ToList();
                            queryable = criteria.OrderByFieldAscending ? listProject.OrderBy(s => s.OfficeId).AsQueryable() : listProject.OrderByDescending(s => s.OfficeId).AsQueryable();
                            break;
                        }
                    default:
                        {
                            queryable = queryable.OrderByField(criteria.OrderByField, criteria.OrderByFieldAscending);
                            break;
                        }
                }
            }
            else
            {
                // Newest first, with the id as a descending tie-break, so tasks created at the
                // same moment keep a fixed order across pages.
                queryable = queryable.OrderByDescending(x => x.CreatedDate).ThenByDescending(x => x.Id);
            }
            // A null criteria is replaced by a default TaskCriteria so that paging still gets its
            // settings.
            return queryable.ToPagingList(criteria ?? new TaskCriteria());
        }

        public List<Task> GetAll(long organisationId)
        {
            return _db.Tasks.Where(t => t.OrganisationId == organisationId).ToList();
        }

        /// <summary>
        /// Turns off the HideTemplateTasks filter so template tasks can be found by id. Nothing
        /// here turns it back on for later queries. Returns null when the id is not in the
        /// organisation.
        /// </summary>
        public Task GetById(long organisationId, long id)
        {
            _db.DisableGlobalFilter("HideTemplateTasks"); // bypass filter
            return _db.Tasks.Where(t => t.OrganisationId == organisationId && t.Id == id).FirstOrDefault();
        }

        /// <summary>
        /// Same lookup rules as Cache: a positive projectId loads the whole project into the cache.
        /// </summary>
        public Task GetByIdCached(long organisationId, long projectId, long id)
        {
            return Cache(organisationId, projectId, id);
        }

        /// <summary>
        /// Finds the task in a stage that points to the given timesheet task, or null if there is
        /// none.
        /// </summary>
        public Task GetByTimesheetTaskAndStageId(long organisationId, long stageId, long id)
        {
            return _db.Tasks.Where(t => t.OrganisationId == organisationId && t.StageId == stageId && t.TimesheetTaskId == id).FirstOrDefault();
        }

        /// <summary>
        /// Builds a new task with defaults but does not add it to the context. The project must
        /// exist, because its OfficeId is read without a null check.
        /// </summary>
        public Task CreateNew(long organisationId, long projectId, Stage stage)
        {
            var project = _unitOfWork.Projects.GetByIdFast(organisationId, projectId);
            var task = new Task
            {
                OrganisationId = organisationId,
                ProjectId = projectId,
                OfficeId = project.OfficeId,
                IsActive = true,
                CompletePercent = 0,
                IsUtilised = true,
                Name = "",
                Note = "",
                BlockAllDays = true,
                CreatedDate = DateTime.UtcNow,
                Type = TaskType.Task
            };

            // Stage defaults replace the utilisation flags set above and give the task the stage's
            // colour.
            if (stage != null)
            {
                task.IsUtilised = stage.DefaultIsUtilised;
                task.ExcludeFromUtilisation = stage.DefaultExcludeFromUtilisation;
                task.Color = stage.Color;
            }
            // The stage's project overrides the projectId argument, and the mismatch is logged
            // with the current stack trace.
            if (stage != null && stage.ProjectId != task.ProjectId)
            {
                try
                {
                    task.ProjectId = stage.ProjectId;
                    TraceLogger.LogError($"Incorrect project id {projectId} to task. Stage projectid {stage.ProjectId}. [{Environment.StackTrace}]");
                }
                catch (Exception ex)
                {
                }
            }

            return task;
        }

        /// <summary>
        /// Builds the task with defaults and applies the stage defaults, then calls onCreated,
        /// which may overwrite any field, and only then normalises the result. onCreated must not
        /// be null.
        /// </summary>
        public Task Create(long organisationId, Stage stage, Action<Task> onCreated)
        {
            var task = new Task
            {
                OrganisationId = organisationId,
                IsActive = true,
                CompletePercent = 0,
                IsUtilised = true,
                Name = "",
                Note = "",
                BlockAllDays = true
            };
            if (stage != null)
            {
                task.IsUtilised = stage.DefaultIsUtilised;
                task.ExcludeFromUtilisation = stage.DefaultExcludeFromUtilisation;
            }
            onCreated(task);
            // A Type of 0 is treated as unset and becomes TaskType.Task.
            if (task.Type == 0)
            {
                task.Type = TaskType.Task;
            }
            // A task created with progress gets its first history entry. StaffId falls back to 0
            // when there is no current staff member.
            if (task.Type == TaskType.Task && task.CompletePercent > 0)
            {
                var currentContact = _unitOfWork.Staff.Current(organisationId);
                task.TaskEstimatedProgresses = task.TaskEstimatedProgresses ?? new List<TaskEstimatedProgress>();
                task.TaskEstimatedProgresses.Add(new TaskEstimatedProgress
                {
                    OrganisationId = organisationId,
                    Task = task,
                    ProjectId = task.ProjectId,
                    Progress = task.CompletePercent,
                    StaffId = currentContact != null ? currentContact.Id : 0
                });
            }
            // Milestones carry no expense type, rate rows or assigned staff.
            if (task.Type == TaskType.Milestone)
            {
                task.ExpenseTypeId = null;
                task.TaskRateStaffs = null;
                task.Staff = null;
            }

            // Only missing dates are taken from the stage, so dates set in onCreated are kept.
            if (task.Type == TaskType.Task && stage != null)
            {
                if (task.StartDate == null && stage.StartDate != null)
                {
                    task.StartDate = stage.StartDate;
                }
                if (task.EndDate == null && stage.EndDate != null)
                {
                    task.EndDate = stage.EndDate;
                }
            }

            // A milestone covers a single day: its start is moved to its end, and a null end gives
            // a null start.
            if (task.Type == TaskType.Milestone && task.StartDate != task.EndDate)
            {
                task.StartDate = task.EndDate; // change to single date
            }

            // At 100 percent, the current user's local date is stored if no completion date is set
            // yet. Below 100 the date is cleared. Above 100 it is left as it is.
            if (task.CompletePercent == 100 && task.CompletedDate == null)
            {
                task.CompletedDate = _unitOfWork.CurrentUser.UserNow.Date;
            }
            else if (task.CompletePercent < 100)
            {
                task.CompletedDate = null;
            }

            // The task is added to the context but not saved, and the stage check below still runs
            // on the tracked entity.
            _db.Tasks.Add(task);
            if (stage != null && stage.ProjectId != task.ProjectId)
            {
                try
                {
                    task.ProjectId = stage.ProjectId;
                    TraceLogger.LogError($"Incorrect project id {task.ProjectId} to task. Stage projectid {stage.ProjectId}. [{Environment.StackTrace}]");
                }
                catch (Exception ex)
                {
                }
            }

            return task;
        }

        /// <summary>
        /// Loads the task with template tasks visible, lets onUpdate change it, then applies the
        /// same normalisation as Create. Throws ValidationException when the id is not in the
        /// organisation.
        /// </summary>
        public Task Update(long organisationId, long id, Action<Task> onUpdate)
        {
            var task = GetById(organisationId, id);
            if (task == null)
            {
                throw new ValidationException(Strings.RecordNotFound);
            }

            // The old percentage is captured before onUpdate so that a history entry is written
            // only when the value actually changes, for example from 40 to 60.
            var currentCompletedPercent = task.CompletePercent;
            onUpdate(task);
            if (task.Type == 0)
            {
                task.Type = TaskType.Task;
            }
            if (task.Type == TaskType.Task && currentCompletedPercent != task.CompletePercent)
            {
                var currentContact = _unitOfWork.Staff.Current(organisationId);

                task.TaskEstimatedProgresses.Add(new TaskEstimatedProgress
                {
                    OrganisationId = organisationId,
                    Task = task,
                    Project = task.Project,
                    Progress = task.CompletePercent,
                    StaffId = currentContact != null ? currentContact.Id : 0
                });
            }
            // A foreign key of 0 is turned into null so that it does not point at a row with id 0.
            if (task.TimesheetTaskId == 0)
            {
                task.TimesheetTaskId = null;
            }
            if (task.ExpenseTypeId == 0)
            {
                task.ExpenseTypeId = null;
            }
            if (task.Type == TaskType.Milestone)
            {
                task.ExpenseTypeId = null;
                task.TaskRateStaffs = null;
                task.Staff = null;
            }
            if (task.Type == TaskType.Milestone && task.StartDate != task.EndDate)
            {
                task.StartDate = task.EndDate; // change to single date
            }

            if (task.CompletePercent == 100 && task.CompletedDate == null)
            {
                task.CompletedDate = _unitOfWork.CurrentUser.UserNow.Date;
            }
            else if (task.CompletePercent < 100)
            {
                task.CompletedDate = null;
            }

            // Uses the task's loaded Stage rather than a parameter. When it belongs to another
            // project, the task follows the stage.
            if (task.Stage != null && task.Stage.ProjectId != task.ProjectId)
            {
                try
                {
                    task.ProjectId = task.Stage.ProjectId;
                    TraceLogger.LogError($"Incorrect project id {task.ProjectId} to task. Stage projectid {task.Stage.ProjectId}. [{Environment.StackTrace}]");
                }
                catch (Exception ex)
                {
                }
            }

            return task;
        }

        /// <summary>
        /// Deletes a task and its dependants, and refuses when the task has transactions. Rows are
        /// removed in this order: progress history, resource progress, notes, rate staff rows and
        /// then the task, with an audit entry added before the task is removed. Nothing is saved
        /// here.
        /// </summary>
        public void Delete(long organisationId, long id)
        {
            var task = _db.Tasks.SingleOrDefault(x => x.OrganisationId == organisationId && x.Id == id);
            if (task == null)
            {
                throw new ValidationException(Strings.RecordNotFound);
            }

            // The transaction check comes before any removal, so a refused delete leaves the
            // context untouched.
            if (_unitOfWork.Transactions.CountByTaskId(organisationId,id) > 0)
                throw new ValidationException(Strings.XYZCannotBeDeletedAsItHasBeenAttachedToABC.FormatString(task.Name, Strings.Transactions));
            
            // Delete the TaskEstimatedProgresses
            _db.TaskEstimatedProgresses.Where(s => s.OrganisationId == organisationId && s.TaskId == id).ToList().ForEach(s => _db.TaskEstimatedProgresses.Remove(s));

            // Delete the TaskResourceEstimatedProgresses
            _db.TaskResourceEstimatedProgresses.Where(s => s.OrganisationId == organisationId && s.TaskRateStaff.Task.Id == id).ToList().ForEach(s => _db.TaskResourceEstimatedProgresses.Remove(s));
            // Notes are listed through the notes repository and checked again by id before each
            // delete.
            _unitOfWork.Notes.GetPaged(organisationId, new NoteCriteria() { OrganisationId = organisationId, TaskId = task.Id, PageSize = 0 }).Items.
                ToList().ForEach(a => {
                    if (_unitOfWork.Notes.GetById(organisationId, a.Id) != null)
                    {
                        _unitOfWork.Notes.Delete(organisationId, a.Id);
                    }
                });
            // ToList copies the collection first, because removing from the context while
            // enumerating the navigation could change the collection underneath the loop.
            task.TaskRateStaffs.ToList().ForEach(taskRateStaff => _db.TaskRateStaff.Remove(taskRateStaff));
            _tableUnitOfWork.OrganisationAudits.Add(organisationId, _unitOfWork.CurrentUser.UserName, _unitOfWork.CurrentUser.UserName, Strings.XYZABCWasDeleted.FormatString(Strings.Task, task.Name));
            _db.Tasks.Remove(task);
        }

        /// <summary>
        /// True when at least one transaction in the organisation refers to the task.
        /// </summary>
        public bool IsUsed(long organisationId, long id)
        {
            return _db.Transactions.AsQueryable().Where(t => t.OrganisationId == organisationId && t.TaskId == id).FirstOrDefault() != null;
        }


        public IPagingList<Task> MyTasks(FilterCriteria criteria, long organisationId, long? projectId, long staffId) 
        {
            // Only the staff member's tasks with an end date are listed, ordered by end date and
            // then id.
            var queryable = _db.Tasks.Where(t => t.OrganisationId == organisationId && t.EndDate != null && t.TaskRateStaffs.Any(s => s.ContactId == staffId));
            // A null or non-positive projectId lists the staff member's tasks across all projects.
            if (projectId.GetValueOrDefault(0) > 0)
            {
                queryable = queryable.Where(t => t.ProjectId == projectId);
            }
            queryable = queryable.Include(t => t.Project).Include(t => t.Stage).OrderBy(t => t.EndDate).ThenBy(t => t.Id);

            return queryable.ToPagingList(criteria);
        }

        public List<TaskRateStaff> GetTasksByStaffId(long organisationId, long staffId)
        {
            // Filters by organisation and contact in SQL. The check for a task with an end date
            // then runs in memory on the loaded rows.
            return _db.TaskRateStaff.Where(t => t.OrganisationId == organisationId && t.ContactId == staffId).ToList().Where(t => t.Task != null && t.Task.EndDate != null).ToList();
        }

        public List<TaskRateStaff> GetOpenTasksByStaffId(long organisationId, long staffId)
        {
            // Open assignments for a staff member: rows tied to a real task and a stage whose
            // project is not Estimate, Bid or Cancelled, and where neither the staff progress nor
            // the task has reached 100.
            return _db.TaskRateStaff
                .Where(t => t.OrganisationId == organisationId
                    && t.ContactId == staffId
                    && t.TaskId != 0  //exclude Total
                    && t.Stage != null
                    && t.Stage.Project != null
                    && t.Stage.Project.StatusTypeId != (long)ProjectStatus.Estimate
                    && t.Stage.Project.StatusTypeId != (long)ProjectStatus.Bid
                    && t.Stage.Project.StatusTypeId != (long)ProjectStatus.Cancelled
                    && t.EstimatedProgress < 100
                    && t.Task.CompletePercent < 100)
                .Include(t => t.Task)
                .Include(t => t.Stage.Project)
                .Include(t => t.Stage)
                .Include(t => t.Stage.Project.Organisation).ToList();
        }

        /// <summary>
        /// Sets the staff row's current progress and appends a history entry with the same value.
        /// Throws KeyNotFoundException when the row is not in the organisation. The row's Stage
        /// must be loaded, because its ProjectId is read.
        /// </summary>
        public TaskRateStaff UpdateStaffProgress(long organisationId, long taskRateStaffId, int estimatedProgress)
        {
            var taskRateStaff = _db.TaskRateStaff.Where(staff => staff.OrganisationId == organisationId && staff.Id == taskRateStaffId).FirstOrDefault();
            if (taskRateStaff == null)
            {
                throw new System.Collections.Generic.KeyNotFoundException();
            }
            taskRateStaff.EstimatedProgress = estimatedProgress;
            taskRateStaff.TaskResourceEstimatedProgresses.Add(new TaskResourceEstimatedProgress
            {
                OrganisationId = organisationId,
                ProjectId = taskRateStaff.Stage.ProjectId,
                TaskRateStaffId = taskRateStaff.Id,
                Progress = estimatedProgress,
                StaffId = taskRateStaff.ContactId.GetValueOrDefault(0)
            });
            return taskRateStaff;
        }

        /// <summary>
        /// Turns off the five template filters on the context, covering projects down to task rate
        /// staff rows.
        /// </summary>
        private void HideGlobalFilterForTemplateProject()
        {
            _db.DisableGlobalFilter("HideTemplateProjects");
            _db.DisableGlobalFilter("HideTemplatePhases");
            _db.DisableGlobalFilter("HideTemplateStages");
            _db.DisableGlobalFilter("HideTemplateTasks");
            _db.DisableGlobalFilter("HideTemplateTaskRateStaffs");
        }

        public List<Task> GetTaskByStageId(long organisationId, long stageId)
        {
            return _db.Tasks.Where(b => b.OrganisationId == organisationId && b.StageId == stageId).ToList();
        }

        /// <summary>
        /// Sets OfficeId on every task of the project with one SQL statement, passing values as
        /// SqlParameter objects rather than building them into the text.
        /// </summary>
        public void UpdateOfficeId(long organisationId, long projectId, long officeId)
        {
            var parameters = new[]{
                new SqlParameter("@OfficeId", officeId),
                new SqlParameter("@ProjectId", projectId),
                new SqlParameter("@OrganisationId", organisationId)
            };
            _db.SqlCommand("UPDATE Tasks SET OfficeId = @OfficeId WHERE ProjectId = @ProjectId AND OrganisationId = @OrganisationId", parameters);
        }

        /// <summary>
        /// Returns the highest Sort in the stage, or 0 for an empty stage, with template tasks
        /// counted. The stage must not be null.
        /// </summary>
        public long GetLastSort(long organistaionId, Stage stage)
        {
            _db.DisableGlobalFilter("HideTemplateTasks");
            var task = QueryAll(organistaionId).Where(t => t.StageId == stage.Id).OrderByDescending(t => t.Sort).Take(1).FirstOrDefault();

            if (task == null)
                return 0;

            return task.Sort;
        }

        /// <summary>
        /// Returns the ids of projects that got tasks created in the three minutes before the call.
        /// The cutoff is fixed at call time, but the query runs only when the result is enumerated.
        /// The comparison assumes CreatedDate is UTC, as CreateNew sets it.
        /// </summary>
        public IEnumerable<long> GetProjectWithNewTasks(long organisationId, IEnumerable<long> projectIds)
        {
            var checkedTimeUTC = DateTime.UtcNow.AddMinutes(-3);
            return Context.Tasks.Where(ts => ts.OrganisationId == organisationId).
                Where(ts => projectIds.Contains(ts.ProjectId) && ts.CreatedDate > checkedTimeUTC).Select(ts => ts.ProjectId).Distinct();
        }

        /// <summary>
        /// Removes the entity from the context with no lookup or checks.
        /// </summary>
        public void RemoveResourceEstimateFast(TaskResourceEstimatedProgress taskResourceEstimatedProgress)
        {
            _db.TaskResourceEstimatedProgresses.Remove(taskResourceEstimatedProgress);
        }

        /// <summary>
        /// Adds the task as given, without the defaults and normalisation of Create.
        /// </summary>
        public Task AddFast(Task task)
        {
            return _db.Tasks.Add(task);
        }

        public List<Task> GetByProjectFast(long organisationId, long projectId)
        {
            return _db.Tasks.Where(t => t.OrganisationId == organisationId && t.ProjectId == projectId).ToList();
        }

        /// <summary>
        /// Returns open tasks assigned to taskCriteria.ContactID, ordered by end date and then
        /// start date. When the contact has none, it returns all open tasks matching the criteria
        /// instead, still tagged with that ContactId. The Any() check costs an extra query.
        /// </summary>
        public IPagingList<OpenTask> FindTasksAssignedToStaff(long organisationId, TaskCriteria taskCriteria, string timezoneId)
        {
            IOrderedQueryable<OpenTask> tasksAssignedToCurrentUser = getOpenTasksQuery(organisationId, timezoneId, taskCriteria)
            .Where(t => t.TaskRateStaffs.Any(u => u.ContactId == taskCriteria.ContactID))
            .Select((r) => new OpenTask()
            {
                ContactId = taskCriteria.ContactID,
                TaskId = r.Id,
                TaskName = r.Name,
                TaskStartDate = r.StartDate,
                TaskEndDate = r.EndDate,
                StageId = r.StageId,
                StageName = r.Stage.Name,
                PhaseId = r.Stage.Phase.Id  ,
                PhaseName = r.Stage.Phase.Name,
                ProjectId = r.Project.Id,
                ProjectName = r.Project.Name,
                ProjectAddress = r.Project.Address,
            })
            .OrderBy(r => r.TaskEndDate).ThenBy(r => r.TaskStartDate);

            if (tasksAssignedToCurrentUser.Any())
            {
                return tasksAssignedToCurrentUser.ToPagingList(taskCriteria.Page, taskCriteria.PageSize);
            }
            else
            {
                return getOpenTasksQuery(organisationId, timezoneId, taskCriteria)
                .Select((r) => new OpenTask()
                {
                    ContactId = taskCriteria.ContactID,
                    TaskId = r.Id,
                    TaskName = r.Name,
                    TaskStartDate = r.StartDate,
                    TaskEndDate = r.EndDate,
                    StageId = r.StageId,
                    StageName = r.Stage.Name,
                    PhaseId = r.Stage.Phase.Id,
                    PhaseName = r.Stage.Phase.Name,
                    ProjectId = r.Project.Id,
                    ProjectName = r.Project.Name,
                    ProjectAddress = r.Project.Address,
                })
                .OrderBy(r => r.TaskEndDate).ThenBy(r => r.TaskStartDate)
                .ToPagingList(taskCriteria.Page, taskCriteria.PageSize);
            }
        }

        /// <summary>
        /// Searches open tasks in a window from seven days before to seven days after now,
        /// overwriting any DateRange the caller set. Each search word must appear in the project
        /// name or number, the task name, the stage name or the phase name.
        /// </summary>
        public IPagingList<Task> SearchTasks(long organisationId, TaskCriteria taskCriteria, string timezoneId)
        {
            List<Task> tasks = new List<Task>();

            taskCriteria.DateRange = new DateRange();
            taskCriteria.DateRange.From = DateTime.UtcNow.AddDays((-1 * 7)); ;
            taskCriteria.DateRange.To = DateTime.UtcNow.AddDays(7);
            if (!string.IsNullOrEmpty(taskCriteria.SearchText))
            {
                RegexOptions options = RegexOptions.None;
                Regex regex = new Regex("[ ]{2,}", options);
                string text = taskCriteria.SearchText;
                // Runs of spaces are collapsed and the text is uppercased, so "  roof   smith "
                // gives the words "ROOF" and "SMITH".
                string[] strArray = regex.Replace(text, " ").Trim().ToUpper().Split(' ');
                bool first = true;
                foreach (var s in strArray)
                {
                    // Each word runs its own query. The date window only limits results when
                    // taskCriteria.Date is set, because the date test is OR'ed with Date == null.
                    var res = getTasksWithinDateRange(organisationId, taskCriteria).Where(t => t.Project.Name.ToUpper().Contains(s) || t.Project.Number.ToUpper().Contains(s) || t.Name.ToUpper().Contains(s) || t.Stage.Name.ToUpper().Contains(s) || t.Stage.Phase.Name.ToUpper().Contains(s));
                    // The first word's results seed the list, and each later word keeps only tasks
                    // also in its own results, so a task must match every word.
                    if (first)
                    { tasks.AddRange(res); }
                    else
                    { tasks = tasks.Intersect(res).ToList(); }
                    first = false;
                }
                return tasks.ToPagingList(taskCriteria.Page, taskCriteria.PageSize);
            }
            else
            {
                // Without search text, all open tasks matching the criteria are loaded, sorted by
                // name and paged in memory.
                return getOpenTasksQuery(organisationId, timezoneId, taskCriteria).OrderBy(t => t.Name).ToList().ToPagingList(taskCriteria.Page, taskCriteria.PageSize);
            }
        }

        /// <summary>
        /// Builds the query for open tasks: both dates set, id not 0, project not Estimate or Bid,
        /// stage not Completed, Cancelled, Estimate or Bid, and no completion date. When
        /// taskCriteria.Date is set, the task must span that moment. An optional TaskId narrows the
        /// query to one task.
        /// </summary>
        public IQueryable<Task> getOpenTasksQuery(long organisationId, string timezoneId, TaskCriteria taskCriteria)
        {
            DateTime? utcDate = null;
            if (taskCriteria.Date != null)
                utcDate = taskCriteria.Date.Value.EnforceLocalTimeAsUTC(timezoneId);

            var queryable = _db.Tasks.Include(t => t.Stage).Include(t => t.Project).
                Where(t => t.OrganisationId == organisationId &&
                t.Id != 0 &&
                t.StartDate != null &&
                t.EndDate != null &&
                (taskCriteria.TaskId == null || t.Id == taskCriteria.TaskId) &&
                ((t.StartDate <= taskCriteria.Date && t.EndDate >= taskCriteria.Date) || taskCriteria.Date == null) &&
                t.Project.StatusTypeId != (long)ProjectStatus.Estimate &&
                t.Project.StatusTypeId != (long)ProjectStatus.Bid &&
                t.Stage.StatusTypeId != (long)StatusType.Completed &&
                t.Stage.StatusTypeId != (long)StatusType.Cancelled &&
                t.Stage.StatusTypeId != (long)StatusType.Estimate &&
                t.Stage.StatusTypeId != (long)StatusType.Bid &&
                t.CompletedDate == null);

            return queryable;
        }

        /// <summary>
        /// Builds the same open-task filter, but requires the task to overlap DateRange: it must
        /// start on or before To and end on or after From. For example, with a range of days 10 to
        /// 24, a task on days 5 to 12 is included and one on days 25 to 30 is not. Returns null
        /// when DateRange is not set.
        /// </summary>
        public IQueryable<Task> getTasksWithinDateRange(long organisationId, TaskCriteria taskCriteria)
        {

            if (taskCriteria.DateRange != null)
            {
                return _db.Tasks.Include(t => t.Stage).Include(t => t.Project).
                Where(t => t.OrganisationId == organisationId &&
                t.Id != 0 &&
                t.StartDate != null &&
                t.EndDate != null &&
                (taskCriteria.TaskId == null || t.Id == taskCriteria.TaskId) &&
                ((t.StartDate <= taskCriteria.DateRange.To && t.EndDate >= taskCriteria.DateRange.From) || taskCriteria.Date == null) &&
                t.Project.StatusTypeId != (long)ProjectStatus.Estimate &&
                t.Project.StatusTypeId != (long)ProjectStatus.Bid &&
                t.Stage.StatusTypeId != (long)StatusType.Completed &&
                t.Stage.StatusTypeId != (long)StatusType.Cancelled &&
                t.Stage.StatusTypeId != (long)StatusType.Estimate &&
                t.Stage.StatusTypeId != (long)StatusType.Bid &&
                t.CompletedDate == null);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Adds the contact as staff on the task through the work breakdown update, then saves the
        /// context. Does nothing when the contact is not found, and throws ValidationException when
        /// the task is not in the contact's organisation.
        /// </summary>
        public void AssignToTasks(long? taskId, long? contactId, long organisationId)
        {
            var currentContact = _unitOfWork.Contacts.GetById(organisationId, contactId.GetValueOrDefault());

            if (currentContact != null)
            {
                Task task = _db.Tasks.FirstOrDefault(t => t.Id == taskId && t.OrganisationId == currentContact.OrganisationId && t.Id != 0);

                if (task == null)
                {
                    throw new ValidationException(Strings.RecordNotFound);
                }
                if (task.Staff == null)
                {
                    task.Staff = new List<TaskAssign>();
                }
                // TaskRateStaffId 0 marks the assignment as a new row that is not yet linked to an
                // existing rate staff entry.
                TaskAssign taskAssign = new TaskAssign() 
                {
                    ContactId = currentContact.Id,
                    Delete = false,
                    Email =currentContact.Email,
                    EstimatedProgress = 0,
                    Name = currentContact.Name,
                    TaskRateStaffId = 0
                };
                task.Staff.Add(taskAssign);
                _unitOfWork.WorkBreakdown.UpdateTask(task.Project.OrganisationId, task.Project.Id, task, new ObjectAuditer(), null);
                _db.SaveChanges();
            }
        }

        /// <summary>
        /// True when the task has a rate staff row for the contact. The query does not filter by
        /// organisation.
        /// </summary>
        public bool CheckTaskAssignedToStaff(long taskId, long contactID)
        {
            return _db.Tasks.FirstOrDefault(t => t.TaskRateStaffs.Any(u => u.ContactId == contactID) && t.Id == taskId) != null;
        }
    }
}
