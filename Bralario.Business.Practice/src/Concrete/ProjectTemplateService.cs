/*
 * Applies a template project onto an existing project, and turns older work breakdown templates
 * into template projects. ApplyTemplate copies the template's phases, stages and tasks into the
 * target's work breakdown structure in memory and saves that structure. For some product types it
 * then rescales stage and task dates to the target's span; in every case it copies budget lines,
 * tops up contingency on stages whose budget sums below zero, and queues forecast and resourcing
 * recalculation. The NameMaps and StageMaps records built during the copy let those later steps
 * find each new phase, stage and task from its template counterpart, since copies may be renamed
 * to stay unique. New phases, stages, tasks and budget lines get negative ids taken from their
 * source ids before they are handed to the work breakdown and budget services, and their Sort
 * values come from one running counter that grows by 10 per phase, stage and task.
 */
using System.Collections.Generic;
using System.Linq;
using Bralario.Business.Practice.Abstract;
using Bralario.Business.Practice.Models;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.L10n;
using Bralario.Models;
using Bralario.Data.Abstract;
using System;
using Bralario.Business.Common.Abstract;
using System.Reflection;
using Task = Bralario.Models.Task;
using static Bralario.Infrastructure.WellKnownConstants;

namespace Bralario.Business.Practice.Concrete
{
    /// <summary>
    /// SecurityMatrix, used in ApplyTemplate to read the product type, comes from
    /// BaseSecurityService together with the security service passed to it.
    /// </summary>
    public class ProjectTemplateService : BaseSecurityService, IProjectTemplateService
    {
        /// <summary>
        /// Database unit of work shared by every method; ApplyTemplate also sets its
        /// SuppressAPITasks flag and calls SaveChanges on it between steps.
        /// </summary>
        private IDatabaseUnitOfWork _db;
        /// <summary>
        /// Table store holding the ProjectTemplate records read by GetProjectTemplates and
        /// GetProjectTemplate.
        /// </summary>
        private ITableUnitOfWork _table;
        private readonly IWorkBreakdownService _workBreakdownService;
        private readonly IBudgetService _budgetService;
        private readonly IProjectsService _projectsService;
        private readonly IWorkbreakdownTemplateService _workbreakdownTemplateService;
        private readonly IPhaseService _phaseService;
        private readonly IStageService _stageService;
        private readonly ITaskService _taskService;
        private readonly ICostCentreService _costCentreService;
        private readonly IDisciplineService _disciplineService;
        private readonly IDateTimeProvider _dateTimeProvider;
        private readonly IOrganisationsService _organisationsService;
        private readonly IForecastService _forecastService;
        /// <summary>
        /// Current date-time in the current user's timezone, fixed when the service is built; date
        /// scaling uses it as the earliest start a target project can be given.
        /// </summary>
        private readonly DateTime _todayInOrganisation;

        public ProjectTemplateService(IDatabaseUnitOfWork db
            , ITableUnitOfWork table
            , ISecurityService securityService
            , IWorkBreakdownService workBreakdownService
            , IBudgetService budgetService
            , IProjectsService projectsService
            , IWorkbreakdownTemplateService workbreakdownTemplateService
            , IPhaseService phaseService
            , IStageService stageService
            , ITaskService taskService
            , ICostCentreService costCentreService
            , IDisciplineService disciplineService
            , IDateTimeProvider dateTimeProvider
            , IOrganisationsService organisationsService
            , IForecastService forecastService
        ) : base(securityService)
        {
            _db = db;
            _table = table;
            _workBreakdownService = workBreakdownService;
            _budgetService = budgetService;
            _projectsService = projectsService;
            _workbreakdownTemplateService = workbreakdownTemplateService;
            _phaseService = phaseService;
            _stageService = stageService;
            _taskService = taskService;
            _costCentreService = costCentreService;
            _disciplineService = disciplineService;
            _organisationsService = organisationsService;
            _dateTimeProvider = dateTimeProvider;
            // Uses the current user's TimezoneId, whereas the date filling in ApplyTemplate reads
            // the organisation's TimeZoneId, so the two notions of today can differ when those
            // timezones differ.
            _todayInOrganisation = dateTimeProvider.UtcNow.AsLocalTime(db.CurrentUser.TimezoneId);
            _forecastService = forecastService;
        }


        /// <summary>
        /// Fills the template's ManagerName from the contact with its ManagerId; when no contact is
        /// found the name is left as it was.
        /// </summary>
        private void SyncDetail(ProjectTemplate template)
        {
            var manager = _db.Contacts.GetById(template.ManagerId);

            if (manager != null)
            {
                template.ManagerName = manager.Name;
            }
        }

        /// <summary>
        /// Returns the organisation's projects flagged as templates, materialised into a list.
        /// </summary>
        public IList<Project> Get(long organisationId)
        {
            return _db.Projects.GetTemplateProjects(organisationId).ToList();
        }

        /// <summary>
        /// Paging and filtering are done by the repository from the given criteria.
        /// </summary>
        public IPagingList<Project> GetPaged(long organisationId, ProjectCriteria criteria)
        {
            return _db.Projects.GetPagedTemplateProjects(criteria, organisationId);
        }

        /// <summary>
        /// Reads the organisation's ProjectTemplate records from the table store and fills each
        /// one's manager name before returning the same list.
        /// </summary>
        public IList<ProjectTemplate> GetProjectTemplates(long organisationId, FilterCriteria criteria)
        {
            var templates = _table.ProjectTemplates.GetProjectTemplates(organisationId);

            foreach (var item in templates)
            {
                SyncDetail(item);
            }

            return templates;
        }

        /// <summary>
        /// Loads one ProjectTemplate by its string key and fills its manager name.
        /// </summary>
        public ProjectTemplate GetProjectTemplate(string id)
        {
            var template = _table.ProjectTemplates.GetProjectTemplate(id);

            SyncDetail(template);

            return template;
        }

        /// <summary>
        /// Ensures the organisation has a ProjectTemplate numbering rule, creating and saving a
        /// default one when none exists; an existing rule is left untouched, so repeated calls add
        /// nothing.
        /// </summary>
        public void FixNumberingForTemplateProject(long organisationId)
        {
            var templateNumbering = _db.Numberings.GetAllNumberRules(organisationId, NumberingType.ProjectTemplate.ToString())
                                                  .FirstOrDefault();
            if (templateNumbering == null)
            {
                // Default rule uses the TEMPLATE# prefix, counts from 1 and is active.
                templateNumbering = new Numbering
                {
                    OrganisationId = organisationId,
                    NumberingType = NumberingType.ProjectTemplate.ToString(),
                    Prefix = "TEMPLATE#",
                    Format = "0000",
                    StartFrom = 1L,
                    IsActive = true
                };
                _db.Numberings.CreateNumberRule(organisationId, templateNumbering);
                _db.SaveChanges();
            }
        }

        /// <summary>
        /// Copies the whole work breakdown of templateProjectId into targetProjectId within
        /// organisationId. The steps run in a fixed order because each later step reloads or reads
        /// what an earlier one saved.
        /// </summary>
        public void ApplyTemplate(long organisationId, long templateProjectId, long targetProjectId)
        {
            var templateProject = _db.Projects.GetByIdFast(organisationId, templateProjectId); //source project
            var targetProject = _db.Projects.GetByIdFast(organisationId, targetProjectId);

            // Either id missing in this organisation stops the apply before anything is written.
            if (templateProject == null || targetProject == null)
            {
                throw new Exception(Strings.RecordNotFound);
            }

            // The source must be a template and the target must not be; any other combination
            // throws before changes are made.
            if (templateProject.IsTemplate == false || targetProject.IsTemplate == true)
            {
                throw new Exception("Source project should not be template and destination project should be template");
            }

            //Apply phase as per the source project
            if (templateProject.EnablePhases == true && targetProject.EnablePhases == false)
            {
                // Phases are only ever switched on here, never off, so a target that already uses
                // phases keeps them even when the template does not.
                _db.Projects.TogglePhases(organisationId, targetProjectId, true);
                _db.SaveChanges();
            }

            // Passed to UpdateWorkBreakdownStructure below; it becomes true whenever the target
            // lacked a start or end date, even when the template has no dates and nothing is then
            // written.
            var updatedProjectManually = false;

            if (targetProject.StartDate == null || targetProject.EndDate == null)
            {
                var organisation = _organisationsService.GetById(organisationId);
                var now = DateTime.UtcNow.AsLocalTime(organisation.TimeZoneId).Date;
                var threeMonthsFromTodayTmp = now.AddMonths(1);

                if (templateProject.EndDate != null && templateProject.StartDate != null)
                {
                    // The template's span in whole days is laid from today: a template running 90
                    // days gives the target today to today plus 90 days.
                    var differenceInDays = (templateProject.EndDate.Value - templateProject.StartDate.Value).Days;
                    threeMonthsFromTodayTmp = now.AddDays(differenceInDays);

                    // With a Phases collection present the dates go through the forecast service;
                    // otherwise they are set on the loaded project object and saved directly.
                    if (targetProject.Phases != null)
                        _forecastService.UpdateProjectDates(organisationId, targetProjectId, now, threeMonthsFromTodayTmp, false);
                    else
                    {
                        targetProject.StartDate = now;
                        targetProject.EndDate = threeMonthsFromTodayTmp;
                        _db.SaveChanges();
                    }
                }

                updatedProjectManually = true;
            }

            // Loaded after any phase toggle and date update above; the copied phases, stages and
            // tasks are appended to this in-memory object before it is saved.
            var targetProjectWbs =
                    _workBreakdownService.GetWorkBreakdownByProjectId(organisationId, targetProjectId, true); //destination project
            // This one flag is stamped onto every copied stage and later decides the resourcing
            // recalculation source.
            var isBudgetAutoGenerated = _db.Stages.IsBudgetAutoGenerated(organisationId, targetProjectId, targetProject);


            // Both lists are filled by AddPhaseToTargetProjectWbs and later read by date scaling,
            // budget copying, contingency adjustment and recalculation.
            var nameMaps = new List<NameMaps>();
            var stagesToRecalc = new List<Stage>();

            var templateProjectWbs = _workBreakdownService.GetWorkBreakdownByProjectId(organisationId, templateProjectId, true);
            // Sorting first means phases, stages and tasks are copied in their displayed order, so
            // the new Sort values rise in that same order.
            SortWBSStructure(templateProjectWbs);
            //Add wb of template to destination project one by one
            foreach (var phase in templateProjectWbs.Phases)
            {
                // Each call appends to targetProjectWbs, so later phases see earlier copies when
                // choosing Sort, Position and unique names.
                AddPhaseToTargetProjectWbs(targetProjectId, targetProject, targetProjectWbs
                        , templateProjectWbs, phase, isBudgetAutoGenerated, ref nameMaps, ref stagesToRecalc);
            }

            // The flag stays set through the structure save, date scaling and budget writes, and
            // is cleared just before recalculation is queued.
            _db.SuppressAPITasks = true;
            // Persists the appended phases, stages and tasks; date scaling, budget copying and
            // contingency adjustment reload or update stored records, so they depend on this save
            // happening first.
            _workBreakdownService.UpdateWorkBreakdownStructure(organisationId
                     , targetProjectId, targetProjectWbs.EnablePhases, "Test", targetProjectWbs, updatedProjectManually);
            // Positions are recomputed after the save so the copied records are placed alongside
            // the target's existing ones.
            _db.WorkBreakdown.UpdatePositions(organisationId, targetProjectId, targetProjectWbs.EnablePhases);

            //Scale new dates on the target project
            var productType = SecurityMatrix(organisationId).ProductTypeId;
            // Date scaling runs only for product types 500 and 550 from the security matrix; for
            // other products the copied dates are not rescaled.
            if (productType == 500L || productType == 550L)
            {
                // ToList hands over a separate list holding the same NameMaps objects.
                ScaleStageDates(templateProject, targetProject, templateProjectWbs, targetProjectWbs, nameMaps.ToList());
            }

            //Copy the budget
            CopyBudget(organisationId, templateProjectId, targetProjectId, nameMaps.ToList());

            //Readjust the Contingency because the Stages will have a negative and thus have to be readjusted with a positive amount (which equals everything in the stage)
            AdjustContingencyForStagesWithNegativeBudget(organisationId, targetProjectId, stagesToRecalc);

            _db.SuppressAPITasks = false;
            // Recalculation is queued for every copied stage only after the flag is cleared.
            QueueStagesForRecalc(organisationId, stagesToRecalc);
        }

        /// <summary>
        /// Reloads the target structure so it sees the budget lines CopyBudget just wrote, then for
        /// each copied stage whose lines sum below zero adds or rewrites one contingency line so
        /// the stage total returns to zero. All changes go to the budget service in one call, and
        /// no call is made when no stage is negative.
        /// </summary>
        private void AdjustContingencyForStagesWithNegativeBudget(long organisationId, 
                                                                  long targetProjectId, 
                                                                  List<Stage> newStages)
        {
            var targetProjectWbs =
                _workBreakdownService.GetWorkBreakdownByProjectId(organisationId, targetProjectId, true); //destination project
            // Contingency lines are the budget lines using the organisation's forecast contingency
            // rate.
            var contingencyRate = _db.Rates.GetForecastContingency(organisationId);
            // New contingency lines get ids -1, -2 and so on in turn, keeping each new line in
            // this batch distinct from the others.
            var tempBudgetLineId = -1;
            var budgetModifications = new BudgetModifications();
            foreach (var eachNewStage in newStages)
            {
                // Collects the budget lines of the matching stage in the reloaded structure; a
                // stage with no lines yields an empty list and is skipped.
                var allTasks = targetProjectWbs.Phases
                                               .SelectMany(p => p.Stages)
                                               .Where(stg => stg.Id == eachNewStage.Id && eachNewStage.TaskRateStaffs != null)
                                               .SelectMany(stg => stg.TaskRateStaffs)
                                               .ToList();

                if (allTasks == null || allTasks.Count == 0)
                    continue;

                var stageBudgetTotal = allTasks.Sum(stg => stg.BudgetAmount);
                // Zero and positive totals are left alone.
                if (stageBudgetTotal < 0)
                {
                    var existingContigencyLine = allTasks.Where(budget => budget.RateId == contingencyRate.Id)
                                                         .FirstOrDefault();
                    if (existingContigencyLine == null)
                    {
                        // With no contingency line yet, a new one worth the negated total is
                        // added: a stage total of -500 gives a line of 500.
                        var newContengency = new BudgetLine()
                        {
                            StageId = eachNewStage.Id,
                            RateId = contingencyRate.Id,
                            Units = 0,
                            Value = stageBudgetTotal * -1,
                            Delete = false,
                            Id = tempBudgetLineId--
                        };
                        budgetModifications.BudgetLines.Add(newContengency);
                        continue;
                    }

                    // The existing contingency line is already inside the total, so it is taken
                    // out first: lines of -400 plus a contingency of -100 total -500, finalValue
                    // is -400, and the contingency is rewritten to 400 so the stage sums to zero.
                    var finalValue = stageBudgetTotal - existingContigencyLine.BudgetAmount;
                    var editedContigency = new BudgetLine()
                    {
                        StageId = eachNewStage.Id,
                        RateId = contingencyRate.Id,
                        Units = 0,
                        Value = finalValue * -1,
                        Delete = false,
                        Id = existingContigencyLine.Id,
                    };
                    budgetModifications.BudgetLines.Add(editedContigency);
                }
            }
            // The Update call passes empty dictionaries for its last two arguments.
            if (budgetModifications.BudgetLines.Count > 0)
            {
                _budgetService.Update(organisationId,
                            targetProjectId,
                            budgetModifications,
                            new Dictionary<long, decimal>(),
                            new Dictionary<long, decimal>());
            }
        }

        /// <summary>
        /// For each work breakdown template of the organisation, creates a template project unless
        /// one with the same name already exists; because matching is by name, re-running skips
        /// templates already migrated.
        /// </summary>
        public void MigrateWBTemplateToProjectTemplate(long organisationId)
        {
            var organisation = _db.Organisations.GetById(organisationId);
            var wbTemplates = _db.WorkbreakdownTemplates.GetAll(organisationId);
            var proposalStatuses = _db.ProjectStatus.GetAll(new ProjectStatusCriteria { OrganisationId = organisationId, StatusTypeId = (long)StatusType.Proposal });
            // The first Proposal status id, or 0 when the organisation has none.
            var proposalStatusId = proposalStatuses.Select(ps => ps.Id).FirstOrDefault();
            // May be null, in which case the created projects get NumberingId 0.
            var templateNumbering = _db.Numberings.GetNumberRules(organisationId, NumberingType.ProjectTemplate.ToString()).FirstOrDefault();
            var defaultTaxRule = _db.TaxRules.GetDefault(organisationId);
            // The subscription owner becomes manager of every new template; an id of 0 falls back
            // to the first staff member, and with no staff at all nothing is migrated.
            var ownerId = _db.Staff.GetSubscriptionOwner(organisationId, organisation.SubscriptionId).Id;

            if (ownerId == 0)
            {
                var firstStaff = _db.Staff.GetStaffByOrganisationId(organisationId).FirstOrDefault();
                if (firstStaff == null)
                {
                    return;
                }
                ownerId = firstStaff.Id;
            }

            foreach (var wbTemplate in wbTemplates)
            {
                var templateProject = _db.Projects.GetTemplateByName(organisationId, wbTemplate.Name);
                if (templateProject != null)
                {
                    continue;
                }

                MigrateWorkBreakdownTemplateToProjectTemplate(organisationId, wbTemplate, proposalStatusId, templateNumbering, defaultTaxRule.Id, ownerId);
            }
        }

        /// <summary>
        /// Creates a template project, builds its phases, stages and tasks in memory from the
        /// template's stage templates, then saves the structure in one call. Stages without a phase
        /// template share one default phase, while stages with one are grouped per phase template
        /// id through phaseMap.
        /// </summary>
        private void MigrateWorkBreakdownTemplateToProjectTemplate(long organisationId
                                                                   , WorkbreakdownTemplate workBreakdownTemplate
                                                                   , long proposalStatusId
                                                                   , Numbering numbering
                                                                   , long defaultTaxRuleId
                                                                   , long ownerId)
        {
            var mapTemplate = new Project
            {
                IsTemplate = true,
                OrganisationId = workBreakdownTemplate.OrganisationId,
                Name = workBreakdownTemplate.Name,
                IsActiveTemplate = workBreakdownTemplate.IsActive,
                IsDefaultTemplate = workBreakdownTemplate.IsDefault,
                StatusId = proposalStatusId,
                Address = new Address(),
                NumberingId = numbering == null ? 0 : numbering.Id,
                ManagerContactId = ownerId,
                Prefix = "TEMPLATE#",
                ExchangeRate = 1.0m,
                ExchangeRateType = 10
            };

            // The project is created first because its Id, OfficeId and status are needed on every
            // stage and task below.
            var tempTemplateProject = _projectsService.Create(mapTemplate, false);

            tempTemplateProject.Phases = new List<Phase>();
            // Built from the created project read back, so it starts with that project's phase
            // switch, status type and construction figures.
            var tempWorkbreakdown = GetEmptyWbStructure(tempTemplateProject.Id, workBreakdownTemplate.OrganisationId, ownerId);


            // Catch-all phase for stage templates with no phase template; it joins the structure
            // only when the first such stage appears.
            var defaultPhase = new Phase
            {
                Name = "phase",
                Id = -1,
                OrganisationId = organisationId,
                ProjectId = tempTemplateProject.Id,
                IsTemplate = true,
                Delete = false,
                IsActive = true,
                Stages = new List<Stage>()
            };

            // One counter shared by phases, stages and tasks; each assignment adds 10 first, so
            // the first value handed out is 20.
            var sort = 10;
            // Keyed by phase template id so all stages of one phase template land in the same
            // Phase.
            var phaseMap = new Dictionary<long, Phase>();

            // Stage templates are walked in Sort order, which decides the Position and Sort of
            // everything created below.
            workBreakdownTemplate.StageTemplates = workBreakdownTemplate.StageTemplates.OrderBy(s => s.Sort).ToList();

            //Add wb of template to destination project one by one
            foreach (var stageTemplate in workBreakdownTemplate.StageTemplates)
            {
                var phaseToConsider = defaultPhase;

                if (stageTemplate.WorkBreakdownPhaseTemplateId != null)
                {
                    //Check if can the phas is not yet added under the target project wb
                    if (!phaseMap.ContainsKey((long)stageTemplate.WorkBreakdownPhaseTemplateId))
                    {
                        // The negated phase template id marks the phase as new; Position follows
                        // the highest existing one, so the first phase gets 1 and the next 2.
                        var phaseinTargetProjectWbToAdd = new Phase
                        {
                            Id = -(stageTemplate.WorkbreakdownPhaseTemplate.Id),
                            Delete = false,
                            IsActive = true,
                            Name = stageTemplate.WorkbreakdownPhaseTemplate.Name,
                            Stages = new List<Stage>(),
                            Position = tempWorkbreakdown.Phases.Count == 0 ? 1 : tempWorkbreakdown.Phases.Max(p => p.Position) + 1,
                            Color = stageTemplate.WorkbreakdownPhaseTemplate.Color,
                            Sort = sort = sort + 10,
                        };

                        phaseToConsider = phaseinTargetProjectWbToAdd;

                        tempWorkbreakdown.Phases.Add(phaseinTargetProjectWbToAdd);

                        phaseMap.Add((long)stageTemplate.WorkBreakdownPhaseTemplateId, phaseinTargetProjectWbToAdd);

                        // Any phase template switches phases on for the in-memory project.
                        if (tempTemplateProject.EnablePhases == false)
                            tempTemplateProject.EnablePhases = true;
                    }
                    else
                    {
                        phaseToConsider = phaseMap[(long)stageTemplate.WorkBreakdownPhaseTemplateId];
                    }
                }
                else if (!tempWorkbreakdown.Phases.Contains(defaultPhase))
                    tempWorkbreakdown.Phases.Add(defaultPhase);

                // Stage id is the negated stage template id; fee, cap, cost centre and discipline
                // come from the template, status from the new project, and Position counts from 1
                // within the chosen phase.
                var newStage = new Stage
                {
                    Id = -(stageTemplate.Id),
                    OrganisationId = organisationId,
                    ProjectId = tempTemplateProject.Id,
                    OfficeId = tempTemplateProject.OfficeId,
                    Name = stageTemplate.Name,
                    FeeTypeId = stageTemplate.FeeTypeId,
                    Fee = stageTemplate.Fee,
                    CapValue = stageTemplate.CapValue,
                    IsActive = stageTemplate.IsActive,
                    CostCentreId = stageTemplate.CostCentreId,
                    DisciplineId = stageTemplate.DisciplineId,
                    StatusId = tempTemplateProject.StatusId,
                    StatusTypeId = tempTemplateProject.StatusTypeId,
                    TaxRuleId = defaultTaxRuleId,
                    Sort = sort = sort + 10,
                    Position = phaseToConsider.Stages.Count == 0 ? 1 : phaseToConsider.Stages.Max(p => p.Position) + 1,
                    Color = stageTemplate.Color,
                    IsBudgetAutoGenerated = true,
                    Tasks = new List<Task>(),
                    IsTemplate = true,
                };

                var costCentre = newStage.CostCentreId;
                // A cost centre id that does not resolve in the organisation is cleared so the
                // default is used instead; with no default it stays 0.
                if (costCentre > 0 && _costCentreService.GetbyId(organisationId, (long)newStage.CostCentreId) == null)
                {
                    newStage.CostCentreId = 0;
                }

                costCentre = newStage.CostCentreId;

                if (costCentre == 0)
                {
                    var defaultNewCostCentre = _costCentreService.GetDefault(organisationId);
                    if (defaultNewCostCentre != null)
                    {
                        newStage.CostCentreId = defaultNewCostCentre.Id;
                    }
                }

                var discipline = newStage.DisciplineId;
                // Disciplines follow the same rule as cost centres: an unknown id is replaced by
                // the organisation default when one exists.
                if (discipline > 0 && _disciplineService.GetById(organisationId, (long)newStage.DisciplineId) == null)
                {
                    newStage.DisciplineId = 0;
                }

                discipline = newStage.DisciplineId;
                if (discipline == 0)
                {
                    var defaultNewDiscipline = _disciplineService.GetDefault(organisationId);
                    if (defaultNewDiscipline != null)
                    {
                        newStage.DisciplineId = defaultNewDiscipline.Id;
                    }
                }

                // Tasks become Resource tasks with the template's budget units as their estimate,
                // numbered by Position from 1 within the stage.
                foreach (var taskTemplate in stageTemplate.TaskTemplates)
                {
                    newStage.Tasks.Add(new Task
                    {
                        Id = -(taskTemplate.Id),
                        OrganisationId = organisationId,
                        ProjectId = tempTemplateProject.Id,
                        OfficeId = tempTemplateProject.OfficeId,
                        StageId = newStage.Id,
                        Name = taskTemplate.Name,
                        BudgetEstimate = taskTemplate.BudgetUnits,
                        Color = taskTemplate.Color,
                        IsActive = taskTemplate.IsActive,
                        Sort = sort = sort + 10,
                        Position = newStage.Tasks.Count == 0 ? 1 : newStage.Tasks.Max(p => p.Position) + 1,
                        Type = (int)TaskType.Resource,
                        IsTemplate = true,
                    });
                }

                phaseToConsider.Stages.Add(newStage);
            }

            // Saved with the three-argument overload, without the phase and date flags
            // ApplyTemplate passes.
            _workBreakdownService.UpdateWorkBreakdownStructure(workBreakdownTemplate.OrganisationId,
                                                               tempTemplateProject.Id,
                                                               tempWorkbreakdown);
            // Phases count as enabled for positioning only when more than one phase was built; a
            // single phase gives false.
            _db.WorkBreakdown.UpdatePositions(organisationId, tempTemplateProject.Id, tempWorkbreakdown.Phases.Count > 1 ? true : false);
        }

        /// <summary>
        /// Builds an empty structure holding only the project's phase switch, status type and
        /// construction cost figures, with ProjectPhases off.
        /// </summary>
        private WorkBreakdownStructure GetEmptyWbStructure(long projectId, long organisationId, long ownerId)
        {
            var project = _projectsService.GetById(organisationId, projectId);

            // The nested ProjectConstructionCosts initializer sets members on the instance the new
            // structure already holds rather than assigning a new object.
            var wbstructure = new WorkBreakdownStructure
            {
                ProjectPhases = false,
                EnablePhases = project.EnablePhases,
                ProjectStatusTypeId = project.StatusTypeId,
                ProjectConstructionCosts =
                                 {
                                     ConstructionTotalValue = project.ConstructionTotalValue,
                                     ConstructionTotalVariations = project.ConstructionTotalVariations,
                                     ConstructionPercent = project.ConstructionPercent,
                                     ConstructionFee = project.ConstructionFee,
                                     ConstructionFeeAllocateToCompleteStages =
                                         project.ConstructionFeeAllocateToCompleteStages != null ? project.ConstructionFeeAllocateToCompleteStages : null
                                 },
            };
            return wbstructure;
        }

        private void QueueStagesForRecalc(long organisationId, List<Stage> newStages)
        {
            var forecastStages = newStages.Select(stg => stg.Id).ToList();
            var resourcingRecalcSource = IsProjectInDeliveryMode(newStages) ?
                WellKnownConstants.ResourcingRecalculationSource.TemplateApplication : WellKnownConstants.ResourcingRecalculationSource.ProposalTemplateApplication;
            _db.QueueStageForecastRecalculation(organisationId, forecastStages, true);
            _db.QueueStageResourcingRecalculation(organisationId, forecastStages, true, resourcingRecalcSource);
            _db.SaveChanges();
        }

        /// <summary>
        /// Copies each template stage's budget lines onto its copy in the target, finding copies
        /// through the name maps because they may have been renamed; all lines go to the budget
        /// service in one Update.
        /// </summary>
        private void CopyBudget(long organisationId, long templateProjectId, long targetProjectId, List<NameMaps> nameMaps)
        {
            //We need the new budgets for the new stages
            var targetProjectWbs = _workBreakdownService.GetWorkBreakdownByProjectId(organisationId, targetProjectId, true);

            //Get the wb of the origional project
            var templateProjectWbs = _workBreakdownService.GetWorkBreakdownByProjectId(organisationId, templateProjectId, true);

            var budgetModifications = new BudgetModifications { BudgetLines = new List<BudgetLine>() };

            //Lets do it by phase and stage
            foreach (var phase in templateProjectWbs.Phases)
            {
                NameMaps nameMap;
                // Resolves the template phase through the name maps; when neither project uses
                // phases and the target kept its own first phase, this is that phase.
                var destinationProjectPhase = FindMatchingPhase(phase.Name, nameMaps, targetProjectWbs, out nameMap);

                foreach (var budgetTemplateStage in phase.Stages)
                {
                    var destinationProjectStage = FindMatchingStage(nameMap, budgetTemplateStage.Name, destinationProjectPhase.Stages);
                    // The destination stage's saved tasks, used to link each budget line to the
                    // copied task of the same name.
                    var taskst = _db.Tasks.GetTaskByStageId(organisationId, destinationProjectStage.Id);

                    // GetScaleFactor returns 1, so units are copied unchanged.
                    var scaleFactor = GetScaleFactor(budgetTemplateStage, destinationProjectStage);

                    var budgetLines = _db.TaskRateStaff.GetByStageId(organisationId, budgetTemplateStage.Id);

                    //enumerated tasks rates
                    foreach (var t in budgetLines)
                    {
                        // The negated line id marks a new line; amount and rate are copied as they
                        // are, and a line with no contact gets StaffId 0.
                        var budgetLine = new BudgetLine
                        {
                            Id = -t.Id,
                            Delete = false,
                            Units = t.BudgetUnits * scaleFactor,
                            Value = t.BudgetAmount,
                            StaffId = t.ContactId == null ? 0 : (long)t.ContactId,
                            RateId = t.RateId,
                            RateVariationId = null,
                            StageId = destinationProjectStage.Id
                        };


                        // Lines without a task stay at stage level.
                        if (t.TaskId != null)
                        {
                            var projTask = FindMatchingTask(t.Task.Name, taskst);

                            if (projTask != null)
                            {
                                budgetLine.TaskId = projTask.Id;
                            }
                            else
                            {
                                // With no task of that name in the destination stage, the line
                                // carries the negated template task id and the task's name
                                // instead.
                                budgetLine.TaskId = -(long)t.TaskId;
                                budgetLine.TaskName = t.Task.Name;
                            }
                        }

                        budgetModifications.BudgetLines.Add(budgetLine);
                    }
                }
            }

            _budgetService.Update(organisationId,
                                                     targetProjectId,
                                                     budgetModifications, new Dictionary<long, decimal>(), new Dictionary<long, decimal>());
        }

        /// <summary>
        /// Puts one template phase into the target structure, copies its stages and tasks under it,
        /// and records the renames and old-to-new pairs in a NameMaps entry. When neither side uses
        /// phases and the target already has a phase, stages go into that first phase instead of a
        /// new one.
        /// </summary>
        private void AddPhaseToTargetProjectWbs(long targetProjectId, 
                                                Project targetProject, 
                                                WorkBreakdownStructure targetProjectWbs,
                                                WorkBreakdownStructure templateProjectWbs, 
            Phase templateProjectPhaseToCopy, 
                                                                   bool targetProjectIsBudgetAutoGenerated, 
                                                                   ref List<NameMaps> nameMaps,
                                                                   ref List<Stage> newStages)
        {
            // Starts above every Sort already in the target, including copies appended by earlier
            // calls for previous phases.
            var sort = GetNextSort(targetProjectWbs);

            Phase phase = null;
            if (!templateProjectWbs.EnablePhases && !targetProjectWbs.EnablePhases && targetProjectWbs.Phases != null && targetProjectWbs.Phases.Count > 0)
            {
                // Retain the original phase, since template project doesn't use phases
                phase = targetProjectWbs.Phases[0];
            }
            else
            {
                // Copy the phase over to the target project
                phase = Copy(templateProjectPhaseToCopy);
                // Negated template phase id; Position goes one past the highest in the target, and
                // IsTemplate is cleared so the copy is an ordinary phase.
                phase.Id = -templateProjectPhaseToCopy.Id;
                phase.ProjectId = targetProjectId;
                phase.Stages = new List<Stage>();
                phase.IsTemplate = false;
                phase.Position = targetProjectWbs.Phases.Count == 0 ? 1 : targetProjectWbs.Phases.Max(p => p.Position) + 1;
                phase.Sort = sort = sort + 10;

                // Renaming happens before the phase is added, so it is compared only with phases
                // already present.
                EnsureUniquePhaseName(phase, targetProjectWbs.Phases);

                if (targetProjectWbs.Phases == null)
                {
                    targetProjectWbs.Phases = new List<Phase>();
                }

                targetProjectWbs.Phases.Add(phase);
            }

            // NewPhaseName holds the possibly renamed phase name, which FindMatchingPhase later
            // searches for.
            var nameMap = new NameMaps
            {
                OldPhaseName = templateProjectPhaseToCopy.Name,
                NewPhaseName = phase.Name
            };

            var stageMaps = new List<StageMaps>();
            var oldStageNameAndNewStageName = new Dictionary<string, string>();

            //At this point the phase has been copied onto the target project
            foreach (var stage in templateProjectPhaseToCopy.Stages)
            {
                var newStage = CopyStagesToPhase(stage.OrganisationId
                                                 , targetProjectId
                                                 , phase
                                                 , stage
                                                 , targetProjectIsBudgetAutoGenerated
                                                 , ref sort
                                                 , ref stageMaps);
                newStages.Add(newStage);
                // The entry is keyed by the template stage name and holds the possibly renamed
                // copy's name; FindMatchingStage reads it during budget copying.
                if (!oldStageNameAndNewStageName.ContainsKey(newStage.Name))
                {
                    oldStageNameAndNewStageName[stage.Name] = newStage.Name;
                }

                //Increment the sort by 10 again
                sort = sort + 10;
            }

            nameMap.OldStageNameAndNewStageName = oldStageNameAndNewStageName;
            nameMap.OldStageAndNewStageMaps = stageMaps;
            nameMaps.Add(nameMap);
        }

        /// <summary>
        /// Returns 10 above the highest Sort found among phases, stages and tasks, or 10 for a
        /// structure with no phases. Example: phases at 10, stages up to 30 and tasks up to 45 give
        /// 55.
        /// </summary>
        private long GetNextSort(WorkBreakdownStructure templateProjectWbs)
        {
            var Sort = 0L;
            var tempSort = 0L;

            if (templateProjectWbs.Phases == null || templateProjectWbs.Phases.Count == 0)
                return 10L;

            tempSort = templateProjectWbs.Phases.Max(p => p.Sort);
            Sort = tempSort > Sort ? tempSort : Sort;

            foreach (var phase in templateProjectWbs.Phases)
            {
                if (phase.Stages == null || phase.Stages.Count == 0)
                    continue;

                tempSort = phase.Stages.Max(s => s.Sort);
                Sort = tempSort > Sort ? tempSort : Sort;

                foreach (var stage in phase.Stages)
                {
                    if (stage.Tasks == null || stage.Tasks.Count == 0)
                        continue;

                    tempSort = stage.Tasks.Max(s => s.Sort);
                    Sort = tempSort > Sort ? tempSort : Sort;
                }
            }

            return Sort + 10;
        }

        /// <summary>
        /// Orders phases, stages and tasks by Sort in place; null lists stay null.
        /// </summary>
        private void SortWBSStructure(WorkBreakdownStructure project)
        {
            project.Phases = project.Phases?.OrderBy(a => a.Sort).ToList();

            project.Phases?.ForEach(phase => 
            {
                phase.Stages = phase.Stages?.OrderBy(s => s.Sort).ToList();

                // ToList gives a separate list to iterate while each stage's Tasks is replaced.
                phase.Stages?.ToList().ForEach(stage =>
                { 
                    stage.Tasks = stage.Tasks?.OrderBy(t => t.Sort).ToList();
                });
            });
        }

        /// <summary>
        /// Copies one stage's scalar fields onto a new Stage under the given phase, moves it to the
        /// target project's office and default rate group, numbers it and its tasks from the shared
        /// sort counter, and records the stage pair and task pairs in stageMaps.
        /// </summary>
        private Stage CopyStagesToPhase(long organisationId, long projectIdToCopyTo, Phase phaseToCopyStageTo
                                        , Stage stageToCopy, bool targetProjectIsBudgetAutoGenerated
                                        , ref long sort, ref List<StageMaps> stageMaps)
        {
            // Loaded once per stage for its OfficeId and DefaultRateGroupId.
            var projectToCopyTo = _db.Projects.GetByIdFast(organisationId, projectIdToCopyTo);
            var stageToCopyTo = Copy(stageToCopy);
            stageToCopyTo.Id = -stageToCopyTo.Id;
            stageToCopyTo.ProjectId = projectIdToCopyTo;
            stageToCopyTo.OfficeId = projectToCopyTo.OfficeId;
            stageToCopyTo.PhaseId = phaseToCopyStageTo.Id;
            // The stage takes its phase's Position.
            stageToCopyTo.Position = phaseToCopyStageTo.Position;
            stageToCopyTo.IsBudgetAutoGenerated = targetProjectIsBudgetAutoGenerated;
            // sort is passed by ref, so the caller's counter moves past this stage and each of its
            // tasks.
            stageToCopyTo.Sort = sort = sort + 10;
            stageToCopyTo.Tasks = new List<Task>();
            stageToCopyTo.IsTemplate = false;
            stageToCopyTo.RateGroupId = projectToCopyTo.DefaultRateGroupId;

            // Made unique among the phase's current stages, compared case-insensitively.
            EnsureUniqueStageName(stageToCopyTo, phaseToCopyStageTo.Stages);

            //Copy the tasks
            var map = new StageMaps
            {
                OldStage = stageToCopy,
                NewStage = stageToCopyTo,
                OldTaskAndNewTask = new Dictionary<Task, Task>()
            };
            // Tracks task names already paired, so only the first task of a given name goes into
            // OldTaskAndNewTask; later tasks with the same name are still copied but get no date
            // scaling.
            var oldTaskAndNewTask = new Dictionary<string, string>();

            if (stageToCopy.Tasks != null && stageToCopy.Tasks.Count > 0)
            {
                foreach (var task in stageToCopy.Tasks)
                {
                    var taskCopy = CopyTaskToStage(stageToCopyTo, task, ref sort);

                    if (!oldTaskAndNewTask.ContainsKey(task.Name))
                    {
                        map.OldTaskAndNewTask.Add(task, taskCopy);
                        oldTaskAndNewTask[task.Name] = taskCopy.Name;
                    }
                }
            }
            stageMaps.Add(map);

            phaseToCopyStageTo.Stages.Add(stageToCopyTo);
            return stageToCopyTo;
        }

        /// <summary>
        /// Copies a task's scalars, gives it the negated id and the stage's project and office, and
        /// appends it to the stage's Tasks; with StageId set to 0, the task is tied to the stage
        /// here only by being in that list.
        /// </summary>
        private Task CopyTaskToStage(Stage stage, Task taskToCopy, ref long sort)
        {
            var copyTask = Copy(taskToCopy);
            copyTask.Id = -taskToCopy.Id;
            copyTask.ProjectId = stage.ProjectId;
            copyTask.OfficeId = stage.OfficeId;
            copyTask.StageId = 0;
            copyTask.IsTemplate = false;
            copyTask.Sort = sort = sort + 10;
            stage.Tasks.Add(copyTask);
            return copyTask;
        }

        /// <summary>
        /// Appends -1, -2 and so on to the original name until no stage in existingStages matches
        /// case-insensitively. Example: with Design and Design-1 present, a new Design becomes
        /// Design-2. The loop ends only once a free name is found.
        /// </summary>
        private void EnsureUniqueStageName(Stage newStage, IEnumerable<Stage> existingStages)
        {
            var isUnique = false;
            var number = 1;
            var stageName = newStage.Name;
            do
            {
                var stageWithSameName = existingStages
                    .Where(s => string.Equals(s.Name, newStage.Name, StringComparison.CurrentCultureIgnoreCase))
                    .FirstOrDefault();
                if (stageWithSameName == null)
                {
                    isUnique = true;
                }
                else
                {
                    newStage.Name = $"{stageName}-{number}";
                    number = number + 1;
                }
            } while (isUnique == false);
        }

        /// <summary>
        /// Same renaming as for stages, applied to phases.
        /// </summary>
        private void EnsureUniquePhaseName(Phase newPhase, IEnumerable<Phase> existingPhases)
        {
            var number = 1;
            var isUnique = false;
            var stageName = newPhase.Name;
            do
            {
                var stageWithSameName = existingPhases.Where(p
                    => string.Equals(p.Name, newPhase.Name, StringComparison.CurrentCultureIgnoreCase))
                    .FirstOrDefault();

                if (stageWithSameName == null)
                {
                    isUnique = true;
                }
                else
                {
                    newPhase.Name = $"{stageName}-{number}";
                    number = number + 1;
                }
            } while (isUnique == false);
        }

        /// <summary>
        /// Builds a new T through its parameterless constructor and copies only properties of type
        /// long, long?, int, DateTime, DateTime?, bool, string and decimal. Collections, references
        /// and other types such as int? or decimal? keep the new instance's defaults, and only
        /// writable properties are set.
        /// </summary>
        private T Copy<T>(T instanceToCopy)
        {
            var instance = Activator.CreateInstance<T>();

            // Properties come from the runtime type of the source, which may be a subclass of T.
            var propsOfType = instanceToCopy.GetType().GetProperties();

            foreach (var prop in propsOfType)
            {
                var typeInObject = GetType(prop.PropertyType);

                if (typeInObject == typeof(long) || typeInObject == typeof(long?)
                    || typeInObject == typeof(int)
                    || typeInObject == typeof(DateTime) || typeInObject == typeof(DateTime?)
                    || typeInObject == typeof(bool) || typeInObject == typeof(string) || typeInObject == typeof(decimal))
                {
                    if (prop.CanWrite)
                        prop.SetValue(instance, prop.GetValue(instanceToCopy));
                }
            }

            return instance;
        }

        /// <summary>
        /// Types in the Entity Framework dynamic proxy namespace are swapped for their base type,
        /// so a proxy type compares as the entity type it derives from.
        /// </summary>
        private Type GetType(Type type)
        {
            if (type.Namespace == "System.Data.Entity.DynamicProxies")
            {
                return type.BaseType;
            }

            return type;
        }

        /// <summary>
        /// Returns 1 whatever stages are passed.
        /// </summary>
        private decimal GetScaleFactor(Stage templateSage, Stage targetProjectStage)
        {
            return 1;
        }

        /// <summary>
        /// Finds the NameMaps entry for the template phase name and the target phase carrying its
        /// new name, both by exact, case-sensitive comparison; the entry is also handed back for
        /// stage lookups.
        /// </summary>
        private Phase FindMatchingPhase(string templatePhaseName, List<NameMaps> nameMaps
                                        , WorkBreakdownStructure targetWbs, out NameMaps matchingNameMap)
        {
            var nameMap = nameMaps.Where(nm => nm.OldPhaseName == templatePhaseName).FirstOrDefault();

            var matchingPhase = targetWbs.Phases.Where(p => p.Name == nameMap.NewPhaseName).FirstOrDefault();
            matchingNameMap = nameMap;
            return matchingPhase;
        }

        /// <summary>
        /// Maps the template stage name to its copy's name through the dictionary, then returns the
        /// first stage with that name; the Dictionary indexer throws KeyNotFoundException for a
        /// name not in the map.
        /// </summary>
        private Stage FindMatchingStage(NameMaps nameMap, string templateStageName, IEnumerable<Stage> stages)
        {
            var stageNameInDestinationProject = nameMap.OldStageNameAndNewStageName[templateStageName];
            return stages.Where(stg => stg.Name == stageNameInDestinationProject).FirstOrDefault();
        }

        /// <summary>
        /// First task whose name matches exactly, or null.
        /// </summary>
        private Task FindMatchingTask(string taskName, List<Task> allTasks)
        {
            return allTasks.Where(t => t.Name == taskName).FirstOrDefault();
        }

        /// <summary>
        /// Rescales each copied stage's dates from the template's overall stage span onto the
        /// target project's span, writes them to storage and to the in-memory copy, then does the
        /// same for the stage's tasks. Nothing changes when the target lacks dates or no factor can
        /// be computed.
        /// </summary>
        private void ScaleStageDates(Project templateProject, 
                                     Project targetProject, 
                                     WorkBreakdownStructure templateProjectWbs, 
                                     WorkBreakdownStructure targetProjectWbs, 
                                     List<NameMaps> nameMaps)
        {
            if (!targetProject.StartDate.HasValue || !targetProject.EndDate.HasValue) // If no dates, no scalying needed
            {
                return;
            }

            DateTime? templateProjectStartDate;
            DateTime? templateProjectEndDate;
            DateTime? targetProjectStartDate;
            var scaleFactor = CalculateStageDateScaleFactor(templateProject, targetProject, templateProjectWbs, targetProjectWbs
                                                            , out templateProjectStartDate
                                                            , out templateProjectEndDate
                                                            , out targetProjectStartDate);

            // A zero or missing factor, or a template with no stage dates, leaves every copy as it
            // is.
            if (scaleFactor == null || scaleFactor == 0 || templateProjectStartDate == null || templateProjectEndDate == null)
            {
                return;
            }

            foreach (var nameMap in nameMaps)
            {
                foreach (var stageMap in nameMap.OldStageAndNewStageMaps)
                {
                    var templateStage = stageMap.OldStage;
                    var newStage = stageMap.NewStage;

                    // Copies of undated template stages are cleared in memory only, with no store
                    // update.
                    if (templateStage.StartDate == null || templateStage.EndDate == null)
                    {
                        newStage.StartDate = null;
                        newStage.EndDate = null;
                        continue;
                    }

                    // The copy carries the template stage's dates through Copy, and those were
                    // just checked, so these values exist.
                    var newStageStartDate = newStage.StartDate.Value;
                    var newStageEndDate = newStage.EndDate.Value;

                    // A target starting and ending on the same date puts every stage on exactly
                    // those dates.
                    if (targetProject.StartDate == targetProject.EndDate)// if dates are equal set to the target project dates
                    {
                        newStageStartDate = targetProject.StartDate.Value;
                        newStageEndDate = targetProject.EndDate.Value;
                    }
                    else
                    {
                        // Example with a target start after today: template stages span day 1 to
                        // day 10 and the target 20 days, factor 2. A template stage on days 3 to 4
                        // starts 2 days in and lasts 2 days, so its copy starts 4 days after the
                        // target start and runs 4 days, ending 3 days after its start.
                        var deltaDaysFromStartOfTmplProjToStartOfStage = Math.Round((templateStage.StartDate.Value.Date - templateProjectStartDate.Value.Date).TotalDays * scaleFactor.Value);
                        var stageDurationInDays = Math.Round(CalcNumberOfDaysBetweenInc(templateStage.StartDate.Value.Date, templateStage.EndDate.Value.Date) * scaleFactor.Value);// ie. the duration in the new scaled environment

                        newStageStartDate = targetProjectStartDate.Value.AddDays(deltaDaysFromStartOfTmplProjToStartOfStage).Date;
                        newStageEndDate = newStageStartDate.AddDays(stageDurationInDays - 1);

                        // The end is kept within the project; a start that falls after the clamped
                        // end collapses the stage onto its start day.
                        if (newStageEndDate > targetProject.EndDate.Value)
                        {
                            newStageEndDate = targetProject.EndDate.Value;
                        }

                        if (newStageStartDate > newStageEndDate)
                        {
                            newStageEndDate = newStageStartDate;
                        }
                    }

                    // Written to storage and mirrored on newStage, because ScaleTaskDates reads
                    // newStage's dates.
                    _db.Stages.Update(targetProject.OrganisationId, newStage.Id, stageToUpdate =>
                    {
                        stageToUpdate.StartDate = newStageStartDate;
                        stageToUpdate.EndDate = newStageEndDate;
                    });
                    newStage.StartDate = newStageStartDate;
                    newStage.EndDate = newStageEndDate;

                    // Due to caching/compounding effects, wait till this update happens again on task level
                    if (stageMap.OldTaskAndNewTask.Count > 0)
                    {
                        ScaleTaskDates(templateStage, newStage, stageMap.OldTaskAndNewTask, scaleFactor.Value);
                    }
                }
            }

            // One save covers all the stage and task date updates.
            _db.SaveChanges();
        }

        /// <summary>
        /// Returns the ratio of the target's inclusive day count to the template's, with the
        /// template span taken from the earliest stage start and latest stage end, and also hands
        /// back those template dates and the start actually used for the target. Example: a 20-day
        /// target and a 10-day template give 2.0. Returns null when the target lacks dates, no
        /// stage has dates, or the target span is zero days or less.
        /// </summary>
        private double? CalculateStageDateScaleFactor(Project templateProject, 
                                                      Project targetProject, 
                                                      WorkBreakdownStructure templateProjectWbs, 
                                                      WorkBreakdownStructure targetProjectWbs,
                                                      out DateTime? startDateTmplProj, 
                                                      out DateTime? endDateTmplProj, 
                                                      out DateTime? adjustedStartDate)
        {
            startDateTmplProj = null;
            endDateTmplProj = null;
            adjustedStartDate = null;
            if (!targetProject.StartDate.HasValue || !targetProject.EndDate.HasValue)
            {
                return null;
            }

            CalculateTemplateProjectStartAndEndDate(templateProjectWbs, out startDateTmplProj, out endDateTmplProj);
            if (!startDateTmplProj.HasValue || !endDateTmplProj.HasValue)
            {
                return null;
            }
            startDateTmplProj = startDateTmplProj.Value.Date; // remove time part if anything weird is here
            endDateTmplProj = endDateTmplProj.Value.Date; // remove time part if anything weird is here

            // if the target start date is already in the past, today is taken as the start date instead
            adjustedStartDate = IsLaterThanToday(targetProject.StartDate.Value)
                    ? targetProject.StartDate.Value
                    : _todayInOrganisation.Date;

            // Counted from the adjusted start, so a target that already started is squeezed into
            // the days that remain.
            var targetDurationInDays = CalcNumberOfDaysBetweenInc(adjustedStartDate.Value, targetProject.EndDate.Value);

            if (targetDurationInDays <= 0)
            {
                return null;
            }

            var templateDurationInDays = CalcNumberOfDaysBetweenInc(startDateTmplProj.Value, endDateTmplProj.Value);

            return targetDurationInDays / templateDurationInDays;
        }

        /// <summary>
        /// True only for dates strictly after today's date; today itself does not count as later.
        /// </summary>
        private bool IsLaterThanToday(DateTime dateTime)
        {
            return _todayInOrganisation.Date < dateTime.Date ? true : false;
        }

        /// <summary>
        /// Scans every stage of every phase for the earliest start and latest end; the two may come
        /// from different stages, and each stays null if no stage has one.
        /// </summary>
        private void CalculateTemplateProjectStartAndEndDate(WorkBreakdownStructure templateProjectWbs
                                                            , out DateTime? startDate, out DateTime? endDate)
        {
            startDate = null;
            endDate = null;
            if (templateProjectWbs.Phases == null)
            {
                return;
            }

            foreach (var templateProjectPhase in templateProjectWbs.Phases)
            {
                if (templateProjectPhase.Stages == null)
                {
                    continue;
                }

                foreach (var stage in templateProjectPhase.Stages)
                {
                    if (stage.StartDate.HasValue && (startDate == null || stage.StartDate < startDate))
                    {
                        startDate = stage.StartDate.Value;
                    }

                    if (stage.EndDate.HasValue && (endDate == null || stage.EndDate > endDate))
                    {
                        endDate = stage.EndDate.Value;
                    }
                }
            }
        }

        /// <summary>
        /// Inclusive day count: the same day gives 1 and day 1 to day 10 gives 10; any time-of-day
        /// parts add fractions.
        /// </summary>
        private double CalcNumberOfDaysBetweenInc(DateTime start, DateTime end)
        {
            return (end - start).TotalDays + 1;
        }

        private bool IsProjectInDeliveryMode(List<Stage> stages)
        {
            return stages.Where(stg => !stg.IsBudgetAutoGenerated)
                         .Any();
        }

        /// <summary>
        /// Places each mapped task relative to the new stage's start using the same factor as the
        /// stages, then writes it to storage; events end on their start day. Stage dates go through
        /// EnforceLocalTimeAsUTC with the organisation's timezone before use, while template task
        /// dates are used as stored.
        /// </summary>
        private void ScaleTaskDates(Stage templateStage, Stage targetStage, Dictionary<Task, Task> taskMaps, double scaleFactor)
        {
            var org = _organisationsService.GetById(targetStage.OrganisationId);
            foreach (var taskMap in taskMaps)
            {
                var templateTask = taskMap.Key;
                var newTask = taskMap.Value;

                // Undated template tasks leave their copies undated in memory, with no store
                // update.
                if (templateTask.StartDate == null || templateTask.EndDate == null)
                {
                    newTask.StartDate = null;
                    newTask.EndDate = null;
                    continue;
                }

                DateTime templateStageStart = templateStage.StartDate.Value.EnforceLocalTimeAsUTC(org.TimeZoneId);
                // Example: a task starting 3 days after its template stage start, with factor 2,
                // starts 6 days after the new stage start.
                double deltaDaysFromStartOfStageToTaskStart = Math.Round((templateTask.StartDate.Value.Date - templateStageStart.Date).TotalDays * scaleFactor);
                DateTime stageStartDate = targetStage.StartDate.Value.EnforceLocalTimeAsUTC(org.TimeZoneId);

                DateTime newStartDate = stageStartDate.AddDays(deltaDaysFromStartOfStageToTaskStart);

                DateTime newEndDate;

                if (templateTask.Type == (int)TaskType.Event)
                {
                    newEndDate = newStartDate; // event dates are inclusive
                }
                else
                {
                    var taskDurationInDays = Math.Round(CalcNumberOfDaysBetweenInc(templateTask.StartDate.Value.Date, templateTask.EndDate.Value.Date) * scaleFactor);
                    // As for stages, the end is inclusive, so one day is taken off the scaled
                    // duration. Example: a 2-day task with factor 1.0 starting on the 5th ends on
                    // the 6th. The end is then clamped to the new stage's end.
                    newEndDate = newStartDate.AddDays(taskDurationInDays - 1);
                }
                DateTime stageEndDate = targetStage.EndDate.Value.EnforceLocalTimeAsUTC(org.TimeZoneId);
                if (newEndDate > stageEndDate)
                {
                    newEndDate = stageEndDate;
                }

                // Written to storage only; newTask in memory keeps its earlier dates.
                _db.Tasks.Update(targetStage.OrganisationId, newTask.Id, updatedTask =>
                {
                    updatedTask.StartDate = newStartDate;
                    updatedTask.EndDate = newEndDate;
                });
            }
        }

        /// <summary>
        /// One entry per copied template phase: its old and new names, the stage name map
        /// CopyBudget uses, and the stage pairs ScaleStageDates walks.
        /// </summary>
        private class NameMaps
        {
            public string OldPhaseName { get; set; }

            public string NewPhaseName { get; set; }

            /// <summary>
            /// Keyed by template stage name, with the copy's possibly renamed name as the value.
            /// </summary>
            public Dictionary<string, string> OldStageNameAndNewStageName { get; set; }

            public List<StageMaps> OldStageAndNewStageMaps { get; set; }
        }

        /// <summary>
        /// Pairs a template stage with its copy, plus the copy of the first task of each distinct
        /// name, keyed by the template Task object.
        /// </summary>
        private class StageMaps
        {
            public Stage OldStage { get; set; }

            public Stage NewStage { get; set; }

            public Dictionary<Task, Task> OldTaskAndNewTask { get; set; }
        }
    }
}
