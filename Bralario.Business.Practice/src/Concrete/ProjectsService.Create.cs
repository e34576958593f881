/*
 * Builds new projects for an organisation, from the blank form the user fills in, through
 * validation and saving, to the records written once the project exists, and also lists projects
 * for pickers and toggles or seeds a project's work breakdown. Create(long) fills a ProjectCreate
 * with defaults: manager, status, type, office and numbering. Create(Project, ...) then resolves
 * whatever the caller left unset, checks the name and dates, saves the project, and adds audit
 * entries, tags, a status change, document folders and template documents. Both Create methods
 * pick a numbering rule the same way, through GetDefaultNumberingForNewProject.
 * CreateDefaultWorkBreakdown is a separate step that gives a saved project one phase holding one
 * stage.
 */
namespace Bralario.Business.Practice.Concrete
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Bralario.Business.Practice.Abstract;
    using Bralario.Business.Admin.Abstract;
    using Bralario.Data.Abstract;
    using Bralario.Identity.Abstract;
    using Bralario.Infrastructure;
    using Bralario.L10n;
    using Bralario.Models;
    using System.ComponentModel.DataAnnotations;
    using Bralario.Data.QBO.Abstract;
    using Bralario.Business.Admin.Concrete;
    using Bralario.Infrastructure.Concrete;
    using Bralario.Data.Concrete.Jobs;
    using Bralario.Identity.Concrete;
    using static Bralario.Infrastructure.WellKnownConstants;

    /// <summary>
    /// The projects service.
    /// </summary>
    public partial class ProjectsService : BaseSecurityService, IProjectsService
    {
        /// <summary>
        /// The find projects for selection.
        /// </summary>
        /// <param name="includeOffice">
        /// The include Office.
        /// </param>
        /// <param name="organisationId">The organisation ID</param>
        /// <returns>
        /// The <see cref="List{UserOrganisationProject}"/>.
        /// </returns>
        public List<UserOrganisationProject> FindProjectsForSelection(long organisationId, bool includeOffice)
        {
            // Projects with status type 60 or 50 are left out of the picker, and the rest are
            // sorted by name before being turned into a list, so the office filter below runs in
            // memory and keeps that order.
            var projects = _db.Projects.All(organisationId)
                .Where(p => p.StatusTypeId != 60 && p.StatusTypeId != 50)
                .OrderBy(p => p.Name).ToList();
            // With includeOffice false, office projects are dropped and only ordinary projects are
            // returned.
            if (!includeOffice)
            {
                projects = projects.Where(p => !p.IsOfficeProject).ToList();
            }

            // Office projects go in group 0 under the internal banner and all others in group 1.
            // For example, a list of one office project and two ordinary projects yields GroupId
            // values 0, 1, 1 in name order.
            return projects.Select(p => new UserOrganisationProject()
            {
                Id = p.Id,
                Name = p.Name,
                Number = p.Number,
                GroupId = p.IsOfficeProject ? 0 : 1,
                Group = p.IsOfficeProject ? Strings.InternalProjectGroupBanner : Strings.Project,
            }).ToList();
        }

        /// <summary>
        /// Uses the same status filter as FindProjectsForSelection but keeps only office projects,
        /// so every item returned has GroupId 0 and the internal banner.
        /// </summary>
        public List<UserOrganisationProject> FindOfficeProjectsForSelection(long organisationId)
        {
            var projects = _db.Projects.All(organisationId)
                .Where(p => p.StatusTypeId != 60 && p.StatusTypeId != 50 && p.IsOfficeProject)
                .OrderBy(p => p.Name).ToList();

            // The IsOfficeProject checks always take the office branch here, because the query has
            // already kept only office projects.
            return projects.Select(p => new UserOrganisationProject()
            {
                Id = p.Id,
                Name = p.Name,
                Number = p.Number,
                GroupId = p.IsOfficeProject ? 0 : 1,
                Group = p.IsOfficeProject ? Strings.InternalProjectGroupBanner : Strings.Project,
            }).ToList();
        }

        /// <summary>
        /// The create.
        /// </summary>
        /// <param name="organisationId">The organisation ID</param>
        /// <returns>The <see cref="ProjectCreate"/>.</returns>
        public ProjectCreate Create(long organisationId)
        {
            // Only a missing organisation makes this method throw. Every other lookup below that
            // finds nothing just leaves its field at the default.
            var org = this._db.Organisations.GetById(organisationId);
            if (org == null)
            {
                throw new ValidationException("Organisation not found");
            }

            // The current staff member may be null, for example for a user with no staff record.
            // The manager, staff office and staff numbering defaults are then skipped.
            var loggedInStaff = _db.Staff.Current(organisationId);

            // The starting values are billable, zero fee, the current exchange-rate type at a rate
            // of 1.0, and no custom number. HasStaffDefaultProjectNumber is false both when there
            // is no staff member and when the staff member has no default numbering.
            var projectCreate = new ProjectCreate
            {
                IsBillable = true,
                Fee = 0.0m,
                HasCustomProjectNumber = false,
                HasStaffDefaultProjectNumber = loggedInStaff?.DefaultProjectNumberId.HasValue ?? false,
                ExchangeRateType = (int)ExchangeRateType.Current,
                ExchangeRate = 1.0m,
            };

            // The country is taken straight from the organisation's address, so the organisation
            // must have an address.
            projectCreate.Country = org.Address.Country;

            if (loggedInStaff != null)
            {
                projectCreate.ManagerId = loggedInStaff.Id;
                projectCreate.Manager = loggedInStaff.Name;
            }

            var defaultStatus = _db.ProjectStatus.GetDefault(organisationId);

            // With no default status, the form gets StatusId 0 and an empty name. Create(Project,
            // ...) later treats 0 as unset and looks up the default again, and throws if there is
            // still none.
            projectCreate.StatusId = defaultStatus?.Id ?? 0;
            projectCreate.Status = defaultStatus?.Name ?? "";
            // A missing configuration leaves DefaultExternalNameFromName at its default value.
            var orgConfiguration = _db.Organisations.GetConfigurationById(organisationId);
            if (orgConfiguration != null)
            {
                projectCreate.DefaultExternalNameFromName = orgConfiguration.DefaultExternalNameFromTitle;
            }

            // Only a template that is both active and the default prefills the form. When several
            // match, the first one returned is used.
            projectCreate.HasWorkBreakdownTemplate = false;
            // Prefill with default record
            var workBreakdownTemplate = _db.WorkbreakdownTemplates.GetAll(organisationId).Where(a => a.IsActive && a.IsDefault).FirstOrDefault();
            if (workBreakdownTemplate != null)
            {
                projectCreate.HasWorkBreakdownTemplate = true;
                projectCreate.WorkBreakdownTemplateId = workBreakdownTemplate.Id;
                projectCreate.WorkBreakdownTemplate = workBreakdownTemplate.Name;
            }

            // Prefill with type record
            var projectType = _db.ProjectTypes.GetActive(organisationId).Where(s => s.IsDefault).FirstOrDefault();
            // The default active project type prefills the id, name and code. With no default, the
            // type fields stay empty, and Create(Project, ...) throws if they are still unset.
            if (projectType != null)
            {
                projectCreate.ProjectTypeId = projectType.Id;
                projectCreate.ProjectType = projectType.Name;
                projectCreate.ProjectTypeCode = projectType.Code;
            }

            // Prefill with stuff default office record
            var allStaffOffices = loggedInStaff != null ? _db.StaffOffices.GetForStaff(loggedInStaff.Id) : null;
            // The office is the staff member's default office. It stays null when there is no
            // staff member or no default office, and the numbering below then skips the office
            // step.
            projectCreate.Office = allStaffOffices?.Where(so => so.IsDefault).Select(so => so.Office).FirstOrDefault();

            // Prefill with loggedInStaff's default project numbering record, 
            // or default project numbering for selected project office,
            // or default project numbering for organisation
            IList<Numbering> allProjectNumberings = this._db.Numberings.GetNumberRules(organisationId, "Project");
            // The office chosen just above feeds the numbering choice, so setting the office
            // before this call changes which prefix the form shows.
            Numbering defaultProjectNumbering =
                this.GetDefaultNumberingForNewProject(loggedInStaff, projectCreate.Office, allProjectNumberings);
            // When no rule is found, NumberingId and Prefix are left unset.
            if (defaultProjectNumbering != null)
            {
                projectCreate.NumberingId = defaultProjectNumbering.Id;
                projectCreate.Prefix = defaultProjectNumbering.Prefix;
            }

            return projectCreate;
        }

        /// <summary>
        /// Get the default numbering for new Project
        /// Checks in the order of:
        ///   1. Staff, 
        ///   2. Office, 
        ///   3. Organisation
        /// </summary>
        /// <param name="loggedInStaff"></param>
        /// <param name="selectedOffice"></param>
        /// <param name="allProjectNumberings"></param>
        /// <returns></returns>
        private Numbering GetDefaultNumberingForNewProject(Contact loggedInStaff, Office selectedOffice, IList<Numbering> allProjectNumberings)
        {
            // Tries three sources in turn and stops at the first one that gives a rule. For
            // example, if the staff default id is 7 and no rule with id 7 is in the list, the
            // office's ProjectNumbering is used; if that is null too, the first rule flagged
            // IsDefault is used. The result is null only when all three fail.
            Numbering defaultProjectNumbering = null;

            // The staff default is matched only against the list passed in, so a staff rule
            // missing from that list falls through to the office step.
            if (loggedInStaff != null && loggedInStaff.DefaultProjectNumberId.HasValue)
            {
                defaultProjectNumbering = allProjectNumberings.Where(a => a.Id == loggedInStaff.DefaultProjectNumberId.Value).FirstOrDefault();
            }

            // The office's rule is taken as it is, without checking that it is in
            // allProjectNumberings.
            if (defaultProjectNumbering == null && selectedOffice != null)
            {
                defaultProjectNumbering = selectedOffice.ProjectNumbering;
            }

            if (defaultProjectNumbering == null)
            {
                defaultProjectNumbering = allProjectNumberings.Where(a => a.IsDefault).FirstOrDefault();
            }

            return defaultProjectNumbering;
        }

        /// <summary>
        /// The create.
        /// </summary>
        /// <param name="project">
        /// The project.
        /// </param>
        /// <param name="imported">
        /// Is project data from an import.
        /// </param>
        /// <returns>
        /// The <see cref="Project"/>.
        /// </returns>
        /// <exception cref="ValidationException">
        /// </exception>
        public Project Create(Project project, bool imported, string projectTemplateId = null)
        {
            TraceLogger.LogTrace($"ProjectsService ==> Creating project name {project.Name} for organisation {project.OrganisationId}");
            TraceLogger.LogTrace($"ProjectsService ==> Check if there are verified identities");
            // Email verification is enforced only for interactive users. In data import mode, and
            // for the background worker user, API tasks are suppressed instead, and the email
            // check is skipped.
            if (!this.IsDataImportMode && _db.CurrentUser.UserName != JobCurrentUser.WORKER_ROLE_USER_NAME)
            {
                var mgr = new SynergyUserManager(new SynergyDbContext());
                if (!mgr.HasAnyEmailVerified(_currentUser.UserName)) throw new Exception(Strings.ConfirmEmailFirstBeforeAddingProjectsContactsStaff);
            }
            else
            {
                _db.SuppressAPITasks = true;
            }

            // The name is checked first because the reserved-name check and the uniqueness check
            // below both read it.
            if (string.IsNullOrEmpty(project.Name))
            {
                throw new ValidationException(Strings.XYZIsRequired.FormatString(Strings.Name));
            }

            // The date order is checked only when both dates are set. A single date, or neither,
            // passes.
            if (project.StartDate.HasValue && project.EndDate.HasValue && project.EndDate < project.StartDate)
            {
                throw new ValidationException(Strings.EndDateCannotBeEarlierThanStartDate);
            }

            // The auditer collects creation notes, the office and the fee, and they are written as
            // one project audit entry at the end.
            var builder = new ObjectAuditer();

            // Loaded once and used twice: for the numbering fallback and for the manager default
            // below.
            Contact loggedInStaff = _db.Staff.Current(project.OrganisationId);
            if (!imported)
            {
                TraceLogger.LogTrace($"ProjectsService ==> Generate new number or format existing number");
                // A NumberingId of 0 means the caller chose no rule. The same staff, office and
                // organisation fallback as the form is used, and if it finds nothing the prefix is
                // reported as required.
                if (project.NumberingId == 0)
                {
                    // This reads GetAllNumberRules, while the form setup in Create(long) reads
                    // GetNumberRules.
                    IList<Numbering> projectNumberings = this._db.Numberings.GetAllNumberRules(project.OrganisationId, "Project");
                    Office office = project.OfficeId.HasValue ? this._db.Offices.GetOffice(project.OrganisationId, project.OfficeId.Value) : null;
                    Numbering defaultProjectNumbering = this.GetDefaultNumberingForNewProject(loggedInStaff, office, projectNumberings);
                    if (defaultProjectNumbering == null)
                    {
                        throw new ValidationException(Strings.XYZIsRequired.FormatString(Strings.Prefix));
                    }

                    project.NumberingId = defaultProjectNumbering.Id;
                }

                // The current user's local date is passed to the number generator together with
                // the caller's PrefixNumber and the template flag.
                DateTime utcDate = this._db.CurrentUser.UserNow.Date;
                NumberingResult projectNumber = this._db.Numberings.GetProjectNumber(project.OrganisationId, project.NumberingId, project.PrefixNumber, utcDate, project.IsTemplate);
                if (projectNumber == null)
                {
                    throw new ValidationException("Unable to generate a project number");
                }

                // All four number fields are overwritten from the generated result. Imported
                // projects skip this whole block and keep the numbers they arrived with.
                project.Number = projectNumber.FullNumber;
                project.PrefixNumber = projectNumber.Number;
                project.NumberFormatted = projectNumber.NumberFormatted;
                project.Prefix = projectNumber.Prefix;
            }

            TraceLogger.LogTrace($"ProjectsService ==> Use default office if no office Id specified");
            // When the caller gives no office, the organisation's default office is used. If there
            // is none, OfficeId stays null.
            if (!project.OfficeId.HasValue)
            {
                var defaultOffice = this._db.Offices.GetDefaultOffice(project.OrganisationId);
                project.OfficeId = defaultOffice?.Id;
            }

            // Populate office ID on all child objects to match project
            EnsureRightOfficeIdForChildObjects(project);

            TraceLogger.LogTrace($"ProjectsService ==> Validating project name : {project.Name}");
            // ReferenceName falls back to Name when it is null or empty.
            project.ReferenceName = !String.IsNullOrEmpty(project.ReferenceName) ? project.ReferenceName : project.Name;

            // The comparison ignores case, so "internal" and "INTERNAL" are rejected as well.
            if (project.Name.ToLower() == "Internal".ToLower())
            {
                throw new ValidationException(Strings.XYZIsAReservedProjectName.FormatString(project.Name));
            }

            // The id 0 is passed because the project has no id yet. Templates and ordinary
            // projects are checked according to the IsTemplate flag.
            if (!this._db.Projects.IsUniqueProjectName(project.OrganisationId, 0, project.Name, project.IsTemplate))
            {
                throw new ValidationException(Strings.XYZMustBeUnique.FormatString(Strings.Name));
            }

            // Suffix is not of any practical use for Projects - add it to the end of the project number if provided
            if (!string.IsNullOrEmpty(project.Suffix))
            {
                // The suffix is appended after numbering, so a generated number of "P-0012" with
                // suffix "A" becomes "P-0012A" before the number is validated.
                project.Number += project.Suffix;
            }

            // The number is validated here, after generation and suffixing, so the check sees the
            // final string.
            validateProjectNumber(project);

            // A CurrencyId of 0 means unset, and the organisation's default currency is used
            // before the currency is validated.
            project.CurrencyId = project.CurrencyId != 0
                ? project.CurrencyId
                : this._db.Currency.Default(project.OrganisationId).Id;

            ValidateProjectCurrency(project);

            // The manager defaults to the current staff member. With no staff member it stays 0.
            if (project.ManagerContactId == 0)
            {
                project.ManagerContactId = loggedInStaff != null ? loggedInStaff.Id : 0;
            }

            TraceLogger.LogTrace($"ProjectsService ==> Set project status to {project.StatusId} or use default status");
            // A StatusId of 0 is resolved to the organisation default. Unlike the form, this
            // throws when there is no default.
            if (project.StatusId == 0)
            {
                ProjectStatus defaultStatus = this._db.ProjectStatus.GetDefault(project.OrganisationId);

                if (defaultStatus == null)
                {
                    throw new ValidationException("Default project status is not set");
                }

                project.StatusId = defaultStatus.Id;
            }

            // Both a caller-supplied status and the default are looked up again here. The status
            // entity and its StatusTypeId are copied onto the project, and later steps depend on
            // them.
            ProjectStatus status = this._db.ProjectStatus.GetById(project.OrganisationId, project.StatusId);
            if (status == null)
            {
                throw new ValidationException(String.Format(Strings.XYZIsNotValid, Strings.ProjectStatus));
            }

            project.StatusTypeId = status.StatusTypeId;
            project.Status = status;

            TraceLogger.LogTrace($"ProjectsService ==> Set project type to {project.ProjectTypeId} or use default type");
            // The default type is resolved the same way as the status: from active types flagged
            // IsDefault, throwing when none exists.
            if (project.ProjectTypeId == 0)
            {
                ProjectType defaulttype = this._db.ProjectTypes.GetActive(project.OrganisationId).Where(s => s.IsDefault).FirstOrDefault();

                if (defaulttype == null)
                {
                    throw new ValidationException("Default project type is not set");
                }

                project.ProjectTypeId = defaulttype.Id;
            }

            // The type entity is attached without a null check, so a ProjectTypeId that matches
            // nothing leaves ProjectType null.
            var typeEntity = _db.ProjectTypes.GetById(project.OrganisationId, project.ProjectTypeId);
            project.ProjectType = typeEntity;

            TraceLogger.LogTrace($"ProjectsService ==> Set default portal access");
            var config = _db.Organisations.GetConfigurationById(project.OrganisationId);
            // When a configuration exists, portal access is taken from it, so any value set
            // by the caller is overwritten.
            if (config != null)
            {
                project.HasPortalAccess = config.AllowPortalAccess;
            }

            // The project is created and saved before any audit entry, tag or status change, all
            // of which refer to project.Id.
            Project newProject = this._db.Projects.Create(project);
            builder.AddText(Strings.XYZWasCreated.FormatString(newProject.Name));

            // The office name goes into the combined audit text only when OfficeId is set and
            // positive.
            if (project.OfficeId != null && project.OfficeId > 0)
            {
                var projectOffice = this._db.Offices.GetOffice(project.OrganisationId, project.OfficeId.Value);
                builder.AddText(string.Format(Strings.ABCWasSetToXYZ, "Project office", projectOffice.Name));
            }

            // The fee is recorded as a change from an empty value to the project's fee.
            builder.Add(newProject, "Fee", string.Empty, project.Fee.ToString());
            this._db.SaveChanges();

            var contactAuditValue = string.Empty;

            // Each contact role with a non-zero id gets its own audit entry, whose text is built
            // by BuildContactAuditString.
            if (project.PrimaryContactId != 0)
            {
                contactAuditValue = BuildContactAuditString(project.OrganisationId, project.PrimaryContactId);

                this._table.ProjectAudits.Add(
                   project.OrganisationId,
                    project.Id,
                    this._db.CurrentUser.UserName,
                    _userIdentityService.GetUserFullName(this._db.CurrentUser.UserName),
                   String.Format(Strings.XYZHasBeenAddedAsPrimaryContactForThisProjectOnCreation, contactAuditValue));
            }

            if (project.InvoiceContactId != 0)
            {
                contactAuditValue = BuildContactAuditString(project.OrganisationId, project.InvoiceContactId);

                this._table.ProjectAudits.Add(
                    project.OrganisationId,
                    project.Id,
                    this._db.CurrentUser.UserName,
                    _userIdentityService.GetUserFullName(this._db.CurrentUser.UserName),
                    String.Format(Strings.XYZHasBeenAddedAsInvoiceContactForThisProjectOnCreation, contactAuditValue));
            }

            if (project.CareOfContactId != 0)
            {
                contactAuditValue = BuildContactAuditString(project.OrganisationId, project.CareOfContactId);

                this._table.ProjectAudits.Add(
                    project.OrganisationId,
                    project.Id,
                    this._db.CurrentUser.UserName,
                    _userIdentityService.GetUserFullName(this._db.CurrentUser.UserName),
                    String.Format(Strings.XYZHasBeenAddedAsCareOfContactForThisProjectOnCreation, contactAuditValue));
            }

            // Tags are written for the project under parent kind 2, with the final flag set to
            // true.
            this._tagService.UpdatetagsforParent(project.OrganisationId, 2, project.Id, project.Tags, true);

            // Only a status of an active type records a change. The change runs from the default
            // status when its type is 10, and otherwise from the earliest-created active status of
            // type 10. If neither exists, no change is recorded.
            if (project.Status.IsActiveType)
            {
                var statusChangeFrom = this._db.ProjectStatus.GetDefault(project.OrganisationId);
                // GetDefault may return null here. Create only reaches this
                // point after a status has been resolved, but that status may not be the default
                // one.
                if (statusChangeFrom == null || statusChangeFrom.StatusTypeId != 10)
                {
                    var availableStatus = this._db.ProjectStatus.GetAll(new ProjectStatusCriteria { OrganisationId = project.OrganisationId });
                    statusChangeFrom = availableStatus.Where(s => s.StatusTypeId == 10 && s.IsActive).OrderBy(s => s.CreatedDate).FirstOrDefault();
                }

                if (statusChangeFrom != null)
                {
                    this._db.ProjectStatusChange.Create(project.OrganisationId, new ProjectStatusChange
                    {
                        OrganisationId = project.OrganisationId,
                        ProjectId = project.Id,
                        FromStatusId = statusChangeFrom.Id,
                        FromStatusTypeId = statusChangeFrom.StatusTypeId,
                        ToStatusId = project.Status.Id,
                        ToStatusTypeId = project.Status.StatusTypeId,
                    });
                }
            }
            // The second save stores the tags, audits and status change made since the first save.
            this._db.SaveChanges();

            TraceLogger.LogTrace($"ProjectsService ==> Generate Project Folders from templates");
            // Template documents are copied only outside data import mode, but the folder
            // structure below is created every time.
            if (!this.IsDataImportMode)
            {
                this._documentsService.CopyDocumentsFromTemplates(newProject.OrganisationId, newProject.Id, null, null);
            }

            // The folder structure is created after the status change and before the final audits.
            this._documentsAndFoldersService.CreateProjectFolderStructure(newProject.OrganisationId, newProject.Id);
            this._table.ProjectAudits.Add(
                    project.OrganisationId,
                    project.Id,
                    this._db.CurrentUser.UserName,
                    _userIdentityService.GetUserFullName(this._db.CurrentUser.UserName),
                    Strings.XYZWasCreated.FormatString(newProject.Name));

            // An audit entry is written only when the auditer holds some text. It always does
            // here, because the creation note was added after the insert.
            if (!string.IsNullOrEmpty(builder.ToString()))
            {
                this._table.ProjectAudits.Add(
                    project.OrganisationId,
                    newProject.Id,
                    this._db.CurrentUser.UserName,
                    _userIdentityService.GetUserFullName(this._db.CurrentUser.UserName),
                    builder.ToString());
            }

            // Returns the caller's own object, which now carries the number, office, currency,
            // status and type filled in above.
            return project;
        }

        /// <summary>
        /// Ensure office ID matches project on all child objects of project.
        /// This is important especially when project is created from template, as template objects will have a project office ID.
        /// </summary>
        /// <param name="project"></param>
        private static void EnsureRightOfficeIdForChildObjects(Project project)
        {
            TraceLogger.LogTrace($"EnsureRightOfficeIdForChildObjects ==> Assign project office ID to stages, tasks and phases");
            // Nothing is changed unless the project has an office and a Phases list. The project's
            // own stages and tasks are also updated only under that condition.
            if (project.OfficeId != null && project.Phases != null)
            {
                if (project.Stages != null)
                {
                    foreach (var stage in project.Stages)
                    {
                        stage.OfficeId = project.OfficeId;
                    }
                }

                if (project.Tasks != null)
                {
                    foreach (var task in project.Tasks)
                    {
                        task.OfficeId = project.OfficeId;
                    }
                }

                // Stages and tasks nested under each phase are set as well, so every level of a
                // project built from a template ends up with the project's office.
                foreach (var phase in project.Phases)
                {
                    phase.OfficeId = project.OfficeId;
                    if (phase.Stages != null)
                    {
                        foreach (var stage in phase.Stages)
                        {
                            stage.OfficeId = project.OfficeId;
                            if (stage.Tasks != null)
                            {
                                foreach (var task in stage.Tasks)
                                {
                                    task.OfficeId = project.OfficeId;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Turn phases off and on for project
        /// </summary>
        /// <param name="OrganisationId">Organisation ID</param>
        /// <param name="ProjectId">Project ID</param>
        /// <param name="Enable">Whether to enable or disable</param>
        /// <returns>Returns true on success</returns>
        public bool TogglePhases(long OrganisationId, long ProjectId, bool Enable)
        {
            // Changes are saved whatever the repository returns, and that result is passed back
            // unchanged.
            bool succeeded = this._db.Projects.TogglePhases(OrganisationId, ProjectId, Enable);
            this._db.SaveChanges();

            return succeeded;
        }

        /// <summary>
        /// Create a default worrkbreakdown for the passed project.
        /// </summary>
        /// <param name="OrganisationId">Organisation ID</param>
        /// <param name="newProject">Project</param>
        /// <param name="stageTypeID">Stage Type</param>
        /// <param name="contractAmount">Stage Contract Amount</param>
        /// <param name="ContractPercent">Stage Contract Percentage</param>
        /// <param name="capValue">Stage Cap Value</param>
        /// <param name="fee">Stage Fee</param>
        /// <param name="defaultStageName">Stage name, optional</param>
        public void CreateDefaultWorkBreakdown(long OrganisationId, Project newProject, long stageTypeID, decimal contractAmount, decimal ContractPercent, decimal capValue, decimal fee, string defaultStageName)
        {
            TraceLogger.LogTrace($"ProjectsService -> CreateDefaultWorkBreakdown ==> Creating default work breakdown");
            TraceLogger.LogTrace($"ProjectsService -> CreateDefaultWorkBreakdown ==> Creating default stage");
            // The stage is created for the project's id, so the project must already be saved.
            Stage defaultStage = this._db.Stages.CreateNew(OrganisationId, newProject.Id);

            // The name falls back first to the localised "Professional services" string, and then
            // to the literal when that string is null.
            defaultStage.Name = !string.IsNullOrEmpty(defaultStageName) ? defaultStageName : Strings.ProfessionalServices == null ? "Professional services" : Strings.ProfessionalServices;
            // Office projects always get fee type 30, whatever stageTypeID is passed.
            if (newProject.IsOfficeProject)
            {
                defaultStage.FeeTypeId = 30;
            }
            else if (stageTypeID == 10)
            {
                // Type 10 is the only type that copies the contract amount, the contract percent
                // and the fee.
                defaultStage.FeeTypeId = 10;
                defaultStage.ContractAmount = contractAmount;
                defaultStage.ContractPercent = ContractPercent;
                defaultStage.Fee = fee;
            }
            else if (stageTypeID == 20)
            {
                defaultStage.FeeTypeId = 20;
            }
            else if (stageTypeID == 30)
            {
                defaultStage.FeeTypeId = 30;
            }
            else if (stageTypeID == 40)
            {
                // Type 40 copies only the cap value.
                defaultStage.FeeTypeId = 40;
                defaultStage.CapValue = capValue;
            }
            else
            {
                // Any other type, for example 99, becomes fee type 50 and keeps the fee.
                defaultStage.FeeTypeId = 50;
                defaultStage.Fee = fee;
            }

            // The stage takes its status, template flag and office from the project, and
            // SetSuccessFactor is given the project's status entity.
            defaultStage.Position = 1;
            defaultStage.SetStatus(newProject.StatusId, newProject.StatusTypeId);
            defaultStage.Status = newProject.Status;
            defaultStage.IsTemplate = newProject.IsTemplate;
            defaultStage.OfficeId = newProject.OfficeId;
            defaultStage.SetSuccessFactor(newProject.Status);

            this._db.Stages.PrepareForSave(defaultStage);

            TraceLogger.LogTrace($"ProjectsService -> CreateDefaultWorkBreakdown ==> Creating default phase");
            // The phase is created with Sort 1 and the stage with Sort 2, so the phase sorts
            // before its stage.
            Phase defaultPhase = this._db.Phases.CreateNew(newProject.OrganisationId, newProject.Id);
            defaultPhase.Name = Strings.Phase;
            defaultPhase.Position = 1;
            defaultPhase.Sort = 1;
            defaultPhase.IsTemplate = newProject.IsTemplate;
            defaultPhase.OfficeId = newProject.OfficeId;
            // Any phases already on the project object are replaced by a new list that holds only
            // this phase.
            newProject.Phases = new List<Phase>();
            newProject.Phases.Add(defaultPhase);

            defaultStage.Sort = 2;
            defaultStage.Phase = defaultPhase;
            defaultPhase.Stages = new List<Stage>();

            defaultPhase.Stages.Add(defaultStage);

            TraceLogger.LogTrace($"ProjectsService -> CreateDefaultWorkBreakdown ==> Creating project contacts");
            // The project manager is added as the active stage manager of the new stage, as both
            // the contact and the personnel contact.
            _db.ProjectContacts.Create(newProject.OrganisationId, newProject.Id, (createdProjectContact) =>
            {
                createdProjectContact.Stage = defaultStage;
                createdProjectContact.IsActive = true;
                createdProjectContact.IsStageManager = true;
                createdProjectContact.ContactId = newProject.ManagerContactId;
                createdProjectContact.PersonnelContactId = newProject.ManagerContactId;
            });

            // The stage, the phase and the project contact are all saved in this one call.
            this._db.SaveChanges();
        }

        /// <summary>
        /// Builds the string to be added to the project audit
        /// </summary>
        /// <param name="organisationId">The organisation ID</param>
        /// <param name="contactId">The contact unique identifier.</param>
        /// <returns>The <see cref="string"/>.</returns>
        private string BuildContactAuditString(long organisationId, long contactId)
        {
            var contactAuditValue = string.Empty;
            var contact = this._contactsService.GetById(organisationId, contactId);
            // For contact type 31, the audit text puts the parent's display name first, as "parent
            // display - name". Every other type gives the name alone.
            if (contact.ContactTypeId == 31)
            {
                contactAuditValue = $"{contact.ParentContactNameDisplay} - {contact.Name}";
            }
            else
            {
                contactAuditValue = contact.Name;
            }

            return contactAuditValue;
        }
    }
}
