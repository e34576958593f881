/*
 * Converts between the task model and its JSON form. CopyFromTask builds a TaskJson from a Task:
 * it reads names and positions from the loaded Project, Stage and Phase, and copies dates both as
 * day-only values and in integer form. It also fills budgets, assigned staff, notes and to-do
 * counts from their collections. UpdateFromTaskJson goes the other way and writes only scalar
 * fields back onto an existing Task. The showBudgetAndRates flag is passed into every
 * TaskRateStaffJson conversion, so budget and rate figures appear only when the caller asks for
 * them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bralario.Infrastructure;
using Bralario.Models.Api.v3;

namespace Bralario.Models.Api.v2
{
    public class TaskJson : BaseForecastJson
    {
        #region Public Properties

        public long Id { get; set; }
        public long ProjectId { get; set; }
        public long StageId { get; set; }
        public string StageName { get; set; }
        public long WorkBreakdownId { get; set; }
        public long Sort { get; set; }
        public string Number { get; set; }
        public long ExpenseTypeId { get; set; }
        public string ExpenseType { get; set; }
        public decimal CompletePercent { get; set; }
        public string Name { get; set; }
        public string Note { get; set; }
        public bool CanDelete { get; set; }
        public bool CanChangetask { get; set; }
        public decimal Percent { get; set; }
        public string Color { get; set; }
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        public DateTime CreatedDate { get; set; }
        public DateTime? CompletedDate { get; set; }
        public string CreatedBy { get; set; }
        public DateTime UpdatedDate { get; set; }
        public string UpdatedBy { get; set; }

        public int UpdatedDateAsInt { get; set; }
        public int StartDateAsInt { get; set; }
        public int EndDateAsInt { get; set; }
        public int CreatedDateAsInt { get; set; }
        public int CompletedDateAsInt { get; set; }

        public bool BlockAllDays { get; set; }
        public decimal? BudgetAmount { get; set; }
        public decimal? BudgetUnits { get; set; }
        public int TargetSortPositionTaskId { get; set; }
        public string Tags { get; set; }
        public int Position { get; set; }
        public int StagePosition { get; set; }
        public int PhasePosition { get; set; }
        public decimal UnitSummary { get; set; }
        public decimal TotalExTaxSummary { get; set; }
        public long NoteCount { get; set; }
        public long TransactionCount { get; set; }
        public long BudgetCount { get; set; }
        public int UnAllocatedHours { get; set; }
        public bool IsTimerRunning { get; set; }
        public bool Delete { get; set; }
        public bool IsLocked { get; set; }
        public bool IsTemplate { get; set; }
        public bool IsUtilised { get; set; }
        public long? TimesheetTaskId { get; set; }
        public int Type { get; set; }

        public List<TaskRateJson> TaskRates { get; set; }
        public List<TaskAssignJson> Staff { get; set; }
        public List<TaskRateStaffJson> Budgets { get; set; }
        public List<NoteJson> Notes { get; set; }

        public string ProjectName { get; set; }
        public AddressJson ProjectAddress { get; set; }
        public string ProjectNumber { get; set; }

        public long PhaseId { get; set; }
        public string PhaseName { get; set; }
        public bool EnablePhases { get; set; }
        public bool ShowCompleted { get; set; }
        public int CompletedTodoCount { get; set; }
        public int TotalTodoCount { get; set; }

        #endregion

        #region Constructor

        /// <summary>
        /// TaskRates, Staff and Budgets start as empty lists, so CopyFromTask can append to Staff
        /// directly. Notes is left null and is created only when the model has notes.
        /// </summary>
        public TaskJson()
        {
            Delete = false;
            TaskRates = new List<TaskRateJson>();
            Staff = new List<TaskAssignJson>();
            Budgets = new List<TaskRateStaffJson>();
        }

        #endregion

        #region Static Methods

        public static TaskJson CopyFromTask(Task model, List<ToDoCount> todoCounts = null,
            bool showBudgetAndRates = false)
        {
            // Missing navigation properties fall back to defaults: PhaseId, StagePosition,
            // PhasePosition and ExpenseTypeId become 0, StageName and ExpenseType become empty
            // strings, EnablePhases becomes false, and an empty Color becomes "#aaa". When
            // TimesheetTaskId has a value, IsUtilised comes from the linked TimesheetTask rather
            // than the task itself. With showBudgetAndRates false the budget totals stay null.
            // With it true they are sums over TaskRateStaffs: null if that collection is null, 0
            // if it is empty.
            var result = new TaskJson
            {
                Id = model.Id,
                ProjectId = model.ProjectId,
                ProjectName = model.Project?.Name,
                ProjectAddress = model.Project != null ? model.Project.Address.CopyToNew<AddressJson>() : null,
                ProjectNumber = model.Project?.Number,
                PhaseId = model.Stage?.Phase?.Id ?? 0,
                PhaseName = model.Stage?.Phase?.Name,
                EnablePhases = model.Project?.EnablePhases ?? false,
                StageId = model.StageId,
                StageName = model.Stage == null ? "" : model.Stage.Name,
                Name = model.Name,
                Note = model.Note == null ? "" : model.Note,
                WorkBreakdownId = 0,
                Sort = model.Sort,
                Number = model.Number,
                Position = model.Position,
                StagePosition = model.Stage == null ? 0 : model.Stage.Position,
                PhasePosition = model.Stage?.Phase == null ? 0 : model.Stage.Phase.Position,
                ExpenseTypeId = model.ExpenseTypeId ?? 0,
                ExpenseType = model.ExpenseType != null ? model.ExpenseType.Name : "",
                Percent = model.CompletePercent,
                CompletePercent = model.CompletePercent,
                Color = string.IsNullOrEmpty(model.Color) ? "#aaa" : model.Color,
                CreatedDate = model.CreatedDate,
                CreatedBy = model.CreatedBy,
                UpdatedDate = model.UpdatedDate,
                UpdatedBy = model.UpdatedBy,
                StartDate = model.StartDate,
                StartDateAsInt = model.StartDate.HasValue ? model.StartDate.Value.DateToInt() : 0,
                EndDate = model.EndDate,
                EndDateAsInt = model.EndDate.HasValue ? model.EndDate.Value.DateToInt() : 0,
                CreatedDateAsInt = model.CreatedDate.DateToInt(),
                UpdatedDateAsInt = model.UpdatedDate.DateToInt(),
                CompletedDateAsInt = model.CompletedDate.HasValue ? model.CompletedDate.Value.DateToInt() : 0,
                BlockAllDays = model.BlockAllDays,
                Tags = model.Tags,
                Delete = model.Delete,
                IsTemplate = model.IsTemplate,
                TimesheetTaskId = model.TimesheetTaskId,
                IsUtilised = model.TimesheetTaskId.HasValue ? model.TimesheetTask.IsUtilised : model.IsUtilised,
                Type = model.Type,
                BudgetAmount = showBudgetAndRates ? model.TaskRateStaffs?.Sum(t => t.BudgetAmount) : null,
                BudgetUnits = showBudgetAndRates ? model.TaskRateStaffs?.Sum(t => t.BudgetUnits) : null,
            };


            // Replaces the StartDate copied above with one holding only year, month and day, so
            // the time is dropped and the Kind is Unspecified; for example, 14:30 on a day becomes
            // midnight of that day. StartDateAsInt was computed from the value before it was cut.
            if (model.StartDate != null)
            {
                result.StartDate = new DateTime(model.StartDate.Value.Year, model.StartDate.Value.Month,
                    model.StartDate.Value.Day);
            }

            if (model.EndDate != null)
            {
                result.EndDate = new DateTime(model.EndDate.Value.Year, model.EndDate.Value.Month,
                    model.EndDate.Value.Day);
            }

            // CompletedDate is not set in the initializer. It stays null unless the model has one,
            // and then it gets the same day-only treatment.
            if (model.CompletedDate != null)
            {
                result.CompletedDate = new DateTime(model.CompletedDate.Value.Year, model.CompletedDate.Value.Month,
                    model.CompletedDate.Value.Day);
            }

            // Only the first entry with this task's id is used. With no match, or no list at all,
            // both counts stay 0.
            if (todoCounts != null)
            {
                var todoCount = todoCounts.FirstOrDefault(t => t.TaskId == model.Id);
                if (todoCount != null)
                {
                    result.CompletedTodoCount = todoCount.CompletedCount;
                    result.TotalTodoCount = todoCount.TotalCount;
                }
            }

            // Replaces the empty list from the constructor. When TaskRateStaffs is null, Budgets
            // stays empty rather than null.
            if (model.TaskRateStaffs != null)
            {
                result.Budgets = model.TaskRateStaffs.Select(r =>
                        TaskRateStaffJson.CopyFromTaskRateStaff(r, showBudgetAndRates))
                    .ToList();
            }

            // Each assignment is appended to the Staff list created in the constructor.
            if (model.TaskAssigns != null)
            {
                model.TaskAssigns.ToList().ForEach(ta =>
                {
                    result.Staff.Add(TaskAssignJson.CopyFromTaskAssign(ta));
                });
            }

            // Created only here, so a task whose Notes is null gives a TaskJson whose Notes is
            // null, unlike the other three lists.
            if (model.Notes != null)
            {
                result.Notes = new List<NoteJson>();
                model.Notes.ForEach(note =>
                {
                    result.Notes.Add(NoteJson.CopyToJson(note));
                });
            }

            return result;
        }

        /// <summary>
        /// Writes the JSON values back onto an existing task, including Id and ProjectId. Color is
        /// written only when non-empty and ExpenseTypeId only when non-zero, so an empty or zero
        /// value keeps the stored one. StartDate and EndDate are copied as given, null included.
        /// The rate, staff, budget and note lists are not written.
        /// </summary>
        public static void UpdateFromTaskJson(Task task, TaskJson taskJson)
        {
            task.Id = taskJson.Id;
            task.ProjectId = taskJson.ProjectId;
            task.Name = taskJson.Name;
            task.Note = taskJson.Note;
            task.CompletePercent = taskJson.CompletePercent;
            if (!string.IsNullOrEmpty(taskJson.Color))
                task.Color = taskJson.Color;
            task.StartDate = taskJson.StartDate;
            task.EndDate = taskJson.EndDate;
            task.BlockAllDays = taskJson.BlockAllDays;
            task.StageId = taskJson.StageId;
            task.Tags = taskJson.Tags;
            if (taskJson.ExpenseTypeId != 0)
                task.ExpenseTypeId = taskJson.ExpenseTypeId;
            task.Sort = taskJson.Sort;
            task.Delete = taskJson.Delete;
            task.Position = taskJson.Position;
            task.IsTemplate = taskJson.IsTemplate;
        }

        #endregion
    }
}
