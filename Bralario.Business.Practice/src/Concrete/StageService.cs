/*
 * Manages project stages: creating, updating, reading and deleting them through the database unit
 * of work, changing their status, and moving their dates when a project, phase or task moves.
 * Status changes write off awaiting-approval transactions, record a StageStatusChange row and add
 * project audit entries. The date methods follow one pattern. They work out a new range, push it
 * to tasks and resourcing estimates through elastic requests, and then either widen the stage
 * range (delivery mode) or replace it with what the children report. Changes are staged with
 * Stages.Update, and text collected in an ObjectAuditer is flushed to ProjectAudits. Create,
 * ChangeStageStatus, Update, UpdateFast, UpdateEstimatedProgress and Delete call SaveChanges
 * themselves; ChangeStageStatusWithoutSave and the date methods leave saving to the caller.
 */
namespace Bralario.Business.Practice.Concrete
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using System.IO;
    using System.Linq;
    using Bralario.Business.Practice.Abstract;
    using Bralario.Business.Practice.Models;
    using Bralario.Data.Abstract;
    using Bralario.Identity.Abstract;
    using Bralario.Infrastructure;
    using Bralario.Infrastructure.Abstract;
    using Bralario.L10n;
    using Bralario.Models;
    using static Bralario.Infrastructure.WellKnownConstants;
    using FeeType = Bralario.Models.FeeType;

    /// <summary>
    /// Besides IStageService, this inherits SecurityMatrix from BaseSecurityService. Its
    /// ProjectPhases value is passed to WorkBreakdown.UpdatePositions whenever stages are created,
    /// deleted or re-sorted, so position numbering follows the organisation's phase setting.
    /// </summary>
    public class StageService : BaseSecurityService, IStageService
    {
        /// <summary>
        /// Relational unit of work behind every entity read and write here; the service stages
        /// changes on it and calls SaveChanges at the points each public method needs.
        /// </summary>
        private readonly IDatabaseUnitOfWork _unitOfWork;

        /// <summary>
        /// Used only to add ProjectAudits rows, which are separate from the entities saved through
        /// _unitOfWork.
        /// </summary>
        private readonly ITableUnitOfWork _tableUnitOfWork;
        /// <summary>
        /// Used only to turn the current user's user name into the full name stored on each audit
        /// row.
        /// </summary>
        private readonly IUserIdentityService _userIdentityService;
        /// <summary>
        /// Builds ElasticRequest objects from a previous and a new date range, and computes a
        /// child's new dates from a parent request.
        /// </summary>
        private readonly IElasticService _elasticService;
        private IProjectStatusService _projectStatusService;
        private INoteService _noteService;
        /// <summary>
        /// Reads and writes the tag strings attached to stages, keyed by TagParentType.Stage and
        /// the stage id.
        /// </summary>
        private ITagService _tagService;
        private readonly IPracticeBlobContext _blobs;
        /// <summary>
        /// Moves a stage's task dates according to an ElasticRequest and returns the resulting task
        /// start and end, which the date methods use to adjust the stage range.
        /// </summary>
        private readonly ITaskService _taskService;
        /// <summary>
        /// Moves resourcing estimate dates for a stage and reports their min and max dates (Item1,
        /// Item2), which the date methods use as a second adjustment pass after tasks.
        /// </summary>
        private readonly IResourcingEstimateService _resourceEstimateService;
        
        /// <summary>
        /// The same instance is also handed to the base class constructor.
        /// </summary>
        private readonly ISecurityService _securityService;

        

        /// <summary>
        /// Every dependency is injected; securityService goes both to the base class and to the
        /// local field.
        /// </summary>
        public StageService(
            IDatabaseUnitOfWork unitOfWork,
            IProjectStatusService projectStatusService,
            ITableUnitOfWork tableUnitOfWork,
            INoteService noteService,
            IPracticeBlobContext blobs,
            ISecurityService
                securityService, ITagService tagService,
            IUserIdentityService userIdentityService,
            ITaskService taskService,
            IResourcingEstimateService resourceEstimateService,
            IElasticService elasticService)
            : base(securityService)
        {
            this._unitOfWork = unitOfWork;
            _tableUnitOfWork = tableUnitOfWork;
            _projectStatusService = projectStatusService;
            _blobs = blobs;
            _noteService = noteService;
            this._securityService = securityService;
            _tagService = tagService;
            _userIdentityService = userIdentityService;
            _elasticService = elasticService;
            _taskService = taskService;
            _resourceEstimateService = resourceEstimateService;
        }

        /// <summary>
        /// Delegates entirely to the repository; nothing is saved here.
        /// </summary>
        public Stage CreateNew(long organisationId, long projectId)
        {
            return _unitOfWork.Stages.CreateNew(organisationId, projectId);
        }

        /// <summary>
        /// Copies the caller's stage into a new repository entity and takes OfficeId from the
        /// parent project. It then sets the project's IsFlat flag, links a stage manager contact
        /// and saves. After that it updates tags, records an initial status change, saves again and
        /// renumbers work breakdown positions. The first SaveChanges comes before the tag update
        /// and the status change record, both of which use createdStage.Id.
        /// </summary>
        public Stage Create(Stage stage, long subManagerId)
        {
            // The project is loaded to read IsOfficeProject, OfficeId, its Stages count and its
            // ProjectContacts; the three false flags are passed as they stand.
            Project project =
                _unitOfWork.Projects.GetById(stage.OrganisationId, stage.ProjectId, false, false, false);
            // The override is applied to the caller's object before the initializer below copies
            // FeeTypeId, so the new stage gets it too.
            if (project != null && project.IsOfficeProject)
            {
                stage.FeeTypeId = 30;
            }

            // Only the fields listed in the initializer reach the new entity; status goes through
            // SetStatus so the status id and status type id are set together.
            Stage createdStage = _unitOfWork.Stages.Create(stage.OrganisationId, s =>
            {
                s.Name = stage.Name;
                s.PhaseId = stage.PhaseId;
                s.ProjectId = stage.ProjectId;
                s.OfficeId = project.OfficeId;
                s.Note = stage.Note;
                s.Total = stage.Total;
                s.Fee = stage.Fee;
                s.ContractAmount = stage.ContractAmount;
                s.ContractPercent = stage.ContractPercent;
                s.CapValue = stage.CapValue;
                s.FeeTypeId = stage.FeeTypeId;
                s.TaxRuleId = stage.TaxRuleId;
                s.CostCentreId = stage.CostCentreId;
                s.DisciplineId = stage.DisciplineId;
                s.SetStatus(stage.StatusId, stage.StatusTypeId);
                s.Color = stage.Color;
                s.Sort = stage.Sort;
                s.ClientNumber = stage.ClientNumber;
                s.SpecificTasksOnly = stage.SpecificTasksOnly;

                
            });
            // IsFlat follows the count of project.Stages at this point: for example 2 stages gives
            // false, while 1 or 0 gives true.
            if (project.Stages.Count > 1)
            {
                project.IsFlat = false;
            }
            else
            {
                project.IsFlat = true;
            }

            // A subManagerId of 0 means the caller named no stage manager. It then falls back to
            // the first contact flagged IsManager on the project; with no such contact it stays 0
            // and no stage manager link is created.
            if (subManagerId == 0)
            {
                ProjectContact ProjectManger = project.ProjectContacts.Where(t => t.IsManager).FirstOrDefault();
                if (ProjectManger != null)
                    subManagerId = ProjectManger.ContactId;

            }
            if (subManagerId != 0)
            {
                // The new ProjectContact marks the contact as stage manager of this stage with
                // portal access. Contact and PersonnelContact both point at the same contact,
                // fetched twice by id.
                _unitOfWork.ProjectContacts.Create(createdStage.OrganisationId, createdStage.ProjectId,
                    c =>
                    {
                        c.IsStageManager = true;
                        c.HasPortalAccess = true;
                        c.Stage = createdStage;
                        c.Contact = _unitOfWork.Contacts.GetById(createdStage.OrganisationId, subManagerId);
                        c.PersonnelContact = _unitOfWork.Contacts.GetById(createdStage.OrganisationId, subManagerId);
                    }
                );
            }

            _unitOfWork.SaveChanges();
            _tagService.UpdatetagsforParent(createdStage.OrganisationId, (int)WellKnownConstants.TagParentType.Stage, createdStage.Id, stage.Tags, true);

         
            // The status given on the input is looked up. Only when it is an active-type status is
            // an initial StageStatusChange recorded, from a starting status to the stage's own
            // status.
            ProjectStatus projectArchivedStatus = _unitOfWork.ProjectStatus.GetById(stage.OrganisationId, stage.StatusId);
            if (projectArchivedStatus.IsActiveType)
            {
                // The starting status is the organisation's default status. When that default
                // isn't InProgress, it is replaced by the earliest-created active InProgress
                // status; if none exists, projectStatus becomes null and no change row is written.
                ProjectStatus projectStatus = _unitOfWork.ProjectStatus.GetDefault(stage.OrganisationId);
                if (projectStatus.StatusTypeId != (long)StatusType.InProgress)
                {
                    var praciticeStatus = _unitOfWork.ProjectStatus.GetAll(
                         new ProjectStatusCriteria { OrganisationId = stage.OrganisationId });
                    projectStatus = praciticeStatus.Where(s => s.StatusTypeId == (long)StatusType.InProgress && s.IsActive).OrderBy(s => s.CreatedDate).FirstOrDefault();
                }
                if (projectStatus != null)
                {
                    // ToStatusId and ToStatusTypeId come from createdStage.Status, the navigation
                    // property of the created entity, not from the input stage.
                    _unitOfWork.StageStatusChange.Create(createdStage.OrganisationId, new StageStatusChange()
                    {
                        OrganisationId = createdStage.OrganisationId,
                        ProjectId = createdStage.ProjectId,
                        StageId = createdStage.Id,
                        FromStatusId = projectStatus.Id,
                        FromStatusTypeId = projectStatus.StatusTypeId,
                        ToStatusId = createdStage.Status.Id,
                        ToStatusTypeId = createdStage.Status.StatusTypeId
                    });
                }

            }
            // The second save persists the status change row before positions are recomputed for
            // the whole project.
            _unitOfWork.SaveChanges();
            _unitOfWork.WorkBreakdown.UpdatePositions(stage.OrganisationId, stage.ProjectId,
                SecurityMatrix(stage.OrganisationId).ProjectPhases);
            return createdStage;
        }

        /// <summary>
        /// Applies the same status change as ChangeStageStatus but leaves SaveChanges to the
        /// caller, so several status changes can be saved together.
        /// </summary>
        public Stage ChangeStageStatusWithoutSave(long OrganisationId, long StageId, long NewStatusId,
           long ResonCodeId, string ReasonComment, string WriteOffDate)
        {
            return changeStageStatus(OrganisationId, StageId, NewStatusId, ResonCodeId, ReasonComment, WriteOffDate);
        }

        /// <summary>
        /// Runs the shared status change and then saves at once; exceptions thrown before the save
        /// leave nothing saved by this call.
        /// </summary>
        public Stage ChangeStageStatus(long OrganisationId, long StageId, long NewStatusId,
            long ResonCodeId, string ReasonComment, string WriteOffDate)
        {
            Stage result = changeStageStatus(OrganisationId, StageId, NewStatusId, ResonCodeId, ReasonComment, WriteOffDate);
            _unitOfWork.SaveChanges();
            return result;
        }

        /// <summary>
        /// Loads the stage, writes off its awaiting-approval transactions when the target status
        /// type is Completed or Archived, applies the new status and success factor, records a
        /// StageStatusChange row and adds audit rows. A missing stage throws a plain Exception with
        /// the RecordNotFound text. Nothing is saved here; the public wrappers decide that.
        /// </summary>
        private Stage changeStageStatus(long OrganisationId, long StageId, long NewStatusId,
            long ResonCodeId, string ReasonComment, string WriteOffDate)
        {
            ObjectAuditer stageAuditer = new ObjectAuditer();
            stageAuditer.IncludeChangeCount = false;

            Stage stage = _unitOfWork.Stages.GetById(OrganisationId, StageId);

            if (stage == null)
                throw new Exception(Strings.RecordNotFound);

            // Captured before SetStatus overwrites them, so the change row and the audit message
            // can show the previous status.
            long oldStatusId = stage.StatusId;
            long oldStatusTypeId = stage.StatusTypeId;


            // Both statuses are looked up by id: the new one drives every branch below, and the
            // old one supplies the name in the audit message.
            ProjectStatus projectStatus = _unitOfWork.ProjectStatus.GetById(OrganisationId, NewStatusId);
            ProjectStatus oldProjectStatus = _unitOfWork.ProjectStatus.GetById(OrganisationId, oldStatusId);
         
            string log;
            if (projectStatus.StatusTypeId == (long)StatusType.Completed || projectStatus.StatusTypeId == (long)StatusType.Archived)
            {
                // Only transactions in AwaitingApproval status are written off; transactions in
                // any other status are left as they are.
                List<Transaction> trans = _unitOfWork.Transactions.GetAllByStageId(OrganisationId, StageId).Where(a => a.StatusId == (long)TransactionStatus.AwaitingApproval).ToList();
                if (trans.Count > 0)
                    stageAuditer.AddText(StringExtensions.FormatString(Strings.XYZTransactionsWereWrittenOff, trans.Count, WriteOffDate));
                // DateTime.Parse runs once per transaction, so an unparsable WriteOffDate throws a
                // FormatException only when there is at least one transaction to write off. With
                // an empty list the string is never parsed.
                trans.ForEach(a =>
                {
                    _unitOfWork.Transactions.WriteOff(OrganisationId, a.Id, new TransactionWriteOffDetails
                    {
                        ReasonCode = ResonCodeId,
                        ReasonMessage = ReasonComment,
                        WriteOffDate = DateTime.Parse(WriteOffDate)
                    });
                    // The audit line uses the reason code form when the loaded transaction object
                    // has a ReasonCodeId, and the plain summary otherwise.
                    stageAuditer.AddText(a.ReasonCodeId.HasValue ? a.DisplayReasonCodeAndSummary : a.DisplaySummary);
                });
               
            }
            stage.SetStatus(NewStatusId, projectStatus.StatusTypeId);
            stage.SetSuccessFactor(projectStatus);
            // Completed and Cancelled force EstimatedProgress to 100. Archived writes off
            // transactions above but leaves progress as it was, and Cancelled does not write
            // anything off.
            if (projectStatus.StatusTypeId == (long)StatusType.Completed || projectStatus.StatusTypeId == (long)StatusType.Cancelled)
            {
                stage.EstimatedProgress = 100;
            }
         
            // Every call records a change row, even when the new status id equals the old one.
            _unitOfWork.StageStatusChange.Create(stage.OrganisationId, new StageStatusChange()
            {
                OrganisationId = stage.OrganisationId,
                ProjectId = stage.ProjectId,
                StageId = stage.Id,
                FromStatusId = oldStatusId,
                FromStatusTypeId = oldStatusTypeId,
                ToStatusId = NewStatusId,
                ToStatusTypeId = projectStatus.StatusTypeId
            });

            // One audit row with the stage name and both status names is always added. A second
            // row follows only when write-offs produced auditer text.
            log = StringExtensions.FormatString(
                        Strings.StatusOfStageXYZWasChangedFromABCtoDEF, stage.Name,
                        oldProjectStatus.Name, projectStatus.Name);
            _tableUnitOfWork.ProjectAudits.Add(
                stage.OrganisationId,
                stage.ProjectId,
                _unitOfWork.CurrentUser.UserName,
                _userIdentityService.GetUserFullName(_unitOfWork.CurrentUser.UserName),
                log);
            if (!string.IsNullOrEmpty(stageAuditer.ToString()))
                _tableUnitOfWork.ProjectAudits.Add(
                    stage.OrganisationId,
                    stage.ProjectId,
                     _unitOfWork.CurrentUser.UserName,
                    _userIdentityService.GetUserFullName(_unitOfWork.CurrentUser.UserName),
                    stageAuditer.ToString());
            return stage;
        }

        /// <summary>
        /// Indicates whether there are time sheet transactions pending in the given stage
        /// </summary>
        public bool TimeSheetsPending(long OrganisationId, long StageId)
        {
            // Counts a stage as pending when it has any transaction of type 100 whose status is
            // none of Draft, ApprovalPending or Approved; any status outside those three makes it
            // count.
            IList<Transaction> trans =  _unitOfWork.Transactions.GetAllByStageId(OrganisationId, StageId)
                .Where(a => a.TransactionTypeId == 100
                        && (a.StatusId != (long)TransactionStatus.Draft
                        && a.StatusId != (long)TransactionStatus.ApprovalPending
                        && a.StatusId != (long)TransactionStatus.Approved))
                .ToList();
            return trans.Any();
        }

        /// <summary>
        /// The result depends on the input. An id of 0 returns a new, empty Stage rather than null,
        /// and an id that isn't found returns null. A stage that is found gets its Tags filled from
        /// the tag service. Create-style callers can therefore ask for id 0 and get an empty
        /// object.
        /// </summary>
        public Stage GetById(long organisationId, long id)
        {
            Stage stage = new Stage();
            if (id == 0)
            {
                return stage;
            }
            stage = _unitOfWork.Stages.GetById(organisationId, id);
            if (stage == null)
            {
                return stage;
            }
            var stageIds = new List<long>();
            stageIds.Add(stage.Id);
            // The tag service takes a list of parent ids, so a one-item list is built. Tags stay
            // unset when the stage has no entry in the result.
            Dictionary<long, string> stageTags = _tagService.GetTagsForParents(organisationId, (int)WellKnownConstants.TagParentType.Stage, stageIds);
            if (stageTags.ContainsKey(stage.Id))
                stage.Tags = stageTags[stage.Id];


            return stage;
        }

        public Stage GetByIdNoIncludes(long organisationId, long id)
        {
            return _unitOfWork.Stages.GetByIdNoIncludes(organisationId, id);
        }

        /// <summary>
        /// Fetches one page of stages and decorates each with its fee type name, tags and display
        /// number. Tags come from one query for the whole page, but fee types are looked up once
        /// per stage.
        /// </summary>
        public IPagingList<Stage> GetPaged(long organisationId, StageCriteria criteria)
        {
            IPagingList<Stage> stage = _unitOfWork.Stages.GetPaged(organisationId, criteria);
            List<long> stageIds = stage.Items.Select(d => d.Id).ToList();
            Dictionary<long, string> stageTags = _tagService.GetTagsForParents(organisationId, (int)WellKnownConstants.TagParentType.Stage, stageIds);
            foreach (Stage s in stage.Items)
            {
                FeeType FeeType = _unitOfWork.FeeTypes.GetById(s.FeeTypeId);
                if (FeeType != null)
                {
                    s.FeeType = FeeType.Name;
                }
                if (stageTags.ContainsKey(s.Id))
                    s.Tags = stageTags[s.Id];

                if (s.Project != null)
                {
                    if (s.Project.EnablePhases && s.Phase != null)
                    {
                        // With phases enabled and a phase present, Number joins the phase and
                        // stage positions, for example phase position 2 and stage position 3 give
                        // "2.3". Otherwise it is just the stage position, "3". When Project isn't
                        // loaded, Number is left as it came from the repository.
                        s.Number = s.Phase.Position.ToString() + "." + s.Position.ToString();
                    }
                    else
                    {
                        s.Number = s.Position.ToString();
                    }
                }

            }
            return stage;
        }

        /// <summary>
        /// Copies the editable fields, including ForceEVMRecalculation, which Update does not copy.
        /// It then clears two cache entries and saves. Unlike Update, it doesn't touch tags, the
        /// stage manager contact, work breakdown positions or FeeTypeId overrides.
        /// </summary>
        public Stage UpdateFast(Stage stage)
        {
            Stage updatedStage = _unitOfWork.Stages.Update(stage.OrganisationId, stage.Id,
                s =>
                {
                    s.Name = stage.Name;
                    s.Note = stage.Note;
                    s.Total = stage.Total;
                    s.Fee = stage.Fee;
                    s.ContractAmount = stage.ContractAmount;
                    s.ContractPercent = stage.ContractPercent;
                    s.CapValue = stage.CapValue;
                    s.FeeTypeId = stage.FeeTypeId;
                    s.TaxRuleId = stage.TaxRuleId;
                    s.CostCentreId = stage.CostCentreId;
                    s.DisciplineId = stage.DisciplineId;
                    

                    s.Color = stage.Color;
                    s.PercentComplete = stage.PercentComplete;
                    s.Sort = stage.Sort;
                    s.BudgetDate = stage.BudgetDate;
                    s.IsBudgetAutoGenerated = stage.IsBudgetAutoGenerated;
                    s.StartDate = stage.StartDate;
                    s.EndDate = stage.EndDate;
                    s.ForecastDistributionTypeId = stage.ForecastDistributionTypeId;
                    s.ForceEVMRecalculation = stage.ForceEVMRecalculation;

                }
            );
            // Both cache keys are built from organisation and project id. Clearing them keeps
            // later reads of the auto-budget flag and work breakdown status from returning values
            // cached before this change.
            ApplicationDataCache.Clear(string.Format("ProjectsRepository_IsAutoBudget_Organisation_{0}_projectId_{1}", updatedStage.OrganisationId, updatedStage.ProjectId));
            ApplicationDataCache.Clear(string.Format("WorkbreakdownStatus_organisationId_{0}_projectId_{1}", updatedStage.OrganisationId, updatedStage.ProjectId));
            _unitOfWork.SaveChanges();
       



            return (updatedStage);
        }

        

        /// <summary>
        /// Copies the editable fields, clears the same cache entries as UpdateFast, applies the
        /// office-project fee type and reconciles the stage manager contact. It then saves,
        /// renumbers positions when needed, saves again and finally updates tags. The status and
        /// ForceEVMRecalculation are not copied here.
        /// </summary>
        public Stage Update(Stage stage, long subManagerId)
        {
            Stage updatedStage = _unitOfWork.Stages.Update(stage.OrganisationId, stage.Id,
                s =>
                {
                    s.Name = stage.Name;
                    s.Note = stage.Note;
                    s.Total = stage.Total;
                    s.Fee = stage.Fee;
                    s.ContractAmount = stage.ContractAmount;
                    s.ContractPercent = stage.ContractPercent;
                    s.CapValue = stage.CapValue;
                    s.FeeTypeId = stage.FeeTypeId;
                    s.TaxRuleId = stage.TaxRuleId;
                    s.CostCentreId = stage.CostCentreId;
                    s.DisciplineId = stage.DisciplineId;
                    
                    
                    s.Color = stage.Color;
                    s.PercentComplete = stage.PercentComplete;
                    s.Sort = stage.Sort;
                    s.BudgetDate = stage.BudgetDate;
                    s.IsBudgetAutoGenerated = stage.IsBudgetAutoGenerated;
                    s.StartDate = stage.StartDate;
                    s.EndDate = stage.EndDate;
                    s.ForecastDistributionTypeId = stage.ForecastDistributionTypeId;

                    
                    // The OfficeId of the stored stage is copied onto the TaskRateStaff objects
                    // carried on the caller's stage, not onto the stored entity's collection.
                    if(stage.TaskRateStaffs != null){
                        foreach(TaskRateStaff trs in stage.TaskRateStaffs){
                            trs.OfficeId = s.OfficeId;
                        }
                    }
                }
            );
            ApplicationDataCache.Clear(string.Format("ProjectsRepository_IsAutoBudget_Organisation_{0}_projectId_{1}", updatedStage.OrganisationId, updatedStage.ProjectId));
            ApplicationDataCache.Clear(string.Format("WorkbreakdownStatus_organisationId_{0}_projectId_{1}", updatedStage.OrganisationId, updatedStage.ProjectId));
            // The project is loaded after the update to read IsOfficeProject and the existing
            // stage manager contacts.
            Project project = _unitOfWork.Projects.GetById(updatedStage.OrganisationId, updatedStage.ProjectId, false, false, false);
            // Office projects force the fee type of the stored stage to 30 before it is saved.
            if (project != null && project.IsOfficeProject)
            {
                updatedStage.FeeTypeId = 30;
            }

            // Looks for an existing stage manager link for this stage. When there is none and
            // subManagerId resolves to a contact, a new link with portal access is created. When
            // one exists, it is re-pointed only if subManagerId is non-zero and different, so
            // passing 0 never removes or changes an existing manager.
            ProjectContact ProjectStateManger = project.ProjectContacts.Where(c => c.IsStageManager && c.StageId == stage.Id).FirstOrDefault();
            if (ProjectStateManger == null)
            {
                Contact stageManager = _unitOfWork.Contacts.GetById(updatedStage.OrganisationId, subManagerId);
                if (stageManager != null)
                {
                    _unitOfWork.ProjectContacts.Create(project.OrganisationId, project.Id, pc =>
                    {

                        pc.Stage = updatedStage;
                        pc.IsStageManager = true;
                        pc.HasPortalAccess = true;
                        pc.ContactId = stageManager.Id;
                        pc.PersonnelContactId = stageManager.Id;
                    }
                    );
                }
            }
            else if (ProjectStateManger.ContactId != subManagerId && subManagerId != 0)
            {
                ProjectStateManger.ContactId = subManagerId;
            }

            _unitOfWork.SaveChanges();
            // Positions are recomputed only when Sort isn't a multiple of 10. For example, Sort 25
            // triggers renumbering while Sort 30 does not. The second SaveChanges stores whatever
            // UpdatePositions changed.
            if (updatedStage.Sort % 10 != 0)
                _unitOfWork.WorkBreakdown.UpdatePositions(stage.OrganisationId, stage.ProjectId,
                    SecurityMatrix(stage.OrganisationId).ProjectPhases);
            _unitOfWork.SaveChanges();
            // Tags are written after both saves and use the caller's Tags value, which replaces
            // what GetById would return.
            _tagService.UpdatetagsforParent(updatedStage.OrganisationId, (int)WellKnownConstants.TagParentType.Stage, updatedStage.Id, stage.Tags, true);

            return (updatedStage);
        }

        /// <summary>
        /// Sets EstimatedProgress and stamps EVMUpdateDate with the current UTC time on every call,
        /// even when the percentage is unchanged. An audit row is added only when the value
        /// differs; it shows the stored value as it was and the new one with four decimals, for
        /// example 0.5 becomes "0.5000". The save happens before the audit row is added.
        /// </summary>
        public Stage UpdateEstimatedProgress(long organisationId, long id, decimal percent)
        {
            ObjectAuditer stageAuditer = new ObjectAuditer();
            Stage updatedStage = _unitOfWork.Stages.Update(organisationId, id,
                s =>
                {
                    if (s.EstimatedProgress != percent)
                    {
                        stageAuditer.AddText(string.Format("Stage '" + s.Name + "': " + Strings.XYZChangeFromABCToDEF, "EstimatedProgress", s.EstimatedProgress, string.Format("{0:0.0000}", percent)));
                    }
                    s.EstimatedProgress = percent;
                    s.EVMUpdateDate = DateTime.UtcNow;
                }
            );


            _unitOfWork.SaveChanges();
            if (!string.IsNullOrEmpty(stageAuditer.ToString()))
               
                    _tableUnitOfWork.ProjectAudits.Add(organisationId,
                        updatedStage.ProjectId,
                        _unitOfWork.CurrentUser.UserName,
                        _userIdentityService.GetUserFullName(_unitOfWork.CurrentUser.UserName),
                        stageAuditer.ToString());
            return (updatedStage);
        }


        /// <summary>
        /// GetById supplies the stage with tags, so the returned object is a snapshot taken before
        /// deletion. A missing stage throws ValidationException, unlike the plain Exception in the
        /// status change path. After the save, positions are renumbered for the snapshot's project.
        /// </summary>
        public Stage Delete(long organisationId, long id)
        {
            Stage stage = GetById(organisationId, id);
            if (stage == null)
                throw new ValidationException(Strings.RecordNotFound);
            _unitOfWork.Stages.Delete(organisationId, id, true, false);
            _unitOfWork.SaveChanges();
            _unitOfWork.WorkBreakdown.UpdatePositions(stage.OrganisationId, stage.ProjectId,
                SecurityMatrix(stage.OrganisationId).ProjectPhases);
            return stage;
        }

        /// <summary>
        /// Projects the repository's timesheet selection into StageSelector rows. Phase name and id
        /// are filled only when the project enables phases; otherwise they are "" and 0, and a
        /// missing phase also gives "" and a null PhaseId mapped to 0. Selected always starts
        /// false.
        /// </summary>
        public IList<StageSelector> FindForProjectTimesheets(long organisationId, long projectId)
        {
            return
                _unitOfWork.Stages.GetForTimesheetSelection(organisationId, projectId).Select(
                        s =>
                        new StageSelector
                        {
                            Id = s.Id,
                            Name = s.Name,
                            Phase = s.Project.EnablePhases ? (s.Phase != null ? s.Phase.Name : "") : "",
                            PhaseId = s.Project.EnablePhases ? (s.PhaseId ?? 0) : 0,
                            ProjectId = s.ProjectId,
                            Selected = false,
                            Sort = s.Sort,
                            Status = s.Status.Name,
                            StatusId = s.Status.Id,
                            WIPValue = s.TransactionWipValue
                        })
                    .ToList();
        }

        public IList<Stage> FindForInvoicing(long organisationId, long projectId)
        {
            // Materialises the repository query into a list without further filtering.
            return _unitOfWork.Stages.GetForInvoicing(organisationId, projectId).ToList();
        }


        /// <summary>
        /// Moves one stage to a requested range inside the Stages.Update callback. Unless
        /// disableElasticTask is true, it first moves the stage's tasks and resourcing estimates
        /// and then adjusts the stored range to what they report. Audit lines compare the stage's
        /// previous dates with the requested dates captured before any adjustment, so they can
        /// differ from the dates actually stored. Nothing is saved here.
        /// </summary>
        public Stage UpdateStageDate(long organisationId, long stageId, DateTime startDate, DateTime endDate, bool disableElasticTask)
        {
            
            ObjectAuditer stageAuditer = new ObjectAuditer();
            ElasticRequest taskElasticRequest = null;
            Stage updatedStage = _unitOfWork.Stages.Update(organisationId, stageId,
                updateStage =>
                {
                    // The requested values are kept in updatedStage* variables because startDate
                    // and endDate may be reassigned by the adjustment passes below.
                    DateTime? originalStageStartDate = updateStage.StartDate;
                    DateTime updatedStageStartDate = startDate;

                    DateTime? originalStageEndDate = updateStage.EndDate;
                    DateTime updatedStageEndDate = endDate;

                    bool deliveryMode = !_unitOfWork.Stages.IsBudgetAutoGenerated(organisationId, updateStage.ProjectId, null);

                    if(!disableElasticTask)
                    {
                        taskElasticRequest
                            = _elasticService.BuildRequest(organisationId, updateStage.ProjectId, startDate, endDate, originalStageStartDate, originalStageEndDate, deliveryMode);
                        var dates = _taskService.UpdateTasksDatesBasedUponStage(taskElasticRequest, stageId);

                        // adjust stage start and end date to account for any adjustment made to task start/end dates
                        var organisation = _unitOfWork.Organisations.GetById(organisationId);
                        // Task dates are converted from UTC to the organisation's local time zone
                        // and truncated to a date. For example, with a requested start of 10 Mar:
                        // tasks now starting 5 Mar give 5 Mar in both modes, while tasks starting
                        // 12 Mar keep 10 Mar in delivery mode and give 12 Mar otherwise.
                        if (dates.StartDate != null && startDate != dates.StartDate)
                        {
                            DateTime newStartDate = dates.StartDate.Value.EnforceUtcAsLocalTime(organisation.TimeZoneId).Date;
                            if (deliveryMode)
                            {
                                if (startDate > newStartDate)
                                    startDate = newStartDate;
                            }
                            else
                                startDate = newStartDate;
                        }

                        // The end date mirrors the start logic: delivery mode only moves the end
                        // later, never earlier.
                        if (dates.EndDate != null && endDate != dates.EndDate)
                        {
                            DateTime newEndDate = dates.EndDate.Value.EnforceUtcAsLocalTime(organisation.TimeZoneId).Date;
                            if (deliveryMode)
                            {
                                if (endDate < newEndDate)
                                    endDate = newEndDate;
                            }
                            else
                                endDate = newEndDate;
                        }

                        // update Resourcing Estimate dates linked to the stage
                        _resourceEstimateService.UpdateResourcingEstimateDate(organisationId, deliveryMode, stageId, originalStageStartDate, originalStageEndDate, startDate, endDate);

                        // adjust stage start and end date to account for any adjustment made to Resourcing Estimate dates
                        var estimateDates = _resourceEstimateService.GetMinMaxDateResourcingEstimateDatesBasedUponStage(organisationId, stageId);
                        // The resourcing estimate pass runs after the estimates were moved to the
                        // task-adjusted range, and it can widen or replace the dates again by the
                        // same rules. Item1 is the earliest estimate date and Item2 the latest.
                        if(estimateDates.Item1 != null && startDate != estimateDates.Item1.Value)
                        {
                            DateTime newStartDate = estimateDates.Item1.Value.EnforceUtcAsLocalTime(organisation.TimeZoneId).Date;
                            if (deliveryMode)
                            {
                                if (startDate > newStartDate)
                                    startDate = newStartDate;
                            }
                            else
                                startDate = newStartDate;
                        }

                        if(estimateDates.Item2 != null && endDate != estimateDates.Item2.Value)
                        {
                            DateTime newEndDate = estimateDates.Item2.Value.EnforceUtcAsLocalTime(organisation.TimeZoneId).Date;
                            if (deliveryMode)
                            {
                                if (endDate < newEndDate)
                                    endDate = newEndDate;
                            }
                            else
                                endDate = newEndDate;
                        }
                    }

                    if(originalStageStartDate != updatedStageStartDate)
                    {
                        stageAuditer.AddText(string.Format("Stage '" + updateStage.Name + "': " + Strings.XYZChangeFromABCToDEF,
                                                    "Start date",
                                                    originalStageStartDate == null ? "" : originalStageStartDate.Value.ToString("d MMM yyyy"),
                                                    updatedStageStartDate.ToString("d MMM yyyy")));
                    }

                    if (originalStageEndDate != updatedStageEndDate)
                    {
                        stageAuditer.AddText(string.Format("Stage '" + updateStage.Name + "': " + Strings.XYZChangeFromABCToDEF,
                                                    "End date",
                                                    originalStageEndDate == null ? "" : originalStageEndDate.Value.ToString("d MMM yyyy"),
                                                    updatedStageEndDate.ToString("d MMM yyyy"))); 
                    }

                    // The stored dates are the final adjusted values, written after the audit text
                    // was built from the requested ones.
                    updateStage.StartDate = startDate;
                    updateStage.EndDate = endDate;
                }
            );
            // All audit text from this call goes into a single audit row, and only when something
            // changed.
            if (!string.IsNullOrEmpty(stageAuditer.ToString()))
                _tableUnitOfWork.ProjectAudits.Add(organisationId,
                    updatedStage.ProjectId,
                    _unitOfWork.CurrentUser.UserName,
                    _userIdentityService.GetUserFullName(_unitOfWork.CurrentUser.UserName),
                    stageAuditer.ToString());
            return (updatedStage);
        }

        /// <summary>
        /// Sets every stage of the project to exactly the given range, with no elastic adjustment
        /// of tasks or estimates. A stage id is added once for a changed start and once for a
        /// changed end, so a stage can appear twice in StageIds. The returned range is the input
        /// range unchanged.
        /// </summary>
        public StageDates UpdateProjectStageDates(long organisationId, long projectId, DateTime startDate, DateTime endDate)
        {
            ObjectAuditer stageAuditer = new ObjectAuditer();
            List<Stage> updatedStages = _unitOfWork.Stages.GetAllForProject(organisationId, projectId).ToList();
            List<long> stageIds = new List<long>();

            updatedStages.ForEach(delegate(Stage stage)
                {
                    _unitOfWork.Stages.Update(organisationId, stage.Id,
                        updateStage =>
                        {
                            DateTime? originalStageStartDate = updateStage.StartDate;
                            DateTime updatedStageStartDate = startDate;

                            DateTime? originalStageEndDate = updateStage.EndDate;
                            DateTime updatedStageEndDate = endDate;


                            if (updateStage.StartDate != startDate)
                            {
                                stageAuditer.AddText(string.Format("Stage '" + updateStage.Name + "': " + Strings.XYZChangeFromABCToDEF,
                                    "Start date",
                                    updateStage.StartDate == null ? "" : updateStage.StartDate.Value.ToString("d MMM yyyy"),
                                    startDate.ToString("d MMM yyyy")));
                                stageIds.Add(stage.Id);
                            }

                            if (updateStage.EndDate != endDate)
                            {
                                stageAuditer.AddText(string.Format("Stage '" + updateStage.Name + "': " + Strings.XYZChangeFromABCToDEF,
                                    "End date",
                                    updateStage.EndDate == null ? "" : updateStage.EndDate.Value.ToString("d MMM yyyy"),
                                    endDate.ToString("d MMM yyyy")));
                                stageIds.Add(stage.Id);
                            }

                            updateStage.StartDate = startDate;
                            updateStage.EndDate = endDate;
                        }
                    );

                    // The custom forecast is adjusted using the stage object from the initial
                    // list, which still holds the dates it had before this call.
                    if (stage.ForecastDistributionTypeId == (long)ForecastDistributionType.Custom)
                    {
                        this.AdjustCustomForecast(organisationId, stage, startDate, endDate);
                    }

                    // The audit buffer is flushed as its own row once its text exceeds 10,000
                    // characters and then restarted, so a project with many stages produces
                    // several audit rows instead of one very long one.
                    if (!string.IsNullOrEmpty(stageAuditer.ToString()) && stageAuditer.ToString().Length > 10000)
                    {
                        _tableUnitOfWork.ProjectAudits.Add(organisationId,
                            projectId,
                            _unitOfWork.CurrentUser.UserName,
                            _userIdentityService.GetUserFullName(_unitOfWork.CurrentUser.UserName),
                            stageAuditer.ToString());
                        stageAuditer = new ObjectAuditer();
                    }
                }
            );
            // Whatever remains below the threshold is written as a final row.
            if(!string.IsNullOrEmpty(stageAuditer.ToString()))
                    _tableUnitOfWork.ProjectAudits.Add(organisationId,
                        projectId,
                        _unitOfWork.CurrentUser.UserName,
                        _userIdentityService.GetUserFullName(_unitOfWork.CurrentUser.UserName),
                        stageAuditer.ToString());

            return new StageDates()
            {
                StartDate = startDate,
                EndDate = endDate,
                StageIds = stageIds
            };
        }

        /// <summary>
        /// Shifts each stage of a phase by the number of days the phase start moved. A stage
        /// without a start or end takes the phase's date for the missing one. Archived and
        /// Completed stages are not changed, but the phase dates still go into the returned
        /// min/max. With no stages at all, the Min and Max calls at the end throw
        /// InvalidOperationException.
        /// </summary>
        public StageDates UpdateStageDatesBasedUponPhase(long organisationId, long phaseId, DateTime phaseStartDate, DateTime phaseEndDate, DateTime currentDate, DateTime originalStartDate)
        {
            ObjectAuditer stageAuditer = new ObjectAuditer();
            List<Stage> stages = _unitOfWork.Stages.GetAllForPhase(organisationId, phaseId).ToList();
            List<long> stageIds = new List<long>();

            // TimeSpan.Days keeps only whole days. For example, a move from 1 Mar to 8 Mar gives
            // 7, so a stage running 3–10 Mar becomes 10–17 Mar; a 36-hour move counts as 1 day.
            int daysMoved = (phaseStartDate - originalStartDate).Days;

            List<DateTime> startDates = new List<DateTime>();
            List<DateTime> endDates = new List<DateTime>();

            stages.ForEach(delegate(Stage stage)
                {
                    DateTime newStartDate = phaseStartDate;
                    DateTime newEndDate = phaseEndDate;

                    if (stage.StatusTypeId != (long)StatusType.Archived && stage.StatusTypeId != (long)StatusType.Completed)
                    {
                        if (stage.StartDate.HasValue)
                        {
                            newStartDate = stage.StartDate.Value.AddDays(daysMoved);
                        }

                        if (stage.EndDate.HasValue)
                        {
                            newEndDate = stage.EndDate.Value.AddDays(daysMoved);
                        }

                        // The custom forecast is adjusted before the update, while the stage
                        // object still holds its previous dates.
                        if (stage.ForecastDistributionTypeId == (long)ForecastDistributionType.Custom)
                        {
                            this.AdjustCustomForecast(organisationId, stage, newStartDate, newEndDate);
                        }

                        // The budget mode is read per stage's project on every iteration, through
                        // the repository rather than the stage's own flag.
                        bool deliveryMode = !_unitOfWork.Stages.IsBudgetAutoGenerated(organisationId, stage.ProjectId, null);

                        DateTime? originalStageStartDate = stage.StartDate;
                        DateTime updatedStageStartDate = newStartDate;

                        DateTime? originalStageEndDate = stage.EndDate;
                        DateTime updatedStageEndDate = newEndDate;

                        ElasticRequest elasticRequest = null;
                         // The elastic request is built inside the update callback from the
                         // stage's previous and shifted dates. It is then used after Update
                         // returns to move the stage's tasks.
                         _unitOfWork.Stages.Update(organisationId, stage.Id,
                            updateStage =>
                            {                                
                                if (originalStageStartDate != updatedStageStartDate)
                                {
                                    stageAuditer.AddText(string.Format("Stage '" + updateStage.Name + "': " + Strings.XYZChangeFromABCToDEF,
                                        "Start date",
                                        originalStageStartDate == null ? "" : originalStageStartDate.Value.ToString("d MMM yyyy"),
                                        updatedStageStartDate.ToString("d MMM yyyy")));
                                    stageIds.Add(stage.Id);
                                }

                                if (originalStageEndDate != updatedStageEndDate)
                                {
                                    stageAuditer.AddText(string.Format("Stage '" + updateStage.Name + "': " + Strings.XYZChangeFromABCToDEF,
                                        "End date",
                                        originalStageEndDate == null ? "" : originalStageEndDate.Value.ToString("d MMM yyyy"),
                                        updatedStageEndDate.ToString("d MMM yyyy")));
                                    stageIds.Add(stage.Id);
                                }

                                updateStage.StartDate = newStartDate;
                                updateStage.EndDate = newEndDate;

                                elasticRequest = _elasticService.BuildRequest(organisationId, updateStage.ProjectId, newStartDate, newEndDate,
                                    originalStageStartDate, originalStageEndDate,
                                    deliveryMode);
                                
                            }
                        );

                        _taskService.UpdateTasksDatesBasedUponStage(elasticRequest, stage.Id);

                        var resourcingEstimates = _unitOfWork.ResourcingEstimates.GetByStageId(organisationId, stage.Id);
                        // Resourcing estimates are moved to the shifted range; unlike
                        // UpdateStageDate, the stage dates are not adjusted afterwards to match
                        // tasks or estimates.
                        _resourceEstimateService.UpdateResourcingEstimateDate(organisationId, deliveryMode, stage.Id, originalStageStartDate, originalStageEndDate, newStartDate, newEndDate);
                        var estimateDates = _resourceEstimateService.GetMinMaxDateResourcingEstimateDatesBasedUponStage(organisationId, stage.Id);

                        if (!string.IsNullOrEmpty(stageAuditer.ToString()) && stageAuditer.ToString().Length > 10000)
                        {
                            // Audit rows here carry the project id of the first stage in the list,
                            // or 0 when the list is empty.
                            var projectId = stages.FirstOrDefault() != null ? stages.FirstOrDefault().ProjectId : 0;
                            _tableUnitOfWork.ProjectAudits.Add(organisationId,
                                projectId,
                                _unitOfWork.CurrentUser.UserName,
                                _userIdentityService.GetUserFullName(_unitOfWork.CurrentUser.UserName),
                                stageAuditer.ToString());
                            stageAuditer = new ObjectAuditer();
                        }
                    }

                startDates.Add(newStartDate);
                endDates.Add(newEndDate);
            });

            if (!string.IsNullOrEmpty(stageAuditer.ToString()))
            {
                var projectId = stages.FirstOrDefault() != null ? stages.FirstOrDefault().ProjectId : 0;
                _tableUnitOfWork.ProjectAudits.Add(organisationId,
                    projectId,
                    _unitOfWork.CurrentUser.UserName,
                    _userIdentityService.GetUserFullName(_unitOfWork.CurrentUser.UserName),
                    stageAuditer.ToString());
            }


            // The returned range spans every stage's new dates, including the phase defaults added
            // for Archived and Completed stages; StageIds can list a stage twice when both of its
            // dates changed.
            return new StageDates()
            {
                StartDate = startDates.Min(),
                EndDate = endDates.Max(),
                StageIds = stageIds
            };
        }

        /// <summary>
        /// Recomputes every stage of a project from one project-level elastic request. Each stage
        /// gets new dates from CalculateChildDates and, unless it blocks elastic changes, moves its
        /// tasks and estimates and adjusts to them as UpdateStageDate does. Stages that block
        /// changes keep their stored dates, but their computed child dates still enter the returned
        /// min/max. With no stages, Min and Max throw InvalidOperationException.
        /// </summary>
        public StageDates UpdateStageDatesBasedUponProject(long organisationId, long projectId,
            DateTime projectStartDate, DateTime projectEndDate,
            DateTime currentDate, DateTime originalStartDate, DateTime originalEndDate)
        {
            ObjectAuditer stageAuditer = new ObjectAuditer();

            List<Stage> stages = _unitOfWork.Stages.GetAllForProject(organisationId, projectId).ToList();
            List<DateTime> startDates = new List<DateTime>();
            List<DateTime> endDates = new List<DateTime>();
            List<long> stageIds = new List<long>();
            // Unlike the other date methods, delivery mode is decided from each stage's own
            // IsBudgetAutoGenerated flag. It is true only when every stage has it false, which
            // includes an empty list.
            bool deliveryMode = stages.All(s => s.IsBudgetAutoGenerated == false);

            ElasticRequest projectElasticRequest
                = _elasticService.BuildRequest(organisationId, projectId, projectStartDate, projectEndDate, originalStartDate, originalEndDate, deliveryMode);
            foreach (Stage stage in stages)
            {
                ElasticChildResult childResult
                    = _elasticService.CalculateChildDates(projectElasticRequest, stage);
                if (!stage.BlockElasticChanges)
                {
                    // The task request runs from the stage's current dates to the child dates, and
                    // uses the project's new dates when the stage has none.
                    var taskElasticRequest
                        = _elasticService.BuildRequest(organisationId, projectId, childResult.NewStartDate, childResult.NewEndDate, stage.StartDate ?? projectStartDate, stage.EndDate ?? projectEndDate, deliveryMode);
                    var taskDates = _taskService.UpdateTasksDatesBasedUponStage(taskElasticRequest, stage.Id);

                    // adjust stage start and end date to account for any adjustment made to child start/end dates
                    var organisation = _unitOfWork.Organisations.GetById(organisationId);
                    // Same rule as in UpdateStageDate: task dates are converted to local dates
                    // and, in delivery mode, may only widen the child range; otherwise they
                    // replace it.
                    if (taskDates.StartDate != null && childResult.NewStartDate != taskDates.StartDate)
                    {
                        DateTime newStartDate = taskDates.StartDate.Value.EnforceUtcAsLocalTime(organisation.TimeZoneId).Date;
                        if (deliveryMode)
                        {
                            if (childResult.NewStartDate > newStartDate)
                                childResult.NewStartDate = newStartDate;
                        }
                        else
                            childResult.NewStartDate = newStartDate;
                    }

                    if (taskDates.EndDate != null && childResult.NewEndDate != taskDates.EndDate)
                    {
                        DateTime newEndDate = taskDates.EndDate.Value.EnforceUtcAsLocalTime(organisation.TimeZoneId).Date;
                        if (deliveryMode)
                        {
                            if (childResult.NewEndDate < newEndDate)
                                childResult.NewEndDate = newEndDate;
                        }
                        else
                            childResult.NewEndDate = newEndDate;
                    }

                    // update Resourcing Estimate dates linked to the stage
                    DateTime originalStageStartDate = stage.StartDate ?? originalStartDate;
                    DateTime originalStageEndDate = stage.EndDate ?? originalEndDate;
                    _resourceEstimateService.UpdateResourcingEstimateDate(organisationId, deliveryMode, stage.Id, originalStageStartDate, originalStageEndDate, childResult.NewStartDate, childResult.NewEndDate);

                    //adjust stage start and end date to account for any adjustment made to Resourcing Estimate dates
                    var estimateDates = _resourceEstimateService.GetMinMaxDateResourcingEstimateDatesBasedUponStage(organisationId, stage.Id);
                    if (estimateDates.Item1 != null && childResult.NewStartDate != estimateDates.Item1.Value)
                    {
                        DateTime newStartDate = estimateDates.Item1.Value.EnforceUtcAsLocalTime(organisation.TimeZoneId).Date;
                        if (deliveryMode)
                        {
                            if (childResult.NewStartDate > newStartDate)
                                childResult.NewStartDate = newStartDate;
                        }
                        else
                            childResult.NewStartDate = newStartDate;
                    }

                    if (estimateDates.Item2 != null && childResult.NewEndDate != estimateDates.Item2.Value)
                    {
                        DateTime newEndDate = estimateDates.Item2.Value.EnforceUtcAsLocalTime(organisation.TimeZoneId).Date;
                        if (deliveryMode)
                        {
                            if (childResult.NewEndDate < newEndDate)
                                childResult.NewEndDate = newEndDate;
                        }
                        else
                            childResult.NewEndDate = newEndDate;
                    }
            
                    // The custom forecast is adjusted only when the stage already had both a start
                    // and an end date.
                    if (stage.StartDate != null && stage.EndDate != null && stage.ForecastDistributionTypeId == (long)ForecastDistributionType.Custom)
                    {
                        this.AdjustCustomForecast(organisationId, stage, childResult.NewStartDate, childResult.NewEndDate);
                    }
                }

                if (stage.IsBudgetAutoGenerated)
                {
                    foreach(var estimate in _unitOfWork.ResourcingEstimates.GetByStageId(organisationId, stage.Id))
                    {
                        estimate.StartDate = childResult.NewStartDate;
                        estimate.EndDate = childResult.NewEndDate;
                    }
                }

                startDates.Add(childResult.NewStartDate);
                endDates.Add(childResult.NewEndDate);


                if (!stage.BlockElasticChanges)
                {
                    // ensure stage is not less than one day.
                    if (childResult.NewStartDate.Date > childResult.NewEndDate.Date)
                    {
                        childResult.NewEndDate = childResult.NewStartDate.Date;
                        endDates.Add(childResult.NewEndDate);
                    }

                    // Start and end are audited separately; a changed stage can be added to
                    // StageIds twice.
                    _unitOfWork.Stages.Update(organisationId, stage.Id,
                        updateStage =>
                        {
                            if (updateStage.StartDate != childResult.NewStartDate)
                            {
                                stageAuditer.AddText(string.Format("Stage '" + updateStage.Name + "': " + Strings.XYZChangeFromABCToDEF,
                                    "Start date",
                                    updateStage.StartDate == null ? "" : updateStage.StartDate.Value.ToString("d MMM yyyy"),
                                    childResult.NewStartDate.ToString("d MMM yyyy")));
                                stageIds.Add(stage.Id);
                            }

                            if (updateStage.EndDate != childResult.NewEndDate)
                            {
                                stageAuditer.AddText(string.Format("Stage '" + updateStage.Name + "': " + Strings.XYZChangeFromABCToDEF,
                                    "End date",
                                    updateStage.EndDate == null ? "" : updateStage.EndDate.Value.ToString("d MMM yyyy"),
                                    childResult.NewEndDate.ToString("d MMM yyyy")));
                                stageIds.Add(stage.Id);
                            }


                            updateStage.StartDate = childResult.NewStartDate;
                            updateStage.EndDate = childResult.NewEndDate;
                        }
                    );
                    // Same 10,000-character flush as in UpdateProjectStageDates.
                    if (!string.IsNullOrEmpty(stageAuditer.ToString()) && stageAuditer.ToString().Length > 10000)
                    {
                        _tableUnitOfWork.ProjectAudits.Add(organisationId,
                            projectId,
                            _unitOfWork.CurrentUser.UserName,
                            _userIdentityService.GetUserFullName(_unitOfWork.CurrentUser.UserName),
                            stageAuditer.ToString());
                        stageAuditer = new ObjectAuditer();
                    }
                }
            }

            if (!string.IsNullOrEmpty(stageAuditer.ToString()) )
                    _tableUnitOfWork.ProjectAudits.Add(organisationId,
                        projectId,
                        _unitOfWork.CurrentUser.UserName,
                        _userIdentityService.GetUserFullName(_unitOfWork.CurrentUser.UserName),
                        stageAuditer.ToString());


            return new StageDates()
            {
                StartDate = startDates.Min(),
                EndDate = endDates.Max(),
                StageIds = stageIds
            };
        }

        /// <summary>
        /// Re-fits the stage's custom monthly forecasts to a new date range, working only from the
        /// current month onward. Forecasts before this month are never loaded or touched. It sets
        /// stage.ForecastDuration and may set CustomForecastWarning on the passed object, shifts
        /// forecast dates and deletes surplus forecasts.
        /// </summary>
        public void AdjustCustomForecast(long organisationId, Stage stage, DateTime newStartDate, DateTime newEndDate)
        {
            // The current month is taken in the organisation's time zone, so near a month boundary
            // it can differ from the UTC month.
            DateTime firstOfMonth = DateTime.UtcNow.AsLocalTime(_unitOfWork.Organisations.GetById(organisationId).TimeZoneId).Date.FirstDayOfMonth();
            IList<Forecast> forecasts = _unitOfWork.Forecasts.GetByStageIdAndDateRange(organisationId, stage.Id, firstOfMonth, DateTime.MaxValue);
            // firstMonth is the first forecast in the order the repository returns; the shift
            // below treats it as the earliest.
            Forecast firstMonth = forecasts.FirstOrDefault();
            decimal previousForecastDuration = stage.ForecastDuration;

            // A stored duration of 0 falls back to the number of forecasts loaded from this month
            // on.
            if (previousForecastDuration == 0)
            {
                previousForecastDuration = forecasts.Count;
            }

            // When the new end falls in a month before the current one, every loaded forecast from
            // this month on is deleted and ForecastDuration is left unchanged.
            if (newEndDate.FirstDayOfMonth() < firstOfMonth)
            {
                // all forecasts are before this month, just delete them all!
                foreach (Forecast forecast in forecasts)
                {
                    _unitOfWork.Forecasts.Delete(organisationId, forecast.Id);
                }
            }
            else
            {
                DateTime fomStartDate = firstOfMonth;
                DateTime fomEndDate = firstOfMonth.AddMonths(1);

                // The window starts at the later of the current month and the new start month, so
                // a range that began in the past is counted from this month.
                if (newStartDate.FirstDayOfMonth() > fomStartDate)
                {
                    fomStartDate = newStartDate.FirstDayOfMonth();
                }

                fomEndDate = newEndDate.FirstDayOfMonth();

                // This happens only when the end month is before the window start, in which case
                // the window is forced to two months.
                if (fomEndDate < fomStartDate)
                {
                    fomEndDate = fomStartDate.AddMonths(1);
                }

                // Months are counted inclusively. For example, March to June gives 0*12 + 6 - 3 +
                // 1 = 4, and the forced case above gives 2.
                int newForecastDuration = (fomEndDate.Year - fomStartDate.Year) * 12 + fomEndDate.Month - fomStartDate.Month + 1;

                stage.ForecastDuration = newForecastDuration;

                // The warning flags that the number of forecast months changed, for example from 6
                // to 4.
                if (newForecastDuration != previousForecastDuration)
                {
                    stage.CustomForecastWarning = true;
                }

                // When the first forecast isn't in the window's first month, every loaded forecast
                // is moved by the same number of months. For example, a first forecast in April
                // with the window starting in June moves all of them 2 months later.
                if ((firstMonth != null) && (fomStartDate != firstMonth.Date))
                {
                    int monthDifference = (fomStartDate.Year - firstMonth.Date.Year) * 12 + fomStartDate.Month - firstMonth.Date.Month;

                    foreach(Forecast forecast in forecasts)
                    {
                        forecast.Date= forecast.Date.AddMonths(monthDifference);
                    }
                }

                // When the window shrinks, forecasts past the new count, in returned order, are
                // deleted. For example, 6 forecasts and a new duration of 4 delete the last 2.
                if (newForecastDuration < previousForecastDuration)
                {
                    // delete from last to previous count
                    foreach (Forecast forecast in forecasts.ToList().Skip(newForecastDuration))
                    {
                        _unitOfWork.Forecasts.Delete(organisationId, forecast.Id);
                    }
                }
            }
        }

        public bool IsBudgetAutoGenerated(long organisationId, long projectId, Project project)
        {
            // The date methods negate this result to get delivery mode.
            return _unitOfWork.Stages.IsBudgetAutoGenerated(organisationId, projectId, project);
        }

        public IList<Stage> GetForProjectId(long id, long projectId)
        {
            return _unitOfWork.Stages.GetAllForProject(id, projectId);
        }

        public IList<Stage> GetForRates(long organisationId, long projectId)
        {
            // Same repository query as FindForProjectTimesheets, returned as stage entities
            // instead of selector rows.
            return this._unitOfWork.Stages.GetForTimesheetSelection(organisationId, projectId);
        }

        
        public StageEstimatedProgress AddEstimateFast(StageEstimatedProgress stageEstimatedProgress)
        {
            // This and the other *Fast methods below delegate straight to the repository, with no
            // saving, auditing, cache clearing, tag or position work.
            return _unitOfWork.Stages.AddEstimateFast(stageEstimatedProgress);
        }

        public TaskRateStaff AddTaskRateStaffFast(TaskRateStaff taskRateStaff)
        {
            return _unitOfWork.Stages.AddTaskRateStaffFast(taskRateStaff);
        }

        public TaskRateStaff RemoveTaskRateStaffFast(TaskRateStaff taskRateStaff)
        {
            return _unitOfWork.Stages.RemoveTaskRateStaffFast(taskRateStaff);
        }

        public Stage AddFast(Stage stage)
        {
            return _unitOfWork.Stages.AddFast(stage);
        }

        public List<Stage> GetByProjectIdFast(long organisationId, long projectId)
        {
            return _unitOfWork.Stages.GetByProjectIdFast(organisationId, projectId);
        }
        
        /// <summary>
        /// Works out whether a batch of task changes would move the stage, without saving anything.
        /// It returns RequireStageUpdate false and no dates when the list is null or empty, when no
        /// task has a start, or when no task has an end. Tasks flagged Delete are left out of the
        /// dates.
        /// </summary>
        public StageDates RequireUpdateStageDatesBasedUponTask(long organisationId, long stageId,
            List<Task> updatedTasks)
        {
            StageDates result
                = new StageDates()
                {
                    RequireStageUpdate = false
                };
            if((updatedTasks == null) || (!updatedTasks.Any()) || updatedTasks.All(t => t.StartDate == null) || updatedTasks.All(t => t.EndDate == null))
                return result;

            Stage stage = this.GetById(organisationId, stageId);
            // Delivery mode is worked out from the stage's project, as in the other date methods.
            bool deliveryMode = !IsBudgetAutoGenerated(organisationId, stage.ProjectId, stage.Project);

            List<DateTime> taskStartDates = new List<DateTime>();
            List<DateTime> taskEndDates = new List<DateTime>();

            foreach (var task in updatedTasks.Where(t => t.Delete == false))
            {
                if (task.StartDate != null)
                    taskStartDates.Add(task.StartDate.Value);
                if (task.EndDate != null)
                    taskEndDates.Add(task.EndDate.Value);
            }
            
            Organisation organisation = _unitOfWork.Organisations.GetById(organisationId);
            // The new dates come back in the returned StageDates along with the flag.
            return RequireStageUpdate(stage, taskStartDates, taskEndDates, organisation.TimeZoneId, deliveryMode);
        }

        public bool RequireUpdateStageDatesBasedUponTask(long organisationId, long stageId,
            Task updatedTask)
        {
            // Same check for a single task, built from all of the stage's tasks with the updated
            // task's dates substituted; only the flag is returned.
            Stage stage = this.GetById(organisationId, stageId);
            bool deliveryMode = !IsBudgetAutoGenerated(organisationId, stage.ProjectId, stage.Project);

            List<DateTime> taskStartDates = GetUpdatedTaskStartDates(updatedTask, stage);
            List<DateTime> taskEndDates = GetUpdatedTaskEndDates(updatedTask, stage);

            Organisation organisation = _unitOfWork.Organisations.GetById(organisationId);
            return RequireStageUpdate(stage, taskStartDates, taskEndDates, organisation.TimeZoneId, deliveryMode).RequireStageUpdate;
        }

        /// <summary>
        /// In delivery mode the stage's own dates join the task dates, so the result can only widen
        /// the stage range. The earliest start and latest end are converted to local dates; an
        /// empty list keeps the stage's stored date. For example, tasks spanning 3–28 Jun inside a
        /// 1–30 Jun stage keep the stage's dates as min and max in delivery mode, but give 3–28 Jun
        /// otherwise.
        /// </summary>
        private StageDates RequireStageUpdate(Stage stage,
            List<DateTime> taskStartDates, List<DateTime> taskEndDates,
            string organisationTimezoneId,
            bool deliveryMode)
        {
            bool result = false;

            if (deliveryMode)
            {
                if (stage.StartDate != null)
                    taskStartDates.Add(stage.StartDate.Value);
                if (stage.EndDate != null)
                    taskEndDates.Add(stage.EndDate.Value);
            }

            DateTime? newStageStartDate
                = taskStartDates.Any()
                    ? new DateTime?(taskStartDates.Min().EnforceUtcAsLocalTime(organisationTimezoneId).Date)
                    : stage.StartDate;

            DateTime? newStageEndDate
                = taskEndDates.Any()
                    ? new DateTime?(taskEndDates.Max().EnforceUtcAsLocalTime(organisationTimezoneId).Date)
                    : stage.EndDate;

            
            // An update is required when either converted date differs from what the stage stores.
            if (newStageStartDate != stage.StartDate || newStageEndDate != stage.EndDate)
            {
                result = true;
            }

            return new StageDates()
                   {
                       RequireStageUpdate = result,
                       StartDate = newStageStartDate,
                       EndDate = newStageEndDate
                   };
        }

        private List<DateTime> GetUpdatedTaskEndDates(Task updatedTask, Stage stage)
        {
            // Each stored task with an end date contributes it, and the updated task's entry uses
            // its new end date, or the stage's end when the new one is null.
            List<DateTime> taskEndDates
                = stage.Tasks
                    .Where(t => t.EndDate != null)
                    .Select(t => (t.Id == updatedTask.Id) ? (updatedTask.EndDate ?? stage.EndDate.Value) : t.EndDate.Value)
                    .ToList();

            // The new end date is appended as well, which covers a task not yet in stage.Tasks; a
            // duplicate leaves the min and max unchanged.
            if (updatedTask.EndDate != null)
                taskEndDates.Add(updatedTask.EndDate.Value);
            
            return taskEndDates;
        }

        private List<DateTime> GetUpdatedTaskStartDates(Task updatedTask, Stage stage)
        {
            // Start dates are gathered the same way as the end dates, with the updated task's new
            // start substituted and appended.
            List<DateTime> taskStartDates
                = stage.Tasks
                    .Where(t => t.StartDate != null)
                    .Select(t => (t.Id == updatedTask.Id) ? (updatedTask.StartDate ?? stage.StartDate.Value) : t.StartDate.Value)
                    .ToList();

            if (updatedTask.StartDate != null)
                taskStartDates.Add(updatedTask.StartDate.Value);
            return taskStartDates;
        }

        public StageDates UpdateStageDatesBasedUponTask(long organisationId, long stageId)
        {
            // GetById returns null for an unknown stage and an empty Stage for id 0; the overload
            // below is given whatever it returns.
            Stage stage = GetById(organisationId, stageId);
            return UpdateStageDatesBasedUponTask(organisationId, stage);
        }

        /// <summary>
        /// Moves the stage to cover its tasks and stores the result through UpdateStageDate.
        /// Nothing happens when no task has a start or no task has an end, which includes a stage
        /// with no tasks, because All on an empty list is true.
        /// </summary>
        public StageDates UpdateStageDatesBasedUponTask(long organisationId, Stage stage)
        {
            StageDates result
                = new StageDates()
                {
                    RequireStageUpdate = false
                };
            if (stage.Tasks.All(t => t.StartDate == null) || stage.Tasks.All(t => t.EndDate == null))
                return result;

            IEnumerable<DateTime> taskStartDates
                = stage.Tasks
                    .Where(t => t.StartDate != null)
                    .Select(t => t.StartDate.Value);
            IEnumerable<DateTime> taskEndDates
                    = stage.Tasks
                        .Where(t => t.EndDate != null)
                        .Select(s => s.EndDate.Value);
            Organisation organisation = this._unitOfWork.Organisations.GetById(organisationId);
            // Task dates are marked as UTC and converted to the organisation's local time.
            DateTime stageStartDate = DateTime.SpecifyKind(taskStartDates.Min(), DateTimeKind.Utc).AsLocalTime(organisation.TimeZoneId);
            DateTime stageEndDate = DateTime.SpecifyKind(taskEndDates.Max(), DateTimeKind.Utc).AsLocalTime(organisation.TimeZoneId);


            // When the stage has no stored date, the task-derived date is used as the starting
            // point.
            DateTime startDate = stage.StartDate != null ? stage.StartDate.Value : stageStartDate;
            DateTime endDate = stage.EndDate != null ? stage.EndDate.Value : stageEndDate;

            if (_unitOfWork.Stages.IsBudgetAutoGenerated(organisationId, stage.ProjectId, null))
            {
                startDate = stageStartDate;
                endDate = stageEndDate;
            }
            else
            {
                if (stageStartDate < startDate)
                    startDate = stageStartDate;
                if (stageEndDate > endDate)
                    endDate = stageEndDate;
            }
            
            // disableElasticTask is true so UpdateStageDate stores the dates without moving the
            // tasks and estimates again. The stored dates are truncated to whole days, while the
            // returned StageDates keep the local time of day.
            UpdateStageDate(organisationId, stage.Id, startDate.Date, endDate.Date, true);

            return new StageDates()
            {
                StartDate = startDate,
                EndDate = endDate
            };
        }

        public List<Stage> GetByName(long organisationId, long projectId, HashSet<string> stageNames)
        {
            // Matches stages of one project against a set of names through the repository.
            return _unitOfWork.Stages.GetByName(organisationId, projectId, stageNames);
        }
    }
}
