/*
 * Reads, searches and changes the projects of an organisation through the entity context `_db`,
 * and asks other repositories on `_unitOfWork` for statuses, numberings, offices, currencies and
 * transactions. Nearly every query is bound to one organisation id; the user-project, site-search,
 * cross-organisation search and recent-project checks are the exceptions. Writes only add, change
 * or remove tracked entities; nothing here saves, except the one direct SQL update. Many methods
 * switch off the "HideTemplateProjects" filter, and it stays off for the rest of the context's
 * life, so which projects later queries see depends on earlier calls. The private helpers at the
 * end supply the shared filters, ordering, paging and header projections.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data.Entity;
using System.Data.SqlClient;
using System.Linq;
using Bralario.Data.Abstract;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.L10n;
using Bralario.Models;
using Bralario.Models.Search;
using ListItem = Bralario.Infrastructure.Models.ListItem;
using StatusType = Bralario.Infrastructure.WellKnownConstants.StatusType;

namespace Bralario.Data.Concrete
{
    /// <summary>
    /// Reads and writes the projects of an organisation: lookups, lists and searches, creation and
    /// deletion, statistics and financials, earned value, forecast headers and templates. Changes
    /// are made on the context and saved by the caller.
    /// </summary>
    public class ProjectsRepository : BaseRepository<Project>, IProjectsRepository
    {
        /// <summary>
        /// The context behind every query here; filters switched off on it stay off for all later
        /// calls on this repository and any other user of the same context.
        /// </summary>
        private IPracticeDbContext _db;
        private IDatabaseUnitOfWork _unitOfWork;
        private IPracticeBlobContext _blobs;
        /// <summary>
        /// Keyed by project id alone, so a read must also compare the organisation id. Entries are
        /// the tracked entities themselves, not copies, and they stay until Update or Delete
        /// removes them or the instance is dropped.
        /// </summary>
        private Dictionary<long, Project> _cache = new Dictionary<long, Project>();

        /// <summary>
        /// Status types of projects that are still open: proposal, informal, in progress, pending
        /// invoice and on hold.
        /// </summary>
        private static readonly List<long> openStatusTypes = new List<long>
        {
            (long)StatusType.Proposal, (long)StatusType.InformalProject, (long)StatusType.InProgress,
            (long)StatusType.PendingInvoice, (long)StatusType.OnHold
        };

        /// <summary>
        /// Only stores the three collaborators; no query runs until a method is called.
        /// </summary>
        public ProjectsRepository(IPracticeDbContext db, IDatabaseUnitOfWork unitOfWork, IPracticeBlobContext blobs)
        {
            _db = db;
            _unitOfWork = unitOfWork;
            _blobs = blobs;
        }

        #region Lookups

        /// <summary>
        /// Status and ProjectType are always loaded; the flags add more paths. For example,
        /// GetById(5, 10, includeTasks: true) also loads the stages, because including Stages.Tasks
        /// loads the stages on the way, even with includeStages false.
        /// </summary>
        public Project GetById(long organisationId, long projectId, bool includeStages = false, bool includeTasks = false, bool includeProjectContacts = false)
        {
            // Templates are projects too; the filters stay off for later queries on this context.
            _db.DisableGlobalFilter("HideTemplateProjects");
            IQueryable<Project> query = _db.Projects.Include(p => p.Status).Include(p => p.ProjectType);
            if (includeStages)
            {
                query = query.Include(p => p.Stages);
            }
            if (includeTasks)
            {
                query = query.Include(p => p.Stages.Select(s => s.Tasks));
            }
            if (includeProjectContacts)
            {
                query = query.Include(p => p.ProjectContacts.Select(c => c.Contact));
            }

            // Matching on both ids means a project id that belongs to another organisation gives
            // null, not that project.
            var project = query.FirstOrDefault(p => p.OrganisationId == organisationId && p.Id == projectId);
            if (project != null)
            {
                // Runs only for a found project. It fills the contact id fields that are not
                // stored on the project row. It works from ProjectContacts when that collection is
                // set, and otherwise queries the active project-level contacts itself.
                setContactIds(project);
            }
            return project;
        }

        /// <summary>
        /// Has no organisation condition, so it returns the project of whatever organisation owns
        /// the id, templates included.
        /// </summary>
        public Project GetById(long projectId)
        {
            _db.DisableGlobalFilter("HideTemplateProjects");
            var project = _db.Projects.FirstOrDefault(p => p.Id == projectId);
            if (project != null)
            {
                setContactIds(project);
            }
            return project;
        }

        public Project GetTemplateProjectNoTracking(long organisationId, long projectId)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The project row alone; navigations load when they are first read.
        /// </summary>
        public Project GetByIdFast(long organisationId, long projectId)
        {
            // With the filter off, templates are found as well as ordinary projects.
            _db.DisableGlobalFilter("HideTemplateProjects");
            return _db.Projects.FirstOrDefault(p => p.OrganisationId == organisationId && p.Id == projectId);
        }

        /// <summary>
        /// Same query and result as GetByIdFast.
        /// </summary>
        public Project GetByIdNoIncludes(long organisationId, long projectId)
        {
            return GetByIdFast(organisationId, projectId);
        }

        /// <summary>
        /// Projects are kept for the life of this repository instance, so repeated lookups of the
        /// same project do not query again.
        /// </summary>
        public Project GetByIdNoIncludesCache(long organisationId, long projectId)
        {
            Project project;
            // A cached project counts only when its organisation matches. Otherwise the database
            // is asked again. For example, a cached project 10 of organisation 5 is queried afresh
            // when organisation 6 asks for 10.
            if (!_cache.TryGetValue(projectId, out project) || project.OrganisationId != organisationId)
            {
                // A miss that finds nothing is not cached, so each later call for that id queries
                // again.
                project = GetByIdFast(organisationId, projectId);
                if (project != null)
                {
                    // The stored entity is the tracked one, so later changes made to it by callers
                    // show up in the next cached read.
                    _cache[projectId] = project;
                }
            }
            return project;
        }

        /// <summary>
        /// Reads the identifying fields with one SQL statement, without tracking.
        /// </summary>
        public ProjectSummaryFast GetSummaryByIdFast(long organisationId, long projectId)
        {
            // Raw SQL with both ids passed as parameters. The rows map onto ProjectSummaryFast by
            // column name and are not tracked. The statement carries no template condition of its
            // own.
            return _db.Database.SqlQuery<ProjectSummaryFast>(
                "SELECT Id, OrganisationId, Number, Name, IsOfficeProject FROM Projects WHERE OrganisationId = @OrganisationId AND Id = @ProjectId",
                new SqlParameter("@OrganisationId", organisationId),
                new SqlParameter("@ProjectId", projectId)).FirstOrDefault();
        }

        public Project GetByNumber(long organisationId, string projectNumber)
        {
            // Unlike GetById, this does not switch the template filter off, so whether templates
            // can match depends on earlier calls on this context. Templates and projects may share
            // a number, and only the first match is returned.
            return _db.Projects.FirstOrDefault(p => p.OrganisationId == organisationId && p.Number == projectNumber);
        }

        public Project GetByName(long organisationId, string projectName)
        {
            // Like GetByNumber: no filter change and first match only. Names are unique only
            // within one kind, template or project.
            return _db.Projects.FirstOrDefault(p => p.OrganisationId == organisationId && p.Name == projectName);
        }

        /// <summary>
        /// The project as stored, read without tracking, so it keeps the stored values while the
        /// tracked project is being changed.
        /// </summary>
        public Project GetOriginalById(long organisationId, long projectId)
        {
            _db.DisableGlobalFilter("HideTemplateProjects");
            // AsNoTracking keeps this copy apart from the tracked entity, so a caller can compare
            // old and new values before saving.
            return _db.Projects.AsNoTracking().FirstOrDefault(p => p.OrganisationId == organisationId && p.Id == projectId);
        }

        /// <summary>
        /// The project with what a migration copies along: status, stages with their tasks and
        /// budget lines, phases and project contacts.
        /// </summary>
        public Project GetByIdForMigration(long organisationId, long projectId)
        {
            _db.DisableGlobalFilter("HideTemplateProjects");
            // The includes reach tasks and budget lines through the stages, so a single query
            // brings the whole work breakdown.
            var project = _db.Projects
                .Include(p => p.Status)
                .Include(p => p.Phases)
                .Include(p => p.Stages.Select(s => s.Tasks))
                .Include(p => p.Stages.Select(s => s.TaskRateStaffs))
                .Include(p => p.ProjectContacts)
                .FirstOrDefault(p => p.OrganisationId == organisationId && p.Id == projectId);
            if (project != null)
            {
                setContactIds(project);
            }
            return project;
        }

        public string GetNameById(long organisationId, long projectId)
        {
            // Projects only the name column; null when the project is missing or belongs to
            // another organisation.
            return _db.Projects.Where(p => p.OrganisationId == organisationId && p.Id == projectId).Select(p => p.Name).FirstOrDefault();
        }

        public string GetNumberById(long organisationId, long projectId)
        {
            // As GetNameById, but for the number column.
            return _db.Projects.Where(p => p.OrganisationId == organisationId && p.Id == projectId).Select(p => p.Number).FirstOrDefault();
        }

        /// <summary>
        /// The default office project, or else the first office project of the organisation.
        /// </summary>
        public Project GetOffice(long organisationId)
        {
            // Descending on a bool puts true first, so the default wins and the lowest id breaks
            // ties. For example, office projects 3, 7 and a default 9 give 9; with no default they
            // give 3. Returns null when the organisation has no office project.
            return _db.Projects.Where(p => p.OrganisationId == organisationId && p.IsOfficeProject)
                .OrderByDescending(p => p.IsDefault).ThenBy(p => p.Id)
                .FirstOrDefault();
        }

        public Contact GetManagerContact(long organisationId, long projectId)
        {
            // StageId == null keeps only project-level rows, so a stage manager never answers
            // here. If several active manager rows exist, the database picks which one comes
            // first.
            return _db.ProjectContacts
                .Where(c => c.OrganisationId == organisationId && c.ProjectId == projectId && c.IsManager && c.IsActive && c.StageId == null)
                .Select(c => c.Contact)
                .FirstOrDefault();
        }

        public IList<Project> All(long organisationId)
        {
            // Loads every project of the organisation that the context's current filters let
            // through.
            return _db.Projects.Where(p => p.OrganisationId == organisationId).ToList();
        }

        public IQueryable<Project> AllQueryable(long organisationId)
        {
            // Deferred; nothing runs until the caller enumerates, so callers can add conditions
            // that still run in SQL.
            return _db.Projects.Where(p => p.OrganisationId == organisationId);
        }

        public IList<Project> AllNonProposalIncludingStages(long organisationId)
        {
            throw new NotImplementedException();
        }

        public List<Project> GetProjectsByIds(long organisationId, List<long> projectIds)
        {
            // Contains becomes a SQL IN list. Ids of other organisations are dropped, and an empty
            // list gives an empty result.
            return _db.Projects.Where(p => p.OrganisationId == organisationId && projectIds.Contains(p.Id)).ToList();
        }

        public IList<ListItem> GetItems(long organisationId)
        {
            // Only three columns are read. The text is joined in memory after the first ToList, so
            // "P-12" and "Hall" give "P-12 Hall". A null name leaves "P-12 " because C# joins null
            // as empty.
            return _db.Projects.Where(p => p.OrganisationId == organisationId && p.IsActive)
                .OrderBy(p => p.Number)
                .Select(p => new { p.Id, p.Number, p.Name })
                .ToList()
                .Select(p => new ListItem { Value = p.Id, Text = p.Number + " " + p.Name })
                .ToList();
        }

        /// <summary>
        /// Open projects of the organisation on which the contact is a project contact.
        /// </summary>
        public IList<Project> GetOpenProjectsForContact(long organisationId, long contactId)
        {
            // openStatusTypes turns into an IN list. The contact must hold an active project
            // contact row at project or stage level, since StageId is not checked.
            return _db.Projects.Where(p => p.OrganisationId == organisationId && p.IsActive
                    && openStatusTypes.Contains(p.StatusTypeId)
                    && p.ProjectContacts.Any(c => c.ContactId == contactId && c.IsActive))
                .OrderBy(p => p.Number)
                .ToList();
        }

        /// <summary>
        /// Active projects of the organisation that take new time and expenses (status types
        /// proposal and in progress), as a picker lists them: office projects (only with
        /// includeOffice) in group 0, the others in group 1, each by name.
        /// </summary>
        public List<UserOrganisationProject> FindProjectsForNewTransactions(long organisationId, bool includeOffice)
        {
            // Only these two status types pass. Informal, pending invoice and on-hold projects
            // stay out even though they count as open elsewhere.
            var query = _db.Projects.Where(p => p.OrganisationId == organisationId && p.IsActive
                && (p.StatusTypeId == (long)StatusType.Proposal || p.StatusTypeId == (long)StatusType.InProgress));
            if (!includeOffice)
            {
                query = query.Where(p => !p.IsOfficeProject);
            }

            // The anonymous projection runs in SQL; the resource strings and group numbers are set
            // in memory after ToList. The final ordering is also in memory. For example, "Admin"
            // (office) comes before "Zeta Hall", which comes before "Zoo Park".
            return query
                .Select(p => new { p.Id, p.Name, p.Number, p.OrganisationId, Organisation = p.Organisation.Name, p.IsOfficeProject })
                .ToList()
                .Select(p => new UserOrganisationProject
                {
                    Id = p.Id,
                    Name = p.Name,
                    Number = p.Number,
                    OrganisationId = p.OrganisationId,
                    Organisation = p.Organisation,
                    GroupId = p.IsOfficeProject ? 0 : 1,
                    Group = p.IsOfficeProject ? Strings.InternalProjectGroupBanner : Strings.Project
                })
                .OrderBy(p => p.GroupId)
                .ThenBy(p => p.Name)
                .ToList();
        }

        /// <summary>
        /// A new, unsaved project with the organisation's defaults: default status, project type,
        /// currency and project numbering, the office of the given staff member (or the
        /// organisation's default office), that staff member as manager, and today as start.
        /// </summary>
        public Project Defaults(long organisationId, long userId)
        {
            // Each lookup may come back null; the initialiser below turns nulls into 0 ids or, for
            // the status type, into Proposal.
            var status = _unitOfWork.ProjectStatus.GetDefault(organisationId);
            var projectType = _unitOfWork.ProjectTypes.GetActive(organisationId).FirstOrDefault(t => t.IsDefault);
            var currency = _unitOfWork.Currency.Default(organisationId);
            var numbering = _unitOfWork.Numberings.GetDefaultRule(organisationId, "Project");
            // The user id is looked up as a contact of this organisation. A user who is not one
            // leaves the manager at 0 and the office at the organisation's default.
            var staff = _db.Contacts.FirstOrDefault(c => c.OrganisationId == organisationId && c.Id == userId);
            // The staff member's default office comes first; when there is none, or no staff
            // member, the organisation's default office is used, and it may be null too.
            var office = (staff != null ? _unitOfWork.StaffOffices.GetDefaultOffice(staff.Id) : null)
                ?? _unitOfWork.Offices.GetDefaultOffice(organisationId);
            var configuration = _unitOfWork.Organisations.GetConfigurationById(organisationId);

            // Nothing is added to the context. The caller edits this object and passes it to
            // Create, whose prepareNew adds the manager project contact.
            return new Project
            {
                OrganisationId = organisationId,
                IsActive = true,
                StatusId = status?.Id ?? 0,
                StatusTypeId = status?.StatusTypeId ?? (long)StatusType.Proposal,
                Status = status,
                ProjectTypeId = projectType?.Id ?? 0,
                ProjectType = projectType,
                CurrencyId = currency?.Id ?? 0,
                NumberingId = numbering?.Id ?? 0,
                Prefix = numbering?.Prefix,
                OfficeId = office?.Id,
                ManagerContactId = staff?.Id ?? 0,
                StartDate = _unitOfWork.CurrentUser.UserNow.Date,
                ExchangeRate = 1,
                ExchangeRateType = (int)WellKnownConstants.ExchangeRateType.Fixed,
                HasPortalAccess = configuration != null && configuration.AllowPortalAccess,
                Address = new Address { AddressTypeId = AddressType.Default }
            };
        }

        #endregion

        #region Checks

        public bool IsProjectNumberUnique(long organisationId, long projectId, string projectNumber)
        {
            // The project's own id is left out, so a project can keep its number when saved. The
            // template filter is not touched here, unlike in IsUniqueProjectNumber.
            return !_db.Projects.Any(p => p.OrganisationId == organisationId && p.Id != projectId && p.Number == projectNumber);
        }

        /// <summary>
        /// Templates and projects are numbered apart, so only projects of the same kind count.
        /// </summary>
        public bool IsUniqueProjectNumber(long organisationId, long id, string projectNumber, bool isTemplate)
        {
            // The filter has to be off for templates to be seen; the IsTemplate condition then
            // keeps only rows of the same kind. For example, template "T1" does not block project
            // number "T1".
            _db.DisableGlobalFilter("HideTemplateProjects");
            return !_db.Projects.Any(p => p.OrganisationId == organisationId && p.Id != id && p.IsTemplate == isTemplate && p.Number == projectNumber);
        }

        public bool IsProjectNumberUsed(long organisationId, long numberingId)
        {
            _db.DisableGlobalFilter("HideTemplateProjects");
            // True as soon as one project or template carries the numbering; the result does not
            // depend on how many do.
            return _db.Projects.Any(p => p.OrganisationId == organisationId && p.NumberingId == numberingId);
        }

        public bool IsUniqueReferenceName(long organisationId, long id, string referenceName)
        {
            // No IsTemplate condition and no filter change, so which kinds are compared depends on
            // the context's filter state.
            return !_db.Projects.Any(p => p.OrganisationId == organisationId && p.Id != id && p.ReferenceName == referenceName);
        }

        public bool IsUniqueProjectName(long organisationId, long id, string projectName, bool isTemplate)
        {
            _db.DisableGlobalFilter("HideTemplateProjects");
            // Same rule as IsUniqueProjectNumber, applied to names.
            return !_db.Projects.Any(p => p.OrganisationId == organisationId && p.Id != id && p.IsTemplate == isTemplate && p.Name == projectName);
        }

        /// <summary>
        /// The highest number taken from the numbering by any project (templates included), or 0.
        /// </summary>
        public long GetLastUsedProjectNumber(long organisationId, long numberingId)
        {
            _db.DisableGlobalFilter("HideTemplateProjects");
            // Casting to long? makes Max of an empty set give null instead of throwing, and `?? 0`
            // turns that into 0. For example, prefix numbers 4 and 9 give 9; no projects give 0.
            return _db.Projects.Where(p => p.OrganisationId == organisationId && p.NumberingId == numberingId)
                .Select(p => (long?)p.PrefixNumber).Max() ?? 0;
        }

        public bool IsUsedForInvoice(long organisationId, long id)
        {
            // Any invoice row of the project counts, whatever its type or status.
            return _db.Invoices.Any(i => i.OrganisationId == organisationId && i.ProjectId == id);
        }

        public bool IsUsedForTransaction(long organisationId, long id)
        {
            return _db.Transactions.Any(t => t.OrganisationId == organisationId && t.ProjectId == id);
        }

        public bool HasDraftCredit(long organisationId, long projectId)
        {
            // "C" and "DRAFT" are the stored type and status codes the check matches.
            return _db.Invoices.Any(i => i.OrganisationId == organisationId && i.ProjectId == projectId && i.InvoiceType == "C" && i.Status == "DRAFT");
        }

        /// <summary>
        /// A project is in auto budget mode when it has stages and every one of them has its
        /// budget generated automatically.
        /// </summary>
        public bool IsProjectInAutoBudgetMode(long organisationId, long projectId)
        {
            // The query is reused for two round trips. Any() is needed because All() over no
            // stages is true. With no stages the result is false; with two stages, one of them
            // manual, it is also false.
            var stages = _db.Stages.Where(s => s.OrganisationId == organisationId && s.ProjectId == projectId);
            return stages.Any() && stages.All(s => s.IsBudgetAutoGenerated);
        }

        /// <summary>
        /// Active projects in an open status; with a contact, only those the contact works on.
        /// </summary>
        public long GetActiveTotal(long organisationId, long contactId = 0)
        {
            // Office projects are always left out. A contactId of 0 or less counts every open
            // project; a positive one counts only those where the contact has an active project
            // contact row.
            var query = activeProjects(organisationId).Where(p => !p.IsOfficeProject);
            if (contactId > 0)
            {
                query = query.Where(p => p.ProjectContacts.Any(c => c.ContactId == contactId && c.IsActive));
            }
            return query.LongCount();
        }

        /// <summary>
        /// Active office (internal, non billable) projects in an open status.
        /// </summary>
        public long GetActiveInternal(long organisationId)
        {
            // Uses the same open-status set as GetActiveExternal, so internal plus external equals
            // all active open projects.
            return activeProjects(organisationId).LongCount(p => p.IsOfficeProject);
        }

        public long GetActiveExternal(long organisationId)
        {
            return activeProjects(organisationId).LongCount(p => !p.IsOfficeProject);
        }

        #endregion

        #region Lists and searches

        public IList<Project> EVMCalculationProjects(long organistaionId)
        {
            // Only projects with both dates and a positive budget qualify. Stages are loaded
            // directly and also through the phases, which together cover everything the earned
            // value run reads.
            return _db.Projects
                .Include(p => p.Stages)
                .Include(p => p.Phases.Select(ph => ph.Stages))
                .Where(p => p.OrganisationId == organistaionId && p.IsActive && !p.IsOfficeProject
                    && p.StartDate != null && p.EndDate != null && p.Budget > 0)
                .ToList();
        }

        public IPagingList<ProjectHeader> GetPaged(ProjectCriteria criteria, long? organisationId = null, long? memberContactId = null, bool? active = null)
        {
            // The shared criteria filter runs first. The optional arguments below then narrow it
            // further, and every condition must hold. For example, criteria.ActiveId null keeps
            // active projects, so active = false on top of that yields nothing.
            var query = filter(_db.Projects.AsQueryable(), criteria);
            if (organisationId.HasValue)
            {
                // Without an organisation id the query spans all organisations.
                query = query.Where(p => p.OrganisationId == organisationId.Value);
            }
            if (memberContactId.HasValue)
            {
                query = query.Where(p => p.ProjectContacts.Any(c => c.ContactId == memberContactId.Value && c.IsActive));
            }
            if (active.HasValue)
            {
                query = query.Where(p => p.IsActive == active.Value);
            }

            // The projection runs in SQL, so status and type names come from joins; the order is
            // applied before paging, which keeps the pages stable.
            return order(query, criteria).Select(p => new ProjectHeader
            {
                Id = p.Id,
                Name = p.Name,
                Number = p.Number,
                Status = p.Status.Name,
                TypeName = p.ProjectType.Name,
                StatusTypeId = p.StatusTypeId,
                EnablePhases = p.EnablePhases
            }).ToPagingList(criteria);
        }

        public IPagingList<Project> GetPagedProjects(ProjectCriteria criteria, long organisationId)
        {
            // Status and ProjectType are included so the returned entities carry their names
            // without further queries.
            var query = filter(_db.Projects.Include(p => p.Status).Include(p => p.ProjectType).Where(p => p.OrganisationId == organisationId), criteria);
            return order(query, criteria).ToPagingList(criteria);
        }

        public IPagingList<Project> GetPagedProjectsForImportFinancials(ProjectCriteria criteria, long organisationId)
        {
            throw new NotImplementedException();
        }

        public IPagingList<Project> GetPagedOfficeProjects(ProjectCriteria criteria, long organisationId)
        {
            // The search here looks at name and number only. The shared filter also matches the
            // reference name.
            var query = _db.Projects.Include(p => p.Status).Where(p => p.OrganisationId == organisationId && p.IsOfficeProject);
            query = filterActive(query, criteria.ActiveId);
            if (!string.IsNullOrWhiteSpace(criteria.Search))
            {
                query = query.Where(p => p.Name.Contains(criteria.Search) || p.Number.Contains(criteria.Search));
            }
            return order(query, criteria).ToPagingList(criteria);
        }

        /// <summary>
        /// Projects that use the numbering, oldest first, one page at a time.
        /// </summary>
        public IPagingList<Project> GetProjectsByNumberings(long organisationId, long numberingId, PagingCriteria criteria)
        {
            // Ordering by id keeps paging deterministic.
            return _db.Projects.Where(p => p.OrganisationId == organisationId && p.NumberingId == numberingId)
                .OrderBy(p => p.Id)
                .ToPagingList(criteria);
        }

        /// <summary>
        /// Projects the staff member works on (as an active project contact), narrowed by the
        /// search text and the active choice; the caller applies the status filter.
        /// </summary>
        public IList<Project> GetForUser(long organisationId, ProjectCriteria criteria, long userId)
        {
            // The contact row must be active, but it may be project-level or stage-level. The
            // whole result is returned, with no paging.
            var query = _db.Projects.Include(p => p.Status)
                .Where(p => p.OrganisationId == organisationId && p.ProjectContacts.Any(c => c.ContactId == userId && c.IsActive));
            query = filterActive(query, criteria.ActiveId);
            if (!string.IsNullOrWhiteSpace(criteria.Search))
            {
                query = query.Where(p => p.Name.Contains(criteria.Search) || p.Number.Contains(criteria.Search));
            }
            return order(query, criteria).ToList();
        }

        public IList<ProjectHeader> Search(long organisationId, string search)
        {
            // searchHeaders adds the active condition, the search and the ordering by number.
            return searchHeaders(_db.Projects.Where(p => p.OrganisationId == organisationId), search);
        }

        public IList<ProjectHeader> SearchForUser(long organisationId, string search, string userName)
        {
            // Matches the contact by user name, not id, so the same user is found on a contact
            // record of this organisation only.
            return searchHeaders(_db.Projects.Where(p => p.OrganisationId == organisationId
                && p.ProjectContacts.Any(c => c.IsActive && c.Contact.UserName == userName)), search);
        }

        public IList<ProjectHeader> SearchForUserId(long organisationId, string search, long Id)
        {
            // As SearchForUser, but matches the contact id.
            return searchHeaders(_db.Projects.Where(p => p.OrganisationId == organisationId
                && p.ProjectContacts.Any(c => c.IsActive && c.ContactId == Id)), search);
        }

        /// <summary>
        /// Active projects whose name or number holds the search text, in every organisation the
        /// current user can open, with their tags.
        /// </summary>
        public List<ProjectSearchResult> SearchAllForCurrentUser(string search)
        {
            // The list of organisation ids becomes an IN list; the current user's name decides
            // which organisations are searched.
            var organisationIds = _db.GetAccessableOrganisations(_unitOfWork.CurrentUser.UserName);
            var query = _db.Projects.Where(p => organisationIds.Contains(p.OrganisationId) && p.IsActive);
            if (!string.IsNullOrWhiteSpace(search))
            {
                query = query.Where(p => p.Name.Contains(search) || p.Number.Contains(search));
            }

            // The projection to ProjectSearchResult runs in SQL, ordered by name.
            var results = query.OrderBy(p => p.Name)
                .Select(p => new ProjectSearchResult { Id = p.Id, OrganisationId = p.OrganisationId, Number = p.Number, Name = p.Name, IsOfficeProject = p.IsOfficeProject })
                .ToList();

            // Tags are fetched in one second query for all found ids rather than one per project,
            // so the call makes two round trips whatever the result size.
            var ids = results.Select(r => r.Id).ToList();
            var tags = _db.Tags.Where(t => t.ParentTypeId == (long)WellKnownConstants.TagParentType.Project && ids.Contains(t.ParentId))
                .Select(t => new { t.ParentId, t.Text }).ToList();
            // Tags are matched in memory; a project without tags gets an empty list, not null.
            results.ForEach(r => r.TagArray = tags.Where(t => t.ParentId == r.Id).Select(t => t.Text).ToList());

            return results;
        }

        /// <summary>
        /// Projects named like the search text in any organisation the current user can open; with
        /// no search text, the projects of the current organisation.
        /// </summary>
        public IList<Project> SearchAllForCurrentOrganisation(long organisationId, string search)
        {
            // Without search text only the given organisation is listed, with active projects
            // ordered by name.
            if (string.IsNullOrWhiteSpace(search))
            {
                return _db.Projects.Where(p => p.OrganisationId == organisationId && p.IsActive).OrderBy(p => p.Name).ToList();
            }

            // With search text the organisationId argument plays no part. Only the name is
            // matched, and number and reference name are not.
            var organisationIds = _db.GetAccessableOrganisations(_unitOfWork.CurrentUser.UserName);
            return _db.Projects.Where(p => organisationIds.Contains(p.OrganisationId) && p.IsActive && p.Name.Contains(search))
                .OrderBy(p => p.Name)
                .ToList();
        }

        /// <summary>
        /// Projects created or moved to another status between the dates (and managed by the
        /// manager when one is given), with their status history.
        /// </summary>
        public IList<Project> GetProjectStatusChangesByDate(long organisationId, DateTime dateFrom, DateTime dateTo, long? managerId)
        {
            // Both ranges are inclusive at each end. The include loads every status change of a
            // matched project, not only those in the range.
            var query = _db.Projects.Include(p => p.ProjectStatusChanges)
                .Where(p => p.OrganisationId == organisationId && !p.IsOfficeProject
                    && ((p.CreatedDate >= dateFrom && p.CreatedDate <= dateTo)
                        || p.ProjectStatusChanges.Any(c => c.CreatedDate >= dateFrom && c.CreatedDate <= dateTo)));
            // A null or non-positive managerId means no manager condition. The check accepts any
            // manager row, at project or stage level.
            if (managerId.HasValue && managerId.Value > 0)
            {
                query = query.Where(p => p.ProjectContacts.Any(c => c.IsManager && c.ContactId == managerId.Value));
            }
            return query.ToList();
        }

        /// <summary>
        /// Projects whose name or number holds the search text, among those the user (by user
        /// name) works on in any organisation.
        /// </summary>
        public IPagingList<ProjectDetail> GetSiteSearchUserProjects(string userName, string search, long page, long pageSize)
        {
            // userProjects spans all organisations; the search then narrows by name or number.
            var query = userProjects(userName);
            if (!string.IsNullOrWhiteSpace(search))
            {
                query = query.Where(p => p.Name.Contains(search) || p.Number.Contains(search));
            }
            // The long page values are cast to int for toDetails, which counts, pages and maps.
            return toDetails(query.OrderBy(p => p.Name), (int)page, (int)pageSize);
        }

        public IPagingList<ProjectDetail> GetPagedUserProjects(UserProjectsCriteria criteria, string userName)
        {
            // filterActive applies to the project's own flag; userProjects only requires an active
            // contact row.
            var query = filterActive(userProjects(userName), criteria.ActiveId);
            if (!string.IsNullOrWhiteSpace(criteria.Search))
            {
                query = query.Where(p => p.Name.Contains(criteria.Search) || p.Number.Contains(criteria.Search));
            }
            return toDetails(query.OrderBy(p => p.Name), criteria.Page, criteria.PageSize);
        }

        public IPagingList<ProjectDetail> GetPagedUserProjectsByIds(UserProjectsCriteria criteria, IList<long> projectIds)
        {
            throw new NotImplementedException();
        }

        public IList<long> GetUserProjectIdList(string userName)
        {
            throw new NotImplementedException();
        }

        public void UpdateAsLastViewed(long id)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Projects created in the last 60 days that have no project manager.
        /// </summary>
        public IList<Project> GetNewProjetsWithoutProjectManager()
        {
            // Runs across all organisations. The cutoff is 60 days before the current UTC time,
            // and the test is strictly after it.
            var since = DateTime.UtcNow.AddDays(-60);
            return _db.Projects.Where(p => p.CreatedDate > since && !p.ProjectContacts.Any(c => c.IsManager && c.IsActive)).ToList();
        }

        public IList<Project> GetNewProjetsWithZeroExchangeRate()
        {
            var since = DateTime.UtcNow.AddDays(-60);
            // Same 60-day window, over all organisations, for projects whose exchange rate is
            // exactly zero.
            return _db.Projects.Where(p => p.CreatedDate > since && p.ExchangeRate == 0).ToList();
        }

        public int GetNewProjectsWithDatesWithTimeComponents()
        {
            // Counts projects updated within the last 60 days whose start or end date has a time
            // part, as the stage check does.
            string sql =
                "select count(*) from Projects where UpdatedDate > dateadd(day, -60, GETUTCDATE()) and UpdatedDate > '2019-12-01' " +
                "and (Cast(StartDate as time) > '00:00:00' or Cast(EndDate as time) > '00:00:00');";
            // count(*) always returns one row, so FirstOrDefault yields that count.
            return _db.Database.SqlQuery<int>(sql).FirstOrDefault();
        }

        #endregion

        #region Create, update and delete

        /// <summary>
        /// Adds the project with its own defaults filled in (active, an address, an exchange rate,
        /// the status type of its status) and the project contacts its manager, primary, invoice
        /// and care-of contact ids name. A template named by the entry is not applied here.
        /// </summary>
        public Project Create(Project entry)
        {
            // prepareNew must run before Add, because it creates the project contact rows that are
            // added with the project. The organisation's statistics are reset; the project's own
            // are not, because it has no saved row yet.
            prepareNew(entry);
            _db.Projects.Add(entry);
            _unitOfWork.Organisations.ResetStatistics(entry.OrganisationId);
            return entry;
        }

        public Project CreateForImport(Project project)
        {
            // Same preparation as Create, but the organisation statistics are left alone.
            prepareNew(project);
            _db.Projects.Add(project);
            return project;
        }

        public Project AddOfficeProject(long organisationId, ProjectStatus status)
        {
            throw new NotImplementedException();
        }

        public Project Update(long organisationId, long projectId, Action<Project> onUpdating)
        {
            // GetById switches the template filter off, so templates can be updated through this
            // method too.
            var project = GetById(organisationId, projectId);
            // An unknown id returns null before the callback runs, so nothing is changed.
            if (project == null)
            {
                return null;
            }

            // The callback changes the tracked entity; nothing is saved here.
            onUpdating(project);

            // A changed status carries its status type with it.
            if (project.StatusId != 0 && (project.Status == null || project.Status.Id != project.StatusId))
            {
                // Reloads the status when the callback set a new StatusId. For example, StatusId
                // changed from 3 to 5 while Status still holds 3 loads status 5 of this
                // organisation.
                project.Status = _unitOfWork.ProjectStatus.GetById(organisationId, project.StatusId);
            }
            if (project.Status != null)
            {
                // StatusTypeId always follows the loaded status, so filters on the status type
                // stay consistent with the status.
                project.StatusTypeId = project.Status.StatusTypeId;
            }

            // Clears application-wide cache entries whose keys start with this organisation's
            // prefix, then this instance's entry, then queues the project and organisation
            // statistics rebuilds.
            ApplicationDataCache.ClearStartsWith($"auto_organisationid_{organisationId}");
            _cache.Remove(projectId);
            ResetStatistics(organisationId, projectId);
            _unitOfWork.Organisations.ResetStatistics(organisationId);

            return project;
        }

        /// <summary>
        /// Removes the project and its work breakdown (phases, stages, tasks, budget lines,
        /// estimates, forecasts and summaries), contacts and status history. The organisation's
        /// default office project cannot be deleted.
        /// </summary>
        public void Delete(long organisationId, long id)
        {
            // Both filters are switched off so that template projects and template stages are
            // found and removed too.
            _db.DisableGlobalFilter("HideTemplateProjects");
            _db.DisableGlobalFilter("HideTemplateStages");
            var project = _db.Projects.FirstOrDefault(p => p.OrganisationId == organisationId && p.Id == id);
            if (project == null)
            {
                // A missing project, or one of another organisation, raises a validation error
                // rather than returning.
                throw new ValidationException(Strings.RecordNotFound);
            }
            if (project.IsOfficeProject && project.IsDefault)
            {
                // The default office project's name is put into the message.
                throw new ValidationException(Strings.XYZIsAReservedProjectName.FormatString(project.Name));
            }

            // Each dependent set is loaded in full and marked for removal; the rows go from the
            // database only when the caller saves. Conditions follow the project id alone, through
            // the task or stage where the row has no project id.
            removeAll(_db.TaskEstimatedProgresses, _db.TaskEstimatedProgresses.Where(x => x.Task.ProjectId == id).ToList());
            removeAll(_db.TaskRateStaff, _db.TaskRateStaff.Where(x => x.Stage.ProjectId == id).ToList());
            removeAll(_db.Tasks, _db.Tasks.Where(x => x.ProjectId == id).ToList());
            removeAll(_db.StageEstimatedProgresses, _db.StageEstimatedProgresses.Where(x => x.Stage.ProjectId == id).ToList());
            removeAll(_db.ResourcingEstimates, _db.ResourcingEstimates.Where(x => x.ProjectId == id).ToList());
            removeAll(_db.StageResourcingSummaries, _db.StageResourcingSummaries.Where(x => x.Stage.ProjectId == id).ToList());
            removeAll(_db.ProjectResourcingSummaries, _db.ProjectResourcingSummaries.Where(x => x.ProjectId == id).ToList());
            removeAll(_db.Forecasts, _db.Forecasts.Where(x => x.ProjectId == id).ToList());
            removeAll(_db.StageStatusChange, _db.StageStatusChange.Where(x => x.Stage.ProjectId == id).ToList());
            removeAll(_db.ProjectContacts, _db.ProjectContacts.Where(x => x.ProjectId == id).ToList());
            removeAll(_db.Stages, _db.Stages.Where(x => x.ProjectId == id).ToList());
            removeAll(_db.Phases, _db.Phases.Where(x => x.ProjectId == id).ToList());
            removeAll(_db.ProjectStatusChange, _db.ProjectStatusChange.Where(x => x.ProjectId == id).ToList());
            removeAll(_db.RecentProject, _db.RecentProject.Where(x => x.ProjectId == id).ToList());
            // The project itself is marked last, after everything that refers to it.
            _db.Projects.Remove(project);

            // The cached entry would otherwise keep returning a project marked for deletion.
            _cache.Remove(id);
            _unitOfWork.Organisations.ResetStatistics(organisationId);
        }

        /// <summary>
        /// Turning phases on puts stages that have no phase into a first phase (created when the
        /// project has none). Turning them off gathers every stage into the first phase and
        /// removes the phases left empty. Returns false for an unknown project.
        /// </summary>
        public bool TogglePhases(long organisationId, long projectId, bool Enable)
        {
            // Template projects and their stages must be visible for phases to be toggled on
            // templates too.
            _db.DisableGlobalFilter("HideTemplateProjects");
            _db.DisableGlobalFilter("HideTemplateStages");
            var project = _db.Projects.FirstOrDefault(p => p.OrganisationId == organisationId && p.Id == projectId);
            if (project == null)
            {
                return false;
            }

            // Sorting by Sort makes the first phase the one with the lowest Sort value, which
            // takes in all moved stages.
            var phases = _db.Phases.Where(p => p.OrganisationId == organisationId && p.ProjectId == projectId).OrderBy(p => p.Sort).ToList();
            var stages = _db.Stages.Where(s => s.OrganisationId == organisationId && s.ProjectId == projectId).ToList();

            var firstPhase = phases.FirstOrDefault();
            // A project without phases gets one new phase, marked as a template when the project
            // is one.
            if (firstPhase == null)
            {
                firstPhase = new Phase
                {
                    OrganisationId = organisationId,
                    ProjectId = projectId,
                    OfficeId = project.OfficeId,
                    Name = Strings.Phase,
                    IsActive = true,
                    IsTemplate = project.IsTemplate,
                    Sort = 10,
                    Position = 1
                };
                _db.Phases.Add(firstPhase);
            }

            // When disabling, every stage moves. When enabling, only stages with no phase or with
            // a phase id outside this project move. For example, enabling with stages A (phase 2)
            // and B (no phase) moves B alone.
            foreach (var stage in stages.Where(s => !Enable || s.PhaseId == null || !phases.Any(p => p.Id == s.PhaseId)))
            {
                stage.Phase = firstPhase;
                // For a phase created just above, Id is still 0 until the save; the navigation
                // property carries the link.
                stage.PhaseId = firstPhase.Id;
            }
            if (!Enable)
            {
                // Only this project's phases are in the list. The first one is kept, and any other
                // loses its stages above and is removed.
                phases.Where(p => p != firstPhase).ToList().ForEach(p => _db.Phases.Remove(p));
            }

            project.EnablePhases = Enable;
            return true;
        }

        /// <summary>
        /// Budget lines that a migration put on tasks of its own making are not part of the work
        /// breakdown. With fullWorkBreakdown those tasks become ordinary tasks; otherwise their
        /// lines move up to the stage as rates and staff and the tasks are made inactive.
        /// </summary>
        public bool ConvertWorkBreakdown(long organisationId, long projectId, bool fullWorkBreakdown)
        {
            // Budget lines come along with each flagged task so they can be detached.
            var tasks = _db.Tasks.Include(t => t.TaskRateStaffs)
                .Where(t => t.OrganisationId == organisationId && t.ProjectId == projectId && t.MigrationBudgetCreatedTask)
                .ToList();

            foreach (var task in tasks)
            {
                // The flag is cleared in both modes, so a second run finds no tasks and changes
                // nothing.
                task.MigrationBudgetCreatedTask = false;
                if (!fullWorkBreakdown)
                {
                    // ToList copies the collection, because clearing Task changes the collection
                    // being iterated. Each line keeps its stage link and so becomes a stage-level
                    // line.
                    foreach (var line in task.TaskRateStaffs.ToList())
                    {
                        line.Task = null;
                        line.TaskId = null;
                    }
                    task.IsActive = false;
                }
            }

            // Always returns true, even when no task was flagged.
            ResetStatistics(organisationId, projectId);
            return true;
        }

        /// <summary>
        /// Takes every non-proposal project of the organisation out of auto budget mode, straight
        /// in the database (tracked stages keep their old flag until reloaded).
        /// </summary>
        public void UpdateAutoBudgetFlagForNonProposalProjects(long organisationId)
        {
            // Runs straight away through SqlCommand rather than at the caller's save. Both values
            // are passed as parameters.
            _db.SqlCommand(
                "UPDATE s SET s.IsBudgetAutoGenerated = 0 FROM Stages s INNER JOIN Projects p ON p.Id = s.ProjectId " +
                "WHERE p.OrganisationId = @OrganisationId AND p.StatusTypeId <> @ProposalStatusTypeId AND s.IsBudgetAutoGenerated = 1",
                new SqlParameter("@OrganisationId", organisationId),
                new SqlParameter("@ProposalStatusTypeId", (long)StatusType.Proposal));
        }

        #endregion

        #region Statistics and financials

        /// <summary>
        /// Marks the project's statistics stale and queues their rebuild after the save. Nothing
        /// happens while timestamp updates are suppressed, and within a minute a second reset of
        /// the same project queues nothing more.
        /// </summary>
        public void ResetStatistics(long organisationId, long id)
        {
            // Timestamp suppression also stops statistics resets, so bulk work does not queue one
            // rebuild per project.
            if (_db.SuppressTimestampUpdate) return;

            // The factory runs only when the key is not yet in the in-memory cache; its
            // empty-string result stays cached for one minute. For example, organisation 5 and
            // project 10 give the key "reset_project_statistics_org5_project_10".
            ApplicationDataCache.InMemoryGetOrAddMinutes("reset_project_statistics_org" + organisationId.ToString() + "_project_" + id.ToString(), 1, () =>
            {
                // Organisation is included because its slug forms part of the rebuild URL.
                var project = _db.Projects.Include(p => p.Organisation).FirstOrDefault(p => p.OrganisationId == organisationId && p.Id == id);
                if (project != null)
                {
                    project.StatisticsUpdatedDate = null;
                    // For the slug "north" and id 10 the path is
                    // "/Api/v2/Organisation/north/Statistics/10/RebuildProject".
                    _unitOfWork.PostApiTaskAfterSave($"/Api/v2/Organisation/{project.Organisation.Slug}/Statistics/{project.Id}/RebuildProject", new { id = id }, WellKnownConstants.JobQueueType.StatisticsApi);
                }

                return String.Empty;
            });
        }

        /// <summary>
        /// Counts the project's active stages, tasks and contacts, documents and images,
        /// transactions, draft and owing invoices, and stamps the statistics date.
        /// </summary>
        public void UpdateStatistics(long organisationId, long projectId)
        {
            // GetByIdFast sees templates too; a missing project leaves everything unchanged.
            var project = GetByIdFast(organisationId, projectId);
            if (project == null)
            {
                return;
            }

            // Extensions are compared lower-cased, so ".PNG" counts as an image.
            var imageExtensions = new List<string> { ".jpg", ".jpeg", ".bmp", ".gif", ".png" };
            var documents = _db.Documents.Where(d => d.OrganisationId == organisationId && d.ProjectId == projectId && d.IsActive);
            var tasks = _db.Tasks.Where(t => t.OrganisationId == organisationId && t.ProjectId == projectId && t.IsActive);
            var transactions = _db.Transactions.Where(t => t.OrganisationId == organisationId && t.ProjectId == projectId && t.IsActive);
            var invoices = _db.Invoices.Where(i => i.OrganisationId == organisationId && i.ProjectId == projectId);
            var owing = invoices.Where(i => i.InvoiceType == "I" && i.Status == "OWING");

            project.ActiveStagesCount = _db.Stages.LongCount(s => s.OrganisationId == organisationId && s.ProjectId == projectId && s.IsActive);
            project.ActiveTasksCount = tasks.LongCount();
            // Averaging nullable values makes a project without tasks give null, hence 0. For
            // example, tasks at 20 and 60 percent give 40.
            project.TaskCompletePercent = tasks.Select(t => (decimal?)t.CompletePercent).Average() ?? 0;
            project.ProjectContactCount = _db.ProjectContacts.LongCount(c => c.OrganisationId == organisationId && c.ProjectId == projectId && c.IsActive);
            project.Images = documents.LongCount(d => imageExtensions.Contains(d.Extension.ToLower()));
            // Images are taken out of the total, so the two counts never overlap. For example, 7
            // active documents with 2 images give 5 documents.
            project.Documents = documents.LongCount() - project.Images;
            project.TransactionCount = transactions.LongCount();
            project.OfficeExpensesCount = transactions.Count(t => t.TransactionTypeId == (int)WellKnownConstants.TransactionType.OfficeExpense);
            // DateTime.MinValue stands for no work-in-progress transaction.
            project.MinWipDate = transactions.Where(t => t.StatusId == WellKnownConstants.TransactionStatus.WIP).Select(t => (DateTime?)t.Date).Min() ?? DateTime.MinValue;
            project.DraftInvoices = invoices.LongCount(i => i.Status == "DRAFT");
            // Sum over nullable values gives null when nothing is owing, and that becomes 0.
            project.OwingInvoices = owing.Select(i => (decimal?)i.OwingIncTax).Sum() ?? 0;
            // The dates stay null when no invoice is owing.
            project.MinOwingInvoiceDate = owing.Select(i => (DateTime?)i.Date).Min();
            project.MinOwingDueDate = owing.Select(i => (DateTime?)i.DueDate).Min();
            project.StatisticsUpdatedDate = DateTime.UtcNow;
        }

        /// <summary>
        /// Recalculates the project's and its stages' financial figures from its transactions,
        /// finalised invoices and budget lines, as at today in the organisation's time zone.
        /// </summary>
        public void CalculateFinancials(long organisationId, long projectId)
        {
            // Loads stages but not tasks or contacts; stages are what the calculator works
            // through.
            var project = GetById(organisationId, projectId, true, false, false);
            if (project == null)
            {
                return;
            }

            var organisation = _unitOfWork.Organisations.GetById(organisationId);
            // The current time in UTC is converted to the organisation's time zone before taking
            // the date, so the day matches the organisation's calendar.
            var currentDate = DateTime.UtcNow.AsLocalTime(organisation.TimeZoneId).Date;
            var stages = project.Stages.ToList();
            // May be null, in which case no financial control is passed on.
            var financialControl = _unitOfWork.FinancialControls.GetByDate(organisationId, currentDate);

            // Budget lines are grouped in SQL by stage and rate type. StaffTotal sums only lines
            // with a contact. For example, lines of 100 (with staff) and 50 (without) give Total
            // 150 and StaffTotal 100.
            var data = new ProjectFinancialsCalculatorData
            {
                Project = project,
                CurrentDate = currentDate,
                Stages = stages,
                ActiveStageIds = stages.Where(s => s.IsActive).Select(s => s.Id).ToList(),
                Transactions = _unitOfWork.Transactions.GetCostValueByProjectId(organisationId, projectId),
                Invoices = _db.Invoices.Include(i => i.InvoiceStages).Where(i => i.OrganisationId == organisationId && i.ProjectId == projectId).ToList(),
                Budget = _db.TaskRateStaff.Where(b => b.OrganisationId == organisationId && b.Stage.ProjectId == projectId)
                    .GroupBy(b => new { b.StageId, b.Rate.TypeId })
                    .Select(grp => new TaskRateStaffStageSummary
                    {
                        OrganisationId = organisationId,
                        ProjectId = projectId,
                        StageId = grp.Key.StageId,
                        RateTypeId = grp.Key.TypeId,
                        BudgetAmount = grp.Sum(b => b.BudgetAmount),
                        BudgetUnits = grp.Sum(b => b.BudgetUnits),
                        Total = grp.Sum(b => b.Total),
                        StaffTotal = grp.Where(b => b.ContactId != null).Select(b => (decimal?)b.Total).Sum() ?? 0
                    }).ToList(),
                TransactionTotalExludingNonAgedWip = _unitOfWork.Transactions.GetStageTransactionTotalsExlcudingNonAgedWip(organisationId, projectId, currentDate)
            };
            if (financialControl != null)
            {
                data.FinancialControls.Add(financialControl);
            }

            // Works on the assembled data object; nothing is returned or saved here.
            new ProjectFinancialsCalculator().Calculate(data);
        }

        #endregion

        #region Earned value

        /// <summary>
        /// Recalculates the project's earned value as at currentDate and returns it with its phase
        /// and stage breakdown.
        /// </summary>
        public ProjectEarnedValuation GetUpdatedProjectEVM(long organisationId, long stageId, long projectId, DateTime currentDate)
        {
            // Stages are loaded directly and through the phases, which the calculator and the
            // phase breakdown both read.
            var project = _db.Projects.Include(p => p.Stages).Include(p => p.Phases.Select(ph => ph.Stages))
                .FirstOrDefault(p => p.OrganisationId == organisationId && p.Id == projectId);
            if (project == null)
            {
                return null;
            }

            // The calculator runs before the figures are copied, so the valuation shows the values
            // as at currentDate.
            new ProjectFinancialsCalculator().UpdateProjectEVMForWorkRole(new ProjectFinancialsCalculatorData { Project = project, CurrentDate = currentDate });

            // IPI is copied by hand with 0 for null; toValuation then copies the shared figures by
            // name.
            var result = toValuation(project, new ProjectEarnedValuation { Id = project.Id, Name = project.Name, ShowPhases = project.EnablePhases, IPI = project.IPI ?? 0 }, currentDate);
            result.WorkbreakdownEarnedValuations = GetWorkbreakdownEVM(organisationId, projectId, currentDate);
            return result;
        }

        public WBDEarnedValuation GetWorkbreakdownEVM(long organisationId, long projectId, DateTime currentDate)
        {
            // Phases are ordered by Sort and carry their stages, so the breakdown follows the
            // planned order.
            var phases = _db.Phases.Include(p => p.Stages)
                .Where(p => p.OrganisationId == organisationId && p.ProjectId == projectId)
                .OrderBy(p => p.Sort)
                .ToList();

            return new WBDEarnedValuation
            {
                Phases = phases.Select(phase =>
                {
                    var phaseValuation = toValuation(phase, new PhaseEarnedValuation { Id = phase.Id, Name = phase.Name }, currentDate);
                    // A phase without loaded stages yields an empty list; inactive stages are left
                    // out.
                    phaseValuation.Stages = (phase.Stages ?? new List<Stage>()).Where(s => s.IsActive).OrderBy(s => s.Sort)
                        .Select(stage =>
                        {
                            var stageValuation = toValuation(stage, new StageEarnedValuation { Id = stage.Id, Name = stage.Name }, currentDate);
                            // Complete and invoiced stages both count as completed.
                            stageValuation.CompletedStatus = stage.StatusTypeId == (long)StatusType.Complete || stage.StatusTypeId == (long)StatusType.Invoiced;
                            return stageValuation;
                        }).ToList();
                    return phaseValuation;
                }).ToList()
            };
        }

        /// <summary>
        /// Earned value of the organisation's projects that match the criteria (status type,
        /// project and stage manager, office, billable choice, search and active choice), one page
        /// at a time.
        /// </summary>
        public IPagingList<ProjectEarnedValuation> GetProjectEVM(EarnedValuationCriteria criteria, long organisationId, DateTime currentDate)
        {
            // Office projects never appear in earned value lists.
            var query = _db.Projects.Where(p => p.OrganisationId == organisationId && !p.IsOfficeProject);
            query = filterActive(query, criteria.ActiveId);
            query = filterStatusType(query, criteria.SelectedStatusTypeId);
            if (!string.IsNullOrWhiteSpace(criteria.Search))
            {
                query = query.Where(p => p.Name.Contains(criteria.Search) || p.Number.Contains(criteria.Search));
            }
            if (criteria.SelectedManagerId.GetValueOrDefault(0) > 0)
            {
                // The project manager must be a project-level row, while the stage manager may be
                // any row flagged IsStageManager.
                query = query.Where(p => p.ProjectContacts.Any(c => c.IsManager && c.StageId == null && c.ContactId == criteria.SelectedManagerId.Value));
            }
            if (criteria.SelectedStageManagerId.GetValueOrDefault(0) > 0)
            {
                query = query.Where(p => p.ProjectContacts.Any(c => c.IsStageManager && c.ContactId == criteria.SelectedStageManagerId.Value));
            }
            if (criteria.OfficeId.GetValueOrDefault(0) > 0)
            {
                query = query.Where(p => p.OfficeId == criteria.OfficeId.Value);
            }
            // Billable option 1 keeps billable projects, 2 the others, and anything else applies
            // no filter.
            query = filterBillable(query, (int?)criteria.SelectedBillableId);

            // Paging runs in SQL; the valuations are then built in memory by reflection for that
            // page only, and the total count is carried over.
            var page = order(query, criteria).ToPagingList(criteria);
            var items = page.Items.Select(p => toValuation(p, new ProjectEarnedValuation { Id = p.Id, Name = p.Name, ShowPhases = p.EnablePhases, IPI = p.IPI ?? 0 }, currentDate)).ToList();
            return new PagingList<ProjectEarnedValuation>(page.TotalItems, criteria.Page, criteria.PageSize, items, criteria);
        }

        #endregion

        #region Forecasts

        public IEnumerable<ProjectHeader> GetForForecasts(long organisationId)
        {
            // No active or status condition; every non-office project of the organisation is
            // returned.
            return headers(_db.Projects.Where(p => p.OrganisationId == organisationId && !p.IsOfficeProject));
        }

        /// <summary>
        /// Open projects with a stage still running on or after fromDate.
        /// </summary>
        public IEnumerable<ProjectHeader> GetForResourceRecalculation(long organisationId, DateTime fromDate)
        {
            // Stages need both dates, and the end must be on or after fromDate. A stage that ended
            // before fromDate does not qualify its project.
            return headers(activeProjects(organisationId)
                .Where(p => p.Stages.Any(s => s.IsActive && s.StartDate != null && s.EndDate != null && s.EndDate >= fromDate)));
        }

        public IEnumerable<ProjectHeader> GetForResourceRecalculationNoDates(long organisationId)
        {
            return headers(activeProjects(organisationId));
        }

        public IList<ProjectForecastHeader> GetPagedForecastProjects(ProjectCriteria criteria, long organisationId, DateTime firstDate, DateTime lastDate)
        {
            // Without a forecast start or weeks, the headers carry stages and resourcing summaries
            // only.
            return forecastHeaders(pagedForecastProjects(criteria, organisationId, firstDate, lastDate), null, null, null);
        }

        public ProjectForecastHeader GetForecastProjectHeader(long organisationId, long projectId)
        {
            // Returns null when the project is missing or belongs to another organisation.
            return forecastHeaders(_db.Projects.Where(p => p.OrganisationId == organisationId && p.Id == projectId).ToList(), null, null, null).FirstOrDefault();
        }

        /// <summary>
        /// The header with its forecast rows from currentMonth on and all its invoices by stage.
        /// </summary>
        public ProjectForecastHeader GetForecastProjectHeaderWithMonthlyForecast(long organisationId, long projectId, DateTime currentMonth)
        {
            var projects = _db.Projects.Where(p => p.OrganisationId == organisationId && p.Id == projectId).ToList();
            // Forecast rows run from the first day of the given month with no upper bound.
            return forecastHeaders(projects, currentMonth.FirstDayOfMonth(), DateTime.MaxValue, null).FirstOrDefault();
        }

        public IList<ProjectForecastHeader> GetPagedForecastProjectsWithMonthlyForecast(ProjectCriteria criteria, long organisationId, DateTime firstDate, DateTime lastDate, DateTime currentMonth)
        {
            // The rows run from the start of the current month to lastDate, while the project list
            // comes from the firstDate to lastDate window.
            return forecastHeaders(pagedForecastProjects(criteria, organisationId, firstDate, lastDate), currentMonth.FirstDayOfMonth(), lastDate, null);
        }

        /// <summary>
        /// Projects on which the staff member is resourced between the dates, each with that
        /// member's hours by week.
        /// </summary>
        public IList<ProjectForecastHeader> GetForecastProjectsByStaffResource(long organisationId, DateTime firstDate, DateTime lastDate, long staffId)
        {
            // An estimate overlaps the range when it starts on or before lastDate and ends on or
            // after firstDate. For example, 1 to 20 March overlaps a range of 15 March to 30
            // April.
            var estimates = _db.ResourcingEstimates.Where(e => e.OrganisationId == organisationId && e.StaffId == staffId && e.StartDate <= lastDate && e.EndDate >= firstDate);
            var weeks = WorkBreakdownRepository.GetWeeklyHours(_db, estimates, firstDate, lastDate);
            // Project ids come from the weekly rows, so projects without hours in the range are
            // left out.
            var ids = weeks.Select(w => w.ProjectId).Distinct().ToList();

            return forecastHeaders(_db.Projects.Where(p => p.OrganisationId == organisationId && ids.Contains(p.Id)).OrderBy(p => p.Number).ToList(), null, null, weeks);
        }

        /// <summary>
        /// The projects by id, each with the hours by week of the staff member (of all staff when
        /// staffId is 0).
        /// </summary>
        public IList<ProjectForecastHeader> GetForecastProjectsByIdsWithWeeklyHours(long organisationId, List<long> ids, long staffId)
        {
            // Only estimates with a staff member count; a staffId of 0 or less keeps all staff.
            var estimates = _db.ResourcingEstimates.Where(e => e.OrganisationId == organisationId && ids.Contains(e.ProjectId) && e.StaffId != null);
            if (staffId > 0)
            {
                estimates = estimates.Where(e => e.StaffId == staffId);
            }
            // With null dates the weekly hours are not bounded by a range.
            var weeks = WorkBreakdownRepository.GetWeeklyHours(_db, estimates, null, null);

            return forecastHeaders(_db.Projects.Where(p => p.OrganisationId == organisationId && ids.Contains(p.Id)).OrderBy(p => p.Number).ToList(), null, null, weeks);
        }

        /// <summary>
        /// Office projects on which the staff member has hours between the dates, with those hours
        /// by week.
        /// </summary>
        public IList<ProjectForecastHeader> GetForecastInternalProjectByStaffWithWeeklyHours(long organisationId, long staffId, DateTime startDate, DateTime endDate)
        {
            // The office condition is read through the estimate's project.
            var estimates = _db.ResourcingEstimates.Where(e => e.OrganisationId == organisationId && e.StaffId == staffId
                && e.Project.IsOfficeProject && e.StartDate <= endDate && e.EndDate >= startDate);
            var weeks = WorkBreakdownRepository.GetWeeklyHours(_db, estimates, startDate, endDate);
            var ids = weeks.Select(w => w.ProjectId).Distinct().ToList();

            return forecastHeaders(_db.Projects.Where(p => p.OrganisationId == organisationId && ids.Contains(p.Id)).OrderBy(p => p.Number).ToList(), null, null, weeks);
        }

        #endregion

        #region Templates

        public IQueryable<Project> GetTemplateProjects(long organisationId)
        {
            // Deferred query, but the filter is switched off at once and stays off for the
            // context.
            _db.DisableGlobalFilter("HideTemplateProjects");
            return _db.Projects.Where(p => p.OrganisationId == organisationId && p.IsTemplate);
        }

        public IPagingList<Project> GetPagedTemplateProjects(ProjectCriteria criteria, long organisationId)
        {
            var query = GetTemplateProjects(organisationId);
            if (!string.IsNullOrWhiteSpace(criteria.Search))
            {
                query = query.Where(p => p.Name.Contains(criteria.Search) || p.Number.Contains(criteria.Search));
            }
            // The active choice of a template is its IsActiveTemplate flag.
            if (criteria.ActiveId == null || criteria.ActiveId == 1)
            {
                query = query.Where(p => p.IsActiveTemplate);
            }
            else if (criteria.ActiveId == 0)
            {
                query = query.Where(p => !p.IsActiveTemplate);
            }
            // An ActiveId other than null, 0 or 1 leaves the template flag unfiltered, and the
            // ordering is the same as for projects.
            return order(query, criteria).ToPagingList(criteria);
        }

        public bool HasTemplateProjects(long organisationId)
        {
            // Any template counts, active or not.
            return GetTemplateProjects(organisationId).Any();
        }

        public Project GetTemplateByName(long organisationId, string templateName)
        {
            // The first template with that exact name, or null.
            return GetTemplateProjects(organisationId).FirstOrDefault(p => p.Name == templateName);
        }

        public void SetProjectTemplateDefault(long organisationId, long projectTemplateId)
        {
            // Every template is loaded and tracked. The matching id is flagged, and a non-template
            // id leaves no default at all.
            foreach (var template in GetTemplateProjects(organisationId).ToList())
            {
                template.IsDefaultTemplate = template.Id == projectTemplateId;
            }
        }

        /// <summary>
        /// Makes a template project of each active work breakdown template of the organisation
        /// that has none of its name yet: a proposal under the template numbering, managed by the
        /// subscription owner, with the template's phases, stages and tasks.
        /// </summary>
        public void OnBoardProjectTemplates(long organisationId)
        {
            // The organisation supplies the subscription used to find the owner.
            var organisation = _unitOfWork.Organisations.GetById(organisationId);
            // An active proposal status is preferred, the default among them first; when there is
            // none, the organisation's default status is used, whatever its type.
            var proposalStatus = _db.ProjectStatus.Where(s => s.OrganisationId == organisationId && s.StatusTypeId == (long)StatusType.Proposal && s.IsActive)
                .OrderByDescending(s => s.IsDefault).FirstOrDefault() ?? _unitOfWork.ProjectStatus.GetDefault(organisationId);
            var numbering = _unitOfWork.Numberings.GetNumberRules(organisationId, "ProjectTemplate").FirstOrDefault();
            var taxRule = _unitOfWork.TaxRules.GetDefault(organisationId);
            var office = _unitOfWork.Offices.GetDefaultOffice(organisationId);
            var owner = _unitOfWork.Staff.GetSubscriptionOwner(organisationId, organisation.SubscriptionId);
            // Falls back to the first staff contact's id; with no staff it is 0, which stops the
            // run below.
            var ownerId = owner != null && owner.Id > 0 ? owner.Id : _db.Contacts.Where(c => c.OrganisationId == organisationId && c.ContactTypeId == (long)WellKnownConstants.ContactType.Staff).Select(c => c.Id).FirstOrDefault();
            // Without a status, a tax rule or an owner nothing is created.
            if (proposalStatus == null || taxRule == null || ownerId == 0)
            {
                return;
            }

            var templates = _db.WorkbreakdownTemplates.Include(t => t.StageTemplates.Select(s => s.TaskTemplates)).Include(t => t.StageTemplates.Select(s => s.WorkbreakdownPhaseTemplate))
                .Where(t => t.OrganisationId == organisationId && t.IsActive).ToList();
            // With no template numbering the id is 0, and the count continues from the highest
            // number among projects carrying id 0.
            long number = GetLastUsedProjectNumber(organisationId, numbering?.Id ?? 0);

            // Each workbreakdown template costs one query to see whether a template project of
            // that name already exists.
            foreach (var template in templates.Where(t => GetTemplateByName(organisationId, t.Name) == null))
            {
                // Numbers follow on from the last used one. For example, last used 4 gives 5 and,
                // without a numbering, the number "TEMPLATE#5".
                number++;
                var project = new Project
                {
                    OrganisationId = organisationId,
                    IsTemplate = true,
                    IsActiveTemplate = true,
                    IsDefaultTemplate = template.IsDefault,
                    Name = template.Name,
                    ReferenceName = template.Name,
                    NumberingId = numbering?.Id ?? 0,
                    Prefix = numbering?.Prefix ?? "TEMPLATE#",
                    PrefixNumber = number,
                    Number = (numbering?.Prefix ?? "TEMPLATE#") + number.ToString(),
                    StatusId = proposalStatus.Id,
                    Status = proposalStatus,
                    CurrencyId = _unitOfWork.Currency.Default(organisationId)?.Id ?? 0,
                    ProjectTypeId = _unitOfWork.ProjectTypes.GetActive(organisationId).Where(t => t.IsDefault).Select(t => t.Id).FirstOrDefault(),
                    OfficeId = office?.Id,
                    ManagerContactId = ownerId,
                    ExchangeRate = 1,
                    ExchangeRateType = (int)WellKnownConstants.ExchangeRateType.Fixed,
                    Phases = new List<Phase>(),
                    Stages = new List<Stage>()
                };
                // prepareNew adds the owner as the manager project contact and fills the
                // template's address and status type.
                prepareNew(project);

                // One counter orders phases, stages and tasks together in steps of 10. For
                // example, phase 10, stage 20, its tasks 30 and 40, then the next stage 50.
                long sort = 0;
                var phases = new Dictionary<long, Phase>();
                foreach (var stageTemplate in (template.StageTemplates ?? new List<WorkbreakdownStageTemplate>()).OrderBy(s => s.Sort))
                {
                    // Stage templates without a phase template share key 0, which gives them one
                    // phase named with the generic phase text.
                    var phaseKey = stageTemplate.WorkBreakdownPhaseTemplateId ?? 0;
                    Phase phase;
                    if (!phases.TryGetValue(phaseKey, out phase))
                    {
                        phase = new Phase
                        {
                            OrganisationId = organisationId,
                            Project = project,
                            OfficeId = project.OfficeId,
                            Name = stageTemplate.WorkbreakdownPhaseTemplate?.Name ?? Strings.Phase,
                            Color = stageTemplate.WorkbreakdownPhaseTemplate?.Color,
                            IsActive = true,
                            IsTemplate = true,
                            Sort = sort += 10,
                            Position = phases.Count + 1,
                            Stages = new List<Stage>()
                        };
                        phases.Add(phaseKey, phase);
                        project.Phases.Add(phase);
                    }

                    // Each stage takes the proposal status and its success factor, the default tax
                    // rule and an automatically generated budget.
                    var stage = new Stage
                    {
                        OrganisationId = organisationId,
                        Project = project,
                        Phase = phase,
                        OfficeId = project.OfficeId,
                        Name = stageTemplate.Name,
                        Note = stageTemplate.Description,
                        Color = stageTemplate.Color,
                        FeeTypeId = stageTemplate.FeeTypeId,
                        Fee = stageTemplate.Fee,
                        CapValue = stageTemplate.CapValue,
                        CostCentreId = stageTemplate.CostCentreId,
                        DisciplineId = stageTemplate.DisciplineId,
                        StatusId = proposalStatus.Id,
                        StatusTypeId = proposalStatus.StatusTypeId,
                        SuccessFactor = proposalStatus.SuccessFactor,
                        TaxRuleId = taxRule.Id,
                        IsActive = stageTemplate.IsActive,
                        IsTemplate = true,
                        IsBudgetAutoGenerated = true,
                        ForecastDistributionTypeId = (long)ForecastDistributionType.RepeatTotalAmount,
                        Sort = sort += 10,
                        Position = phase.Stages.Count + 1,
                        Tasks = new List<Task>()
                    };
                    // Tasks are copied in Sort order; their budget estimate comes from the
                    // template's budget units.
                    foreach (var taskTemplate in (stageTemplate.TaskTemplates ?? new List<WorkbreakdownTaskTemplate>()).OrderBy(t => t.Sort))
                    {
                        stage.Tasks.Add(new Task
                        {
                            OrganisationId = organisationId,
                            Project = project,
                            Stage = stage,
                            OfficeId = project.OfficeId,
                            Name = taskTemplate.Name,
                            Color = taskTemplate.Color,
                            BudgetEstimate = taskTemplate.BudgetUnits,
                            IsActive = taskTemplate.IsActive,
                            IsTemplate = true,
                            Type = WellKnownConstants.TaskType.Resource,
                            Sort = sort += 10,
                            Position = stage.Tasks.Count + 1
                        });
                    }
                    // Position is counted before the stage is added, so the first stage of a phase
                    // is 1.
                    phase.Stages.Add(stage);
                    project.Stages.Add(stage);
                }

                // Phases are switched on only when some stage template had a real phase template;
                // a template built only from key 0 stays without phases.
                project.EnablePhases = phases.Keys.Any(k => k != 0);
                _db.Projects.Add(project);
            }
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Fills the manager, primary, invoice and care-of contact ids (and the manager) from the
        /// project's active project-level contacts.
        /// </summary>
        private void setContactIds(Project project)
        {
            // Only active project-level rows count. Contacts come from the loaded collection when
            // present, otherwise from a query that includes each contact.
            var contacts = project.ProjectContacts != null
                ? project.ProjectContacts.Where(c => c.IsActive && c.StageId == null).ToList()
                : _db.ProjectContacts.Include(c => c.Contact).Where(c => c.ProjectId == project.Id && c.IsActive && c.StageId == null).ToList();

            // When several rows share a role, the first one in the collection is used; fields for
            // a missing role keep their earlier value.
            var manager = contacts.FirstOrDefault(c => c.IsManager);
            if (manager != null)
            {
                project.ManagerContactId = manager.ContactId;
                project.ManagerContact = manager.Contact;
            }
            var primary = contacts.FirstOrDefault(c => c.IsPrimary);
            if (primary != null)
            {
                project.PrimaryContactId = primary.ContactId;
                project.PrimaryContactName = primary.Contact?.Name;
            }
            // With no invoice contact this is 0, the default of long.
            project.InvoiceContactId = contacts.Where(c => c.IsInvoice).Select(c => c.ContactId).FirstOrDefault();
            project.CareOfContactId = contacts.Where(c => c.IsCareOf).Select(c => c.ContactId).FirstOrDefault();
        }

        /// <summary>
        /// The defaults of a project being added, and its project contacts from the contact ids.
        /// </summary>
        private void prepareNew(Project project)
        {
            // A new project is always active, whatever the caller set.
            project.IsActive = true;
            if (project.ExchangeRate == 0)
            {
                project.ExchangeRate = 1;
            }
            // An address is created only when there is neither an address object nor an address
            // id.
            if (project.Address == null && project.AddressId == 0)
            {
                project.Address = new Address { AddressTypeId = AddressType.Default };
            }
            if (project.Status == null && project.StatusId != 0)
            {
                project.Status = _unitOfWork.ProjectStatus.GetById(project.OrganisationId, project.StatusId);
            }
            if (project.Status != null)
            {
                project.StatusTypeId = project.Status.StatusTypeId;
            }

            if (project.ProjectContacts == null)
            {
                project.ProjectContacts = new List<ProjectContact>();
            }
            // One contact in several roles gets a single project contact with several flags. For
            // example, manager 8 and primary 8 give one row with IsManager and IsPrimary.
            addProjectContact(project, project.ManagerContactId, c => c.IsManager = true);
            addProjectContact(project, project.PrimaryContactId, c => c.IsPrimary = true);
            addProjectContact(project, project.InvoiceContactId, c => c.IsInvoice = true);
            addProjectContact(project, project.CareOfContactId, c => c.IsCareOf = true);
        }

        /// <summary>
        /// Gives the contact the role on the project, adding a project contact for it when the
        /// project has none yet. A contact id of 0 names nobody.
        /// </summary>
        private void addProjectContact(Project project, long contactId, Action<ProjectContact> setRole)
        {
            if (contactId == 0)
            {
                return;
            }

            // Only project-level rows are reused; a stage-level row of the same contact does not
            // stop a new row.
            var projectContact = project.ProjectContacts.FirstOrDefault(c => c.ContactId == contactId && c.StageId == null);
            if (projectContact == null)
            {
                projectContact = new ProjectContact
                {
                    OrganisationId = project.OrganisationId,
                    Project = project,
                    ContactId = contactId,
                    IsActive = true,
                    HasPortalAccess = false,
                    PortalAccessLastChangedDate = DateTime.UtcNow
                };
                project.ProjectContacts.Add(projectContact);
            }
            // The role flag is set on the new or the existing row alike.
            setRole(projectContact);
        }

        private void removeAll<T>(IDbSet<T> set, List<T> items) where T : class
        {
            // Each entity is marked for removal in its set; nothing is deleted until the save.
            items.ForEach(item => set.Remove(item));
        }

        private IQueryable<Project> activeProjects(long organisationId)
        {
            // Active and in an open status; office projects are included, and callers split them.
            return _db.Projects.Where(p => p.OrganisationId == organisationId && p.IsActive && openStatusTypes.Contains(p.StatusTypeId));
        }

        /// <summary>
        /// ActiveId null or 1 keeps active projects, 0 the archived ones, and 2 (or any other
        /// value) all of them.
        /// </summary>
        private static IQueryable<Project> filterActive(IQueryable<Project> query, int? activeId)
        {
            if (activeId == null || activeId == 1)
            {
                return query.Where(p => p.IsActive);
            }
            if (activeId == 0)
            {
                return query.Where(p => !p.IsActive);
            }
            return query;
        }

        /// <summary>
        /// Submitted stands for proposal and informal projects, CompleteOrUnsuccessful for complete
        /// and unsuccessful ones; any other status type above 0 is matched as it is.
        /// </summary>
        private static IQueryable<Project> filterStatusType(IQueryable<Project> query, long? statusTypeId)
        {
            // Null or 0 means no status condition.
            if (!statusTypeId.HasValue || statusTypeId.Value == 0)
            {
                return query;
            }
            if (statusTypeId.Value == (long)StatusType.Submitted)
            {
                return query.Where(p => p.StatusTypeId == (long)StatusType.Proposal || p.StatusTypeId == (long)StatusType.InformalProject);
            }
            if (statusTypeId.Value == (long)StatusType.CompleteOrUnsuccessful)
            {
                return query.Where(p => p.StatusTypeId == (long)StatusType.Complete || p.StatusTypeId == (long)StatusType.Unsuccessful);
            }
            return query.Where(p => p.StatusTypeId == statusTypeId.Value);
        }

        /// <summary>
        /// 1 keeps billable projects (not office projects, with a billed stage), 2 the others.
        /// </summary>
        private static IQueryable<Project> filterBillable(IQueryable<Project> query, int? billableOption)
        {
            // A project counts as billable when it is not an office project and has a stage of
            // another fee type than NonBillable. A project without stages falls under option 2.
            if (billableOption == 1)
            {
                return query.Where(p => !p.IsOfficeProject && p.Stages.Any(s => s.FeeTypeId != FeeType.NonBillable));
            }
            if (billableOption == 2)
            {
                return query.Where(p => p.IsOfficeProject || !p.Stages.Any(s => s.FeeTypeId != FeeType.NonBillable));
            }
            return query;
        }

        private IQueryable<Project> filter(IQueryable<Project> query, ProjectCriteria criteria)
        {
            // Null criteria leave the query as it is, and the template filter unchanged.
            if (criteria == null)
            {
                return query;
            }
            if (criteria.IncludeTemplates)
            {
                // IncludeTemplates switches the filter off for the context, not for this query
                // alone.
                _db.DisableGlobalFilter("HideTemplateProjects");
            }

            query = filterActive(query, criteria.ActiveId);
            query = filterStatusType(query, criteria.StatusTypeId);
            query = filterBillable(query, criteria.IsBillableOption);
            if (!string.IsNullOrWhiteSpace(criteria.Search))
            {
                // The broad search also covers the reference name; the exact name condition below
                // has to match in full.
                query = query.Where(p => p.Name.Contains(criteria.Search) || p.Number.Contains(criteria.Search) || p.ReferenceName.Contains(criteria.Search));
            }
            if (!string.IsNullOrWhiteSpace(criteria.Name))
            {
                query = query.Where(p => p.Name == criteria.Name);
            }
            if (criteria.ManagerId.GetValueOrDefault(0) > 0)
            {
                // Only a project-level manager row matches, active or not.
                query = query.Where(p => p.ProjectContacts.Any(c => c.IsManager && c.StageId == null && c.ContactId == criteria.ManagerId.Value));
            }
            if (criteria.OfficeId.GetValueOrDefault(0) > 0)
            {
                query = query.Where(p => p.OfficeId == criteria.OfficeId.Value);
            }
            // Both dates are lower bounds, inclusive.
            if (criteria.CreatedDate.HasValue)
            {
                query = query.Where(p => p.CreatedDate >= criteria.CreatedDate.Value);
            }
            if (criteria.UpdatedDate.HasValue)
            {
                query = query.Where(p => p.UpdatedDate >= criteria.UpdatedDate.Value);
            }
            if (!string.IsNullOrWhiteSpace(criteria.Tags))
            {
                // Splits on commas, trims, and drops empty entries; a project matches when it has
                // any of the tags. For example, "red, , blue" gives red and blue.
                var tags = criteria.Tags.Split(',').Select(t => t.Trim()).Where(t => t.Length > 0).ToList();
                query = query.Where(p => _db.Tags.Any(t => t.ParentTypeId == (long)WellKnownConstants.TagParentType.Project && t.ParentId == p.Id && tags.Contains(t.Text)));
            }
            return query;
        }

        /// <summary>
        /// Orders by the criteria's field (Status and TypeName by their names), else by number.
        /// </summary>
        private static IQueryable<Project> order(IQueryable<Project> query, PagingCriteria criteria)
        {
            // Null criteria or an empty field order by number.
            var field = criteria?.OrderByField;
            if (string.IsNullOrWhiteSpace(field))
            {
                return query.OrderBy(p => p.Number);
            }
            switch (field)
            {
                case "Status":
                case "StatusName":
                    // The names of the header fields are turned into navigation paths, because the
                    // entity has no such properties.
                    field = "Status.Name";
                    break;
                case "TypeName":
                case "ProjectTypeName":
                    field = "ProjectType.Name";
                    break;
            }
            // Any other field name goes to OrderByField as it is, in the direction the criteria
            // ask for.
            return query.OrderByField(field, criteria.OrderByFieldAscending);
        }

        private List<ProjectHeader> searchHeaders(IQueryable<Project> query, string search)
        {
            // Only active projects are searched, by name or number, ordered by number.
            query = query.Where(p => p.IsActive);
            if (!string.IsNullOrWhiteSpace(search))
            {
                query = query.Where(p => p.Name.Contains(search) || p.Number.Contains(search));
            }
            return headers(query.OrderBy(p => p.Number));
        }

        private static List<ProjectHeader> headers(IQueryable<Project> query)
        {
            // The projection runs in SQL, so status and type names come from joins and no entities
            // are tracked.
            return query.Select(p => new ProjectHeader
            {
                Id = p.Id,
                Name = p.Name,
                Number = p.Number,
                Status = p.Status.Name,
                TypeName = p.ProjectType.Name,
                StatusTypeId = p.StatusTypeId,
                EnablePhases = p.EnablePhases
            }).ToList();
        }

        /// <summary>
        /// The active projects the user (by user name) works on as a project contact, in any
        /// organisation.
        /// </summary>
        private IQueryable<Project> userProjects(string userName)
        {
            // The active condition applies to the contact row; the project's own IsActive is not
            // checked, which callers add through filterActive.
            return _db.Projects.Where(p => p.ProjectContacts.Any(c => c.IsActive && c.Contact.UserName == userName));
        }

        private IPagingList<ProjectDetail> toDetails(IOrderedQueryable<Project> query, int page, int pageSize)
        {
            // The total is counted before paging, so it covers every match.
            var total = query.Count();
            // Pages start at 1, and a page of 0 or less is read as the first. For example, page 3
            // with size 20 skips 40 rows. A page size of 0 or less returns every row.
            var rows = (pageSize > 0 ? query.Skip(Math.Max(page - 1, 0) * pageSize).Take(pageSize) : query)
                .Select(p => new
                {
                    Project = p,
                    p.Address,
                    StatusName = p.Status.Name,
                    ProjectTypeName = p.ProjectType.Name,
                    p.Organisation,
                    OrganisationAddress = p.Organisation.Address,
                    Manager = p.ProjectContacts.Where(c => c.IsManager && c.IsActive && c.StageId == null).Select(c => c.Contact.Name).FirstOrDefault()
                })
                .ToList();

            // Mapping happens in memory after loading; a missing project or organisation address
            // becomes an empty Address.
            var details = rows.Select(r => new ProjectDetail
            {
                Id = r.Project.Id,
                Name = r.Project.Name,
                Number = r.Project.Number,
                NumberingId = r.Project.NumberingId,
                ReferenceName = r.Project.ReferenceName,
                ClientRefNumber = r.Project.ClientRefNumber,
                Scope = r.Project.Scope,
                CurrencyId = r.Project.CurrencyId,
                IsActive = r.Project.IsActive,
                ProjectTypeId = r.Project.ProjectTypeId,
                ProjectTypeName = r.ProjectTypeName,
                Status = r.StatusName,
                StatusId = r.Project.StatusId,
                StatusTypeId = r.Project.StatusTypeId,
                ManagerName = r.Manager,
                Address = r.Address ?? new Address(),
                OrgId = r.Organisation.Id,
                OrgName = r.Organisation.Name,
                OrgSlug = r.Organisation.Slug,
                OrgHasLogo = r.Organisation.HasLogo,
                OrgLogo = r.Organisation.OrganisationLogo,
                OrgAddress = r.OrganisationAddress ?? new Address(),
                TotalDocuments = r.Project.Documents + r.Project.Images
            }).ToList();

            // The paging list gets the full count with the requested page and size.
            return new PagingList<ProjectDetail>(total, page, pageSize, details);
        }

        /// <summary>
        /// The projects of a forecast list: those with a stage between the dates (or no dates),
        /// narrowed by the criteria, one page of them when a page size is given.
        /// </summary>
        private List<Project> pagedForecastProjects(ProjectCriteria criteria, long organisationId, DateTime firstDate, DateTime lastDate)
        {
            // A stage overlaps when a missing start or end counts as open. For example, a stage
            // with no end that starts before lastDate qualifies.
            var query = filter(_db.Projects.Where(p => p.OrganisationId == organisationId
                && p.Stages.Any(s => s.IsActive && ((s.StartDate == null || s.StartDate <= lastDate) && (s.EndDate == null || s.EndDate >= firstDate)))), criteria);
            query = order(query, criteria);

            if (criteria != null)
            {
                // RecordCount is written back onto the criteria as a side effect, counted before
                // paging.
                criteria.RecordCount = query.Count();
                if (criteria.PageSize > 0)
                {
                    // Same paging rule as toDetails: pages start at 1 and a page size of 0 or less
                    // means all.
                    query = query.Skip(Math.Max(criteria.Page - 1, 0) * criteria.PageSize).Take(criteria.PageSize);
                }
            }
            return query.ToList();
        }

        /// <summary>
        /// Forecast headers of the projects with their stages and resourcing summaries. With a
        /// forecast start, the forecast rows (up to forecastTo) and the invoices by stage are added;
        /// with weeks, the hours by week.
        /// </summary>
        private List<ProjectForecastHeader> forecastHeaders(List<Project> projects, DateTime? forecastFrom, DateTime? forecastTo, List<WorkBreakdownRepository.WeeklyHoursRow> weeks)
        {
            // Each related set is loaded in one query for all projects and matched in memory, so
            // the number of queries does not grow with the number of projects.
            var ids = projects.Select(p => p.Id).ToList();
            var today = _unitOfWork.CurrentUser.UserNow.Date;
            var stages = _db.Stages.Include(s => s.Status).Where(s => ids.Contains(s.ProjectId) && s.IsActive).ToList();
            var summaries = _db.ProjectResourcingSummaries.Where(r => ids.Contains(r.ProjectId))
                .Select(r => new { r.Id, r.ProjectId, r.StaffId, r.RateId, r.AllocatedHours, r.PercentUtilisation, StaffName = r.Staff.Name, StaffEmail = r.Staff.Email, RateName = r.Rate.Name })
                .ToList();
            var managers = _db.ProjectContacts.Where(c => ids.Contains(c.ProjectId) && c.IsManager && c.IsActive && c.StageId == null)
                .Select(c => new { c.ProjectId, c.Contact.Name }).ToList();
            var organisationIds = projects.Select(p => p.OrganisationId).Distinct().ToList();
            // Statuses of every organisation in the list are loaded, since projects may come from
            // several.
            var statuses = _db.ProjectStatus.Where(s => organisationIds.Contains(s.OrganisationId)).ToList();
            var officeIds = projects.Where(p => p.OfficeId.HasValue).Select(p => p.OfficeId.Value).ToList();
            var offices = _db.Offices.Where(o => officeIds.Contains(o.Id)).Select(o => new { o.Id, o.Name }).ToList();
            var typeIds = projects.Select(p => p.ProjectTypeId).ToList();
            var types = _db.ProjectTypes.Where(t => typeIds.Contains(t.Id)).Select(t => new { t.Id, t.Name }).ToList();

            List<Forecast> forecasts = null;
            List<InvoiceHeader> invoices = null;
            // Forecasts and invoices are read only when a forecast start is given; otherwise both
            // lists stay null and are left off the headers.
            if (forecastFrom.HasValue)
            {
                var to = forecastTo ?? DateTime.MaxValue;
                forecasts = _db.Forecasts.Include(f => f.Stage).Where(f => ids.Contains(f.ProjectId) && f.IsActive && f.Date >= forecastFrom.Value && f.Date <= to).ToList();
                // Only finalised invoices of type "I" are kept; the project id is stored in the
                // header's Id field.
                invoices = _db.InvoiceStages.Where(i => ids.Contains(i.Invoice.ProjectId) && i.Invoice.InvoiceType == "I" && i.Invoice.Status != "DRAFT")
                    .Select(i => new InvoiceHeader
                    {
                        Id = i.Invoice.ProjectId,
                        Date = i.Invoice.Date,
                        AdjustedAmountExTax = i.AdjustedAmountExTax,
                        NetInvoiceTotalExTax = i.NetInvoiceTotalExTax,
                        StageFeeTypeId = i.Stage.FeeTypeId,
                        StageStatusTypeId = i.Stage.StatusTypeId
                    }).ToList();
            }

            return projects.Select(p =>
            {
                var projectStages = stages.Where(s => s.ProjectId == p.Id).ToList();
                var status = statuses.FirstOrDefault(s => s.Id == p.StatusId);
                // A missing project start falls back to the earliest stage start, then to today.
                // For example, stages starting 3 May and 1 June give 3 May. The No...Date flags
                // record the fallback.
                var header = new ProjectForecastHeader
                {
                    OrganisationId = p.OrganisationId,
                    Id = p.Id,
                    Number = p.Number,
                    Name = p.Name,
                    IsActive = p.IsActive,
                    StartDate = p.StartDate ?? projectStages.Where(s => s.StartDate.HasValue).Select(s => s.StartDate).Min() ?? today,
                    EndDate = p.EndDate ?? projectStages.Where(s => s.EndDate.HasValue).Select(s => s.EndDate).Max() ?? today,
                    NoStartDate = !p.StartDate.HasValue,
                    NoEndDate = !p.EndDate.HasValue,
                    ExpectedCloseDate = p.ExpectedCloseDate,
                    IsOfficeProject = p.IsOfficeProject,
                    IsTemplate = p.IsTemplate,
                    StatusId = p.StatusId,
                    StatusName = status?.Name,
                    StatusTypeId = p.StatusTypeId,
                    StatusTypeName = WellKnownConstants.ProjectStatusTypes.ContainsKey(p.StatusTypeId) ? WellKnownConstants.ProjectStatusTypes[p.StatusTypeId] : string.Empty,
                    ProjectStatusTypeId = p.StatusTypeId,
                    AreStagesAndProjectSameStatus = projectStages.All(s => s.StatusTypeId == p.StatusTypeId),
                    OfficeId = p.OfficeId,
                    Office = offices.Where(o => o.Id == p.OfficeId).Select(o => o.Name).FirstOrDefault(),
                    ProjectTypeId = p.ProjectTypeId,
                    ProjectTypeName = types.Where(t => t.Id == p.ProjectTypeId).Select(t => t.Name).FirstOrDefault(),
                    EnablePhases = p.EnablePhases,
                    ProjectManagerName = managers.Where(m => m.ProjectId == p.Id).Select(m => m.Name).FirstOrDefault(),
                    Budget = p.Budget,
                    InternalBudgetTotal = projectStages.Sum(s => s.InternalBudgetTotal),
                    InternalNetInvoiceTotalExTax = projectStages.Sum(s => s.InternalNetInvoiceTotalExTax),
                    ExternalBudgetTotal = projectStages.Sum(s => s.ExternalBudgetTotal),
                    ExternalNetInvoiceTotalExTax = projectStages.Sum(s => s.ExternalNetInvoiceTotalExTax),
                    ExpensesBudgetTotal = projectStages.Sum(s => s.ExpensesBudgetTotal),
                    ExpensesNetInvoiceTotalExTax = projectStages.Sum(s => s.ExpensesNetInvoiceTotalExTax),
                    GrossNetInvoiceTotalExTax = projectStages.Sum(s => s.NetInvoiceTotalExTax),
                    CPI = p.CPI,
                    SPI = p.SPI,
                    IPI = p.IPI,
                    EstimatedValuePercentage = p.EstimatedValuePercentage,
                    InternalCustomForecastWarning = projectStages.Any(s => s.InternalCustomForecastWarning),
                    ExternalCustomForecastWarning = projectStages.Any(s => s.ExternalCustomForecastWarning),
                    ExpensesCustomForecastWarning = projectStages.Any(s => s.ExpensesCustomForecastWarning),
                    ProjectStages = projectStages.Select(s => new StageForecastHeader
                    {
                        Id = s.Id,
                        FeeTypeId = s.FeeTypeId,
                        ConstructionFeeInclude = s.ConstructionFeeInclude,
                        RevenueForecast = s.RevenueForecast,
                        NetInvoiceTotalExTax = s.NetInvoiceTotalExTax,
                        ContractAmount = s.ContractAmount,
                        StatusId = s.StatusId,
                        StatusName = s.Status?.Name,
                        StatusTypeId = s.StatusTypeId,
                        SuccessFactor = s.SuccessFactor,
                        IsBudgetAutoGenerated = s.IsBudgetAutoGenerated,
                        CustomForecastWarning = s.CustomForecastWarning,
                        InternalCustomForecastWarning = s.InternalCustomForecastWarning,
                        ExternalCustomForecastWarning = s.ExternalCustomForecastWarning,
                        ExpensesCustomForecastWarning = s.ExpensesCustomForecastWarning,
                        ForecastDistributionTypeId = (int)s.ForecastDistributionTypeId,
                        InternalRevenueForecastDistributionTypeId = s.InternalRevenueForecastDistributionTypeId,
                        ExternalRevenueForecastDistributionTypeId = s.ExternalRevenueForecastDistributionTypeId,
                        ExpensesRevenueForecastDistributionTypeId = s.ExpensesRevenueForecastDistributionTypeId,
                        InternalBudgetTotal = s.InternalBudgetTotal,
                        ExternalBudgetTotal = s.ExternalBudgetTotal,
                        ExpensesBudgetTotal = s.ExpensesBudgetTotal,
                        CPI = s.CPI,
                        SPI = s.SPI
                    }).ToList(),
                    ResourceSummaries = summaries.Where(r => r.ProjectId == p.Id).Select(r => new ResourcingSummaryHeader
                    {
                        Id = r.Id,
                        ProjectId = r.ProjectId,
                        StaffId = r.StaffId,
                        RateId = r.RateId,
                        AllocatedHours = r.AllocatedHours,
                        PercentUtilisation = r.PercentUtilisation,
                        StaffName = r.StaffName,
                        StaffEmail = r.StaffEmail,
                        RateName = r.RateName
                    }).ToList()
                };

                // Forecasts and invoices are set together, since both were loaded in the same
                // branch.
                if (forecasts != null)
                {
                    header.Forecasts = forecasts.Where(f => f.ProjectId == p.Id).Select(f => new ForecastHeader
                    {
                        Id = f.Id,
                        Date = f.Date,
                        Amount = f.Amount,
                        InternalAmount = f.InternalAmount,
                        InternalNetInvoiceAmountExTax = f.InternalNetInvoiceAmountExTax,
                        ExternalAmount = f.ExternalAmount,
                        ExternalNetInvoiceAmountExTax = f.ExternalNetInvoiceAmountExTax,
                        ExpensesAmount = f.ExpensesAmount,
                        ExpensesNetInvoiceAmountExTax = f.ExpensesNetInvoiceAmountExTax,
                        GrossNetInvoiceAmountExTax = f.GrossNetInvoiceAmountExTax,
                        StageFeeTypeId = f.Stage.FeeTypeId,
                        StageStatusTypeId = f.Stage.StatusTypeId
                    }).ToList();
                    // Matched on Id, which holds the project id.
                    header.Invoices = invoices.Where(i => i.Id == p.Id).ToList();
                }

                if (weeks != null)
                {
                    // Rows of the same year and week number are merged: hours are summed and the
                    // largest work-day count is kept. The result is ordered by year, then week.
                    header.ResourcingWeeklyHours = weeks.Where(w => w.ProjectId == p.Id)
                        .GroupBy(w => new { w.Week.Year, w.Week.WeekNo })
                        .Select(grp => new ResourcingWeeklyHours { Year = grp.Key.Year, WeekNo = grp.Key.WeekNo, Hours = grp.Sum(w => w.Week.Hours), NumberOfWorkDays = grp.Max(w => w.Week.NumberOfWorkDays) })
                        .OrderBy(w => w.Year).ThenBy(w => w.WeekNo)
                        .ToList();
                }

                return header;
            }).ToList();
        }

        /// <summary>
        /// Copies the earned value figures that the project, phase or stage holds (missing ones
        /// read as 0) and the flags telling what the figures lack.
        /// </summary>
        private static T toValuation<T>(object source, T target, DateTime currentDate) where T : EarnedValuation
        {
            // Every writable property of EarnedValuation is copied from a source property of the
            // same name. Missing source properties are skipped.
            foreach (var property in typeof(EarnedValuation).GetProperties().Where(p => p.CanWrite))
            {
                var sourceProperty = source.GetType().GetProperty(property.Name);
                if (sourceProperty == null)
                {
                    continue;
                }
                var value = sourceProperty.GetValue(source, null);
                // Nullable targets are compared by their underlying type, so a decimal fits a
                // decimal? property.
                var targetType = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
                // Null values and values of another type are skipped, so the target keeps its
                // default.
                if (value != null && targetType.IsInstanceOfType(value))
                {
                    property.SetValue(target, value, null);
                }
            }

            target.CurrentDate = currentDate;
            // Both dates are needed; one missing date sets NoDates.
            target.NoDates = !target.StartDate.HasValue || !target.EndDate.HasValue;
            // A budget at completion of zero or less counts as having no budget.
            target.NoBudget = target.BudgetAtCompletion <= 0;
            target.NoBilling = target.InvoicedValuePercentage == 0;
            return target;
        }

        #endregion
    }
}
