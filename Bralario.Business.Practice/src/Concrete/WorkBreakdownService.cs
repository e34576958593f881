/*
 * Reads, saves and reshapes a project's work breakdown of phases, stages and tasks, and builds
 * forecast views of it. The save path starts at the three-argument UpdateWorkBreakdownStructure,
 * which validates and normalises the incoming tree and then passes it to the longer overload. That
 * overload inserts, updates or deletes phases, and through UpdateStageCollection and
 * UpdateTaskCollection their stages and tasks, recording changes in one ObjectAuditer that is
 * stored as a project audit. An Id below zero marks a new item, an Id above zero an existing one,
 * and new items flagged Delete are skipped. The read methods number items by position, move task
 * dates between UTC and the organisation's time zone, and split an internal project's weekly hours
 * into runs of consecutive weeks.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;

using Bralario.Business.Practice.Abstract;
using Bralario.Data.Abstract;
using Bralario.Identity.Abstract;
using Bralario.Models;
using Bralario.Infrastructure;
using Bralario.L10n;

using dataImplement = Bralario.Data.Concrete;
using Bralario.Business.Common;

namespace Bralario.Business.Practice.Concrete
{
    public class WorkBreakdownService
        : BaseSecurityService
        , IWorkBreakdownService
    {
        #region Constructor & Properties

        /// <summary>
        /// Entity repositories, the current user and SaveChanges all come from this unit of work.
        /// Project audit rows are written through _table instead, at each of the three places in
        /// this class that add an audit.
        /// </summary>
        private IDatabaseUnitOfWork _db;
        private IProjectStatusService _projectStatusService;
        /// <summary>
        /// Used in this class only for ProjectAudits.Add, so audit text reaches storage separately
        /// from the entity changes tracked by _db.
        /// </summary>
        private ITableUnitOfWork _table;
        private ITagService _tagService;
        private IWorkbreakdownTemplateService _workbreakdownTemplateService;
        private IStageService _stageService;
        private ITaskService _taskService;
        private IPhaseService _phaseService;
        private IUserIdentityService _userIdentityService;
        private IProjectsService _projectsService;
        private ISubscriptionService _subscriptionService;
        private IResourcingEstimateService _resourcingEstimateService;
        private IResourcingService _resourcingService;
        private IStaffService _staffService;
        private IOrganisationsService _organisationsService;

        /// <summary>
        /// securityService is passed to the base class; every other dependency is kept in its
        /// matching field without any checks.
        /// </summary>
        public WorkBreakdownService(
              IDatabaseUnitOfWork db
            , ITableUnitOfWork table
            , ISecurityService securityService
            , ITagService tagService
            , IWorkbreakdownTemplateService workbreakdownTemplateService
            , IPhaseService phaseService
            , IProjectStatusService projectStatusService
            , ISubscriptionService subscriptionService
            , IStageService stageService
            , ITaskService taskService
            , IUserIdentityService userIdentityService
            , IProjectsService projectsService
            , IResourcingEstimateService resourcingEstimateService
            , IResourcingService resourcingService
            , IStaffService staffService
            , IOrganisationsService organisationService
            )
            : base(securityService)
        {
            _db = db;
            _table = table;
            _workbreakdownTemplateService = workbreakdownTemplateService;
            _subscriptionService = subscriptionService;
            _tagService = tagService;
            _stageService = stageService;
            _taskService = taskService;
            _projectStatusService = projectStatusService;
            _userIdentityService = userIdentityService;
            _phaseService = phaseService;
            _projectsService = projectsService;
            _resourcingEstimateService = resourcingEstimateService;
            _resourcingService = resourcingService;
            _staffService = staffService;
            _organisationsService = organisationService;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// The repository renumbers positions for the project and is told whether the organisation
        /// works with phases, which it reads from the security matrix's ProjectPhases flag.
        /// </summary>
        public void UpdatePositions(long organisationId, long projectId)
        {
            bool projectPhases = SecurityMatrix(organisationId).ProjectPhases;
            _db.WorkBreakdown.UpdatePositions(organisationId, projectId, projectPhases);
        }

        /// <summary>
        /// Builds the edit view of a project's breakdown. If checkExistanceOfWorkBreakdown is set
        /// and the project has an empty, non-null phase list, a default breakdown is created first,
        /// so an editor never opens a project with no phases. Then phases are loaded with their
        /// stages and tasks, stage fee type names are filled in, construction cost fields are
        /// copied from the project, and display numbers are derived from positions. The user's two
        /// dismissal flags come from the current user's profile.
        /// </summary>
        public WorkBreakdownStructure GetWorkBreakdownByProjectId(long organisationId, long projectId, bool checkExistanceOfWorkBreakdown = true)
        {
            var project = _projectsService.GetById(organisationId, projectId);
            var wbs = new WorkBreakdownStructure
            {
                ProjectPhases = SecurityMatrix(organisationId).ProjectPhases,
                EnablePhases = project.EnablePhases,
                WbsEditHeaderMessageDismissed = _userIdentityService.GetUserProfile(_db.CurrentUser.UserName).WbsEditHeaderMessageDismissed,
                WbsVideoDismissed = _userIdentityService.GetUserProfile(_db.CurrentUser.UserName).WbsVideoDismissed,
                ProjectStatusTypeId = project.StatusTypeId
            };

            // A null Phases list does not count as empty here, so it does not trigger creation of
            // the default breakdown.
            if (checkExistanceOfWorkBreakdown && (project.Phases != null && !project.Phases.Any()))
            {
                var organisation = _db.Organisations.GetById(organisationId);
                // The owner of the organisation's subscription becomes the project manager before
                // the default breakdown is created, so the new stages have a manager contact to
                // use.
                var owner = _subscriptionService.GetOwner(organisationId, organisation.SubscriptionId);

                project.ManagerContactId = owner.Id;

                // The zeros fill the first four numeric arguments, the project fee is passed as
                // is, and Strings.ProfessionalServices is passed as the last argument.
                _projectsService.CreateDefaultWorkBreakdown(organisationId, project, 0, 0.00M, 0.00M, 0.00M, project.Fee, Strings.ProfessionalServices);
            }

            // Phases are loaded after the possible default creation, so a breakdown created just
            // above is included in the result.
            wbs.Phases = _db.Phases.AllforProjectIncludingStagesAndTasks(organisationId, projectId).ToList();

            // Each stage's FeeType name comes from a separate lookup by FeeTypeId. When the lookup
            // finds nothing, the stage keeps whatever FeeType text it already had.
            wbs.Phases.SelectMany(c => c.Stages).ToList().ForEach(stage =>
            {
                var feeType = _db.FeeTypes.GetById(stage.FeeTypeId);

                if (feeType != null)
                    stage.FeeType = feeType.Name;
            });

            wbs.ProjectConstructionCosts.ConstructionTotalValue = project.ConstructionTotalValue;
            wbs.ProjectConstructionCosts.ConstructionTotalVariations = project.ConstructionTotalVariations;
            wbs.ProjectConstructionCosts.ConstructionPercent = project.ConstructionPercent;
            wbs.ProjectConstructionCosts.ConstructionFee = project.ConstructionFee;
            wbs.ProjectConstructionCosts.ConstructionFeeAllocateToCompleteStages = project.ConstructionFeeAllocateToCompleteStages.HasValue ? project.ConstructionFeeAllocateToCompleteStages : null;

            // Worked example: with phases enabled, phase position 2 and stage position 3 give
            // stage number "2.3". Without phases the stage number is just "3". A phase number is
            // always its own position.
            wbs.Phases.ForEach(phase =>
            {
                phase.Number = phase.Position.ToString();

                phase.Stages.ToList().ForEach(stage =>
                {
                    if (project.EnablePhases)
                    {
                        stage.Number = phase.Number.ToString() + "." + stage.Position.ToString();
                    }
                    else
                    {
                        stage.Number = stage.Position.ToString();
                    }
                    // A null task list is replaced with an empty one, so callers can walk
                    // stage.Tasks without a null check.
                    if (stage.Tasks == null)
                    {
                        stage.Tasks = new List<Task>();
                    }
                    stage.Tasks.ToList().ForEach(task =>
                    {
                        if (project.EnablePhases)
                        {
                            // A task is numbered after its stage ("phase.stage" with phases,
                            // "stage" without), followed by its own position.
                            task.Number = phase.Number.ToString() + "." + stage.Position.ToString() + "." + task.Position.ToString();
                        }
                        else
                        {
                            task.Number = stage.Position.ToString() + "." + task.Position.ToString();
                        }
                    });
                });
            });

            return wbs;
        }

        /// <summary>
        /// The status is built by the factory lambda and handed to
        /// ApplicationDataCache.GetOrAddSeconds. The key is built from both ids, for example
        /// WorkbreakdownStatus_organisationId_5_projectId_42, and 300 is passed as the lifetime.
        /// </summary>
        public WorkBreakdownStatus GetWorkbreakdownStatus(long organisationId, long projectId)
        {
            return ApplicationDataCache.GetOrAddSeconds(string.Format("WorkbreakdownStatus_organisationId_{0}_projectId_{1}", organisationId, projectId), 300, () =>
            {
                var project = _projectsService.GetById(organisationId, projectId);

                var workbreakdownStatus = new WorkBreakdownStatus
                {
                    UsePhases = SecurityMatrix(organisationId).ProjectPhases,
                    CanEditWorkBreakdown = SecurityMatrix(organisationId).ProjectCanEditWorkBreakdown,
                    ProjectStatusId = project.StatusId,
                    ProjectStatusTypeId = project.StatusTypeId,
                    ProjectIsBudgetAutoGenerated = project.Stages.All(s => s.IsBudgetAutoGenerated)

                };

                return workbreakdownStatus;
            });
        }

        /// <summary>
        /// Stores the flag against the current user's name, which is also where
        /// GetWorkBreakdownByProjectId reads it.
        /// </summary>
        public void UpdateWbsEditHeaderMessageDismissed(bool WbsEditHeaderMessageDismissed)
        {
            _userIdentityService.UpdateWbsEditHeaderMessageDismissed(_db.CurrentUser.UserName, WbsEditHeaderMessageDismissed);
        }

        /// <summary>
        /// Stores the flag against the current user's name, which is also where
        /// GetWorkBreakdownByProjectId reads it.
        /// </summary>
        public void UpdateWbsVideoDismissed(bool wbsVideoDismissed)
        {
            _userIdentityService.UpdateWbsVideoDismissed(_db.CurrentUser.UserName, wbsVideoDismissed);
        }

        public IList<FeeType> GetFeeTypes()
        {
            return _db.FeeTypes.GetAll();
        }

        /// <summary>
        /// The amount is the rate variation's Value multiplied by units. For example, a Value of
        /// 150 and 7.5 units give 1125. The variation is looked up by organisation and id, with
        /// false passed as the third argument.
        /// </summary>
        public decimal CalculateBudgetAmount(long organisationId, decimal units, long rateVariationId, DateTime? startDate)
        {
            var rateVaraitionResult = _db.RateVariations.GetById(organisationId, rateVariationId, false);

            return rateVaraitionResult.Value * units;
        }

        public void DuplicateItems(IList<WbsDuplicate> duplicates)
        {
            if (duplicates == null || duplicates.Count == 0)
                return;

            _db.SaveChanges();
        }

        #region Save

        /// <summary>
        /// Entry point for saving an edited breakdown. Validation runs before any change, so a
        /// ValidationException leaves nothing modified. Stage fields are then normalised and task
        /// dates converted to UTC, the overload persists the tree, and positions are renumbered.
        /// After that, invoice transactions on fee type 30 stages are written off, tags are synced,
        /// budgets flagged for deletion are removed, and project dates are reset from the stages
        /// before the final SaveChanges.
        /// </summary>
        public WorkBreakdownStructure UpdateWorkBreakdownStructure(long organisationId, long projectId, WorkBreakdownStructure wbs)
        {

            // The project is loaded with its tags because the final _projectsService.Update call
            // passes project.Tags back.
            var project = _projectsService.GetByIdWithTags(organisationId, projectId);

            ValidateWorkBreakdownStructure(organisationId, projectId, wbs);

            // Each phase's stages go through normalisation before anything is saved. Fee values
            // are reset by fee type and zero foreign keys become null, and phases without a stage
            // list are left alone.
            wbs.Phases.ForEach(phase =>
            {
                if (phase.Stages != null)
                {
                    CleanupTaskRates(phase.Stages.ToList());
                    CleanupForeignKeys(phase.Stages.ToList());
                    SetStageFeeValues(phase.Stages.ToList());

                    foreach (var stg in phase.Stages)
                    {
                        if (stg.Tasks != null)
                        {
                            // true selects the UTC direction, because the overload stores task
                            // dates in UTC.
                            ConvertTaskDates(stg.Tasks.ToList(), organisationId, true);
                        }
                    }
                }
            });

            // The user's full name is resolved once here and used by the overload for every audit
            // entry it writes.
            var result = UpdateWorkBreakdownStructure(organisationId, projectId, SecurityMatrix(organisationId).ProjectPhases, _userIdentityService.GetUserFullName(_db.CurrentUser.UserName), wbs);

            // Positions are renumbered only after the overload has saved, so any newly inserted
            // phases, stages and tasks are included.
            _db.WorkBreakdown.UpdatePositions(organisationId, projectId, SecurityMatrix(organisationId).ProjectPhases);

            wbs.Phases.ForEach(phase =>
            {
                if (phase.Stages != null)
                {
                    foreach (var stage in phase.Stages)
                    {
                        // For each stage with fee type 30, its transactions with StatusId 20 are
                        // written off one by one. A single audit entry then lists the count,
                        // today's UTC short date and each transaction's DisplaySummary.
                        if (stage.FeeTypeId == 30)
                        {
                            // All of the stage's transactions are fetched and filtered in memory,
                            // and only StatusId 20 is kept.
                            List<Transaction> NonZeroInvoiceTransaction = _db.Transactions.GetAllByStageId(organisationId, stage.Id)
                                .Where(t => t.StatusId == 20)
                                .ToList();

                            if (NonZeroInvoiceTransaction.Count > 0)
                            {
                                List<ValidationResult<Transaction>> successfullTnsactions = new List<ValidationResult<Transaction>>();

                                foreach (var tran in NonZeroInvoiceTransaction)
                                {
                                    _db.Transactions.WriteOff(organisationId, tran.Id);

                                    // The list exists only to supply the count in the audit text,
                                    // which equals the number of transactions written off.
                                    successfullTnsactions.Add(new ValidationResult<Transaction>(tran));
                                }

                                var objectAuditer = new ObjectAuditer { IncludeChangeCount = false };
                                var currentDate = DateTime.UtcNow.ToShortDateString();

                                // The ObjectAuditer is created with IncludeChangeCount false, so
                                // the text here carries the count itself.
                                objectAuditer.AddText(Strings.XYZTransactionsWereWrittenOff.FormatString(successfullTnsactions.Count(), currentDate));

                                foreach (var tran in NonZeroInvoiceTransaction)
                                {
                                    objectAuditer.AddText(tran.DisplaySummary);
                                }

                                if (!string.IsNullOrEmpty(objectAuditer.ToString()))
                                {
                                    _table.ProjectAudits.Add(organisationId, projectId,
                                                           _db.CurrentUser.UserName,
                                                           _userIdentityService.GetUserFullName(_db.CurrentUser.UserName),
                                                           objectAuditer.ToString());
                                }
                            }
                        }
                    }
                }
            });

            //Add/Update/Delete Tags
            wbs.Phases.ForEach(phase =>
            {
                if (phase.Stages == null)
                {
                    return;
                }

                phase.Stages.ToList().ForEach(stage =>
                {
                    // Stage tags are synced with parent type 8 and task tags with parent type 9,
                    // using the ids the overload has just saved. The same false argument is passed
                    // in both calls.
                    _tagService.UpdatetagsforParent(organisationId, 8, stage.Id, stage.Tags, false);

                    if (stage.Tasks != null)
                    {
                        stage.Tasks.ToList().ForEach(task =>
                        {
                            _tagService.UpdatetagsforParent(organisationId, 9, task.Id, task.Tags, false);
                        });
                    }

                });
            });

            // All budgets of the project are loaded in one query and then filtered per stage in
            // memory, instead of querying each stage.
            var budgets = _db.TaskRateStaff.GetByProjectId(organisationId, projectId);

            wbs.Phases.Where(phase => phase.Stages != null).SelectMany(phase => phase.Stages).Where(stage => stage.DeleteBudget)
                .ToList().ForEach(stage =>
                {
                    if (!stage.IsBudgetAutoGenerated)
                    {
                        budgets.Where(budget => budget.StageId == stage.Id).ToList().ForEach(budget =>
                        {
                            _db.TaskRateStaff.Delete(organisationId, budget.Id);
                        });
                    }
                });

            // Update projectstart and projectEnd dates based upon its stages.

            if (project.Stages != null && project.Stages.Count() > 0)
            {
                // The Count check above means DefaultIfEmpty never adds a default here. Min and
                // Max over nullable dates skip nulls and return null only when every stage lacks
                // that date.
                project.StartDate = project.Stages.DefaultIfEmpty().Min(s => s.StartDate);
                project.EndDate = project.Stages.DefaultIfEmpty().Max(s => s.EndDate);
            }
           
            // The project, with its recomputed dates, is saved with its current manager contact
            // and tags, and the final SaveChanges flushes this together with the write-offs, tag
            // changes and budget deletions.
            _projectsService.Update(project, project.ManagerContactId, project.Tags);
            _db.SaveChanges();

            return result;
        }

        /// <summary>
        /// Each task is passed to the task service's UTC or local conversion, chosen by toUtc, with
        /// the organisation id for the time zone.
        /// </summary>
        private void ConvertTaskDates(List<Task> tasks, long organisationId, bool toUtc)
        {

            tasks.ForEach(t =>
                {
                    if (toUtc)
                    {
                        t = _taskService.ConvertDatesToUtc(organisationId, t);
                    }
                    else
                    {
                        t = _taskService.ConvertDatesToLocal(organisationId, t);
                    }
                });
        }

        /// <summary>
        /// Loads the forecast tree and converts each task's start and end from UTC to the
        /// organisation's time zone. Stages listed in the criteria's StageIdsResourceTableView get
        /// weekly resourcing data attached to their summaries. When IncludeDateRange is set, it
        /// also works out the earliest start and latest end across the criteria, the stages and the
        /// converted task dates.
        /// </summary>
        public ForecastWorkBreakdown GetForecastWorkBreakdownByProjectId(long organisationId, long projectId, ProjectCriteria projectCriteria = null)
        {
            var wbs = _db.WorkBreakdown.GetForecastWorkBreakdownByProjectId(organisationId, projectId, projectCriteria);
            var organisation = _organisationsService.GetById(organisationId);

            var minStartDates = new List<DateTime>();
            var maxEndDates = new List<DateTime>();
            var stageIdsForResourceView = new List<long>();

            if (projectCriteria != null && projectCriteria.IncludeDateRange)
            {
                // Seeding both lists from the criteria means Min and Max below always have at
                // least one value when IncludeDateRange is set, so they cannot throw on an empty
                // list.
                minStartDates.Add(projectCriteria.MinStartDate); // Min StartDate on Project Level
                maxEndDates.Add(projectCriteria.MaxEndDate); // Max EndDate on Project Level
            }

            if (projectCriteria != null && projectCriteria.StageIdsResourceTableView != null && projectCriteria.StageIdsResourceTableView.Any())
            {
                // Left as an empty list when the criteria give no ids, so the Contains check below
                // finds nothing and no stage is enriched.
                stageIdsForResourceView = projectCriteria.StageIdsResourceTableView.ToList();
            }

            foreach (var phase in wbs.Phases)
            {
                foreach (var stage in phase.Stages)
                {
                    if (projectCriteria != null && projectCriteria.IncludeDateRange)
                    {
                        minStartDates.Add(stage.StartDate); // Min StartDate on Stage Level
                        maxEndDates.Add(stage.EndDate); // Max EndDate on Stage Level
                    }

                    if (stageIdsForResourceView.Contains(stage.Id))
                    {
                        //Create stage resource table view
                        //Note: At the moment this can only be done for visible fields in the stage resource table view section
                        var weeklyResourceDataForStage = _resourcingService.GetStageResourceSummaryWeeklyHoursByStageId(organisationId, stage.Id);

                        // Each weekly row is attached to the stage summary whose Id matches its
                        // StageResourcingSummaryId. Rows with no matching summary are dropped.
                        foreach (var weekData in weeklyResourceDataForStage)
                        {
                            // Enrich summary with weekly data
                            var summary = stage.ResourcingSummaries.Where(summ => summ.Id == weekData.StageResourcingSummaryId).FirstOrDefault();

                            if (summary != null)
                            {
                                summary.ResourceEstimateWeeklyData.Add(weekData);
                            }
                        }
                    }

                    foreach (var task in stage.Tasks)
                    {
                        //Offset task dates from utc back to organisation timezone
                        if (task.StartDate.HasValue)
                        {
                            // The stored value is marked as UTC before AsLocalTime converts it
                            // with the organisation's time zone id. The converted value, not the
                            // UTC one, goes into the date range.
                            task.StartDate = DateTime.SpecifyKind(task.StartDate.Value, DateTimeKind.Utc).AsLocalTime(organisation.TimeZoneId);

                            if (projectCriteria != null && projectCriteria.IncludeDateRange)
                            {
                                minStartDates.Add(task.StartDate.Value); // Min StartDate on task Level
                            }
                        }

                        if (task.EndDate.HasValue)
                        {
                            task.EndDate = DateTime.SpecifyKind(task.EndDate.Value, DateTimeKind.Utc).AsLocalTime(organisation.TimeZoneId);

                            if (projectCriteria != null && projectCriteria.IncludeDateRange)
                            {
                                maxEndDates.Add(task.EndDate.Value); // Max EndDate on task Level
                            }
                        }
                    }
                }
            }

            if (projectCriteria != null && projectCriteria.IncludeDateRange)
            {
                // Set min StartDate and max EndDate on the project
                wbs.MinStartDate = minStartDates.Min();
                wbs.MaxEndDate = maxEndDates.Max();
            }

            return wbs;
        }

        /// <summary>
        /// Returns the repository's result unchanged, with no date conversion or enrichment.
        /// </summary>
        public ForecastWorkBreakdown GetForecastWorkBreakdownByProjectIdAndStaffId(long organisationId, long projectId, long staffId)
        {
            var wbs = _db.WorkBreakdown.GetForecastWorkBreakdownByProjectIdAndStaffId(organisationId, projectId, staffId);

            return wbs;
        }

        /// <summary>
        /// Turns an internal project's per-staff weekly hours into forecast stages. Rows are
        /// grouped by stage id, and each stage's hours are summed per ISO year and week. Each run
        /// of consecutive weeks becomes its own copy of the stage, starting on the Monday of its
        /// first week and ending on the Sunday of its last. All copies go into one synthetic phase
        /// with Id -1. With no rows, that phase has an empty stage list.
        /// </summary>
        public ForecastWorkBreakdown GetForecastWorkBreakdownForInternalProjectByStaffId(long organisationId, long projectId, long staffId, DateTime startDate, DateTime endDate)
        {
            var wbs = _db.WorkBreakdown.GetForecastWorkBreakdownForInternalProjectByStaffId(organisationId, projectId, staffId, startDate, endDate);
            
            var result = new ForecastWorkBreakdown();

            var stages = new List<ForecastStage>();

            if (wbs.Count > 0)
            {
                // Distinct stage ids in the order they first appear. A stage's index in this list
                // becomes InternalStageOrder on every copy made from it.
                var stageGroups = wbs.GroupBy(grp => grp.Id).Select(s => s.Key).ToList();

                foreach (var stageId in stageGroups)
                {
                    var internalStageList = stageGroups.IndexOf(stageId);

                    var stageInfo = wbs.Where(s => s.Id == stageId).ToList();

                    if (stageInfo != null)
                    {
                        // Rows sharing a stage id are merged, and their hours are summed per year
                        // and week. For example, two rows each holding 8 hours for week 12 give
                        // one entry of 16 hours. The entries are ordered by year, then week.
                        var weeksWithHoursGrouped = stageInfo.SelectMany(s => s.WeeklyHoursSummary).OrderBy(w => w.Year).ThenBy(w => w.WeekNo).GroupBy(grp => new { grp.Year, grp.WeekNo }).Select(s =>
                                                   new ResourcingWeeklyHours
                                                   {
                                                       Year = s.Key.Year,
                                                       WeekNo = s.Key.WeekNo,
                                                       Hours = s.Sum(line => line.Hours)
                                                   }).ToList();

                        DateTime weekToBeAddedToStageList = DateTime.MinValue;
                        List<ResourcingWeeklyHours> allWeeksToBeUsedInStage = new List<ResourcingWeeklyHours>();

                        // This stage will be used later on and once any record found missing, this will be updated later.
                        var internalStageVale = stageInfo[0].CopyToNew();
                        internalStageVale.InternalStageOrder = internalStageList;

                        for (int i = 0; i < weeksWithHoursGrouped.Count; i++)
                        {
                            var weekInfo = weeksWithHoursGrouped[i];

                            // Monday of the ISO week. previous starts one week earlier, so on the
                            // first iteration the gap test below can never fire.
                            var current = weekInfo.Year.FirstDateOfWeekISO8601(weekInfo.WeekNo);

                            var previous = current.AddDays(-7);
                            var currentsunday = current.LastDayOfWeek(); // Sunday
                            var previoussunday = previous.LastDayOfWeek();

                            if (i != 0)
                            {
                                // From the second week on, previous is the Monday of the prior
                                // entry in the sorted list, and previoussunday is the end of the
                                // run that a gap closes.
                                previous = weeksWithHoursGrouped[i - 1].Year.FirstDateOfWeekISO8601(weeksWithHoursGrouped[i - 1].WeekNo);
                                previoussunday = previous.LastDayOfWeek();
                            }

                            if (i == 0)
                            {
                                weekToBeAddedToStageList = current;
                            }

                            // A gap exists when this week's Monday is not exactly seven days after
                            // the previous entry's Monday. Comparing dates keeps this right across
                            // a year boundary, such as the last ISO week of one year followed by
                            // week 1 of the next. Worked example: weeks 10, 11 and 13 give a run
                            // of weeks 10 to 11, ending on week 11's Sunday. It is emitted when
                            // week 13 is reached, and week 13 then starts a new run.
                            if (current != previous.AddDays(7)) // Missing week
                            {
                                // Save data into list

                                AddInternalStageToList(weekToBeAddedToStageList, previoussunday, stages, internalStageVale, allWeeksToBeUsedInStage);

                                weekToBeAddedToStageList = current;

                                // Clearing is possible because AddInternalStageToList copies the
                                // week entries into a new list, so runs already emitted keep their
                                // weeks.
                                allWeeksToBeUsedInStage.Clear();
                            }

                            // The last week is added to the current run, which is then emitted
                            // ending on that week's Sunday. Without this, the final run would
                            // never reach the list.
                            if (i == weeksWithHoursGrouped.Count() - 1)
                            {
                                allWeeksToBeUsedInStage.Add(weekInfo);

                                AddInternalStageToList(weekToBeAddedToStageList, currentsunday, stages, internalStageVale, allWeeksToBeUsedInStage);
                            }
                            else
                            {
                                allWeeksToBeUsedInStage.Add(weekInfo);
                            }
                        }
                    }
                }
            }

            // The name is a literal English string rather than a localised one, and Id -1 keeps
            // this phase apart from any stored phase id.
            result.Phases = new List<ForecastPhase> { new ForecastPhase { Id = -1, Name = "Internal phase", Stages = stages } };

            return result;
        }

        /// <summary>
        /// Each call adds a fresh copy of the template stage with its own dates and its own new
        /// list of weekly hours. This is why the caller can clear and reuse its week list after the
        /// call.
        /// </summary>
        private void AddInternalStageToList(DateTime startDate, DateTime endDate, List<ForecastStage> stageList, ForecastStage internalStage, List<ResourcingWeeklyHours> weekData)
        {
            var stage = internalStage.CopyToNew();
            stage.StartDate = startDate;
            stage.EndDate = endDate;
            stage.WeeklyHoursSummary = new List<ResourcingWeeklyHours>();
            stage.WeeklyHoursSummary.AddRange(weekData.Select(x => x));

            stageList.Add(stage);
        }

        /// <summary>
        /// Loads the monthly forecast tree. Every stage with no invoice month totals gets one
        /// zero-valued entry dated the first day of the month before currentMonth, so each stage
        /// has at least one row. For example, a currentMonth in March gives an entry dated the
        /// first of February.
        /// </summary>
        public ForecastWorkBreakdown GetForecastWorkBreakdownWithMonthlyForecastByProjectId(long organisationId, long projectId, DateTime currentMonth)
        {
            var wbs = _db.WorkBreakdown.GetForecastWorkBreakdownWithMonthlyForecastByProjectId(organisationId, projectId, currentMonth);

            foreach (var phase in wbs.Phases)
            {
                foreach (var stage in phase.Stages)
                {
                    if (stage.InvoiceMonthTotals.Count == 0)
                        stage.InvoiceMonthTotals.Add(new InvoiceMonthTotal()
                        {
                            Date = currentMonth.AddMonths(-1).FirstDayOfMonth(),
                            AdjustedAmountExTax = 0.00M,
                            NetInvoiceTotalExTax = 0.00M
                        });
                }
            }

            return wbs;
        }

        /// <summary>
        /// Throws a ValidationException naming the first stage that breaks a rule, and changes
        /// nothing. When the project's status type is 10, each stage must have status type 10, 50
        /// or 60, and must not end before it starts. For every project, a stage with fee type 30
        /// must not have an InvoiceTotalIncTax above zero.
        /// </summary>
        private void ValidateWorkBreakdownStructure(long organisationId, long projectId, WorkBreakdownStructure wbs)
        {
            // The stored project's status type decides which rules apply, not a value taken from
            // the incoming breakdown.
            var project = _projectsService.GetById(organisationId, projectId);

            if (project.StatusTypeId == 10)
            {
                wbs.Phases.ForEach(phase =>
                {
                    if (phase.Stages != null)
                    {
                        phase.Stages.ToList().ForEach(stage =>
                        {
                            if (
                                stage.StatusTypeId != 10 &&
                                stage.StatusTypeId != 50 &&
                                stage.StatusTypeId != 60)
                            {
                                throw new ValidationException(String.Format(
                                    "{0} {1}: {2}",
                                    Strings.ProposalProjectsCannotHaveNonProposalOpenStages,
                                    Strings.Stage,
                                    stage.Name));
                            }

                            // A stage missing either date passes this check. Only a stage with
                            // both dates and its end before its start fails.
                            if (
                                stage.StartDate != null &&
                                stage.EndDate != null &&
                                stage.EndDate < stage.StartDate
                                )
                            {
                                throw new ValidationException(String.Format(
                                    Strings.StageEndDateCannotBeEarlierThanStartDate,
                                    stage.Name));
                            }
                        });
                    }
                });
            }

            wbs.Phases.ForEach(phase =>
            {
                if (phase.Stages != null)
                {
                    phase.Stages.ToList().ForEach(stage =>
                    {
                        // Only InvoiceTotalIncTax is checked, so a fee type 30 stage with zero or
                        // negative invoiced totals passes.
                        if (stage.FeeTypeId == 30 && stage.InvoiceTotalIncTax > 0)
                        {
                            throw new ValidationException(String.Format(
                                "{0} {1}: {2}",
                                Strings.StageFeeTypeCannotBeSetToNonBillableAfterInvoicesHaveBeenRaisedAgainstIt,
                                Strings.Stage,
                                stage.Name));
                        }
                    });
                }
            });
        }

        /// <summary>
        /// Fee type 40 has its Fee set to zero. Every other fee type, 50 included, has its CapValue
        /// set to zero, so the two cases that set CapValue give the same result. For example, a fee
        /// type 40 stage with Fee 500 and CapValue 800 is saved with Fee 0 and CapValue 800.
        /// </summary>
        private void SetStageFeeValues(List<Stage> Stages)
        {
            Stages.ForEach(stage =>
                {
                    switch (stage.FeeTypeId)
                    {
                        case 40:
                            stage.Fee = 0.0M;
                            break;
                        case 50:
                            stage.CapValue = 0.0M;
                            break;
                        default:
                            stage.CapValue = 0.0M;
                            break;
                    }
                });
        }

        /// <summary>
        /// A zero PhaseId on a stage, or a zero ExpenseTypeId on a task, is replaced with null, so
        /// a zero sent for "not set" is stored as no reference rather than as a reference to id 0.
        /// </summary>
        private void CleanupForeignKeys(List<Stage> Stages)
        {
            Stages.ForEach(stage =>
            {
                if (stage.PhaseId == 0) stage.PhaseId = null;
                if (stage.Tasks != null)
                {
                    stage.Tasks.ToList().ForEach(task =>
                    {
                        if (task.ExpenseTypeId == 0) task.ExpenseTypeId = null;
                    });
                }
            });
        }

        private void CleanupTaskRates(List<Stage> Stages)
        {
            Stages.ForEach(stage =>
            {
                if (stage.TaskRateStaffs != null)
                {
                    stage.TaskRateStaffs.ToList().ForEach(task =>
                    {

                    });
                }
            });
        }

        /// <summary>
        /// Persists the tree. It first copies the construction cost fields onto the project row.
        /// Next it inserts new phases with their stages, and updates or deletes existing phases,
        /// passing each phase's stages through UpdateStageCollection. Then it saves and, when
        /// bottomUpElastic is set, recomputes stage dates from tasks for the newly added stages and
        /// project dates from stages. Changes are collected in one ObjectAuditer, which is written
        /// as a project audit at the end when it has text.
        /// </summary>
        public WorkBreakdownStructure UpdateWorkBreakdownStructure(long organisationId, long projectId, bool projectPhases, string userFullName, WorkBreakdownStructure wbs, bool bottomUpElastic = true)
        {
            var objectAuditer = new ObjectAuditer();

            var wbExistingPhases = default(List<Phase>);

            var project = _projectsService.GetByIdFast(organisationId, projectId);

            bool requireUpdateProject = false;

            var newStageNames = new HashSet<string>();

            // The construction cost values are copied as given, including a null
            // ConstructionFeeAllocateToCompleteStages.
            _db.Projects.Update(organisationId, projectId, p =>
            {
                p.ConstructionTotalValue = wbs.ProjectConstructionCosts.ConstructionTotalValue;
                p.ConstructionTotalVariations = wbs.ProjectConstructionCosts.ConstructionTotalVariations;
                p.ConstructionPercent = wbs.ProjectConstructionCosts.ConstructionPercent;
                p.ConstructionFee = wbs.ProjectConstructionCosts.ConstructionFee;
                p.ConstructionFeeAllocateToCompleteStages = wbs.ProjectConstructionCosts.ConstructionFeeAllocateToCompleteStages;
            });

            // insert new phases
            wbs.Phases.Where(phase => phase.Id < 0 && !phase.Delete).ToList().ForEach(phase =>
            {
                // The audit text uses the phase name as sent by the caller.
                objectAuditer.AddText(Strings.XYZABCWasAdded.FormatString(Strings.Phase, phase.Name));

                if (phase.Stages != null)
                {
                    // New stage names are collected before saving, and after the save the stages
                    // are found again by name. Names are kept in a set, so two new stages with the
                    // same name count once.
                    foreach (var newStage in phase.Stages.Where(s => s.Id < 0 && !s.Delete))
                    {
                        newStageNames.Add(newStage.Name);
                    }

                    // A new phase's Id is negative, so UpdateStageCollection does not add its new
                    // stages on their own. They stay in phase.Stages and are handed over with the
                    // phase when AddPhaseToContext runs below.
                    var bottomUpStageManager = UpdateStageCollection(organisationId, project, phase, objectAuditer, userFullName);
                    if (!requireUpdateProject && bottomUpStageManager)
                        requireUpdateProject = bottomUpStageManager;
                }

                AddPhaseToContext(organisationId, project, phase);
            });

            if (wbExistingPhases == null)
            {
                // Existing phases are read after the new ones have been handed to the phase
                // service.
                wbExistingPhases = _phaseService.AllforProject(organisationId, projectId).ToList();
            }

            // update existing phases
            wbs.Phases.Where(phase => phase.Id > 0).ToList().ForEach(phase =>
            {
                // Single throws when the incoming id is missing from the project's phases, or
                // appears more than once.
                var wbExistingPhase = wbExistingPhases.Where(existingPhase => existingPhase.Id == phase.Id).Single();

                if (phase.Stages != null)
                {
                    foreach (var existingStage in phase.Stages.Where(s => s.Id < 0 && !s.Delete))
                    {
                        newStageNames.Add(existingStage.Name);
                    }

                    // Short-circuit evaluation keeps a deleted phase's stages out of this call.
                    var bottomUpStageManager = !phase.Delete && UpdateStageCollection(organisationId, project, phase, objectAuditer, userFullName);
                    if (!requireUpdateProject && bottomUpStageManager)
                        requireUpdateProject = bottomUpStageManager;
                }

                // A deleted phase skips UpdateStageCollection in the pass above and goes through
                // it here instead, so that its stages are processed once, under the deletion.
                if (phase.Delete)
                {
                    _db.Phases.Delete(organisationId, phase.Id, false);
                    objectAuditer.AddText(Strings.XYZABCWasDeleted.FormatString(Strings.Phase, phase.Name));

                    if (phase.Stages != null)
                    {
                        var bottomUpStageManager = UpdateStageCollection(organisationId, project, phase, objectAuditer, userFullName);
                        if (!requireUpdateProject && bottomUpStageManager) requireUpdateProject = bottomUpStageManager;
                    }
                }
                else
                {
                    // The audit compares Name, Note and Color before the copy overwrites the
                    // tracked phase. Sort and IsDefault are copied as well but are not audited.
                    objectAuditer.Audit(phase, wbExistingPhase, new List<string>() { "Name", "Note", "Color" }, String.Format("{0} '{1}'", Strings.Phase, wbExistingPhase.Name));

                    phase.CopyPropertiesTo(wbExistingPhase, new List<string>() { "Name", "Note", "Color", "Sort", "IsDefault" });
                }
            });


            // With bottomUpElastic false, no project date recalculation happens anywhere in this
            // method.
            if (requireUpdateProject && bottomUpElastic)
            {
                // Update projectstart and projectEnd dates based upon its phases.
                _projectsService.UpdateProjectDatesBasedUponStages(organisationId, projectId);
            }

            // Clear the cache
            ApplicationDataCache.Clear(string.Format("ProjectsRepository_IsAutoBudget_Organisation_{0}_projectId_{1}", organisationId, projectId));

            // The auto-budget cache entry for this project is cleared before saving, so later
            // reads rebuild it from the changed stages.
            _db.SaveChanges();

            if (newStageNames.Any() && bottomUpElastic)
            {
                // The flag is reset, so the second project date update below runs only when a new
                // stage's dates actually changed from its tasks.
                requireUpdateProject = false;

                foreach (var stage in _stageService.GetByName(organisationId, projectId, newStageNames))
                {
                    if (stage.Tasks != null && stage.Tasks.Any())
                    {
                        // The stage service decides from the stage's tasks whether its dates need
                        // to change. Only then are the stage dates updated and the project marked
                        // for a date update.
                        var requireStageUpdateDates = _stageService.RequireUpdateStageDatesBasedUponTask(organisationId,stage.Id,stage.Tasks.ToList());

                        if (requireStageUpdateDates.RequireStageUpdate)
                        {
                            requireUpdateProject = true;

                            _stageService.UpdateStageDatesBasedUponTask(organisationId, stage);
                        }
                    }
                }
            }

            if (requireUpdateProject && bottomUpElastic)
            {
                _projectsService.UpdateProjectDatesBasedUponStages(organisationId, projectId);
            }

            // This second save stores the date changes made after the first one.
            _db.SaveChanges();

            // The audit row is written only when some change produced text, using the same full
            // name passed in by the caller.
            if (!string.IsNullOrEmpty(objectAuditer.ToString()))
            {
                _table.ProjectAudits.Add(organisationId, projectId,
                                       _db.CurrentUser.UserName,
                                       userFullName,
                                       objectAuditer.ToString());
            }

            return wbs;
        }

        /// <summary>
        /// Applies one phase's stage changes and returns true when an existing stage's dates were
        /// reset from its tasks, which tells the caller to refresh the project dates. New stages
        /// are added with a manager contact, an initial progress estimate and their tasks. Existing
        /// stages are deleted, or audited and then updated from the incoming values. The method
        /// needs phase.Stages to be non-null.
        /// </summary>
        private bool UpdateStageCollection(long organisationId, Project project, Phase phase, ObjectAuditer objectAuditer, string userFullName)
        {
            var wbExistingStages = default(List<Stage>);

            var wbExistingTasks = default(List<Task>);

            var securityMatrix = SecurityMatrix(organisationId);

            // The current staff record supplies StaffId for progress entries. When there is none,
            // 0 is used.
            var currentUser = _db.Staff.Current(organisationId);

            bool requireUpdateProject = false;

            // insert new stages
            phase.Stages.Where(stage => stage.Id < 0 && !stage.Delete).ToList().ForEach(stage =>
            {
                // The stage service adds the stage directly only when its phase already exists
                // (positive Id). Otherwise the stage travels with its new phase. AddStageToContext
                // returns its argument, so newStage and stage are the same object.
                var newStage = AddStageToContext(organisationId, project.Id, stage, phase.Id > 0);

                objectAuditer.AddText(Strings.XYZABCWasAdded.FormatString(Strings.Stage, newStage.Name));

                // The stage's own ManagerId is used when it is positive. Otherwise the project's
                // manager contact becomes the stage manager.
                long stageManagerId = 0;

                // Get Manager of the stage.
                if (stage.ManagerId > 0)
                {
                    stageManagerId = stage.ManagerId;
                }
                else
                {
                    stageManagerId = project.ManagerContact.Id;
                }

                // The already-loaded Status is used when present. Otherwise the status is fetched
                // by StatusId.
                newStage.SetSuccessFactor(newStage.Status ?? _db.ProjectStatus.GetById(stage.OrganisationId, newStage.StatusId));

                // A new stage that already has a completed date forces an EVM recalculation, and
                // its progress becomes 100 unless its status type is 50.
                if (newStage.CompletedDate != null)
                {
                    newStage.ForceEVMRecalculation = true;

                    if (newStage.StatusTypeId != 50)
                    {
                        newStage.EstimatedProgress = 100.00M;
                    }
                }

                // handle auto progress
                newStage.StageEstimatedProgresses = new List<StageEstimatedProgress>();

                // A fresh estimate list holds one progress record with the stage's current
                // EstimatedProgress, which records a starting point for progress tracking.
                newStage.EVMUpdateDate = DateTime.UtcNow;

                var stageprogress = new StageEstimatedProgress()
                {
                    OrganisationId = organisationId,
                    Project = project,
                    Progress = newStage.EstimatedProgress,
                    StaffId = currentUser != null ? currentUser.Id : 0
                };
                var stageEstimatedProgress = _stageService.AddEstimateFast(stageprogress);

                // Add estimate if none for the stage 
                newStage.StageEstimatedProgresses.Add(stageEstimatedProgress);

                // The chosen manager is linked to the new stage as a project contact, with stage
                // manager and portal access flags set. Both the contact and the personnel contact
                // are set to that manager.
                _db.ProjectContacts.Create(stage.OrganisationId, project.Id, c =>
                {
                    c.IsStageManager = true;
                    c.HasPortalAccess = true;
                    c.Stage = stage;
                    c.Contact = _db.Contacts.GetById(stage.OrganisationId, stageManagerId);
                    c.PersonnelContact = _db.Contacts.GetById(stage.OrganisationId, stageManagerId);
                });

                // keep parents with their children whilst adding everything in one go
                if (stage.Tasks != null)
                {
                    stage.Tasks.Where(task => !task.Delete && task.Id < 0).ToList().ForEach(task =>
                    {
                        // false keeps each new task from being added on its own, and the task
                        // reaches storage through the new stage's task list. AddTaskToContext
                        // returns its argument, so newTask is task.
                        var newTask = AddTaskToContext(organisationId,project.Id, stage, task, false);

                        objectAuditer.AddText(Strings.XYZABCWasAdded.FormatString(Strings.Task, task.Name));

                        // if its a milestone there should be no assignees
                        if (task.Type == 1)
                        {
                            #region Assignees

                            if (task.Staff != null)
                            {
                                task.Staff.Where(a => a.ContactId != 0 && !a.Delete).ToList().ForEach(taskAssign =>
                                {
                                    // Each kept assignee (non-zero contact, not deleted) becomes a
                                    // task rate staff row. It takes the project's office and a
                                    // rate variation set by the repository, and the Rate object is
                                    // loaded by the chosen RateId.
                                    var newTaskRate = _db.WorkBreakdown.AddTaskRateStaffToContextAsTaskAssignment(organisationId, taskAssign.ContactId);

                                    newTaskRate.Task = task;

                                    newTaskRate.Stage = newStage;

                                    // set the task rate
                                    newTaskRate.OfficeId = project.OfficeId;

                                    newTaskRate = _db.WorkBreakdown.SetRateVariationForTaskRate(organisationId, newTaskRate);

                                    // set the task rate reference copy
                                    newTaskRate.Rate = _db.Rates.GetById(organisationId, newTaskRate.RateId);

                                    newTaskRate.EstimatedProgress = taskAssign.EstimatedProgress;

                                    if (task.TaskRateStaffs == null)
                                    {
                                        task.TaskRateStaffs = new List<TaskRateStaff>();
                                    }

                                    newTask.TaskRateStaffs.Add(newTaskRate);
                                });
                            }

                            // A positive completion percentage records a task progress entry tied
                            // to the current staff member, or to StaffId 0 when there is none.
                            if (task.CompletePercent > 0.00M)
                            {
                                // handle auto progress
                                if (task.TaskEstimatedProgresses == null)
                                {
                                    task.TaskEstimatedProgresses = new List<TaskEstimatedProgress>();
                                }

                                task.TaskEstimatedProgresses.Add(new TaskEstimatedProgress()
                                {
                                    OrganisationId = organisationId,
                                    Task = task,
                                    Project = task.Project,
                                    Progress = task.CompletePercent,
                                    StaffId = currentUser != null ? currentUser.Id : 0
                                });
                            }

                            #endregion
                        }
                        else if (task.Type == 2 && (task.Staff != null))
                        {
                            // Tasks of type 2 lose their assignee list.
                            task.Staff = null;
                        }

                        // At 100 percent with no date, the completed date is the user's current
                        // date, passed through EnforceLocalTimeAsUTC with the organisation's time
                        // zone id. Below 100 percent the date is cleared. For example, a task at
                        // 60 percent that arrives with a completed date is saved without one.
                        if (task.CompletePercent == 100.00M && task.CompletedDate == null)
                        {
                            var obj = _organisationsService.GetById(organisationId);

                            task.CompletedDate = _db.CurrentUser.UserNow.Date.EnforceLocalTimeAsUTC(obj.TimeZoneId);
                        }
                        else if (task.CompletePercent < 100.00M)
                        {
                            task.CompletedDate = null;
                        }
                    });

                    // update existing tasks
                    stage.Tasks.Where(task => task.Id > 0).ToList().ForEach(task =>
                    {
                        // Existing tasks under a new stage are either deleted or moved. The
                        // project's tasks are loaded once, on the first update, and reused for
                        // later ones.
                        if (task.Delete)
                        {
                            _db.Tasks.Delete(organisationId, task.Id);
                            objectAuditer.AddText(Strings.XYZABCWasDeleted.FormatString(Strings.Task, task.Name));
                        }
                        else
                        {
                            if (wbExistingTasks == null)
                            {
                                wbExistingTasks = _taskService.GetByProjectFast(organisationId, project.Id);
                            }

                            // Clearing Stage and StageId on the updated task leaves the new
                            // stage's Tasks collection as its only stage link, which moves the
                            // task under the new stage.
                            var result = _db.WorkBreakdown.UpdateTask(organisationId, project.Id, task, objectAuditer, wbExistingTasks);
                            result.Stage = null;
                            result.StageId = 0;
                            if (newStage.Tasks == null)
                            {
                                newStage.Tasks = new List<Task>();
                            }
                            newStage.Tasks.Add(result);
                        }
                    });
                }
            });

            if (wbExistingStages == null)
            {
                // Existing stages are loaded once per call, after the new stages have been added.
                wbExistingStages = _stageService.GetByProjectIdFast(organisationId, project.Id);
            }
          
            // update existing stages
            phase.Stages.Where(stage => stage.Id > 0).ToList().ForEach(stage =>
            {
                // do this here so that new tasks can be added with the stage
                if (stage.Delete)
                {
                    // Deleting a stage runs its task changes first, through UpdateTaskCollection,
                    // and then deletes the stage and returns, so none of the update steps below
                    // run for it.
                    if (stage.Tasks != null)
                    {
                        // Get rid of tasks first

                        UpdateTaskCollection(organisationId, project.OfficeId.Value, project.Id, stage.Id, stage, objectAuditer);
                    }
                    _db.Stages.Delete(organisationId, stage.Id, false, false);
                    objectAuditer.AddText(Strings.XYZABCWasDeleted.FormatString(Strings.Stage, stage.Name));

                    return;
                }

                // These are the fields copied from the incoming stage onto the tracked one.
                // StartDate and EndDate are added below only in the cases that allow it.
                var existingStageProperties = new List<string>() { "PhaseId", "Name", "Note", "Fee", "CapValue",
                                                                        "ContractAmount", "ContractPercent", "FeeTypeId", 
                                                                        "StatusId", "StatusTypeId", "Color", "Sort",
                                                                        "SpecificTasksOnly", "ProfitBudgetEstimated", 
                                                                        "EstimatedProgress",  "CostCentreId",
                                                                        "DisciplineId", "TaxRuleId", "ClientNumber",
                                                                        "RateGroupId",
                                                                        "ConstructionFeePercent","ConstructionFeeValue","ConstructionFeeInclude",
                                                                        "IsBudgetAutoGenerated","CompletedDate", "ForceEVMRecalculation" };

                var existingStageTasks = (stage.Tasks == null ? null : stage.Tasks.ToList());

                var actualStageDates = default(StageDates);

                // For product types other than 550 and 500, incoming dates are copied as given.
                // For those two types, dates change only when the task-based check says they must,
                // and then the task-derived dates replace the incoming ones and the project is
                // marked for a date update.
                if (securityMatrix.ProductTypeId != 550 && securityMatrix.ProductTypeId != 500)
                {
                    existingStageProperties.Add("StartDate");
                    existingStageProperties.Add("EndDate");
                }
                else // Required for any practices move to Professional Services
                {
                    // Calculate actual stageDates.
                    actualStageDates = _stageService.RequireUpdateStageDatesBasedUponTask(organisationId,stage.Id, existingStageTasks);

                    if (actualStageDates.RequireStageUpdate)
                    {
                        stage.StartDate = actualStageDates.StartDate;
                        stage.EndDate = actualStageDates.EndDate;

                        existingStageProperties.Add("StartDate");
                        existingStageProperties.Add("EndDate");

                        // Update project dates
                        requireUpdateProject = true;
                    }
                }

                // Single throws when the incoming id is not one of the project's stages.
                var wbExistingStage = wbExistingStages.Where(existingStage => existingStage.Id == stage.Id).Single();

                // An existing stage placed under a new phase is removed from the incoming list, so
                // the new phase does not carry it as a new stage. The tracked stage is then linked
                // to the new phase object, with PhaseId cleared. The removal is possible because
                // the loop runs over a ToList copy.
                if (phase.Id < 0)
                {
                    phase.Stages.Remove(phase.Stages.Where(s=>s.Id == wbExistingStage.Id).FirstOrDefault());

                    if(phase.Stages == null)
                    {
                        phase.Stages = new List<Stage>();
                    }
                    wbExistingStage.PhaseId = null;
                    wbExistingStage.Phase = phase;
                }

                // A fee type change gets its own audit row right away, naming the new fee type,
                // separate from the collected audit text.
                if (wbExistingStage.FeeTypeId != stage.FeeTypeId)
                {
                    var newStageFeeType = _db.FeeTypes.GetById(stage.FeeTypeId);

                    _table.ProjectAudits.Add(organisationId, project.Id,
                                             _db.CurrentUser.UserName,
                                             userFullName,
                                             Strings.StageABCFeeTypeChangedTo.FormatString(stage.Name, newStageFeeType.Name));
                }

                // Any change to the completed date, including clearing it, forces an EVM
                // recalculation; a date set forces 100% progress unless the status type is 50.
                if (wbExistingStage.CompletedDate != stage.CompletedDate)
                {
                    stage.ForceEVMRecalculation = true;

                    if (stage.CompletedDate != null && stage.StatusTypeId != 50)
                    {
                        stage.EstimatedProgress = 100.00M;
                    }
                }

                // A progress change stamps the EVM update date and records one new progress
                // estimate for the stage, tied to the current staff member or to StaffId 0.
                if (wbExistingStage.EstimatedProgress != stage.EstimatedProgress)
                {
                    stage.EVMUpdateDate = DateTime.UtcNow;

                    // handle auto progress 
                    stage.StageEstimatedProgresses = new List<StageEstimatedProgress>();

                    var stageprogress = new StageEstimatedProgress()
                    {
                        OrganisationId = organisationId,
                        ProjectId = project.Id,
                        StageId = stage.Id,
                        Progress = stage.EstimatedProgress,
                        StaffId = currentUser != null ? currentUser.Id : 0
                    };

                    var stageEstimatedProgress = _stageService.AddEstimateFast(stageprogress);

                    // Add estimate if none for the stage 
                    stage.StageEstimatedProgresses.Add(stageEstimatedProgress);

                }

                // The audit has to run before CopyPropertiesTo, because it compares the incoming
                // values with the tracked stage's old values. Several copied fields, such as
                // PhaseId, dates and ids, are copied but not audited.
                objectAuditer.Audit(stage, wbExistingStage, new List<string>() { "Name", "Note", "Fee", "CapValue",
                                                                                 "ContractAmount", "ContractPercent", "FeeTypeId", 
                                                                                 "StatusId", "StatusTypeId", "Color",
                                                                                 "SpecificTasksOnly", "ProfitBudgetEstimated", "EstimatedProgress",
                                                                                 "ConstructionFeePercent","ConstructionFeeValue","ConstructionFeeInclude" }, String.Format("{0} '{1}'", Strings.Stage, wbExistingStage.Name));

                // update stage
                stage.CopyPropertiesTo(wbExistingStage, existingStageProperties);


                // auto budget generation
                if (wbExistingStage.IsBudgetAutoGenerated)
                {
                    var resourceEstimate = _resourcingEstimateService.GetByStageId(organisationId, wbExistingStage.Id);
                    foreach (var re in resourceEstimate)
                    {
                        re.StartDate = stage.StartDate;
                        re.EndDate = stage.EndDate;
                    }
                }

                // Projects with status type 20 have auto budget generation turned off on each
                // existing stage that is updated. This runs after the resource estimate dates have
                // already been moved above.
                if (project.StatusTypeId == 20)
                {
                    if (wbExistingStage.IsBudgetAutoGenerated)
                    {
                        wbExistingStage.IsBudgetAutoGenerated = false;
                    }
                }

                // When the manager changes and the project has no stage manager contact for this
                // stage, one is created, but only if the new manager contact exists. An existing
                // stage manager contact is repointed, unless the new ManagerId is 0.
                if (wbExistingStage.Manager.Id != stage.ManagerId)
                {
                    var mgr = project.ProjectContacts.Where(c => c.IsStageManager && c.StageId == stage.Id).FirstOrDefault();

                    if (mgr == null)
                    {
                        var stageManager = _db.Contacts.GetById(organisationId, stage.ManagerId);
                        if (stageManager != null)
                        {
                            _db.ProjectContacts.Create(project.OrganisationId, project.Id, pc =>
                                                                {
                                                                    pc.Stage = wbExistingStage;
                                                                    pc.IsStageManager = true;
                                                                    pc.HasPortalAccess = true;
                                                                    pc.ContactId = stageManager.Id;
                                                                    pc.PersonnelContactId = stageManager.Id;
                                                                });
                        }
                    }
                    else if ((mgr.ContactId != stage.ManagerId) && (stage.ManagerId != 0))
                    {
                        mgr.ContactId = stage.ManagerId;
                    }
                }


                // keep parents with their children whilst adding everything in one go
                if (stage.Tasks != null)
                {
                    // Task changes for the stage run last, after its own fields have been updated.
                    UpdateTaskCollection(organisationId, project.OfficeId.Value, project.Id, stage.Id, stage, objectAuditer);
                }
            });
            return requireUpdateProject;
        }

        /// <summary>
        /// Applies task changes within one stage. New tasks are created, attached to the stored
        /// stage and given assignees, progress entries and a completion date. Existing tasks go
        /// through the repository's UpdateTask, using the project's tasks, which are loaded once.
        /// </summary>
        private void UpdateTaskCollection(long organisationId, long officeId, long projectId, long stageId, Stage stage, ObjectAuditer objectAuditer)
        {
            var wbExistingTasks = default(List<Task>);

            var existingStage = default(Stage);

            // The stored stage is loaded only for a positive stage id. New tasks are attached to
            // it below.
            if (stageId > 0)
            {
                existingStage = _db.Stages.GetById(organisationId, stageId);
            }

            // insert new tasks
            stage.Tasks.Where(task => task.Id < 0 && !task.Delete).ToList().ForEach(task =>
            {
                // Tasks are added on their own only when the stage is new. For an existing stage
                // they are attached to its Tasks collection instead.
                var newTask = AddTaskToContext(organisationId, projectId, existingStage, task, stage.Id < 0);

                objectAuditer.AddText(Strings.XYZABCWasAdded.FormatString(Strings.Task, task.Name));

                if (existingStage != null)
                {
                    newTask.Stage = existingStage;
                    existingStage.Tasks.Add(newTask);
                }

                // if its a milestone there should be no assignees
                if (task.Type == 1)
                {
                    #region Assignees
                    // A positive completion percentage records a task progress entry for the
                    // current staff member, or for StaffId 0 when there is none.
                    if (task.CompletePercent > 0.00M)
                    {
                        // handle auto progress
                        var currentUser = _db.Staff.Current(organisationId);

                        if (task.TaskEstimatedProgresses == null)
                        {
                            task.TaskEstimatedProgresses = new List<TaskEstimatedProgress>();
                        }

                        task.TaskEstimatedProgresses.Add(new TaskEstimatedProgress()
                        {
                            OrganisationId = organisationId,
                            Task = task,
                            ProjectId = task.ProjectId,
                            Progress = task.CompletePercent,
                            StaffId = currentUser != null ? currentUser.Id : 0
                        });
                    }

                    if (task.Staff != null)
                    {
                        // update assign collection

                        task.Staff.Where(a => a.ContactId != 0 && !a.Delete).ToList().ForEach(taskAssign =>
                        {
                            // Each kept assignee becomes a task rate staff row with the stage's
                            // office and the rate variation chosen by the repository. Its StageId
                            // is taken from the task.
                            var newTaskRate = _db.WorkBreakdown.AddTaskRateStaffToContextAsTaskAssignment(organisationId, taskAssign.ContactId);

                            newTaskRate.Task = task;

                            newTaskRate.StageId = task.StageId;

                            // set the task rate
                            newTaskRate.OfficeId = officeId;

                            newTaskRate = _db.WorkBreakdown.SetRateVariationForTaskRate(organisationId, newTaskRate);

                            // set the task rate reference copy
                            newTaskRate.Rate = _db.Rates.GetById(organisationId, newTaskRate.RateId);

                            newTaskRate.EstimatedProgress = taskAssign.EstimatedProgress;

                            if (task.TaskRateStaffs == null)
                            {
                                task.TaskRateStaffs = new List<TaskRateStaff>();
                            }

                            task.TaskRateStaffs.Add(newTaskRate);
                        });
                    }
                    #endregion
                }
                else if (task.Type == 2)
                {
                    if (task.Staff != null)
                    {
                        task.Staff = null;
                    }

                    // A type 2 task is either 100 percent complete or 0. For example, 40 percent
                    // is reset to 0.
                    if (task.CompletePercent < 100.00M)
                    {
                        task.CompletePercent = 0.00M;
                    }
                }

                // Here the completed date is the user's current date as is, without the time zone
                // step used when tasks are added under a new stage. Below 100 percent an existing
                // date is cleared.
                if (task.CompletePercent == 100.00M && task.CompletedDate == null)
                {
                    task.CompletedDate = _db.CurrentUser.UserNow.Date;
                }
                else if (task.CompletePercent < 100.00M && task.CompletedDate != null)
                {
                    task.CompletedDate = null;
                }
            });

            if (wbExistingTasks == null)
            {
                wbExistingTasks = _taskService.GetByProjectFast(organisationId, projectId);
            }

            // update existing tasks
            stage.Tasks.Where(task => task.Id > 0).ToList().ForEach(task =>
            {
                // Every existing task, including any flagged Delete, is passed to the repository's
                // UpdateTask, together with the preloaded list.
                _db.WorkBreakdown.UpdateTask(organisationId, projectId, task, objectAuditer, wbExistingTasks);
            });

        }

        /// <summary>
        /// Stamps the new phase with organisation, project, office, the active flag and the
        /// project's template flag, then hands it to the phase service. This includes any new
        /// stages still in its Stages list.
        /// </summary>
        private Phase AddPhaseToContext(long organisationId, Project project, Phase phase)
        {
            phase.OrganisationId = organisationId;
            phase.ProjectId = project.Id;
            phase.OfficeId = project.OfficeId;
            phase.IsActive = true;
            phase.IsTemplate = project.IsTemplate;

            _phaseService.AddFast(phase);

            return phase;
        }

        /// <summary>
        /// Fills in a new stage's ownership and, for a positive project id, defaults taken from the
        /// project. addToContext decides whether the stage service adds the stage now or it travels
        /// with its parent. The same object is returned.
        /// </summary>
        private Stage AddStageToContext(long organisationId, long projectId, Stage stage, bool addToContext)
        {
            stage.OrganisationId = organisationId;
            stage.ProjectId = projectId;
            stage.IsActive = true;

            if (projectId > 0)
            {
                var project = _db.Projects.GetByIdFast(organisationId, projectId);

                // A ForecastDistributionTypeId of 0 defaults to 1.
                if (stage.ForecastDistributionTypeId == 0)
                {
                    stage.ForecastDistributionTypeId = 1;
                }

                stage.IsTemplate = project.IsTemplate;

                // Missing stage dates are taken from the project one by one. For example, a stage
                // with only an end date gets the project's start date and keeps its own end.
                if (project.StartDate != null || project.EndDate != null)
                {
                    if (stage.StartDate == null)
                    {
                        if (project.StartDate != null)
                            stage.StartDate = project.StartDate;
                    }

                    if (stage.EndDate == null)
                    {
                        if (project.EndDate != null)
                            stage.EndDate = project.EndDate;
                    }
                }

                stage.OfficeId = project.OfficeId;
            }

            if (addToContext)
                _stageService.AddFast(stage);

            return stage;
        }

        /// <summary>
        /// Fills in a new task's ownership and defaults from its project and stage. addToContext
        /// decides whether the task service adds it now. The same object is returned.
        /// </summary>
        private Task AddTaskToContext(long organisationId, long projectId, Stage stage, Task task, bool addToContext)
        {
            var project = _db.Projects.GetByIdFast(organisationId, projectId);
            var organisation = _db.Organisations.GetById(organisationId);

            task.OrganisationId = organisationId;
            task.ProjectId = projectId;
            task.OfficeId = project.OfficeId;

            task.IsActive = true;
            task.IsTemplate = stage.IsTemplate;

            // Utilisation flags come from the stage's defaults, overriding any values the caller
            // sent.
            task.IsUtilised = stage.DefaultIsUtilised;
            task.ExcludeFromUtilisation = stage.DefaultExcludeFromUtilisation;

            // Safe check
            if (task.Staff != null && task.Staff.Count > 0 && task.TaskRateStaffs == null)
            {
                // An empty rate list is ready for tasks with assignees, so later code can add rate
                // rows without a null check.
                task.TaskRateStaffs = new List<TaskRateStaff>();
            }

            if (task.StartDate == null)
            {
                if (stage.StartDate != null)
                {
                    // A missing start becomes the stage's start date at midnight. It is marked
                    // Unspecified so ToUtcTime treats it as wall-clock time in the organisation's
                    // zone.
                    task.StartDate = DateTime.SpecifyKind(stage.StartDate.Value.Date, DateTimeKind.Unspecified).ToUtcTime(organisation.TimeZoneId);
                }
            }

            // If milestone and endate has no value, set to start date
            if (task.EndDate == null)
            {
                if (stage.EndDate != null)
                {
                    // A type 2 task without an end takes its own start as its end. Other types
                    // take the stage's end date at midnight, converted the same way as the start.
                    // Either way, the stage must have an end date.
                    if (task.Type == 2 && task.StartDate != null)
                    {
                        task.EndDate = task.StartDate;
                    }
                    else
                    {
                        task.EndDate = DateTime.SpecifyKind(stage.EndDate.Value.Date, DateTimeKind.Unspecified).ToUtcTime(organisation.TimeZoneId);
                    }
                }
            }

            if (addToContext)
                _taskService.AddFast(task);

            return task;
        }
        #endregion
        #endregion
    }

}
