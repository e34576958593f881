/*
 * Manages an organisation's office projects, using the database unit of work for project data and
 * table storage for project templates and the audit trail. Create and Update both get a formatted
 * number from the numbering repository and append any suffix. The finished number must be unique
 * within the organisation before anything is written. Create saves the project first so it has an
 * Id, then records contact audits, tags, a folder structure and template documents, and saves
 * again. Update applies edits inside a repository callback while an ObjectAuditer collects
 * changes, then writes a single audit entry if anything changed.
 */
using Bralario.Business.Practice.Abstract;
using Bralario.Data.Abstract;
using Bralario.Identity.Abstract;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Infrastructure.Models;
using Bralario.L10n;
using Bralario.Models;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace Bralario.Business.Practice.Concrete
{
    public class OfficeProjectsService : IOfficeProjectsService
    {
        /// <summary>
        /// Relational store for projects, numberings, statuses, currencies and contacts;
        /// CurrentUser on it supplies the acting user's name, date and time zone for every audit
        /// and number.
        /// </summary>
        private IDatabaseUnitOfWork _db;

        /// <summary>
        /// Table storage used here for project templates and for the project audit rows that
        /// GetPagedAudits reads back.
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
        private IDocumentsService _documentsService;
        public OfficeProjectsService(IDatabaseUnitOfWork db,
            IEmailNotificationService emailNotificationService, ITagService tagService,
            IUserHistoryService userHistoryService, ITableUnitOfWork table,
            IDocumentsAndFoldersService documentsAndFoldersService,
            IUserIdentityService userIdentityService, IContactsService contactsService,
            IStageService stageService, ITransactionService transactionService,
            IProjectStatusService projectStatusService, IDocumentsService documentsService)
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
        }

        /// <summary>
        /// Returns the repository's page of projects. With IncludeTags, each item's Tags becomes
        /// the comma list of texts of the organisation's project tags whose ParentId equals that
        /// item's Id. The organisation's tag list is fetched even when IncludeTags is false.
        /// </summary>
        public IPagingList<Project> GetPaged(long organisationId, ProjectCriteria criteria, bool IncludeTags = false)
        {
            var mispurposed = _db.Projects.GetPagedOfficeProjects(criteria, organisationId);
            var allTags = _tagService.AllForOrganisationAndParentType(organisationId, (long)WellKnownConstants.TagType.Projects);
            if (IncludeTags) mispurposed.Items.ToList().ForEach(x => x.Tags = allTags.Where(a => a.ParentId == x.Id).Select(b => b.Text).ToCVSList());
            return mispurposed;
        }

        /// <summary>
        /// The three false flags are passed positionally to the repository, and its result is
        /// returned as is; Delete and Update both treat that result as possibly null.
        /// </summary>
        public Project GetById(long organisationId, long id)
        {
            return _db.Projects.GetById(organisationId, id, false, false, false);
        }

        /// <summary>
        /// A project without a numbering scheme is rejected before anything is read, because
        /// NumberingId 0 cannot produce a number.
        /// </summary>
        public Project Create(Project project, string projectTemplateId = null)
        {
            if (project.NumberingId == 0)
            {
                throw new ValidationException(Strings.XYZIsRequired.FormatString(Strings.Prefix));
            }

            // The number is generated for the current user's date; Update passes the stored
            // CreatedDate instead when it renumbers.
            var today = _db.CurrentUser.UserNow.Date;
            var number = _db.Numberings.GetProjectNumber(project.OrganisationId, project.NumberingId, project.PrefixNumber, today, project.IsTemplate);
            if (number == null)
            {
                throw new ValidationException("Unable to generate a project number");
            }

            // The generated result overwrites Number, Prefix and NumberFormatted, so values
            // supplied by the caller are ignored, and PrefixNumber becomes the number actually
            // issued.
            project.Number = number.FullNumber;
            project.PrefixNumber = number.Number;
            project.NumberFormatted = number.NumberFormatted;
            project.Prefix = number.Prefix;
            // The suffix is appended after numbering. For example, FullNumber "P-0012" with Suffix
            // "A" gives Number "P-0012A", and this combined value is the one checked for
            // uniqueness.
            if (!string.IsNullOrEmpty(project.Suffix))
            {
                project.Number = project.Number + project.Suffix;
            }

            // The uniqueness check runs before any write, so a duplicate throws a
            // ValidationException and nothing is created.
            validateProjectNumber(project);
            // A CurrencyId of 0 means unset, so the project takes the organisation's default
            // currency.
            project.CurrencyId = project.CurrencyId == 0 ? _db.Currency.Default(project.OrganisationId).Id : project.CurrencyId;
            // StatusTypeId is copied from the chosen status so later checks, such as the
            // status-type guard in Delete, can read it straight from the project.
            var status = _db.ProjectStatus.GetById(project.OrganisationId, project.StatusId);
            project.StatusTypeId = status.StatusTypeId;
            project.Status = status;
            var projectType = _db.ProjectTypes.GetById(project.OrganisationId, project.ProjectTypeId);
            project.ProjectType = projectType;
            var configuration = _db.Organisations.GetConfigurationById(project.OrganisationId);
            // Portal access for the new project follows the organisation's configuration at the
            // moment of creation.
            project.HasPortalAccess = configuration.AllowPortalAccess;
            _db.Projects.Create(project);
            if (!string.IsNullOrWhiteSpace(project.TemplateId))
            {
                var template = _table.ProjectTemplates.GetProjectTemplate(projectTemplateId);
                if (template != null)
                {
                    var PhaseTasksWbs = template.WBS;
                    var s = WbsSerializer.DeSerialize(PhaseTasksWbs);
                }
            }
            // The first save persists the project so that project.Id exists for the audit rows,
            // tags, folders and documents that follow.
            _db.SaveChanges();

            // A contact id of 0 means no contact is linked. For each linked primary, invoice or
            // care-of contact, one audit row records that contact's name along with the acting
            // user's name and full name.
            if (project.PrimaryContactId != 0)
            {
                var name = _contactsService.GetById(project.OrganisationId, project.PrimaryContactId).Name;
                _table.ProjectAudits.Add(project.OrganisationId, project.Id, _db.CurrentUser.UserName, _userIdentityService.GetUserFullName(_db.CurrentUser.UserName), string.Format(Strings.XYZHasBeenAddedAsPrimaryContactForThisProjectOnCreation, name));
            }
            if (project.InvoiceContactId != 0)
            {
                var name = _contactsService.GetById(project.OrganisationId, project.InvoiceContactId).Name;
                _table.ProjectAudits.Add(project.OrganisationId, project.Id, _db.CurrentUser.UserName, _userIdentityService.GetUserFullName(_db.CurrentUser.UserName), string.Format(Strings.XYZHasBeenAddedAsInvoiceContactForThisProjectOnCreation, name));
            }
            if (project.CareOfContactId != 0)
            {
                var name = _contactsService.GetById(project.OrganisationId, project.CareOfContactId).Name;
                _table.ProjectAudits.Add(project.OrganisationId, project.Id, _db.CurrentUser.UserName, _userIdentityService.GetUserFullName(_db.CurrentUser.UserName), string.Format(Strings.XYZHasBeenAddedAsCareOfContactForThisProjectOnCreation, name));
            }

            // Tags are stored against the project's new Id, which is why this step comes after the
            // first save.
            _tagService.UpdatetagsforParent(project.OrganisationId, (int)WellKnownConstants.TagType.Projects, project.Id, project.Tags, true);
            _documentsAndFoldersService.CreateProjectFolderStructure(project.OrganisationId, project.Id);
            _documentsService.CopyDocumentsFromTemplates(project.OrganisationId, project.Id, null, null);
            // The second save persists the pending changes made after the first save.
            _db.SaveChanges();
            return project;
        }

        public IList<ListItem> GetOfficeProjectTypeItems(long organisationId)
        {
            return _db.ProjectTypes.GetActiveItems(organisationId);
        }

        /// <summary>
        /// The guards run in this order, and each throws a ValidationException: the project is
        /// missing, it is the default project, its status type is not 10, or a transaction uses it.
        /// The history entries and the project are removed only when all guards pass.
        /// </summary>
        public void Delete(long organisationId, long id)
        {
            var project = _db.Projects.GetById(organisationId, id, false, false, false);
            if (project == null)
            {
                throw new ValidationException(Strings.RecordNotFound);
            }

            if (project.IsDefault)
            {
                throw new ValidationException(string.Format(Strings.DefaultProjectXYZCannotBeDeleted, project.Name));
            }

            if (project.StatusTypeId != 10)
            {
                throw new ValidationException(string.Format(Strings.XYZCannotBeDeletedInThisStatus, project.Name));
            }

            if (_db.Projects.IsUsedForTransaction(organisationId, id))
            {
                throw new ValidationException(string.Format(Strings.XYZCannotBeDeletedAsItHasBeenAttachedToABC, project.Name, Strings.Transactions));
            }

            // History removal and the project delete are both committed by the single SaveChanges
            // below.
            _userHistoryService.DeleteHistoryByIdAndType(organisationId, id, "Contact");
            _db.Projects.Delete(organisationId, id);
            _db.SaveChanges();

        }
        /// <summary>
        /// Renumbers only when NumberingId, PrefixNumber or Suffix differ from the stored project;
        /// otherwise the incoming Number is only checked for uniqueness. Edits are applied to the
        /// stored entity p inside the repository callback. Tags and any audit row are written after
        /// saving, and the method returns a fresh read of the project.
        /// </summary>
        public Project Update(Project project, long managerId, string tags)
        {
            var projectNumberWasUpdated = false;

            // max is the stored copy of the project. If it is null, the renumbering comparison is
            // skipped and the update continues with the incoming number.
            var max = _db.Projects.GetById(project.OrganisationId, project.Id, false, false, false);

            if (max != null)
            {
                // For example, a stored Suffix "A" against an incoming Suffix "B" triggers
                // renumbering even when the numbering and prefix number are unchanged.
                if (max.NumberingId != project.NumberingId || max.PrefixNumber != project.PrefixNumber || max.Suffix != project.Suffix)
                {
                    if (project.NumberingId == 0)////Prefix is required for numbering format
                    {
                        throw new ValidationException(Strings.XYZIsRequired.FormatString(Strings.Prefix));
                    }

                    // Numbering uses the project's original CreatedDate rather than today, so a
                    // renumbered project keeps its creation date as the basis.
                    var number = _db.Numberings.GetProjectNumber(project.OrganisationId, project.NumberingId, project.PrefixNumber, max.CreatedDate, project.IsTemplate);
                    if (number == null)
                    {
                        throw new ValidationException("Unable to generate a project number");
                    }

                    project.Number = number.FullNumber;
                    project.PrefixNumber = number.Number;
                    project.NumberFormatted = number.NumberFormatted;
                    project.Prefix = number.Prefix;
                    if (!string.IsNullOrEmpty(project.Suffix))
                    {
                        project.Number = project.Number + project.Suffix;
                    }

                    // This flag is read inside the callback, so the number fields on the stored
                    // entity change only when a new number was generated.
                    projectNumberWasUpdated = true;
                }


            }

            validateProjectNumber(project);
            ObjectAuditer objectAuditer = new ObjectAuditer();
            _db.Projects.Update(project.OrganisationId, project.Id, p =>
            {
                // Audit runs before the assignments below overwrite p, so it can compare incoming
                // values with stored ones; only the listed field names are recorded.
                objectAuditer.Audit(project, p, new List<string>()
                {"StartDate", "EndDate", "ProjectTypeId", "Name", "ReferenceName", "ClientRefNumber", "Scope", "Number"}, "");

                if (projectNumberWasUpdated)
                {
                    p.NumberingId = project.NumberingId;
                    p.Number = project.Number;
                    p.PrefixNumber = project.PrefixNumber;
                    p.NumberFormatted = project.NumberFormatted;
                    p.Prefix = project.Prefix;
                    p.Suffix = project.Suffix;
                }

                // A StatusId of 0, or an id that finds no status, leaves the stored status as it
                // is; otherwise StatusTypeId follows the new status.
                if (p.StatusId != project.StatusId && project.StatusId != 0)
                {
                    var status = _db.ProjectStatus.GetById(project.OrganisationId, project.StatusId);
                    if (status != null)
                    {
                        p.Status = status;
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
                // When no manager contact exists, one is created unless managerId is zero; an
                // existing manager changes only for a non-zero id.
                var managerProjectContact = p.ProjectContacts.Where(c => c.IsManager).FirstOrDefault();
                if (managerProjectContact == null && managerId != 0)
                {
                    var newContact = _db.ProjectContacts.Create(project.OrganisationId, project.Id, pc =>
                    {
                        pc.IsManager = true;
                        pc.HasPortalAccess = true;
                        pc.ContactId = managerId;
                    });
                    objectAuditer.AddText($"{newContact.Contact.Name} added as Manager");
                }
                else if (managerProjectContact != null && managerProjectContact.ContactId != managerId && managerId != 0)
                {
                    // The new manager's name is looked up only for the audit text. The existing
                    // ProjectContact row is repointed rather than replaced, so its other flags
                    // stay as they were.
                    var newContact = _db.Contacts.GetById(managerProjectContact.OrganisationId, managerId);
                    objectAuditer.AddText($"'Manager' changed from {managerProjectContact.Contact.Name} to {newContact.Name}");
                    managerProjectContact.ContactId = managerId;
                }


                // Address values are copied onto the stored address while keeping its own Id and
                // AddressTypeId, so the existing address row is updated in place.
                project.Address.CopyPropertiesToExcept(p.Address, "Id", "AddressTypeId");
            });
            _db.SaveChanges();
            _tagService.UpdatetagsforParent(project.OrganisationId, (int)WellKnownConstants.TagType.Projects, project.Id, tags, true);
            // Empty audit text means none of the audited fields and no manager changed, so no
            // audit row is written.
            if (!string.IsNullOrEmpty(objectAuditer.ToString()))
            {
                _table.ProjectAudits.Add(project.OrganisationId, project.Id, _db.CurrentUser.UserName, _userIdentityService.GetUserFullName(_db.CurrentUser.UserName), objectAuditer.ToString());
            }

            // The project is read again instead of returning the input, so the caller receives the
            // stored values.
            return GetById(project.OrganisationId, project.Id);
        }
        /// <summary>
        /// Loads every audit row for the project, then filters and pages in memory, so paging
        /// counts only rows that match. Rows with any SecurityMatrix value are dropped. When Search
        /// is set, the rest must contain it as a case-insensitive substring of Text; for example,
        /// "manager" matches "'Manager' changed from ...". Each loaded row gets its time in the
        /// current user's zone, formatted with the general "G" pattern.
        /// </summary>
        public IPagingList<ProjectAudit> GetPagedAudits(long organisationId, long projectId, FilterCriteria criteria)
        {
            var audits = _table.ProjectAudits.All(organisationId, projectId).ToList();
            List<ProjectAudit> filteredResults = new List<ProjectAudit>();
            audits.ForEach(a =>
            {
                a.AuditDateTimeString = a.AuditDateTime.AsLocalTime(_db.CurrentUser.TimezoneId).ToString("G");
                bool isApplicable = true;
                if (!string.IsNullOrEmpty(a.SecurityMatrix))
                {
                    isApplicable = false;
                }
                else
                {
                    isApplicable = true;
                }

                if (isApplicable && !string.IsNullOrEmpty(criteria.Search))
                {
                    isApplicable = a.Text.ToLower().Contains(criteria.Search.ToLower());
                }
                if (isApplicable)
                {
                    filteredResults.Add(a);
                }
            });

            return filteredResults.ToPagingList(criteria);
        }
        /// <summary>
        /// Shared by Create and Update. Throws a ValidationException naming the project number when
        /// the repository reports that Number is not unique in the organisation for this project's
        /// Id.
        /// </summary>
        private void validateProjectNumber(Project project)
        {
            var isValid = _db.Projects.IsProjectNumberUnique(project.OrganisationId, project.Id, project.Number);
            if (!isValid)
            {
                throw new ValidationException(Strings.XYZMustBeUnique.FormatString(Strings.ProjectNumber));
            }
        }
    }
}
