/*
 * Loads, validates and updates projects for an organisation. Entity reads and writes go through
 * the database unit of work `_db`, and audit rows go to `_table.ProjectAudits`. The read methods
 * fetch a project and then fill in derived values: the fixed-total stage fee for flat projects,
 * the primary contact and, on request, tags. Update checks the incoming project against the stored
 * original, then applies every change inside one `_db.Projects.Update` callback that also builds
 * an audit. After a single save it writes tags, the audit text and any office follow-up. Timesheet
 * project lists are cached per organisation and per office flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel.DataAnnotations;
using Bralario.Data;
using Bralario.Data.Abstract.Shared;
using Bralario.Infrastructure.Abstract;
using Bralario.Models;
using Bralario.Data.Abstract;
using Bralario.Business.Common.Abstract;
using Bralario.Business.Practice.Abstract;
using Bralario.Identity.Abstract;
using Bralario.Infrastructure;
using Bralario.L10n;
using Bralario.Models.Abstract;
using ProjectSearchResult = Bralario.Models.Search.ProjectSearchResult;
using static Bralario.Infrastructure.WellKnownConstants;
using FeeType = Bralario.Infrastructure.WellKnownConstants.FeeType;

namespace Bralario.Business.Practice.Concrete
{
    public partial class ProjectsService : BaseSecurityService, IProjectsService
    {
        /// <summary>
        /// Unit of work for entity reads and writes; its CurrentUser also supplies the user name,
        /// and the user's current date for numbering.
        /// </summary>
        private IDatabaseUnitOfWork _db;
        /// <summary>
        /// Used in the shown code only to add ProjectAudits rows, after the entity changes have
        /// been applied.
        /// </summary>
        private ITableUnitOfWork _table;
        private readonly IEmailNotificationService _emailNotificationService;
        private IUserHistoryService _userHistoryService;
        private readonly ITagService _tagService;
        private IDocumentsAndFoldersService _documentsAndFoldersService;
        private IUserIdentityService _userIdentityService;
        private IContactsService _contactsService;
        private IStageService _stageService;
        private ITransactionService _transactionService;
        private IProjectStatusService _projectStatusService;
        private IFixProjectNumberingService _fixProjectNumberingService;
        private IDocumentsService _documentsService;
        private IWordTemplateService _wordTemplateService;
        private IRoleService _roleService;
        private ICurrentUser _currentUser;
        private IProjectOfficeUpdatedQueueRepository _projectOfficeUpdateQueueRepo;

        public bool IsDataImportMode { get; set; }

        /// <summary>
        /// Every dependency is injected; securityService goes to the base class, which supplies the
        /// SecurityMatrix used by Update and ValidateProjectCurrency.
        /// </summary>
        public ProjectsService(IDatabaseUnitOfWork db, IEmailNotificationService emailNotificationService, ITagService tagService,
            IUserHistoryService userHistoryService, ITableUnitOfWork table, IDocumentsAndFoldersService documentsAndFoldersService,
            IUserIdentityService userIdentityService, IContactsService contactsService, IStageService stageService,
            ITransactionService transactionService, IProjectStatusService projectStatusService,
            ISecurityService securityService, IDocumentsService documentsService, IWordTemplateService wordTemplateService, IRoleService roleService, 
            ICurrentUser currentUser, IFixProjectNumberingService fixProjectNumberingService, IProjectOfficeUpdatedQueueRepository projectOfficeUpdatedQueueRepository)
                : base(securityService)
        {
            _db = db;
            _table = table;
            _emailNotificationService = emailNotificationService;
            _userHistoryService = userHistoryService;
            _tagService = tagService;
            _documentsAndFoldersService = documentsAndFoldersService;
            _userIdentityService = userIdentityService;
            _contactsService = contactsService;
            _stageService = stageService;
            _transactionService = transactionService;
            _projectStatusService = projectStatusService;
            _documentsService = documentsService;
            _wordTemplateService = wordTemplateService;
            _roleService = roleService;
            _currentUser = currentUser;
            _fixProjectNumberingService = fixProjectNumberingService;
            _projectOfficeUpdateQueueRepo = projectOfficeUpdatedQueueRepository;
        }

        /// <summary>
        /// The include flags pass straight to the repository, and a missing project returns null
        /// before any derived value is filled in. Update also calls this method to build its return
        /// value.
        /// </summary>
        public Project GetById(long organisationId, long id, bool includeStages = false, bool includeTasks = false, bool includeProjectContacts = false)
        {
            var project = _db.Projects.GetById(organisationId, id, includeStages, includeTasks, includeProjectContacts);

            if (project == null)
            {
                return null;
            }
            else if (!project.IsOfficeProject && project.IsFlat && project.Stages != null)
            {
                // For a flat, non-office project whose Stages collection is present, the first
                // stage with the FixedTotal fee type supplies the project's Fee. With no such
                // stage, Fee keeps its loaded value.
                var stage = project.Stages.Where(s => s.FeeTypeId == (long)FeeType.FixedTotal).FirstOrDefault();

                if (stage != null)
                {
                    project.Fee = stage.Fee;
                }
            }

            // The primary-contact lookup takes a list of project ids, so a one-element list is
            // built. The Where keeps only rows for this project before the callback copies the
            // contact id and name onto it.
            var projectIds = new List<long>() { project.Id };

            _db.ProjectContacts.GetPrimaryContactIds(organisationId, projectIds)
                    .Where(c => c.ProjectId == project.Id)
                    .IfFirstExistsThen(c =>
                    {
                        project.PrimaryContactId = c.ContactId;
                        project.PrimaryContactName = c.ContactName;                        
                    });
                    
            return project;
        }
        /// <summary>
        /// Follows the same steps as GetById with no include flags, then attaches tags. Keep the
        /// two copies in step when changing the fee or contact logic.
        /// </summary>
        public Project GetByIdWithTags(long organisationId, long id)
        {
            var project = _db.Projects.GetById(organisationId, id);

            if (project == null)
            {
                return null;
            }
            else if (!project.IsOfficeProject && project.IsFlat && project.Stages != null)
            {
                var stage = project.Stages.Where(s => s.FeeTypeId == (long)FeeType.FixedTotal).FirstOrDefault();

                if (stage != null)
                {
                    project.Fee = stage.Fee;
                }
            }

            var projectIds = new List<long>() { project.Id };

            _db.ProjectContacts.GetPrimaryContactIds(organisationId, projectIds)
                    .Where(c => c.ProjectId == project.Id)
                    .IfFirstExistsThen(c =>
                    {
                        project.PrimaryContactId = c.ContactId;
                        project.PrimaryContactName = c.ContactName;
                    });

            // Tags are fetched through the tag service using the Project parent type and this
            // project's id.
            project.Tags = _tagService.GetTagsForParent(organisationId, (int)WellKnownConstants.TagParentType.Project, project.Id);

            return project;
        }

        /*
            Get Project using Project Number, instead of Id. :)
         */
        public Project GetByProjectNumber(long organisationId, string projectNumber)
        {

            // The lookup is scoped to the organisation; a number with no match gives null.
            var response = _db.Projects.GetByNumber(organisationId, projectNumber);
            if (response == null)
                return null;
            else
                return response;
        }


        /// <summary>
        /// Returns the project that is currently set as the office project. If not office project is set then it returns null.
        /// </summary>
        /// <returns></returns>
        public Project GetOfficeProject(long organisationId)
        {
            return _db.Projects.GetOffice(organisationId);
        }

        /// <summary>
        /// Sets both dates unconditionally, but writes an audit line only for a date that actually
        /// differs from the stored value.
        /// </summary>
        public Project UpdateProjectDate(long organisationId, long projectId, DateTime startDate, DateTime endDate)
        {
            var audit = new ObjectAuditer();

            var project = _db.Projects.Update(organisationId, projectId, (updateProject) =>
            {
                if (updateProject.StartDate != startDate)
                {
                    // A stored null start date shows as an empty string for the "from" value, and
                    // both dates are formatted as day, short month name and four-digit year.
                    audit.AddText("Project: " + Strings.XYZChangeFromABCToDEF.FormatString("Start date", updateProject.StartDate == null ? "" : updateProject.StartDate.Value.ToString("d MMM yyyy"), startDate.ToString("d MMM yyyy")));
                }

                if (updateProject.EndDate != endDate)
                {
                    audit.AddText("Project: " + Strings.XYZChangeFromABCToDEF.FormatString("End date", updateProject.EndDate == null ? "" : updateProject.EndDate.Value.ToString("d MMM yyyy"), endDate.ToString("d MMM yyyy")));
                }

                updateProject.StartDate = startDate;
                updateProject.EndDate = endDate;
            });

            // The audit row is added only when at least one date changed. This avoids empty audit
            // entries when the same dates are resubmitted.
            if (!string.IsNullOrEmpty(audit.ToString()))
            {
                _table.ProjectAudits.Add(organisationId, projectId, _db.CurrentUser.UserName, _userIdentityService.GetUserFullName(_db.CurrentUser.UserName), audit.ToString());
            }

            return project;
        }

        //Using for editing project scope
        //not overriding Update() method in order to change its signature
        public Project Update(Project project, long managerId, string tags)
        {
            // projectNumberWasUpdated decides whether the numbering fields are copied inside the
            // update callback. didProjectOfficeChange is set inside the callback and read after
            // saving to decide whether UpdateOfficeId runs.
            bool projectNumberWasUpdated = false;
            bool didProjectOfficeChange = false;

            // originalProject is the stored state that every comparison below uses. originalOffice
            // supplies the old office name for the audit line written after saving.
            var originalProject = _db.Projects.GetOriginalById(project.OrganisationId, project.Id);
            var originalOffice = _db.Offices.GetOffice(project.OrganisationId, originalProject.OfficeId.Value);


            // Incoming stages are all given the stored office id, not the incoming project's
            // office id.
            if (project.Stages != null)
            {
                foreach (var stage in project.Stages)
                {
                    stage.OfficeId = originalProject.OfficeId;
                }
            }

            if (originalProject != null)
            {                
                //This means we're using the fixed text project number and not a prefix(and auto generated number)
                if (project.NumberingId == 0)
                {
                    // In fixed-text mode, a blank or whitespace number is rejected, and any
                    // difference from the stored number marks the number as updated.
                    if (string.IsNullOrWhiteSpace(project.Number))
                    {
                        throw new ValidationException("Project number is  required");
                    }

                    if (originalProject.Number != project.Number)
                        projectNumberWasUpdated = true;
                }
                else if (originalProject.NumberingId != project.NumberingId || originalProject.PrefixNumber != project.PrefixNumber || originalProject.Suffix != project.Suffix)
                {
                    if (project.NumberingId == 0)
                    {
                        throw new ValidationException(Strings.XYZIsRequired.FormatString(Strings.Prefix));
                    }
                    // When the numbering scheme, prefix number or suffix differs from the stored
                    // values, a new number is generated from the numbering. It uses the project's
                    // original created date rather than today's date.
                    var prefix = _db.Numberings.GetProjectNumber(project.OrganisationId, project.NumberingId, project.PrefixNumber, originalProject.CreatedDate, project.IsTemplate);

                    if (prefix == null)
                        throw new ValidationException("Unable to generate a project number");

                    // All four number fields come from the generated result, and a non-empty
                    // suffix is then appended. For example, a FullNumber of "P-0012" with suffix
                    // "A" gives Number "P-0012A".
                    project.Number = prefix.FullNumber;
                    project.PrefixNumber = prefix.Number;
                    project.NumberFormatted = prefix.NumberFormatted;
                    project.Prefix = prefix.Prefix;

                    if (!string.IsNullOrEmpty(project.Suffix))
                    {
                        project.Number = project.Number + project.Suffix;
                    }

                    projectNumberWasUpdated = true;
                }                                 
            }

            //Just because we don't want to let project number change, doesn't mean that the user can not re assing the project number from the Assign methods.

            validateProjectNumber(project);

            // Switching between office and billable is refused when the stored project reports it
            // cannot change its billable status.
            if (project.IsOfficeProject != originalProject.IsOfficeProject && !originalProject.CanChangeBillable)
            {
                throw new ValidationException("This projects billable status cannot be changed as there are invoices against it");
            }

            // An empty reference name falls back to the project name, so the reserved-name check
            // below also covers that fallback value.
            project.ReferenceName = !string.IsNullOrEmpty(project.ReferenceName) ? project.ReferenceName : project.Name;

            // Both sides are lower-cased, so "internal" and "INTERNAL" are rejected just like
            // "Internal".
            if (project.Name.ToLower() == "Internal".ToLower())
            {
                throw new ValidationException(Strings.XYZIsAReservedProjectName.FormatString(project.Name));
            }

            if (project.ReferenceName.ToLower() == "Internal".ToLower())
            {
                throw new ValidationException(Strings.XYZIsAReservedProjectName.FormatString(project.ReferenceName));
            }

            // Uniqueness is checked within the organisation, excluding this project's own id, and
            // the template flag is passed along with the name.
            if (!_db.Projects.IsUniqueProjectName(project.OrganisationId, project.Id, project.Name, project.IsTemplate))
            {
                throw new ValidationException(Strings.XYZMustBeUnique.FormatString(Strings.Name));
            }

            // The date order is checked only when both dates are set; a single open-ended date
            // passes.
            if (project.StartDate != null && project.EndDate != null && project.EndDate < project.StartDate)
            {
                throw new ValidationException(Strings.EndDateCannotBeEarlierThanStartDate);
            }

            // A managerId of 0 skips manager validation, and later also skips all manager changes.
            // Any other id must resolve to a contact marked as staff.
            var manager = _db.Contacts.GetById(project.OrganisationId, managerId);
            if (managerId != 0)
            {
                if (manager == null || manager.IsStaff == false)
                {
                    throw new ValidationException(Strings.InvalidManagerId);
                }
            }

            // A currency change is blocked if any invoice on the project has a status other than
            // "CANCELLED". A project whose only invoices are cancelled can still change currency.
            if (originalProject.CurrencyId != project.CurrencyId)
            {
                bool hasInvoices = _db.Invoices
                    .GetByProjectIdWithoutTracking(project.OrganisationId, project.Id)
                    .Any(invoice => invoice.Status != "CANCELLED");

                if (hasInvoices)
                    throw new ValidationException("Currency cannot be changed when there is any invoice");
            }

            // One auditer collects the field differences made inside the callback and the
            // office-name change added after saving, so that a single audit row is written.
            var audit = new ObjectAuditer();
            
            var projectResult = _db.Projects.Update(project.OrganisationId, project.Id, (p) =>
            {
                // The audit compares the incoming values with the stored entity p for the listed
                // properties. It must run before the assignments below overwrite p, or no
                // differences would be found.
                audit.Audit(
                        project,
                        p,
                        new List<string>() { "StartDate", "EndDate", "ProjectTypeId", "Name", "ReferenceName", "ClientRefNumber", "Scope", "Number", "Fee", "CurrencyId", "ExchangeRate", "ExchangeRateType" },
                        "Project");

                // Numbering fields are copied only when the number was changed or regenerated
                // above, so an unchanged number is left untouched.
                if (projectNumberWasUpdated)
                {
                    p.NumberingId = project.NumberingId;
                    p.Number = project.Number;
                    p.PrefixNumber = project.PrefixNumber;
                    p.NumberFormatted = project.NumberFormatted;
                    p.Prefix = project.Prefix;
                    p.Suffix = project.Suffix;
                }

                // The status is replaced only when a non-zero id that differs from the stored one
                // resolves to an existing status. An unknown id is ignored without an error.
                if (p.StatusId != project.StatusId && project.StatusId != 0)
                {
                    var newProjectStatus = _db.ProjectStatus.GetById(project.OrganisationId, project.StatusId);
                    if (newProjectStatus != null)
                    {
                        p.Status = newProjectStatus;
                        p.StatusId = p.Status.Id;
                        p.StatusTypeId = p.Status.StatusTypeId;
                    }
                }

                p.Scope = project.Scope;
                p.StartDate = project.StartDate;
                p.EndDate = project.EndDate;
                p.ProjectTypeId = project.ProjectTypeId;
                p.Name = project.Name;
                p.ReferenceName = project.ReferenceName;
                p.ClientRefNumber = project.ClientRefNumber;
                // The office change is worked out here from the stored original. It drives the
                // UpdateOfficeId call after saving.
                var originalOfficeId = originalProject.OfficeId;
                var newOfficeId = project.OfficeId;
                didProjectOfficeChange = originalOfficeId != newOfficeId;
                p.OfficeId = project.OfficeId;
                p.ExchangeRate = project.ExchangeRate;
                p.CurrencyId = project.CurrencyId;
                p.ExchangeRateType = project.ExchangeRateType;

                // There are three manager cases. With no manager yet, a new manager contact row is
                // created. With a different manager, a swap takes place. With the same manager, or
                // with managerId 0, nothing changes.
                var currentManager = p.ProjectContacts.Where(c => c.IsManager).FirstOrDefault();
                // With no manager contact yet, one is created with the given id unless managerId
                // is 0.
                if (currentManager == null && managerId != 0)
                {
                    _db.ProjectContacts.Create(project.OrganisationId, project.Id, (pc) =>
                    {
                        pc.IsManager = true;
                        pc.IsActive = true;
                        pc.HasPortalAccess = true;
                        pc.ContactId = managerId;
                        pc.PersonnelContactId = managerId;
                        pc.IsActive = true;
                    });
                }
                else if (currentManager != null && currentManager.ContactId != managerId && managerId != 0)
                {
                    // In a swap, the old manager loses the manager flag and gets the
                    // organisation's default staff role. The new manager reuses an existing
                    // non-stage-manager row for that contact if there is one; otherwise a new row
                    // is created with project-and-tasks portal access.
                    currentManager.IsManager = false;
                    currentManager.ContactRole = _roleService.GetStaffDefault(project.OrganisationId);
                    var staffContact = p.ProjectContacts.Where(c => c.ContactId == managerId && c.IsStageManager == false).FirstOrDefault();

                    if (staffContact == null)
                    {
                        _db.ProjectContacts.Create(project.OrganisationId, project.Id, (pc) =>
                        {
                            pc.IsManager = true;
                            pc.IsActive = true;
                            pc.HasPortalAccess = true;
                            pc.PortalAccessLevel = (int)PortalAccessLevelKind.AccessProjectAndTasks;
                            pc.ContactId = managerId;
                            pc.PersonnelContactId = managerId;
                            pc.IsActive = true;
                        });
                    }
                    else
                    {
                        staffContact.IsManager = true;
                        staffContact.IsActive = true;
                        staffContact.HasPortalAccess = true;
                        staffContact.PortalAccessLevel = (int)PortalAccessLevelKind.AccessProjectAndTasks;
                    }
                }

                // For a non-office project submitted with exactly one stage, a FixedTotal stage
                // takes the project's Fee. This is the reverse of how GetById derives Fee from
                // that stage.
                if (!project.IsOfficeProject && project.Stages != null && project.Stages.Count == 1)
                {
                    var lumpSumStage = project.Stages.Where(s => s.FeeTypeId == (long)FeeType.FixedTotal).FirstOrDefault();

                    if (lumpSumStage != null)
                    {
                        _db.Stages.Update(lumpSumStage.OrganisationId, lumpSumStage.Id, (stage) =>
                        {
                            stage.Fee = project.Fee;
                        });
                    }

                }
                // IsFlat is set on the incoming project object from the incoming stage count. More
                // than one stage gives false; zero, one or a null list gives true.
                if (project.Stages != null && project.Stages.Count > 1)
                {
                    project.IsFlat = false;
                }
                else
                {
                    project.IsFlat = true;
                }
                // For product types other than Ed and ProCloud, every stage of the project is
                // given the project's new start and end dates.
                var matrix = SecurityMatrix(project.OrganisationId);
                if (matrix.ProductTypeId != (long)ProductType.Ed && matrix.ProductTypeId != (long)ProductType.ProCloud)
                {
                    _db.Stages.GetAllForProject(project.OrganisationId, project.Id).ToList()
                        .ForEach((s) =>
                        {
                            _db.Stages.Update(project.OrganisationId, s.Id, (updatedStage) =>
                            {
                                updatedStage.StartDate = p.StartDate;
                                updatedStage.EndDate = p.EndDate;
                            });
                        });
                }

                // Address values are copied onto the stored address except Id and AddressTypeId,
                // so the stored row keeps its identity and type.
                project.Address.CopyPropertiesToExcept(p.Address, "Id", "AddressTypeId");

                // When the project becomes an office project, every approved transaction is
                // written off with the default reason code, and every stage that has a fee is set
                // to NoFee.
                if (project.IsOfficeProject != originalProject.IsOfficeProject)
                {
                    p.IsOfficeProject = project.IsOfficeProject;

                    if (p.IsOfficeProject)
                    {
                        // A default reason code is required before any write-off. Without one, the
                        // callback throws before any transaction is written off.
                        var defaultReasonCode = _db.ReasonCodes.GetAll(project.OrganisationId).Where(r => r.IsDefault).FirstOrDefault();

                        if (defaultReasonCode == null)
                        {
                            throw new ValidationException("Cannot write off transactions as there is not default reason code configured");
                        }

                        _db.Transactions.GetAllByProjectId(project.OrganisationId, project.Id).Where(t => t.StatusId == (long)TransactionStatus.Approved).ToList().ForEach(t =>
                        {
                            _db.Transactions.WriteOff(t.OrganisationId, t.Id, new TransactionWriteOffDetails() { ReasonCode = defaultReasonCode.Id, ReasonMessage = "Project converted to non billable" });
                        });

                        _db.Stages.GetAllForProject(project.OrganisationId, project.Id).Where(s => s.FeeTypeId != (long)FeeType.NoFee).ToList().ForEach(s =>
                        {
                            _db.Stages.Update(s.OrganisationId, s.Id, (stage) =>
                            {
                                stage.FeeTypeId = (long)FeeType.NoFee;
                            });
                        });
                    }
                }
            });

            // A single save follows all the work done inside the callback, including manager rows,
            // stage fees and write-offs.
            _db.SaveChanges();

            // Tags are replaced after the save, using the incoming tag string for the Project
            // parent type.
            _tagService.UpdatetagsforParent(project.OrganisationId, (int)WellKnownConstants.TagParentType.Project, project.Id, tags, true);

            // The office-name change is audited only when the incoming project carries an Office
            // object whose name differs from the stored office's name.
            if (project.Office != null && originalOffice.Name != project.Office.Name)
            {
                audit.AddText(string.Format(Strings.XYZChangeFromABCToDEF, "Project office", originalOffice.Name, project.Office.Name));
            }

            if (!string.IsNullOrEmpty(audit.ToString()))
            {
                // The audit row is written only when the field audit or the office check produced
                // some text.
                _table.ProjectAudits.Add(projectResult.OrganisationId, projectResult.Id, _db.CurrentUser.UserName, _userIdentityService.GetUserFullName(_db.CurrentUser.UserName), audit.ToString());
            }

            if (didProjectOfficeChange)
            {
                UpdateOfficeId(project.OrganisationId, project.Id);
            }
            // The result is a fresh read through GetById, so Fee and the primary contact are
            // derived again from the saved state.
            return GetById(project.OrganisationId, project.Id);
        }


        /// <summary>
        /// The numbering date defaults to the current user's date. For an existing project that is
        /// found, the project's created date is used instead, so a projectId of 0 always numbers as
        /// of today.
        /// </summary>
        public NumberingResult AssignProjectNumber(long organisationId, long projectId, long numberingId, long number, bool isTemplate)
        {

            var createdDate = _db.CurrentUser.UserNow.Date;

            if (projectId != 0)
            {
                var project = _db.Projects.GetById(organisationId, projectId);

                if (project != null)
                {
                    createdDate = project.CreatedDate.Date;
                }
            }

            var numberingResult = _db.Numberings.GetProjectNumber(organisationId, numberingId, number, createdDate, isTemplate);
            // Changes made while generating the number are saved before the result is returned.
            _db.SaveChanges();

            return numberingResult;
        }




        /// <summary>
        /// The uniqueness check excludes the project's own id, so resaving an unchanged number
        /// passes.
        /// </summary>
        private void validateProjectNumber(Project project)
        {
            TraceLogger.LogTrace("ProjectsService -> validateProjectNumber ==> Validating project number : " + project.Number);
            if (!_db.Projects.IsProjectNumberUnique(project.OrganisationId, project.Id, project.Number))
            {
                throw new ValidationException(Strings.XYZMustBeUnique.FormatString(Strings.ProjectNumber));
            }
        }


        /// <summary>
        /// A currency id of 0, or the organisation's default currency, always passes. A foreign
        /// currency needs the ForeignCurrencyAssignToProject permission and an exchange rate type
        /// other than None.
        /// </summary>
        private void ValidateProjectCurrency(Project project)
        {
            TraceLogger.LogTrace($"ProjectsService -> ValidateProjectCurrency ==> Validating project currency : {project.CurrencyId}");

            var defaultCurrencyId = _db.Currency.Default(project.OrganisationId).Id;

            if (project.CurrencyId != 0 && project.CurrencyId != defaultCurrencyId)
            {
                if (!SecurityMatrix(project.OrganisationId).ForeignCurrencyAssignToProject)
                    throw new UnauthorizedAccessException("Invalid currency has been passed.");

                // User is not allowed to set the currency to foreign if ExchangeRateType is not passed.
                if (project.ExchangeRateType == (long)ExchangeRateType.None)
                    throw new ValidationException("Invalid Exchange Rate Type, it must be either 'Fixed' or 'Variable'");
            }
        }

        public long Total(long organisationId)
        {
            return _db.Projects.GetActiveTotal(organisationId, 0);
        }

        public long TotalExternal(long organisationId)
        {
            return _db.Projects.GetActiveExternal(organisationId);
        }

        public long TotalInternal(long organisationId)
        {
            return _db.Projects.GetActiveInternal(organisationId);
        }

        public List<ProjectSearchResult> Search(string search)
        {
            return _db.Projects.SearchAllForCurrentUser(search);
        }

        /// <summary>
        /// Get Projects that we have ids for.
        /// This is an atempt to remove tech debt of accessing projectRepository in the ProjectController
        /// </summary>
        /// <param name="organisationId"></param>
        /// <param name="ProjectIds"></param>
        /// <returns></returns>
        public IList<Project> AllById(long organisationId, List<long> ProjectIds)
        {
            // Ids that match no project in the organisation are simply left out of the result.
            // Repeating an id in the list does not repeat the project.
            return _db.Projects.All(organisationId)
                .Where(a => ProjectIds.Contains(a.Id)).ToList();
        }

        /// <summary>
        /// The key includes both the organisation id and the office flag. For example, organisation
        /// 7 with includeOffice true gives "organisation7_timesheetProjects_7_True".
        /// </summary>
        string organisationTimesheetProjectsCacheKey(long organisationId, bool includeOffice)
        {
            return $"organisation{organisationId}_timesheetProjects_{organisationId}_{includeOffice}";
        }

        /// <summary>
        /// The repository query runs only when the key is not already present in
        /// ApplicationDataCache; otherwise the cached list is returned.
        /// </summary>
        public List<UserOrganisationProject> FindProjectsForNewTransactions(long organisationId, bool includeOffice)
        {
            // The cached list is kept per organisation and per includeOffice value.
            return ApplicationDataCache.GetOrAdd(organisationTimesheetProjectsCacheKey(organisationId, includeOffice), () => _db.Projects.FindProjectsForNewTransactions(organisationId, includeOffice));
        }

    }
}
