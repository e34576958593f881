/*
 * Implements the task business rules on top of a shared database unit of work: creating, updating,
 * listing, deleting and rescheduling the tasks of a project's stages. Most methods pass straight
 * through to the Tasks, Stages or Staff repositories and commit with SaveChanges. Some also bring
 * in tags from the tag service, work breakdown positions for the project phases taken from the
 * inherited security matrix, and audit text written to the ProjectAudits table store. The three
 * task picker lists merge a stage's own tasks with the organisation's active timesheet tasks,
 * which are marked by negated ids and GroupId 2. Rescheduling converts a stage's new dates to UTC
 * in the organisation's time zone, asks the elastic service for each task's dates, and returns the
 * overall span along with the ids of tasks whose dates changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bralario.Business.Practice.Abstract;
using Bralario.Data.Abstract;
using Bralario.Infrastructure.Abstract;
using Bralario.Identity.Abstract;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Concrete;
using Bralario.L10n;
using Bralario.Models;
using Bralario.Business.Practice.Models;
using Stage = Bralario.Models.Stage;
using Task = Bralario.Models.Task;
using static Bralario.Infrastructure.WellKnownConstants;


namespace Bralario.Business.Practice.Concrete
{
    /// <summary>
    /// Represents a TaskService
    /// Implements Task business rules
    /// </summary>
    public class TaskService : BaseSecurityService, ITaskService
    {
        /// <summary>
        /// Shared with every repository call in this class; SaveChanges on it commits whatever the
        /// preceding repository calls staged.
        /// </summary>
        private readonly IDatabaseUnitOfWork _unitOfWork;
        /// <summary>
        /// Table storage unit of work, used only to append project audit text.
        /// </summary>
        private readonly ITableUnitOfWork _tableUnitOfWork;
        /// <summary>
        /// Resolves a user name to the full name stored with rescheduling audit entries.
        /// </summary>
        private readonly IUserIdentityService _userIdentityService;
        private IRateService _ratesService;
        /// <summary>
        /// Blob context supplied by the constructor.
        /// </summary>
        private readonly IPracticeBlobContext _blobs;
        private ITagService _tagService;
        /// <summary>
        /// Computes each task's new dates in UpdateTasksDatesBasedUponStage.
        /// </summary>
        private readonly IElasticService _elasticService;

        /// <summary>
        /// The security service goes to the base class, which provides SecurityMatrix; its
        /// ProjectPhases value is passed to every work breakdown position update here.
        /// </summary>
        public TaskService(IDatabaseUnitOfWork unitOfWork, ITableUnitOfWork tableUnitOfWork, IUserIdentityService userIdentityService,
            IPracticeBlobContext blobs, ISecurityService securityService, ITagService tagService, IRateService ratesService,
            IElasticService elasticService)
            : base(securityService)
        {
            _unitOfWork = unitOfWork;
            _tableUnitOfWork = tableUnitOfWork;
            _userIdentityService = userIdentityService;
            _blobs = blobs;
            _tagService = tagService;
            _ratesService = ratesService;
            _elasticService = elasticService;
        }

        /// <summary>
        /// Create a new Task- to with internal missing properties
        /// </summary>
        public Task CreateNew(long organisationId, long projectId, Stage stage)
        {
            // Returns an unsaved task from the repository, with the organisation, project and
            // stage filled in from the arguments.
            return _unitOfWork.Tasks.CreateNew(organisationId, projectId, stage);
        }

        /// <summary>
        /// Create a new task
        /// </summary>
        public Task Create(Task task, bool suppressAPI = false)
        {
            // Records named progress checkpoints while the steps run, then is stopped before the
            // flag is restored.
            var timer = new MeasureDuration("Create Task Timer");
            // Keeps the unit of work's current flag so it can be put back at the end; a caller's
            // suppression is never switched off here, only added for the duration of this call.
            var suppressAPIState = _unitOfWork.SuppressAPITasks;

            if (suppressAPI)
            {
                _unitOfWork.SuppressAPITasks = true;
            }

            // The stage supplies the OfficeId for the new task and is the fallback source for its
            // sort position.
            var stage = _unitOfWork.Stages.GetById(task.OrganisationId, task.StageId);

            timer.ProgressMs("Get Stage");

            //get the position of the last task so far
            if (task.Sort == 0)
            {
                // A Sort of 0 means the caller left it unset, so the task goes 10 after the last
                // task in the stage. When the stage has no tasks, the stage's own Sort is the
                // base. For example, with a stage Sort of 100 and no tasks, the lookup returns 0,
                // falls back to 100, and the new task gets 110.
                task.Sort = GetLastSort(task.OrganisationId, stage) + 10;
            }

            timer.ProgressMs("Get Task Sort");

            // Only the fields copied in this callback reach the new task. Any other property set
            // on the incoming object, such as its tags, is not passed on.
            var t = _unitOfWork.Tasks.Create(task.OrganisationId, stage,
                (Task creatingTask) =>
                {
                    creatingTask.StageId = task.StageId;
                    creatingTask.ProjectId = task.ProjectId;
                    creatingTask.OfficeId = stage.OfficeId;
                    creatingTask.Name = task.Name;
                    creatingTask.Note = task.Note;
                    creatingTask.TimesheetTaskId = task.TimesheetTaskId;
                    // A null or empty colour falls back to the short hex grey "#aaa".
                    creatingTask.Color = String.IsNullOrEmpty(task.Color) ? "#aaa" : task.Color;
                    creatingTask.StartDate = task.StartDate;
                    creatingTask.EndDate = task.EndDate;
                    creatingTask.CompletePercent = task.CompletePercent;
                    creatingTask.TaskRateStaffs = task.TaskRateStaffs;
                    creatingTask.Sort = task.Sort;
                    creatingTask.Type = task.Type;
                    creatingTask.IsTemplate = task.IsTemplate;
                }
            );

            timer.ProgressMs("Create Task on Repository");

            //set task positions
            _unitOfWork.WorkBreakdown.UpdatePositions(task.OrganisationId, task.ProjectId, SecurityMatrix(task.OrganisationId).ProjectPhases);

            timer.ProgressMs("Update WBD Positions");
            timer.Stop();

            // Puts back the flag value saved at the start, so a suppressed call does not leave
            // later work on the shared unit of work suppressed.
            _unitOfWork.SuppressAPITasks = suppressAPIState;

            return t;
        }


        /// <summary>
        /// Get Task by id
        /// </summary>
        public Task GetById(long organisationId, long id)
        {
            // Returns null unchanged when no task matches; tags are attached only to a task that
            // was found.
            var task = _unitOfWork.Tasks.GetById(organisationId, id);

            if (task != null)
            {
                // Replaces whatever Tags the repository returned with the ones held by the tag
                // service for this task id.
                var tags = _tagService.GetTagsForParent(task.OrganisationId, 9, task.Id);
                task.Tags = tags;
            }

            return task;
        }

        /// <summary>
        /// Update an existing task
        /// </summary>
        public Task Update(Task task)
        {
            // Collects a text description of the field changes that UpdateTask makes, and is
            // written to the audit store only if it is non-empty.
            var taskAudit = new ObjectAuditer();

            // The tags are taken from the caller's object before the task variable is replaced by
            // the value that UpdateTask returns.
            var tags = task.Tags;

            // From here on, task refers to the returned instance, so the code below reads that
            // instance's Sort, Id and project.
            task = _unitOfWork.WorkBreakdown.UpdateTask(task.OrganisationId, task.ProjectId, task, taskAudit, null);
            _unitOfWork.SaveChanges();

            // Tasks are spaced in steps of 10, so a Sort that is not a multiple of 10 shows a task
            // placed between two others. For example, a task moved to 25, between 20 and 30,
            // triggers a project-wide position update. A Sort such as 40 skips it.
            if (task.Sort % 10 != 0)
            {
                _unitOfWork.WorkBreakdown.UpdatePositions(task.OrganisationId, task.ProjectId, SecurityMatrix(task.OrganisationId).ProjectPhases);
            }

            // A second commit is needed because UpdatePositions runs after the first SaveChanges.
            _unitOfWork.SaveChanges();

            // The tags captured before the update are written against the saved task id. The final
            // true argument is passed through to the tag service unchanged.
            _tagService.UpdatetagsforParent(task.OrganisationId, 9, task.Id, tags, true);

            // ObjectAuditer is turned into a string here, and an empty string means no audited
            // change was found, so no audit row is added.
            if (!string.IsNullOrEmpty(taskAudit.ToString()))
                _tableUnitOfWork.ProjectAudits.Add(task.OrganisationId, task.ProjectId, _unitOfWork.CurrentUser.UserName,
                    _unitOfWork.CurrentUser.UserName, taskAudit.ToString());

            return task;

        }

        /// <summary>
        /// Updates a List of tasks
        /// </summary>
        public List<Task> UpdateTasks(long organisationId, long projectId, List<Task> tasks)
        {
            // Results come back in input order, with one entry per input task, whether it was
            // updated or created.
            var updatedTasks = new List<Task>();

            tasks.ForEach(a =>
            {
                // A positive Id marks an existing task. Zero or a negative Id means a new task is
                // created in that task's stage.
                if (a.Id > 0)
                {
                    // Only the name, note, colour and completion percentage are overwritten.
                    // Dates, sort and stage stay as they are, and an empty colour is stored as
                    // given, with no default applied.
                    Task t = _unitOfWork.Tasks.Update(a.OrganisationId, a.Id, (Task s) =>
                    {
                        s.Name = a.Name;
                        s.Note = a.Note;
                        s.Color = a.Color;
                        s.CompletePercent = a.CompletePercent;
                    });

                    updatedTasks.Add(t);
                }
                else
                {
                    // Each new task looks up its own stage, so a list can span several stages.
                    var stage = _unitOfWork.Stages.GetById(a.OrganisationId, a.StageId);
                    // New tasks created here copy fewer fields than Create does: Sort,
                    // TaskRateStaffs, Type and IsTemplate are not set, and no position update
                    // follows.
                    var t = _unitOfWork.Tasks.Create(a.OrganisationId, stage,
                        (Task creatingTask) =>
                        {
                            creatingTask.StageId = a.StageId;
                            creatingTask.ProjectId = a.ProjectId;
                            creatingTask.OfficeId = stage.OfficeId;
                            creatingTask.Name = a.Name;
                            creatingTask.Note = a.Note;
                            creatingTask.TimesheetTaskId = a.TimesheetTaskId;
                            creatingTask.Color = String.IsNullOrEmpty(a.Color) ? "#aaa" : a.Color;
                            creatingTask.StartDate = a.StartDate;
                            creatingTask.EndDate = a.EndDate;
                            creatingTask.CompletePercent = a.CompletePercent;
                        }
                    );

                    updatedTasks.Add(t);
                }
            });

            // One commit covers every update and insert in the list.
            _unitOfWork.SaveChanges();

            return updatedTasks;
        }

        /// <summary>
        /// Updates the complete percent for task by id
        /// </summary>
        public Task UpdateCompletePercent(long organisationId, long id, decimal percent)
        {
            // Only CompletePercent is changed; the value is stored as given, with no range check
            // here.
            Task task = _unitOfWork.Tasks.Update(organisationId, id, (Task s) =>
            {
                s.CompletePercent = percent;
            });

            _unitOfWork.SaveChanges();

            return task;
        }

        /// <summary>
        /// List tasks for a project
        /// </summary>
        public List<Task> GetForProject(long organisationId, long projectId)
        {
            var tasks = new List<Task>();
            // The three false flags are passed straight to the project repository.
            var project = _unitOfWork.Projects.GetById(organisationId, projectId, false, false, false);

            if (project != null)
            {
                // With no matching project the empty list created above is returned, never null.
                tasks = project.Tasks.ToList();
            }

            return tasks;
        }

        public List<Task> BlankScheduleList(long organisationId)
        {
            throw new NotImplementedException(
                "This functionality has been removed due to refactoring");
        }

        /// <summary>
        /// Paging and filtering are left entirely to the repository, driven by the criteria.
        /// </summary>
        public IPagingList<Task> GetPaged(long organisationId, TaskCriteria criteria)
        {
            return _unitOfWork.Tasks.GetPagedTasks(criteria, organisationId);
        }

        public List<Task> GetAll(long organisationId)
        {
            // Returns every task of the organisation without filtering.
            return _unitOfWork.Tasks.GetAll(organisationId);
        }

        /// <summary>
        /// List a stage's tasks and optionally standard timesheet only tasks
        /// </summary>
        public List<TaskSummary> GetForStage(long organisationId, long stageId, bool includeStandardTasks = false)
        {
            // Summaries are built in two groups: GroupId 1 holds the stage's own tasks and GroupId
            // 2 holds the organisation's standard timesheet tasks.
            var list = new List<TaskSummary>();
            var stage = _unitOfWork.Stages.GetById(organisationId, stageId);

            // A missing stage contributes no rows, but when includeStandardTasks is set the
            // timesheet tasks are still added below, carrying the requested stageId.
            if (stage != null)
            {
                // Only active tasks are listed, of any type and completion, in the stage's own
                // order.
                stage.Tasks.Where(t => t.IsActive).ToList().ForEach(t =>
                {
                    list.Add(new TaskSummary()
                    {
                        Id = t.Id,
                        Name = t.Name,
                        StageId = t.StageId,
                        Group = "Stage Tasks",
                        GroupId = 1
                    });
                });
            }

            if (includeStandardTasks)
            {
                // Only active timesheet tasks are fetched, using the active filter value.
                var timesheetTasks =
                    _unitOfWork.TimesheetTasks.GetAll(organisationId,
                        new FilterCriteria()
                        {
                            ActiveId = (int)ActiveFilter.Active
                        })
                        .ToList();

                timesheetTasks.ForEach(t =>
                {
                    // Names are matched exactly, case-sensitive, against everything already in the
                    // list. A timesheet task named like a stage task, or like an earlier timesheet
                    // task, is skipped.
                    if (list.Where(r => r.Name == t.Name).FirstOrDefault() == null)
                    {
                        // The id is negated so callers can tell a timesheet task from a stage task
                        // that has the same number. For example, timesheet task 7 is listed as -7.
                        list.Add(new TaskSummary()
                        {
                            Id = -1 * t.Id,
                            Name = t.Name,
                            StageId = stageId,
                            Group = "General Project Tasks",
                            GroupId = 2
                        });
                    }
                });

            }


            return list;
        }

        /// <summary>
        /// List a stage's open tasks and, unless the stage allows only its own tasks, standard timesheet tasks
        /// </summary>
        public List<TaskSummary> FindForTimesheets(long organisationId, long stageId)
        {
            // The result is empty when the stage is not found; no timesheet tasks are added in
            // that case either, unlike GetForStage.
            var list = new List<TaskSummary>();
            var stage = _unitOfWork.Stages.GetById(organisationId, stageId);

            if (stage != null)
            {
                // Excludes inactive tasks, tasks at 100 percent or more, and any type other than
                // TaskType.Task, then orders by Sort. A task at 99.5 percent is still listed.
                stage.Tasks.Where(t => t.IsActive && t.CompletePercent < 100 && t.Type == (int)TaskType.Task)
                    .OrderBy(t => t.Sort)
                    .ToList()
                    .ForEach(t =>
                    {
                        list.Add(new TaskSummary()
                        {
                            Id = t.Id,
                            Name = t.Name,
                            StageId = t.StageId,
                            Group = "Stage Tasks",
                            GroupId = 1
                        });
                    });

                // A stage flagged SpecificTasksOnly offers only its own tasks; otherwise the
                // organisation's standard tasks are appended.
                if (!stage.SpecificTasksOnly)
                {
                    var timesheetTasks =
                        _unitOfWork.TimesheetTasks.GetAll(organisationId,
                            new FilterCriteria()
                            {
                                ActiveId = (int)ActiveFilter.Active
                            })
                            .ToList();

                    timesheetTasks.ForEach(t =>
                    {
                        // The same exact-name check as GetForStage, so a standard task never
                        // appears twice under a name the list already holds.
                        if (list.Where(r => r.Name == t.Name).FirstOrDefault() == null)
                        {
                            // Negated id and GroupId 2 again mark a timesheet task, and its
                            // StageId is the looked-up stage's id.
                            list.Add(new TaskSummary()
                            {
                                Id = -1 * t.Id,
                                Name = t.Name,
                                StageId = stage.Id,
                                Group = "General Project Tasks",
                                GroupId = 2
                            });
                        }
                    });
                }
            }

            return list;
        }

        /// <summary>
        /// List tasks for a budget
        /// </summary>
        public List<TaskSummary> FindForBudgets(long organisationId, long stageId)
        {
            // Follows the same rules as FindForTimesheets, except that completed tasks are kept
            // and no Sort ordering is applied.
            var list = new List<TaskSummary>();
            var stage = _unitOfWork.Stages.GetById(organisationId, stageId);

            if (stage != null)
            {
                // Active tasks of TaskType.Task are listed whatever their completion percentage.
                stage.Tasks.Where(t => t.IsActive && t.Type == (int)TaskType.Task).ToList().ForEach(t =>
                {
                    list.Add(new TaskSummary()
                    {
                        Id = t.Id,
                        Name = t.Name,
                        StageId = t.StageId,
                        Group = "Stage Tasks",
                        GroupId = 1
                    });
                });

                // SpecificTasksOnly again limits the list to the stage's own tasks.
                if (!stage.SpecificTasksOnly)
                {
                    var timesheetTasks =
                        _unitOfWork.TimesheetTasks.GetAll(organisationId,
                            new FilterCriteria() { ActiveId = (int)ActiveFilter.Active }).ToList();

                    timesheetTasks.ForEach(t =>
                    {
                        // An exact name match with an existing entry skips the timesheet task.
                        if (list.Where(r => r.Name == t.Name).FirstOrDefault() == null)
                        {
                            list.Add(new TaskSummary()
                            {
                                Id = -1 * t.Id,
                                Name = t.Name,
                                StageId = stage.Id,
                                Group = "General Project Tasks",
                                GroupId = 2
                            });
                        }
                    });
                }
            }

            return list;
        }

        /// <summary>
        /// Delete task by id
        /// </summary>
        public Task Delete(long organisationId, long id)
        {
            // The task is read through GetById before deletion, so the returned object carries its
            // tags as they were. The delete call is still made when nothing was found, and null is
            // then returned.
            var task = GetById(organisationId, id);

            _unitOfWork.Tasks.Delete(organisationId, id);
            _unitOfWork.SaveChanges();

            return task;
        }

        /// <summary>
        /// List my tasks (logged in user)
        /// </summary>
        public IPagingList<Task> MyTasks(FilterCriteria criteria, long organisationId, long? projectId, long staffId)
        {
            // A staffId of 0 means the logged-in user. If the current user has no staff record the
            // value stays 0 and is passed on as it is.
            if (staffId == 0)
            {
                var contact = _unitOfWork.Staff.Current(organisationId);

                if (contact != null)
                {
                    staffId = contact.Id;
                }
            }

            return _unitOfWork.Tasks.MyTasks(criteria, organisationId, projectId, staffId);
        }

        /// <summary>
        /// List my tasks for gantt (logged in user)
        /// </summary>
        public IList<TaskRateStaff> GetTasksByStaffId(long organisationId, long staffId)
        {
            // A staffId of 0 is replaced by the current user's staff id when one exists.
            if (staffId == 0)
            {
                var contact = _unitOfWork.Staff.Current(organisationId);

                if (contact != null)
                {
                    staffId = contact.Id;
                }
            }

            return _unitOfWork.Tasks.GetTasksByStaffId(organisationId, staffId);
        }

        /// <summary>
        /// List my tasks for gantt (logged in user)
        /// </summary>
        public IList<TaskRateStaff> GetOpenTasksByStaffId(long organisationId, long staffId)
        {
            // A staffId of 0 is replaced by the current user's staff id when one exists; otherwise
            // 0 is passed on.
            if (staffId == 0)
            {
                var contact = _unitOfWork.Staff.Current(organisationId);

                if (contact != null)
                {
                    staffId = contact.Id;
                }
            }

            return _unitOfWork.Tasks.GetOpenTasksByStaffId(organisationId, staffId);
        }

        /// <summary>
        /// Update the estimated progress
        /// </summary>
        public TaskRateStaff UpdateStaffProgress(long organisationId, long taskRateStaffId, int estimatedProgress)
        {
            // The progress value is passed to the repository without a range check, then
            // committed.
            var taskProgress = _unitOfWork.Tasks.UpdateStaffProgress(organisationId, taskRateStaffId, estimatedProgress);
            _unitOfWork.SaveChanges();

            return taskProgress;
        }

        /// <summary>
        /// Get the last tasks position
        /// </summary>
        private long GetLastSort(long organisationId, Stage stage)
        {
            // A result of 0 from the repository is treated as meaning the stage has no task
            // positions yet.
            var lastSort = _unitOfWork.Tasks.GetLastSort(organisationId, stage);

            if (lastSort == 0)
            {
                // Falls back to the stage's own position, so the first task in a stage is numbered
                // just after its stage.
                lastSort = stage.Sort;
            }

            return lastSort;
        }

        /// <summary>
        /// Updates Task dates based upon elastic settings for a stage
        /// </summary>
        public TaskDates UpdateTasksDatesBasedUponStage(ElasticRequest elasticRequest, long stageId)
        {
            // Audit text builds up across tasks and is flushed in chunks inside the loop.
            var auditer = new ObjectAuditer();
            var tasks = _unitOfWork.Tasks.GetTaskByStageId(elasticRequest.OrganisationId, stageId);

            var organisation = _unitOfWork.Organisations.GetById(elasticRequest.OrganisationId);
            // The incoming dates are treated as wall-clock times in the organisation's time zone.
            // Their kind is cleared first so ToUtcTime converts them from that zone. The request
            // object is changed in place, so the caller sees UTC values afterwards.
            elasticRequest.ParentStartDate =
                DateTime.SpecifyKind(elasticRequest.ParentStartDate, DateTimeKind.Unspecified)
                    .ToUtcTime(organisation.TimeZoneId);
            elasticRequest.ParentEndDate =
                DateTime.SpecifyKind(elasticRequest.ParentEndDate, DateTimeKind.Unspecified)
                    .ToUtcTime(organisation.TimeZoneId);
            // The optional original dates are converted only when present. A null stays null and
            // so never equals ParentStartDate in the comparison below.
            if (elasticRequest.ParentOriginalOrDefaultStartDate.HasValue)
                elasticRequest.ParentOriginalOrDefaultStartDate =
                    DateTime.SpecifyKind(elasticRequest.ParentOriginalOrDefaultStartDate.Value, DateTimeKind.Unspecified)
                        .ToUtcTime(organisation.TimeZoneId);
            if (elasticRequest.ParentOriginalOrDefaultEndDate.HasValue)
                elasticRequest.ParentOriginalOrDefaultEndDate =
                    DateTime.SpecifyKind(elasticRequest.ParentOriginalOrDefaultEndDate.Value, DateTimeKind.Unspecified)
                        .ToUtcTime(organisation.TimeZoneId);

            var result = new TaskDates();
            var taskStartDates = new List<DateTime>();
            var taskEndDates = new List<DateTime>();
            var taskIds = new List<long>();

            // Every task in the stage is visited, including those that turn out to be blocked.
            foreach (var task in tasks)
            {
                var childResult = _elasticService.CalculateChildDates(elasticRequest, task);

                // Dates are recorded before the blocked check, so a task with BlockElasticChanges
                // still widens the returned span even though it is not updated.
                taskStartDates.Add(childResult.NewStartDate);
                taskEndDates.Add(childResult.NewEndDate);

                if (task.BlockElasticChanges)
                    continue;

                // When the elastic service reports invalid dates, the task is pinned to the stage
                // rather than stored with them.
                if (childResult.InvalidDates)
                {
                    if (task.Type == (int)TaskType.Task)
                    {
                        // A regular task is stretched to cover the whole new stage range.
                        childResult.NewStartDate = elasticRequest.ParentStartDate;
                        childResult.NewEndDate = elasticRequest.ParentEndDate;
                    }
                    else
                    {
                        // Any other task type is collapsed to a single day. It sits at the new
                        // stage start if the stage start moved, otherwise at the new stage end.
                        if (elasticRequest.ParentStartDate != elasticRequest.ParentOriginalOrDefaultStartDate)
                        {
                            childResult.NewStartDate = elasticRequest.ParentStartDate;
                            childResult.NewEndDate = elasticRequest.ParentStartDate;
                        }
                        else
                        {
                            childResult.NewStartDate = elasticRequest.ParentEndDate;
                            childResult.NewEndDate = elasticRequest.ParentEndDate;
                        }
                    }
                }
                else
                {
                    // Only the calendar dates are compared. If the start falls on a later day than
                    // the end, the end is moved to the start, so the task lasts from a start of 5
                    // March to an end of 5 March rather than ending on 3 March.
                    if (childResult.NewStartDate.Date > childResult.NewEndDate.Date)
                    {
                        childResult.NewEndDate = childResult.NewStartDate;
                        // The corrected end date is added as well, alongside the uncorrected end
                        // already recorded, so both values count toward the returned maximum.
                        taskEndDates.Add(childResult.NewEndDate);
                    }
                }

                // The audit and the taskIds list are filled only for dates that actually change,
                // but both dates are written every time.
                _unitOfWork.Tasks.Update(elasticRequest.OrganisationId, task.Id, (updateTask) =>
                {
                    if (updateTask.StartDate != childResult.NewStartDate)
                    {
                        auditer.AddText(string.Format("Task '{0}': {1}", updateTask.Name,
                            string.Format(Strings.XYZChangeFromABCToDEF, "Start date",
                                updateTask.StartDate.HasValue ? updateTask.StartDate.Value.ToString("d MMM yyyy") : "", childResult.NewStartDate.ToString("d MMM yyyy"))));

                        // An id is added once for each changed date, so a task whose start and end
                        // both moved appears twice in TaskIds.
                        taskIds.Add(task.Id);
                    }
                    if (updateTask.EndDate != childResult.NewEndDate)
                    {
                        auditer.AddText(string.Format("Task '{0}': {1}", updateTask.Name,
                            string.Format(Strings.XYZChangeFromABCToDEF, "End date",
                                updateTask.EndDate.HasValue ? updateTask.EndDate.Value.ToString("d MMM yyyy") : "", childResult.NewEndDate.ToString("d MMM yyyy"))));

                        taskIds.Add(task.Id);
                    }

                    updateTask.StartDate = childResult.NewStartDate;
                    updateTask.EndDate = childResult.NewEndDate;
                });

                // When the collected text passes 10000 characters it is written as one audit row,
                // and a fresh auditer starts the next part.
                if (!string.IsNullOrEmpty(auditer.ToString()) && (auditer.ToString().Length > 10000))
                {
                    //save it
                    _tableUnitOfWork.ProjectAudits.Add(elasticRequest.OrganisationId, elasticRequest.ProjectId,
                        _unitOfWork.CurrentUser.UserName,
                        _userIdentityService.GetUserFullName(_unitOfWork.CurrentUser.UserName),
                        auditer.ToString());

                    //get next part and continue
                    auditer = new ObjectAuditer();
                }
            }

            // Writes any audit text left over after the last chunk.
            if (!string.IsNullOrEmpty(auditer.ToString()))
            {
                //save it
                _tableUnitOfWork.ProjectAudits.Add(elasticRequest.OrganisationId, elasticRequest.ProjectId,
                    _unitOfWork.CurrentUser.UserName,
                    _userIdentityService.GetUserFullName(_unitOfWork.CurrentUser.UserName),
                    auditer.ToString());
            }

            // With no tasks in the stage, StartDate and EndDate keep whatever defaults TaskDates
            // has.
            if (taskStartDates.Any())
            {
                // The result spans the earliest start and latest end of all tasks, blocked ones
                // included.
                result.StartDate = taskStartDates.Min();
            }

            if (taskEndDates.Any())
            {
                result.EndDate = taskEndDates.Max();
            }

            result.TaskIds = taskIds;

            return result;
        }

        /// <summary>
        /// Remove resources from a task
        /// </summary>
        public void RemoveResourceEstimateFast(TaskResourceEstimatedProgress taskResourceEstimatedProgress)
        {
            // Passed straight to the repository; no SaveChanges follows here.
            _unitOfWork.Tasks.RemoveResourceEstimateFast(taskResourceEstimatedProgress);
        }

        /// <summary>
        /// Add a task - Fast
        /// </summary>
        public Task AddFast(Task task)
        {
            // Delegates to the repository without the sort, colour or position handling that
            // Create applies.
            return _unitOfWork.Tasks.AddFast(task);
        }

        /// <summary>
        /// Get tasks for project through staffprojects
        /// </summary>
        public List<Task> GetByProjectFast(long organisationId, long projectId)
        {
            // Delegates to the repository query for the project's tasks.
            return _unitOfWork.Tasks.GetByProjectFast(organisationId, projectId);
        }

        /// <summary>
        /// Reads the task's dates as wall-clock times in the organisation's time zone and rewrites
        /// them as UTC. The same task instance is changed and returned, and null dates are left
        /// null.
        /// </summary>
        public Task ConvertDatesToUtc(long organisationId, Task task)
        {
            var organisation = _unitOfWork.Organisations.GetById(organisationId);
            if (task.StartDate.HasValue)
            {
                task.StartDate =
                    DateTime.SpecifyKind(task.StartDate.Value, DateTimeKind.Unspecified)
                        .ToUtcTime(organisation.TimeZoneId);
            }

            if (task.EndDate.HasValue)
            {
                task.EndDate =
                    DateTime.SpecifyKind(task.EndDate.Value, DateTimeKind.Unspecified)
                        .ToUtcTime(organisation.TimeZoneId);
            }

            if (task.CompletedDate.HasValue)
            {
                task.CompletedDate =
                    DateTime.SpecifyKind(task.CompletedDate.Value, DateTimeKind.Unspecified)
                        .ToUtcTime(organisation.TimeZoneId);
            }

            return task;
        }

        /// <summary>
        /// The reverse of ConvertDatesToUtc: each present date is marked as UTC and then converted
        /// to the organisation's local time, changing the passed task in place.
        /// </summary>
        public Task ConvertDatesToLocal(long organisationId, Task task)
        {
            var organisation = _unitOfWork.Organisations.GetById(organisationId);
            if (task.StartDate.HasValue)
            {
                task.StartDate =
                    DateTime.SpecifyKind(task.StartDate.Value, DateTimeKind.Utc)
                        .AsLocalTime(organisation.TimeZoneId);
            }

            if (task.EndDate.HasValue)
            {
                task.EndDate =
                    DateTime.SpecifyKind(task.EndDate.Value, DateTimeKind.Utc)
                        .AsLocalTime(organisation.TimeZoneId);
            }

            if (task.CompletedDate.HasValue)
            {
                task.CompletedDate =
                    DateTime.SpecifyKind(task.CompletedDate.Value, DateTimeKind.Utc)
                        .AsLocalTime(organisation.TimeZoneId);
            }

            return task;
        }

        /// <summary>
        /// list tasks assigned to a staff with status and percentage filter
        /// </summary>
        public IPagingList<OpenTask> FindTasksAssignedToStaff(long organisationId, TaskCriteria taskCriteria, string timezoneId)
        {
            // The time zone id is passed through for the repository to use with the criteria.
            return _unitOfWork.Tasks
                .FindTasksAssignedToStaff(organisationId, taskCriteria, timezoneId);
        }


        /// <summary>
        /// search tasks based on name
        /// </summary>
        public IPagingList<Task> SearchTasks(long organisationId, TaskCriteria taskCriteria, string timezoneId)
        {
            // Name search, paging and the time zone handling all happen in the repository.
            return _unitOfWork.Tasks.SearchTasks(organisationId, taskCriteria, timezoneId);
        }

        /// <summary>
        /// Assign an emloyee to a task
        /// </summary>
        public void AssignToTasks(long? taskId, long? contactId, long organisationId)
        {
            // Both ids may be null and are passed through unchanged; there is no SaveChanges here.
            _unitOfWork.Tasks.AssignToTasks(taskId, contactId, organisationId);
        }

        public bool CheckTaskAssignedToStaff(long taskId, long contactId)
        {
            // Asks the repository whether the contact is assigned to the task, without any
            // organisation scope.
            return _unitOfWork.Tasks.CheckTaskAssignedToStaff(taskId, contactId);
        }

    }
}
