/*
 * Reads and changes a project's work breakdown through the practice context. Phases hold stages,
 * stages hold tasks, and tasks hold staff budget lines (TaskRateStaff). UpdateTask edits one task
 * and its assignments, calling AddTaskRateStaffToContextAsTaskAssignment and then
 * SetRateVariationForTaskRate for each new assignee, while UpdatePositions renumbers the whole
 * tree. Every forecast view goes through buildWorkBreakdown, which turns stored phases, stages and
 * tasks into Forecast* objects. The staff variants first turn resourcing estimates into weekly
 * hours with GetWeeklyHours and pass those weeks, and the stage ids found in them, into
 * buildWorkBreakdown. Nothing here saves, so changed entities stay tracked until the caller saves
 * the context.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data.Entity;
using System.Data.Entity.SqlServer;
using System.Linq;
using Bralario.Data.Abstract;
using Bralario.Infrastructure;
using Bralario.L10n;
using Bralario.Models;

namespace Bralario.Data.Concrete
{
    /// <summary>
    /// Keeps a project's work breakdown: task updates (with their staff assignments), the order of
    /// phases, stages and tasks, and the forecast views of the breakdown. Changes are made on the
    /// context and saved by the caller.
    /// </summary>
    public class WorkBreakdownRepository : IWorkBreakdownRepository
    {
        /// <summary>
        /// Context used for every query and for adding or removing TaskRateStaff rows; turning off
        /// its global filters here lasts for its lifetime.
        /// </summary>
        private IPracticeDbContext _db;
        private ITableUnitOfWork _tableUnitOfWork;
        /// <summary>
        /// Supplies the current user's date and the invoice, rate variation and stage resourcing
        /// summary repositories.
        /// </summary>
        private IDatabaseUnitOfWork _unitOfWork;

        /// <summary>
        /// The task fields an update copies (and audits) from the edited task.
        /// </summary>
        private static readonly List<string> taskFields = new List<string>
        {
            "Name", "Note", "Color", "Number", "Type", "List", "MilestoneId", "TimesheetTaskId", "ExpenseTypeId",
            "StartDate", "EndDate", "DueDate", "BlockAllDays", "CompletePercent", "BudgetEstimate",
            "IsActive", "IsUtilised", "ExcludeFromUtilisation"
        };

        public WorkBreakdownRepository(IPracticeDbContext db, ITableUnitOfWork tableUnitOfWork, IDatabaseUnitOfWork unitOfWork)
        {
            _db = db;
            _tableUnitOfWork = tableUnitOfWork;
            _unitOfWork = unitOfWork;
        }

        /// <summary>
        /// Copies the edited task onto the stored one (auditing each changed field), moves it when
        /// a stage or sort is given, and brings its assignments in line with task.Staff: new
        /// assignees get a budget line at their default rate, deleted ones lose theirs. Returns the
        /// stored task.
        /// </summary>
        public Task UpdateTask(long organisationId, long projectId, Task task, ObjectAuditer objectAuditer, List<Task> wbExistingTasks = null)
        {
            // A task found in wbExistingTasks is matched by Id alone, without the organisation and
            // project checks of the database query, and its TaskRateStaffs are used as already
            // loaded. Only when it is absent is the task queried, with its assignments included.
            var existing = wbExistingTasks?.FirstOrDefault(t => t.Id == task.Id)
                ?? _db.Tasks.Include(t => t.TaskRateStaffs)
                    .FirstOrDefault(t => t.OrganisationId == organisationId && t.ProjectId == projectId && t.Id == task.Id);
            // A wrong id, or a task from another organisation or project, stops the update before
            // anything changes.
            if (existing == null)
            {
                throw new ValidationException(Strings.RecordNotFound);
            }

            // The audit must come before the copying below, because it compares the incoming task
            // with the stored values; after the copy no field would differ.
            objectAuditer.Audit(task, existing, taskFields, existing.Name);

            existing.Name = task.Name;
            existing.Note = task.Note;
            existing.Color = task.Color;
            existing.Number = task.Number;
            existing.Type = task.Type;
            existing.List = task.List;
            existing.MilestoneId = task.MilestoneId;
            existing.TimesheetTaskId = task.TimesheetTaskId;
            existing.ExpenseTypeId = task.ExpenseTypeId;
            existing.StartDate = task.StartDate;
            existing.EndDate = task.EndDate;
            existing.DueDate = task.DueDate;
            existing.BlockAllDays = task.BlockAllDays;
            existing.CompletePercent = task.CompletePercent;
            existing.BudgetEstimate = task.BudgetEstimate;
            existing.IsActive = task.IsActive;
            existing.IsUtilised = task.IsUtilised;
            existing.ExcludeFromUtilisation = task.ExcludeFromUtilisation;
            // A StageId of 0 or less keeps the task in its current stage, so a partial edit does
            // not move it.
            if (task.StageId > 0)
            {
                existing.StageId = task.StageId;
            }
            // Position moves only together with Sort. For example, an edit with Sort 0 and
            // Position 3 changes neither value.
            if (task.Sort > 0)
            {
                existing.Sort = task.Sort;
                existing.Position = task.Position;
            }

            // Reaching 100% stamps the user's date once; anything less clears it.
            if (existing.CompletePercent >= 100m)
            {
                // The date sent with the edit wins, then any date already stored, then today in
                // the user's time. So a task that is saved again at 100% keeps its first
                // completion date unless a new one is given.
                existing.CompletedDate = task.CompletedDate ?? existing.CompletedDate ?? _unitOfWork.CurrentUser.UserNow.Date;
            }
            else
            {
                existing.CompletedDate = null;
            }

            // A null Staff list leaves every assignment as it is. Only entries flagged Delete
            // remove a line, so assignees simply left out of the list are kept.
            if (task.Staff != null)
            {
                // New lines are added to this collection below, so it must exist even for a task
                // loaded without any.
                if (existing.TaskRateStaffs == null)
                {
                    existing.TaskRateStaffs = new List<TaskRateStaff>();
                }
                // The stage is looked up once, using the StageId that may have just been set, so
                // every new line in the loop shares the same instance.
                var stage = existing.Stage ?? _db.Stages.FirstOrDefault(s => s.OrganisationId == organisationId && s.Id == existing.StageId);

                // Entries with no contact are skipped entirely.
                foreach (var assign in task.Staff.Where(a => a.ContactId != 0))
                {
                    // A known line id is matched first. If the id is given but not found, line
                    // stays null and, unless the entry is flagged Delete, a new line is created
                    // instead.
                    var line = assign.TaskRateStaffId > 0
                        ? existing.TaskRateStaffs.FirstOrDefault(r => r.Id == assign.TaskRateStaffId)
                        : existing.TaskRateStaffs.FirstOrDefault(r => r.ContactId == assign.ContactId);

                    // Deleting a contact that has no line is a no-op and writes no audit text.
                    if (assign.Delete)
                    {
                        if (line != null)
                        {
                            // The line is removed from the task's collection and also from the
                            // context's set, so the row is marked deleted rather than only
                            // detached from the task.
                            existing.TaskRateStaffs.Remove(line);
                            _db.TaskRateStaff.Remove(line);
                            objectAuditer.AddText(Strings.XYZABCWasDeleted.FormatString(Strings.Staff, assign.Name));
                        }
                    }
                    else if (line == null)
                    {
                        // This throws a ValidationException when the contact has no default rate.
                        // Fields already copied above stay changed on the tracked task, but
                        // nothing has been saved.
                        var newLine = AddTaskRateStaffToContextAsTaskAssignment(organisationId, assign.ContactId);
                        // Task and Stage must be set before SetRateVariationForTaskRate, because
                        // that method reads their dates and ids to choose the variation.
                        newLine.Task = existing;
                        newLine.Stage = stage;
                        newLine.StageId = existing.StageId;
                        newLine.OfficeId = existing.OfficeId;
                        newLine.EstimatedProgress = assign.EstimatedProgress;
                        SetRateVariationForTaskRate(organisationId, newLine);
                        // Adding the line here keeps the collection current, so a later entry for
                        // the same contact in this call finds it by ContactId instead of adding a
                        // second line.
                        existing.TaskRateStaffs.Add(newLine);
                        objectAuditer.AddText(Strings.XYZABCWasAdded.FormatString(Strings.Staff, assign.Name));
                    }
                    else
                    {
                        // For an existing line only EstimatedProgress changes; its rate and budget
                        // figures are kept.
                        line.EstimatedProgress = assign.EstimatedProgress;
                    }
                }
            }

            return existing;
        }

        /// <summary>
        /// Renumbers the project's phases, stages and tasks in their current order: Sort runs in
        /// steps of 10 through phases, their stages and the stages' tasks, and Position counts from 1
        /// within each parent. With projectPhases off, stage positions run across the whole project.
        /// </summary>
        public void UpdatePositions(long organisationId, long projectId, bool projectPhases)
        {
            // Turns off the HideTemplateStages filter so the stage load below is not limited by
            // it. Nothing in this class turns it back on, so later queries on this context run
            // without it too.
            _db.DisableGlobalFilter("HideTemplateStages");
            // All three levels are loaded up front and renumbered in memory, so the changes are
            // tracked and saved together by the caller.
            var phases = _db.Phases.Where(p => p.OrganisationId == organisationId && p.ProjectId == projectId).ToList();
            var stages = _db.Stages.Where(s => s.OrganisationId == organisationId && s.ProjectId == projectId).ToList();
            var tasks = _db.Tasks.Where(t => t.OrganisationId == organisationId && t.ProjectId == projectId).ToList();

            // One counter runs through the whole tree, so Sort orders phases, stages and tasks as
            // a single sequence.
            long sort = 0;
            int phasePosition = 0;
            int projectStagePosition = 0;

            // Stages whose phase is missing are ordered after the phases, as one group.
            var phaseGroups = phases.OrderBy(p => p.Sort).ThenBy(p => p.Id).Select(p => new { Phase = p, Stages = stages.Where(s => s.PhaseId == p.Id) }).ToList();
            // This group has no Phase, so it takes no Sort or Position itself. It also picks up
            // stages whose PhaseId points at a phase not in this project's list.
            phaseGroups.Add(new { Phase = (Phase)null, Stages = stages.Where(s => s.PhaseId == null || !phases.Any(p => p.Id == s.PhaseId)) });

            foreach (var group in phaseGroups)
            {
                if (group.Phase != null)
                {
                    // Worked example: phase P1 with stage S1 (tasks T1, T2) and stage S2, plus a
                    // loose stage S3, gets Sort P1 10, S1 20, T1 30, T2 40, S2 50, S3 60.
                    group.Phase.Sort = sort += 10;
                    group.Phase.Position = ++phasePosition;
                }

                int stagePosition = 0;
                foreach (var stage in group.Stages.OrderBy(s => s.Sort).ThenBy(s => s.Id))
                {
                    stage.Sort = sort += 10;
                    // In the example above, with projectPhases on, S1 is 1, S2 is 2 and S3
                    // restarts at 1 in the loose group. With it off, S3 is 3.
                    stage.Position = projectPhases ? ++stagePosition : ++projectStagePosition;

                    int taskPosition = 0;
                    // Ties on Sort are broken by Id, so the result is stable. Tasks whose StageId
                    // matches no loaded stage keep their old numbers.
                    foreach (var task in tasks.Where(t => t.StageId == stage.Id).OrderBy(t => t.Sort).ThenBy(t => t.Id))
                    {
                        task.Sort = sort += 10;
                        task.Position = ++taskPosition;
                    }
                }
            }
        }

        public ForecastWorkBreakdown GetForecastWorkBreakdownByProjectId(long organisationId, long projectId, ProjectCriteria projectCriteria = null)
        {
            // Template projects and stages are shown only when the criteria ask for them. Null
            // criteria means they are not shown.
            var includeTemplates = projectCriteria != null && projectCriteria.IncludeTemplates;
            return buildWorkBreakdown(organisationId, projectId, includeTemplates, null, null);
        }

        /// <summary>
        /// Adds to each stage its forecast by month from currentMonth on and its invoiced amounts by
        /// month from the month before; each phase gets the month totals of its stages.
        /// </summary>
        public ForecastWorkBreakdown GetForecastWorkBreakdownWithMonthlyForecastByProjectId(long organisationId, long projectId, DateTime currentMonth)
        {
            var wbs = buildWorkBreakdown(organisationId, projectId, false, null, null);
            // Forecasts are taken from the first day of currentMonth, so a mid-month date still
            // includes that whole month.
            var fromMonth = currentMonth.FirstDayOfMonth();

            var forecasts = _db.Forecasts.Where(f => f.OrganisationId == organisationId && f.ProjectId == projectId && f.IsActive && f.Date >= fromMonth).ToList();

            foreach (var phase in wbs.Phases)
            {
                foreach (var stage in phase.Stages)
                {
                    // Forecasts are grouped by calendar month. For example, amounts of 100 and 50
                    // in one month give a single entry with Total 150, and months without
                    // forecasts are absent rather than zero.
                    stage.ForecastMonthTotals = forecasts.Where(f => f.StageId == stage.Id)
                        .GroupBy(f => f.Date.FirstDayOfMonth())
                        .Select(grp => toMonthTotal(grp.Key, grp))
                        .OrderBy(m => m.Date)
                        .ToList();
                    // Invoiced totals start one month earlier than forecasts, so the month just
                    // finished is included.
                    stage.InvoiceMonthTotals = _unitOfWork.Invoices.GetInvoiceStageTotalsFromDateGroupedByMonth(organisationId, stage.Id, fromMonth.AddMonths(-1));
                }

                // Stage months are summed per month into the phase, including the phase that holds
                // loose stages. For example, stage A with 150 and stage B with 30 in the same
                // month give a phase Total of 180.
                phase.ForecastMonthTotals = phase.Stages.SelectMany(s => s.ForecastMonthTotals)
                    .GroupBy(m => m.Date)
                    .Select(grp => new ForecastMonthTotal
                    {
                        Date = grp.Key,
                        Total = grp.Sum(m => m.Total),
                        InternalBudgetTotal = grp.Sum(m => m.InternalBudgetTotal),
                        InternalNetInvoiceTotalExTax = grp.Sum(m => m.InternalNetInvoiceTotalExTax),
                        ExternalBudgetTotal = grp.Sum(m => m.ExternalBudgetTotal),
                        ExternalNetInvoiceTotalExTax = grp.Sum(m => m.ExternalNetInvoiceTotalExTax),
                        ExpensesBudgetTotal = grp.Sum(m => m.ExpensesBudgetTotal),
                        ExpensesNetInvoiceTotalExTax = grp.Sum(m => m.ExpensesNetInvoiceTotalExTax),
                        GrossNetInvoiceTotalExTax = grp.Sum(m => m.GrossNetInvoiceTotalExTax)
                    })
                    .OrderBy(m => m.Date)
                    .ToList();
            }

            return wbs;
        }

        /// <summary>
        /// Only the stages the staff member is resourced on, each with that member's hours by week.
        /// </summary>
        public ForecastWorkBreakdown GetForecastWorkBreakdownByProjectIdAndStaffId(long organisationId, long projectId, long staffId)
        {
            // This stays a query, so GetWeeklyHours can combine it with the date table in SQL.
            var estimates = _db.ResourcingEstimates.Where(e => e.OrganisationId == organisationId && e.ProjectId == projectId && e.StaffId == staffId);
            var weeks = GetWeeklyHours(_db, estimates, null, null);

            // Only stages that have weekday hours for this staff member are kept. When no week
            // rows come back, the empty id list removes every stage and every phase, so Phases
            // ends up empty.
            return buildWorkBreakdown(organisationId, projectId, false, weeks.Select(w => w.Key).Distinct().ToList(), weeks);
        }

        /// <summary>
        /// The stages of an internal project on which the staff member has hours between startDate
        /// and endDate, with those hours by week (weeks outside the dates are left out).
        /// </summary>
        public List<ForecastStage> GetForecastWorkBreakdownForInternalProjectByStaffId(long organisationId,
            long projectId, long staffId, DateTime startDate, DateTime endDate)
        {
            // Only estimates that overlap the range in some way are taken; GetWeeklyHours then
            // counts just the days inside it.
            var estimates = _db.ResourcingEstimates.Where(e => e.OrganisationId == organisationId && e.ProjectId == projectId && e.StaffId == staffId
                && e.StartDate <= endDate && e.EndDate >= startDate);
            var weeks = GetWeeklyHours(_db, estimates, startDate, endDate);

            var wbs = buildWorkBreakdown(organisationId, projectId, false, weeks.Select(w => w.Key).Distinct().ToList(), weeks);
            // The phases are flattened, so the stages come back in phase order and then in stage
            // Sort order.
            return wbs.Phases.SelectMany(p => p.Stages).ToList();
        }

        /// <summary>
        /// A budget line for the staff member at their default rate, not yet tied to a task or
        /// stage; the caller sets those. Added to the context unless addToContext is false.
        /// </summary>
        public TaskRateStaff AddTaskRateStaffToContextAsTaskAssignment(long organisationId, long staffId, bool addToContext = true)
        {
            // Takes the first default rate found for the contact; a contact with no default rate
            // gives null.
            var defaultRate = _db.StaffRates.Where(r => r.OrganisationId == organisationId && r.ContactId == staffId && r.IsDefault)
                .Select(r => r.Rate).FirstOrDefault();
            if (defaultRate == null)
            {
                throw new ValidationException("The staff member does not have a default rate specified");
            }

            // Budget figures start at zero. The line has no task, stage or office until the caller
            // sets them.
            var taskRateStaff = new TaskRateStaff
            {
                OrganisationId = organisationId,
                ContactId = staffId,
                RateId = defaultRate.Id,
                Rate = defaultRate,
                BudgetAmount = 0,
                BudgetUnits = 0,
                Total = 0
            };

            // With addToContext false the line is returned unattached, and adding it to the
            // context is left to the caller.
            if (addToContext)
            {
                _db.TaskRateStaff.Add(taskRateStaff);
            }

            return taskRateStaff;
        }

        /// <summary>
        /// Picks the rate variation of the line's rate that applies to its stage: on the stage's
        /// rates date, else its budget date, else the task's start, else today.
        /// </summary>
        public TaskRateStaff SetRateVariationForTaskRate(long organisationId, TaskRateStaff taskRateStaff)
        {
            var stage = taskRateStaff.Stage;
            // For example, a stage with no RatesForDate but a BudgetDate uses that BudgetDate. A
            // line with no stage or task uses today in the user's time.
            var date = stage?.RatesForDate ?? stage?.BudgetDate ?? taskRateStaff.Task?.StartDate ?? _unitOfWork.CurrentUser.UserNow.Date;
            // A stage that has not been saved yet (ProjectId 0) gives way to the task's project,
            // and with neither the value is 0.
            var projectId = stage != null && stage.ProjectId > 0 ? stage.ProjectId : (taskRateStaff.Task?.ProjectId ?? 0);
            var stageId = stage != null && stage.Id > 0 ? stage.Id : 0;

            var variation = _unitOfWork.RateVariations.FindVariationForRateOnDate(organisationId, taskRateStaff.RateId, date,
                projectId, stageId, 0, taskRateStaff.ContactId ?? 0, stage?.RateGroupId ?? 0);

            // When no variation applies, both the variation and its id are cleared, so an earlier
            // choice does not linger.
            taskRateStaff.RateVariation = variation;
            taskRateStaff.RateVariationId = variation?.Id;

            return taskRateStaff;
        }

        #region Helpers

        /// <summary>
        /// One row of weekly hours: the stage or project (Key) and the ISO week with its hours.
        /// </summary>
        internal class WeeklyHoursRow
        {
            /// <summary>
            /// Filled by GetWeeklyHours with the estimate's StageId, and buildWorkBreakdown matches
            /// it against stage ids.
            /// </summary>
            public long Key { get; set; }
            public long ProjectId { get; set; }
            public ResourcingWeeklyHours Week { get; set; }
        }

        /// <summary>
        /// Staff hours of the estimates by ISO week, keyed by stage: each weekday (Monday to
        /// Friday) inside an estimate's dates adds its staff hours per day. Optional dates limit the
        /// days counted.
        /// </summary>
        internal static List<WeeklyHoursRow> GetWeeklyHours(IPracticeDbContext db, IQueryable<ResourcingEstimate> estimates, DateTime? from, DateTime? to)
        {
            // With SQL Server's default DATEFIRST, WEEKDAY 2 to 6 is Monday to Friday.
            var weekdays = new List<int> { 2, 3, 4, 5, 6 };
            // A missing bound becomes the widest DateTime value on that side, so it does not
            // narrow the days counted.
            var fromDate = from ?? DateTime.MinValue;
            var toDate = to ?? DateTime.MaxValue;

            // The date table gives one row per estimate per calendar day in its span, so each
            // weekday adds that estimate's StaffHoursPerDay once.
            var days = from line in estimates
                       from day in db.DateDimensions
                       where day.Date >= line.StartDate && day.Date <= line.EndDate
                             && day.Date >= fromDate && day.Date <= toDate
                             && weekdays.Contains((int)SqlFunctions.DatePart("WEEKDAY", day.Date).Value)
                       select new
                       {
                           // Year is the ISO week-numbering year: moving the day by 26 minus its
                           // ISO week lands inside the right year. For example, a late-December
                           // day in week 1 moves 25 days forward into January, and an
                           // early-January day in week 53 moves 27 days back into December.
                           line.StageId,
                           line.ProjectId,
                           Week = SqlFunctions.DatePart("ISO_WEEK", day.Date),
                           Year = SqlFunctions.DatePart("YEAR", SqlFunctions.DateAdd("day", 26 - SqlFunctions.DatePart("ISO_WEEK", day.Date), day.Date)),
                           Hours = line.StaffHoursPerDay ?? 0,
                           day.Date
                       };

            // Hours add up across estimates, but Days counts distinct dates. For example, two
            // estimates on one stage over a full week at 4 and 3 hours a day give Hours 35 and
            // Days 5.
            return days.GroupBy(d => new { d.StageId, d.ProjectId, d.Year, d.Week })
                .Select(grp => new
                {
                    grp.Key.StageId,
                    grp.Key.ProjectId,
                    Year = grp.Key.Year.Value,
                    Week = grp.Key.Week.Value,
                    Hours = grp.Sum(d => d.Hours),
                    Days = grp.Select(d => d.Date).Distinct().Count()
                })
                .ToList()
                .Select(w => new WeeklyHoursRow
                {
                    Key = w.StageId,
                    ProjectId = w.ProjectId,
                    Week = new ResourcingWeeklyHours { Year = w.Year, WeekNo = w.Week, Hours = w.Hours, NumberOfWorkDays = w.Days }
                })
                .OrderBy(w => w.Week.Year).ThenBy(w => w.Week.WeekNo)
                .ToList();
        }

        private static ForecastMonthTotal toMonthTotal(DateTime month, IEnumerable<Forecast> forecasts)
        {
            // Sums each amount of one month's forecasts; an empty group would give zeros.
            return new ForecastMonthTotal
            {
                Date = month,
                Total = forecasts.Sum(f => f.Amount),
                InternalBudgetTotal = forecasts.Sum(f => f.InternalAmount),
                InternalNetInvoiceTotalExTax = forecasts.Sum(f => f.InternalNetInvoiceAmountExTax),
                ExternalBudgetTotal = forecasts.Sum(f => f.ExternalAmount),
                ExternalNetInvoiceTotalExTax = forecasts.Sum(f => f.ExternalNetInvoiceAmountExTax),
                ExpensesBudgetTotal = forecasts.Sum(f => f.ExpensesAmount),
                ExpensesNetInvoiceTotalExTax = forecasts.Sum(f => f.ExpensesNetInvoiceAmountExTax),
                GrossNetInvoiceTotalExTax = forecasts.Sum(f => f.GrossNetInvoiceAmountExTax)
            };
        }

        /// <summary>
        /// The forecast view of the project's phases, stages (with resourcing summaries and tasks)
        /// and the date span. With stageIds given, only those stages are kept, and weeks adds each
        /// stage's hours by week.
        /// </summary>
        private ForecastWorkBreakdown buildWorkBreakdown(long organisationId, long projectId, bool includeTemplates, List<long> stageIds, List<WeeklyHoursRow> weeks)
        {
            // These filters stay off on the context after this call, since nothing here turns them
            // back on.
            if (includeTemplates)
            {
                _db.DisableGlobalFilter("HideTemplateProjects");
                _db.DisableGlobalFilter("HideTemplateStages");
            }

            var result = new ForecastWorkBreakdown();
            // Used below for stages that have no start or end date and to decide whether a stage
            // has started.
            var today = _unitOfWork.CurrentUser.UserNow.Date;

            var phases = _db.Phases.Where(p => p.OrganisationId == organisationId && p.ProjectId == projectId).OrderBy(p => p.Sort).ToList();
            // Only active stages are listed, and the stage Status is included for its name.
            var stageQuery = _db.Stages.Include(s => s.Status).Where(s => s.OrganisationId == organisationId && s.ProjectId == projectId && s.IsActive);
            if (stageIds != null)
            {
                // stageIds set to null means all stages. An empty list keeps none, and it also
                // changes which phases are shown, as the group filter below shows.
                stageQuery = stageQuery.Where(s => stageIds.Contains(s.Id));
            }
            var stages = stageQuery.OrderBy(s => s.Sort).ToList();
            var ids = stages.Select(s => s.Id).ToList();
            // Only active tasks of the stages kept above are loaded, in Sort order.
            var tasks = _db.Tasks.Where(t => t.OrganisationId == organisationId && t.ProjectId == projectId && ids.Contains(t.StageId) && t.IsActive)
                .OrderBy(t => t.Sort).ToList();
            var taskIds = tasks.Select(t => t.Id).ToList();
            // To-do counts are fetched once for all tasks and looked up per task below. A task
            // with no links gets 0 from FirstOrDefault.
            var todoCounts = _db.ToDoLinks.Where(l => l.OrganisationId == organisationId && l.TaskId != null && taskIds.Contains(l.TaskId.Value))
                .GroupBy(l => l.TaskId.Value)
                .Select(grp => new { TaskId = grp.Key, Total = grp.Count(), Completed = grp.Count(l => l.ToDo.Completed) })
                .ToList();

            // A stage outside any phase of the project is listed under a phase of its own.
            var groups = phases.Select(p => new { p.Id, p.Name, Stages = stages.Where(s => s.PhaseId == p.Id).ToList() }).ToList();
            // These are stages with no phase, or with a PhaseId that is not among this project's
            // phases.
            var loose = stages.Where(s => !phases.Any(p => p.Id == s.PhaseId)).ToList();
            if (loose.Count > 0)
            {
                // The group for loose stages has Id 0 and an empty name, and it is added only when
                // such stages exist.
                groups.Add(new { Id = 0L, Name = string.Empty, Stages = loose });
            }

            // With no stage filter, phases without stages are still listed. With a filter, only
            // phases that kept a stage appear.
            foreach (var group in groups.Where(g => stageIds == null || g.Stages.Count > 0))
            {
                var phase = new ForecastPhase { Id = group.Id, Name = group.Name };

                foreach (var stage in group.Stages)
                {
                    // A stage with only a start date ends on that date, and one with neither date
                    // spans today alone. The NoStartDate and NoEndDate flags record which dates
                    // were filled in.
                    var forecastStage = new ForecastStage
                    {
                        Id = stage.Id,
                        Name = stage.Name,
                        StartDate = stage.StartDate ?? today,
                        EndDate = stage.EndDate ?? stage.StartDate ?? today,
                        NoStartDate = !stage.StartDate.HasValue,
                        NoEndDate = !stage.EndDate.HasValue,
                        SuccessFactor = stage.SuccessFactor,
                        FeeTypeId = stage.FeeTypeId,
                        ForecastFee = stage.RevenueForecast,
                        MinimumFee = stage.NetInvoiceTotalExTax,
                        MaximumFee = stage.ContractAmount,
                        NonBillable = stage.FeeTypeId == FeeType.NonBillable,
                        StatusId = stage.StatusId,
                        Status = stage.Status?.Name,
                        StatusTypeId = stage.StatusTypeId,
                        StatusType = WellKnownConstants.ProjectStatusTypes.ContainsKey(stage.StatusTypeId) ? WellKnownConstants.ProjectStatusTypes[stage.StatusTypeId] : string.Empty,
                        HasContractFee = stage.ConstructionFeeInclude,
                        ForecastDistributionTypeId = stage.ForecastDistributionTypeId,
                        IsBudgetAutoGenerated = stage.IsBudgetAutoGenerated,
                        WorkingDaysInStage = stage.StartDate.HasValue && stage.EndDate.HasValue ? workingDays(stage.StartDate.Value, stage.EndDate.Value) : 0,
                        CustomForecastWarning = stage.CustomForecastWarning,
                        InternalCustomForecastWarning = stage.InternalCustomForecastWarning,
                        ExternalCustomForecastWarning = stage.ExternalCustomForecastWarning,
                        ExpensesCustomForecastWarning = stage.ExpensesCustomForecastWarning,
                        InternalBudgetTotal = stage.InternalBudgetTotal,
                        InternalNetInvoiceTotalExTax = stage.InternalNetInvoiceTotalExTax,
                        ExternalBudgetTotal = stage.ExternalBudgetTotal,
                        ExternalNetInvoiceTotalExTax = stage.ExternalNetInvoiceTotalExTax,
                        ExpensesBudgetTotal = stage.ExpensesBudgetTotal,
                        ExpensesNetInvoiceTotalExTax = stage.ExpensesNetInvoiceTotalExTax,
                        GrossNetInvoiceTotalExTax = stage.InternalNetInvoiceTotalExTax + stage.ExternalNetInvoiceTotalExTax + stage.ExpensesNetInvoiceTotalExTax,
                        NetInvoiceTotalExTax = stage.NetInvoiceTotalExTax,
                        InternalRevenueForecastDistributionTypeId = stage.InternalRevenueForecastDistributionTypeId,
                        ExternalRevenueForecastDistributionTypeId = stage.ExternalRevenueForecastDistributionTypeId,
                        ExpensesRevenueForecastDistributionTypeId = stage.ExpensesRevenueForecastDistributionTypeId,
                        CPI = stage.CPI,
                        SPI = stage.SPI,
                        HasStageStarted = stage.StartDate.HasValue && stage.StartDate.Value <= today,
                        EstimatedValuePercentage = stage.EstimatedValuePercentage,
                        EstimatedProgress = stage.EstimatedProgress,
                        ResourcingSummaries = _unitOfWork.StageResourcingSummaries.GetByStageId(organisationId, stage.Id, false),
                        Tasks = tasks.Where(t => t.StageId == stage.Id).Select(t => new ForecastTask
                        {
                            Id = t.Id,
                            StageId = t.StageId,
                            Name = t.Name,
                            StartDate = t.StartDate,
                            EndDate = t.EndDate,
                            Type = t.Type,
                            CompletePercent = t.CompletePercent,
                            CompletedDate = t.CompletedDate,
                            TotalTodoCount = todoCounts.Where(c => c.TaskId == t.Id).Select(c => c.Total).FirstOrDefault(),
                            CompletedTodoCount = todoCounts.Where(c => c.TaskId == t.Id).Select(c => c.Completed).FirstOrDefault()
                        }).ToList()
                    };

                    if (weeks != null)
                    {
                        // The week rows come only from GetWeeklyHours, keyed by stage id, so
                        // stages without hours get an empty list.
                        forecastStage.WeeklyHoursSummary = weeks.Where(w => w.Key == stage.Id).Select(w => w.Week).ToList();
                    }

                    phase.Stages.Add(forecastStage);
                }

                // The phase fee is the sum of the forecast fees of the stages listed here, not a
                // stored phase value.
                phase.ForecastFee = phase.Stages.Sum(s => s.ForecastFee);
                if (weeks != null)
                {
                    // Hours add up per week, but work days take the maximum, because the stages
                    // share the same calendar days. For example, 12 hours over 3 days plus 20
                    // hours over 5 days give 32 hours and 5 days.
                    phase.WeeklyHoursSummary = phase.Stages.SelectMany(s => s.WeeklyHoursSummary)
                        .GroupBy(w => new { w.Year, w.WeekNo })
                        .Select(grp => new ResourcingWeeklyHours { Year = grp.Key.Year, WeekNo = grp.Key.WeekNo, Hours = grp.Sum(w => w.Hours), NumberOfWorkDays = grp.Max(w => w.NumberOfWorkDays) })
                        .OrderBy(w => w.Year).ThenBy(w => w.WeekNo)
                        .ToList();
                }
                result.Phases.Add(phase);
            }

            // The date span covers the listed stages only. With no stages, MinStartDate and
            // MaxEndDate keep whatever ForecastWorkBreakdown starts them at.
            var allStages = result.Phases.SelectMany(p => p.Stages).ToList();
            if (allStages.Count > 0)
            {
                result.MinStartDate = allStages.Min(s => s.StartDate);
                result.MaxEndDate = allStages.Max(s => s.EndDate);
            }

            return result;
        }

        /// <summary>
        /// Counts the days from start to end inclusive, so a Friday to the following Monday gives
        /// 2, and an end before the start gives 0.
        /// </summary>
        private static int workingDays(DateTime start, DateTime end)
        {
            var days = 0;
            for (var day = start.Date; day <= end.Date; day = day.AddDays(1))
            {
                // Every Monday to Friday counts; no holiday calendar is consulted.
                if (day.DayOfWeek != DayOfWeek.Saturday && day.DayOfWeek != DayOfWeek.Sunday)
                {
                    days++;
                }
            }
            return days;
        }

        #endregion
    }
}
