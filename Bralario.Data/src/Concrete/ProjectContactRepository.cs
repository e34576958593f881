/*
 * Reads and changes project-contact link rows through the Entity Framework context, mostly scoped
 * by organisation and project ids. Create and Update run a callback supplied by the caller on the
 * row. They then clear the manager or primary flag on the project's other rows and ask the unit of
 * work to reset project and contact statistics. No method here calls SaveChanges, so additions,
 * removals and flag changes are only tracked on the context until it is saved elsewhere. GetPaged
 * and GetForPortal build one query step by step, narrowing it by each filled criterion, then sort
 * it and hand it to ToPagingList. The private ContactsQuery and SelectHeader helpers feed the
 * project-scoped header and detail lookups.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using System.Linq.Expressions;
using System.Data.Entity;
using System.Data.Entity.SqlServer;

using Bralario.Infrastructure;
using Bralario.Data;
using Bralario.Data.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Infrastructure.Abstract;
using Bralario.Models;
using System.Data.Entity.Validation;



namespace Bralario.Data.Concrete
{
    /// <summary>
    /// Repository for ProjectContact rows built on EfRepository, whose Context and ReadQuery
    /// members most queries use; _db holds the same constructor argument passed to the base, and
    /// some methods query through it instead.
    /// </summary>
    public class ProjectContactRepository : EfRepository<IPracticeDbContext, ProjectContact>, IProjectContactRepository
    {
        private IPracticeDbContext _db;
        /// <summary>
        /// Used only to reach the Projects and Contacts repositories so their statistics can be
        /// reset after a row is created, updated or deleted.
        /// </summary>
        private IDatabaseUnitOfWork _databaseUnitOfWork;

        public ProjectContactRepository(IPracticeDbContext db, IDatabaseUnitOfWork databaseUnitOfWork) : base(db)
        {
            _db = db;
            _databaseUnitOfWork = databaseUnitOfWork;
        }

        /// <summary>
        /// Returns every project contact of the organisation across all its projects, loaded into a
        /// list without any navigation properties.
        /// </summary>
        public IList<ProjectContact> All(long organisationId)
        {
            return Context.ProjectContacts.Where(r => r.OrganisationId == organisationId).ToList();
        }

        /// <summary>
        /// Projects on which the contact is flagged as manager; rows whose Project navigation is
        /// null are dropped before projecting, so the list holds no nulls. A contact with two
        /// manager rows on one project yields that project twice.
        /// </summary>
        public IList<Project> ProjectsByManager(long organisationId, long managerId)
        {
            return Context.ProjectContacts.Where(p => p.OrganisationId == organisationId && p.IsManager && p.ContactId == managerId && p.Project != null).Select(p => p.Project).ToList();
        }

        /// <summary>
        /// Runs two queries: the first collects the distinct contact ids of manager rows, the
        /// second loads the organisation's contacts whose id is in that in-memory list, which EF
        /// translates into an IN clause. No manager rows gives an empty list.
        /// </summary>
        public IList<Contact> AllManagers(long organisationId)
        {
            var managerIds = Context.ProjectContacts.Where(r => r.OrganisationId == organisationId && r.IsManager == true).Select(r => r.ContactId).Distinct().ToList();
            return Context.Contacts.Where(c => c.OrganisationId == organisationId && managerIds.Contains(c.Id)).ToList();
        }

        #region Project ProjectContact For Doc Gen
        /// <summary>
        /// Same filter as GetByProjectId, but the rows come back without ContactRole, Contact or
        /// PersonnelContact loaded.
        /// </summary>
        public IList<ProjectContact> All(long organisationId, long projectId)
        {
            return Context.ProjectContacts.Where(r => r.OrganisationId == organisationId && r.ProjectId == projectId).ToList();
        }

        #endregion

        #region GetFirstProjectCreateDateTime
        /// <summary>
        /// Earliest CreatedDate among the rows this user name created in the organisation, found by
        /// ordering ascending and taking the first; returns null when the user created none.
        /// </summary>
        public DateTime? GetFirstProjectCreateDateTime(long organisationId, string staffUserName)
        {
            var firstProjectContact = ReadQuery<ProjectContact>().Where(x => x.OrganisationId == organisationId && x.CreatedBy == staffUserName).OrderBy(x => x.CreatedDate).FirstOrDefault();
            if (firstProjectContact != null)
            {
                return firstProjectContact.CreatedDate;
            }
            return null;
        }
        #endregion

        #region GetByProjectId
        public IList<ProjectContact> GetByProjectId(long organisationId, long projectId)
        {
            // Eager-loads the role, the contact and the personnel contact, so callers can read
            // them after the context is gone without extra queries.
            return Context.ProjectContacts.Where(r => r.OrganisationId == organisationId && r.ProjectId == projectId).Include(p => p.ContactRole).Include(p => p.Contact).Include(p => p.PersonnelContact).ToList();
        }
        #endregion

        #region GellAllExcludingManagers
        public IList<ProjectContact> GellAllExcludingManagers(long organisationId, long projectId)
        {
            // Drops a row if it is either a manager or a stage manager; only rows with both flags
            // false remain.
            return Context.ProjectContacts.Where(r => r.OrganisationId == organisationId && r.ProjectId == projectId && r.IsManager == false && r.IsStageManager == false).ToList();
        }
        #endregion

        #region GellAllExcludingStaff
        public IList<ProjectContact> GellAllExcludingStaff(long organisationId, long projectId)
        {
            // The IsStaff test joins to the Contact table; only rows whose contact has IsStaff
            // false are returned.
            return Context.ProjectContacts.Where(r => r.OrganisationId == organisationId && r.ProjectId == projectId && r.Contact.IsStaff == false).ToList();
        }
        #endregion

        #region GetPaged
        /// <summary>
        /// Builds one query from the criteria, filter by filter, then sorts and pages it. Every
        /// filter until the tag step runs in SQL; filters that follow a tag step run on the loaded
        /// rows.
        /// </summary>
        public IPagingList<ProjectContact> GetPaged(ProjectContactsCriteria criteria)
        {
            var query = _db.ProjectContacts
                .Where(p => p.OrganisationId == criteria.OrganisationId)
                .Include(p => p.Project)
                .Include(p => p.Contact)
                .Include(p => p.Contact.ParentContact)
                .Include(p => p.ContactRole);
            // Stage-manager rows are hidden unless they are also managers: IsStageManager true
            // with IsManager false is dropped, while a true/true row or any non-stage row stays.
            query = query.Where(x => x.IsStageManager == false || (x.IsStageManager == true && x.IsManager == true));

            // A null ActiveId counts as 1, so the default shows active rows only; 0 shows inactive
            // rows, and any other value, such as 2, applies no activity filter.
            if ((criteria.ActiveId ?? 1) == 1)
                query = query.Where(x => x.IsActive == true);
            else if ((criteria.ActiveId ?? 1) == 0)
                query = query.Where(x => x.IsActive == false);

            // A ProjectId of zero means no project filter.
            if (criteria.ProjectId != 0)
            {
                query = query.Where(x => x.ProjectId == criteria.ProjectId);
            }

            if (criteria.ContactId != 0)
            {
                // Matches the id against either the linked contact or the personnel contact, so
                // both kinds of link for that id are listed.
                query = query.Where(x => x.ContactId == criteria.ContactId || x.PersonnelContactId == criteria.ContactId);
            }

            // A null, empty or whitespace-only search is ignored; otherwise any substring hit on
            // contact email, contact name, project name or personnel contact name keeps the row.
            if (!string.IsNullOrWhiteSpace(criteria.Search))
            {
                query = query.Where(x => x.Contact.Email.Contains(criteria.Search)
                                            || x.Contact.Name.Contains(criteria.Search)
                                            || x.Project.Name.Contains(criteria.Search)
                                            || x.PersonnelContact.Name.Contains(criteria.Search)
                                    );
            }

            if (criteria.RoleId.HasValue)
            {
                // Only applied when RoleId has a value; rows with a null ContactRoleId never match
                // a given role.
                query = query.Where(x => x.ContactRoleId == criteria.RoleId);
            }

            if (criteria.ContactTypeId.HasValue)
            {
                // Filters on the contact's type, which joins to the Contact table.
                query = query.Where(x => x.Contact.ContactTypeId == criteria.ContactTypeId);
            }

            // Tag filtering must execute the query built so far, because the matching projects
            // come from the loaded rows. After this block, query wraps an in-memory list, so the
            // date filters, ordering and paging below run in memory.
            if (!String.IsNullOrEmpty(criteria.Tags))
            {
                // Comma-separated terms; each is trimmed and lower-cased in the comparison, so
                // "Roof, pool" gives terms "Roof" and " pool", and a tag text "Pool House" matches
                // the second.
                var tagCol = criteria.Tags.Split(new Char[] { ',' });
                var loadedContacts = query.ToList();
                var ProjectIds = loadedContacts.Select(a => a.Project.Id).ToArray();

                // Only tags whose parent type is Project and whose ParentId is one of the loaded
                // rows' project ids are considered, and a tag matches when its text contains any
                // term.
                var matchedTags = _db.Tags.Where(a => a.ParentTypeId == (long)WellKnownConstants.TagParentType.Project && ProjectIds.Contains(a.ParentId) && tagCol.Any(c => a.Text.ToLower().Trim().Contains(c.ToLower().Trim())));
                // Replaces the project id list with only those projects that have at least one
                // matching tag; a project with two matching tags appears twice, which does not
                // change the Contains test below.
                ProjectIds = matchedTags.Select(a => a.ParentId).ToArray();
                // Keeps the loaded rows whose project had a matching tag and wraps them with
                // AsQueryable so the rest of the method can keep composing on the same variable.
                query = loadedContacts.Where(a => ProjectIds.Contains(a.ProjectId)).AsQueryable();
            }

            if (criteria.CreatedDateFrom.HasValue)
                query = query.Where(x => x.CreatedDate >= criteria.CreatedDateFrom.Value);

            if (criteria.UpdatedDateFrom.HasValue)
                query = query.Where(x => x.UpdatedDate >= criteria.UpdatedDateFrom.Value);


            if (!String.IsNullOrEmpty(criteria.OrderByField))
            {
                // The field name and direction come straight from the criteria; without a field,
                // results sort by contact name.
                query = query.OrderByField(criteria.OrderByField, criteria.OrderByFieldAscending);
            }
            else
            {
                query = query.OrderBy(x => x.Contact.Name);
            }
            // Paging is the last step, after every filter and the ordering.
            return query.ToPagingList(criteria, true);
        }
        #endregion

        #region GetById
        public ProjectContact GetById(long organisationId, long id)
        {
            // Loads one row with its contact, the contact's parent contact (through a string
            // include path), project and role; returns null when no row matches the organisation
            // and id.
            return _db.ProjectContacts.Where(p => p.OrganisationId == organisationId && p.Id == id)
                                      .Include(p => p.Contact)
                                      .Include("Contact.ParentContact")
                                      .Include(p => p.Project)
                                      .Include(p => p.ContactRole)
                                      .FirstOrDefault();
        }

        public ProjectContact FindStageManagerById(long organisationId, long stageId)
        {
            // Returns the stage-manager row of the stage with the same navigations as GetById; if
            // several rows match, FirstOrDefault without ordering returns any one of them.
            return _db.ProjectContacts.Where(p => p.OrganisationId == organisationId && p.StageId == stageId && p.IsStageManager == true)
                                      .Include(p => p.Contact)
                                      .Include("Contact.ParentContact")
                                      .Include(p => p.Project)
                                      .Include(p => p.ContactRole)
                                      .FirstOrDefault();
        }
        #endregion

        #region GetPrimaryContactIds
        public List<ProjectContactId> GetPrimaryContactIds(long organisationId, List<long> ids)
        {
            // Only selects certain fields instead of all columns in each row of this table

            if(ids.Count() == 0) return new List<ProjectContactId>();

            // The anonymous projection keeps the SQL narrow; AsEnumerable then switches to memory,
            // where GetValueOrDefault fills a missing personnel id. For example, ContactId 42 with
            // a null PersonnelContactId yields PersonnelContactId 42.
            var contactIds = Context.ProjectContacts.Where(p => p.OrganisationId == organisationId && p.IsPrimary == true && ids.Contains(p.ProjectId))
                .Select(p =>
                    new
                    {
                        Id = p.Id,
                        ProjectId = p.ProjectId,
                        OrganisationId = p.OrganisationId,
                        ContactId = p.ContactId,
                        PersonnelContactId = p.PersonnelContactId,
                        ContactName = p.Contact.Name
                    }
                ).AsEnumerable().Select( t =>
                    new ProjectContactId
                    {
                        Id = t.Id,
                        OrganisationId = t.OrganisationId,
                        PersonnelContactId = t.PersonnelContactId.GetValueOrDefault(t.ContactId),     // If Personnel field is null, Contact must be a an individual, so we can use the ContactId for Personnel ID instead
                        ContactId = t.ContactId,
                        ProjectId = t.ProjectId,
                        ContactName = t.ContactName
                    }
                ).ToList();

            // Rows are matched only on IsPrimary and the project ids, so a project can contribute
            // more than one entry if it has several primary rows.
            return contactIds;
        }
        #endregion

        #region Update, Create & Delete

        /// <summary>
        /// Loads the row through GetById and hands it to the callback. Flag exclusivity and the
        /// statistics resets are then worked out from the row as the callback left it.
        /// </summary>
        public ProjectContact Update(long organisationId, long id, Action<ProjectContact> onUpdating)
        {
            var projectContact = GetById(organisationId, id);

            // Captured before the callback so the manager cleanup below runs only when the
            // callback turns IsManager on, not when it was already on.
            var previousIsManager = projectContact.IsManager;
            onUpdating(projectContact);


            // Promotion to manager clears IsManager on every other row of the same project, found
            // by excluding this row's id, and reactivates this row if it was inactive.
            if (previousIsManager == false && projectContact.IsManager == true)
            {
                var contacts = Context.ProjectContacts.Where(p => p.OrganisationId == organisationId && p.ProjectId == projectContact.ProjectId && p.IsManager == true && p.Id != id).ToList();
                contacts.ForEach(p => p.IsManager = false);

                if(projectContact.IsActive == false)
                {
                    projectContact.IsActive = true;
                }
            }

            // Unlike the manager check, this runs whenever the row is primary after the callback,
            // so any other primary rows are cleared even if this row was already primary.
            if(projectContact.IsPrimary == true)
            {
                var contacts = Context.ProjectContacts.Where(p => p.OrganisationId == organisationId && p.ProjectId == projectContact.ProjectId && p.IsPrimary == true && p.Id != id).ToList();
                contacts.ForEach(p => p.IsPrimary = false);
            }


            // Runs after the callback, so the resets use the ProjectId and ContactId the callback
            // may have changed.
            _databaseUnitOfWork.Projects.ResetStatistics(organisationId, projectContact.ProjectId);
            _databaseUnitOfWork.Contacts.ResetStatistics(organisationId, projectContact.ContactId);
            // With ContactId 7 and PersonnelContactId 7 only the two resets above run; with
            // ContactId 7 and PersonnelContactId 12, contact 12 is reset too.
            if (projectContact.ContactId != projectContact.PersonnelContactId.GetValueOrDefault(0))
            {
                // IF The contact that is being updated isn't an individual and has a personnel contact, We want to update the personnel contact too
                _databaseUnitOfWork.Contacts.ResetStatistics(organisationId, projectContact.PersonnelContactId.GetValueOrDefault(0));
            }

            // Security Matrix clear the cache if a project contact has changed
            var securityMatrixCachePrefix = string.Format("portal_security_matrix_{0}_{1}_{2}", organisationId, projectContact.ProjectId, projectContact.PersonnelContactId);
            // The prefix is built from organisation, project and personnel contact id; for
            // organisation 3, project 5 and personnel contact 12 it is
            // "portal_security_matrix_3_5_12", and a null personnel id formats as an empty
            // segment.
            ApplicationDataCache.ClearStartsWith(securityMatrixCachePrefix);

            return projectContact;
        }

        /// <summary>
        /// Stamps the organisation and project ids, forces the row active and adds it. None of the
        /// manager or primary cleanup and none of the statistics resets that Create performs take
        /// place here.
        /// </summary>
        public ProjectContact CreateForImport(long organisationId, long projectId, ProjectContact projectContactToCreate)
        {
            projectContactToCreate.OrganisationId = organisationId;
            projectContactToCreate.ProjectId = projectId;

            if (projectContactToCreate.IsActive == false)
            {
                projectContactToCreate.IsActive = true;
            }

            _db.ProjectContacts.Add(projectContactToCreate);
            return projectContactToCreate;
        }

        /// <summary>
        /// Same steps as CreateForImport: stamps ids, forces IsActive true and adds the row with no
        /// flag cleanup or statistics reset.
        /// </summary>
        public ProjectContact CreateForMigration(long organisationId, long projectId, ProjectContact projectContactToCreate)
        {
            projectContactToCreate.OrganisationId = organisationId;
            projectContactToCreate.ProjectId = projectId;

            if (projectContactToCreate.IsActive == false)
            {
                projectContactToCreate.IsActive = true;
            }

            _db.ProjectContacts.Add(projectContactToCreate);
            return projectContactToCreate;
        }

        /// <summary>
        /// Unlike the import and migration variants, IsActive is left as supplied; only the
        /// organisation and project ids are overwritten before the row is added.
        /// </summary>
        public ProjectContact CreateForDuplicateProjectStageManager(long organisationId, long projectId, ProjectContact projectContactToCreate)
        {
            projectContactToCreate.OrganisationId = organisationId;
            projectContactToCreate.ProjectId = projectId;
            _db.ProjectContacts.Add(projectContactToCreate);
            return projectContactToCreate;
        }

        public ProjectContact Create(long organisationId, long projectId, Action<ProjectContact> onCreating)
        {
            // All four role flags start false, so a flag is set only if the callback sets it.
            var projectContact = new ProjectContact()
            {
                OrganisationId = organisationId,
                ProjectId = projectId,
                IsPrimary = false,
                IsManager = false,
                IsInvoice = false,
                IsStageManager = false
            };

            // The callback fills the remaining fields, such as ContactId; the checks below read
            // the flags it leaves.
            onCreating(projectContact);

            if (projectContact.IsManager == true)
            {
                // The new row is not yet in the context, so no id exclusion is needed: every
                // existing manager of the project is cleared, and the new row is made active if it
                // was not.
                var contacts = Context.ProjectContacts.Where(p => p.OrganisationId == organisationId && p.ProjectId == projectContact.ProjectId && p.IsManager == true).ToList();
                contacts.ForEach(p => p.IsManager = false);

                if (projectContact.IsActive == false)
                {
                    projectContact.IsActive = true;
                }
            }

            if (projectContact.IsPrimary == true)
            {
                // Clears IsPrimary on every existing row of the project, so the new row ends up as
                // the only primary one among tracked rows.
                var contacts = Context.ProjectContacts.Where(p => p.OrganisationId == organisationId && p.ProjectId == projectContact.ProjectId && p.IsPrimary == true).ToList();
                contacts.ForEach(p => p.IsPrimary = false);
            }

            _db.ProjectContacts.Add(projectContact);

            // Statistics are reset for the project, the contact and, when different, the personnel
            // contact, in the same way as Update.
            _databaseUnitOfWork.Projects.ResetStatistics(organisationId, projectContact.ProjectId);
            _databaseUnitOfWork.Contacts.ResetStatistics(organisationId, projectContact.ContactId);
            if (projectContact.ContactId != projectContact.PersonnelContactId.GetValueOrDefault(0))
            {
                _databaseUnitOfWork.Contacts.ResetStatistics(organisationId, projectContact.PersonnelContactId.GetValueOrDefault(0));
            }

            return projectContact;
        }

        public int CountByStaffId(long organisationId, long staffId)
        {
            // Counts distinct projects, not rows: a contact with three rows on two projects gives
            // 2.
            return Context.ProjectContacts.Where(p => p.OrganisationId == organisationId && p.ContactId == staffId).Select(p => p.ProjectId).Distinct().Count();
        }

        #endregion

        #region ProjectContacts
        private IQueryable<ProjectContact> ContactsQuery(long projectId)
        {
            // Project-scoped base query for the header and detail lookups below; it filters on
            // project id alone.
            return ReadQuery<ProjectContact>().Where(x => x.ProjectId == projectId);
        }

        private IQueryable<ProjectContactHeader> SelectHeader(IQueryable<ProjectContact> query)
        {
            // The projection runs in SQL. IsCompany is worked out from the contact type, and
            // Address is the first contact address with type id 10, which comes back null when the
            // contact has none instead of throwing.
            return query.Select(x => new ProjectContactHeader
            {
                Id = x.Contact.Id,
                Name = x.Contact.Name,
                UserName = x.Contact.UserName,
                IsCompany = x.Contact.ContactTypeId == (long)WellKnownConstants.ContactType.Company,
                Role = x.ContactRole.Name,
                Email = x.Contact.Email,
                Salutation = x.Contact.Salutation.Name,
                IsInvoice = x.IsInvoice,
                IsManager = x.IsManager,
                IsPrimary = x.IsPrimary,
                HasPortalAccess = x.HasPortalAccess,
                Address = x.Contact.ContactAddress.Where(a => a.ContactAddressTypeId == 10L).FirstOrDefault().Address
            });
        }

        /// <summary>
        /// Only null emails are excluded when requested; an empty-string email still passes.
        /// </summary>
        public IList<ProjectContactHeader> GetContacts(long projectId, bool excludesEmptyEmails = false)
        {
            var query = ContactsQuery(projectId);

            if (excludesEmptyEmails)
            {
                query = query.Where(x => x.Contact.Email != null);
            }

            return SelectHeader(query).ToList();
        }

        public ProjectContactDetail GetContactByContactId(long contactId)
        {
            // Looks up the contact itself rather than a project row, so no role or flag fields are
            // set. Address takes the first address of type 10, PostalAddress the first of type 30,
            // and null is returned when no contact has the id.
            return ReadQuery<Contact>().Where(x => x.Id == contactId).Select(x => new ProjectContactDetail
            {
                Id = x.Id,
                Name = x.Name,
                UserName = x.UserName,
                Email = x.Email,
                Address = x.ContactAddress.Where(a => a.ContactAddressTypeId == 10L).FirstOrDefault().Address,
                PostalAddress = x.ContactAddress.Where(a => a.ContactAddressTypeId == 30L).FirstOrDefault().Address,
                Phones = x.Phones,
            }).FirstOrDefault();
        }

        public ProjectContactDetail GetInvoiceContact(long projectId)
        {
            // First invoice row of the project, or null if none. The postal address type depends
            // on Contact.IsCompany: 20 for companies, 30 otherwise.
            return ContactsQuery(projectId).Where(x => x.IsInvoice).Select(x => new ProjectContactDetail
            {
                Id = x.Contact.Id,
                Name = x.Contact.Name,
                UserName = x.Contact.UserName,
                Address = x.Contact.ContactAddress.Where(a => a.ContactAddressTypeId == 10L).FirstOrDefault().Address,
                PostalAddress = x.Contact.IsCompany
                    ? x.Contact.ContactAddress.Where(a => a.ContactAddressTypeId == 20L).FirstOrDefault().Address
                    : x.Contact.ContactAddress.Where(a => a.ContactAddressTypeId == 30L).FirstOrDefault().Address,
                IsManager = x.IsManager,
                IsPrimary = x.IsPrimary,
                IsInvoice = x.IsInvoice
            }).FirstOrDefault();
        }

        public ProjectContactEntry GetContactEntryByContactId(long projectId, long contactId)
        {
            // Id is filled with the contact's id, not the project-contact row's id; returns null
            // when the contact is not on the project.
            return ContactsQuery(projectId).Where(x => x.ContactId == contactId).Select(x => new ProjectContactEntry
            {
                Id = x.Contact.Id,
                Name = x.Contact.Name,
                ProjectId = x.ProjectId,
                OrganisationId = x.OrganisationId,
                ProjectName = x.Project.Name,
                RoleId = x.ContactRoleId,
                Email = x.Contact.Email,
                IsInvoice = x.IsInvoice,
                IsPrimary = x.IsPrimary,
                HasPortalAccess = x.HasPortalAccess

            }).FirstOrDefault();

        }

        public ProjectContact Create(ProjectContactEntry entry)
        {
            // Returns null without adding anything when the project already links this contact
            // with the same role; the same contact under a different role is allowed. entry.Id is
            // the contact id.
            var exist = ContactsQuery((int)entry.ProjectId).Any(x => x.ContactId == entry.Id && x.ContactRoleId == entry.RoleId);
            if (exist)
                return null;

            // Clears IsPrimary on every row of the project, matched by project id only, before the
            // new primary row is added.
            if (entry.IsPrimary)
                Context.ProjectContacts.Where(x => x.ProjectId == entry.ProjectId && x.IsPrimary == true).ToList().ForEach(p => p.IsPrimary = false);

            // Likewise clears every existing invoice flag on the project so the new row is the
            // only invoice contact.
            if (entry.IsInvoice)
                Context.ProjectContacts.Where(x => x.ProjectId == entry.ProjectId && x.IsInvoice == true).ToList().ForEach(p => p.IsInvoice = false);

            // New rows from an entry are never managers; active status and personnel contact are
            // left at their defaults.
            var projectContact = new ProjectContact
            {
                OrganisationId = entry.OrganisationId,
                ContactId = entry.Id,
                ProjectId = entry.ProjectId,
                IsManager = false,
                IsPrimary = entry.IsPrimary,
                IsInvoice = entry.IsInvoice,
                ContactRoleId = entry.RoleId,
                HasPortalAccess = entry.HasPortalAccess
            };

            Context.ProjectContacts.Add(projectContact);

            return projectContact;
        }

        public ProjectContact DeleteById(long organisationId, long id)
        {
            // SingleOrDefault returns null when nothing matches, and nothing is removed or reset
            // then.
            var entity = Context.ProjectContacts.SingleOrDefault(x => x.OrganisationId == organisationId && x.Id == id);

            if (entity != null)
            {
                Context.ProjectContacts.Remove(entity);

                // Statistics resets use the removed entity's ids, which are still readable after
                // Remove marks it deleted.
                _databaseUnitOfWork.Projects.ResetStatistics(entity.OrganisationId, entity.ProjectId);
                _databaseUnitOfWork.Contacts.ResetStatistics(organisationId, entity.ContactId);
                if (entity.ContactId != entity.PersonnelContactId.GetValueOrDefault(0))
                {
                    _databaseUnitOfWork.Contacts.ResetStatistics(organisationId, entity.PersonnelContactId.GetValueOrDefault(0));
                }
            }

            return entity;
        }

        public void Delete(long projectId, long contactId)
        {
            // SingleOrDefault throws if the contact is linked to the project more than once; a
            // missing row or a manager, primary or invoice row is refused with the exception
            // below.
            var entity = Context.ProjectContacts.SingleOrDefault(x => x.ProjectId == projectId && x.ContactId == contactId);
            if (entity == null || entity.IsManager || entity.IsPrimary || entity.IsInvoice)
            {
                throw new Exception("This project contact can't be removed");
            }

            Context.ProjectContacts.Remove(entity);

            _databaseUnitOfWork.Projects.ResetStatistics(entity.OrganisationId, entity.ProjectId);
            _databaseUnitOfWork.Contacts.ResetStatistics(entity.OrganisationId, entity.ContactId);
            if (entity.ContactId != entity.PersonnelContactId.GetValueOrDefault(0))
            {
                // This means that the contact being removed isn't an individual, so replace reset the statistics for the individual too
                _databaseUnitOfWork.Contacts.ResetStatistics(entity.OrganisationId, entity.PersonnelContactId.GetValueOrDefault(0));
            }
        }

        public void DeleteContact(long organisationId, long id)
        {
            // Same refusal rules as Delete, but the row is found by organisation and row id, so a
            // contact with several rows on one project can be removed one row at a time.
            var entity = Context.ProjectContacts.SingleOrDefault(x => x.OrganisationId == organisationId && x.Id == id);
            if (entity == null || entity.IsManager || entity.IsPrimary || entity.IsInvoice)
            {
                throw new Exception("This project contact can't be removed");
            }

            Context.ProjectContacts.Remove(entity);

            _databaseUnitOfWork.Projects.ResetStatistics(entity.OrganisationId, entity.ProjectId);
            _databaseUnitOfWork.Contacts.ResetStatistics(entity.OrganisationId, entity.ContactId);
            if (entity.ContactId != entity.PersonnelContactId.GetValueOrDefault(0))
            {
                // This means that the contact being removed isn't an individual, so replace reset the statistics for the individual too
                _databaseUnitOfWork.Contacts.ResetStatistics(entity.OrganisationId, entity.PersonnelContactId.GetValueOrDefault(0));
            }
        }

        public ProjectContact SetAsInvoiceContactById(long organisationId, long projectId, long id)
        {
            // Sets only this row's invoice flag; other invoice rows of the project keep theirs.
            // Single throws unless exactly one row matches the project and id.
            var projectContact = Context.ProjectContacts.Single(x => x.ProjectId == projectId && x.Id == id);
            projectContact.IsInvoice = true;

            return projectContact;
        }

        public ProjectContact SetAsProjectManagerById(long organisationId, long projectId, long id)
        {
            // Sets manager and reactivates the row if needed; other manager rows of the project
            // are left as they are.
            var projectContact = Context.ProjectContacts.Single(x => x.ProjectId == projectId && x.Id == id);
            projectContact.IsManager = true;

            if (projectContact.IsActive == false)
            {
                projectContact.IsActive = true;
            }

            return projectContact;
        }

        public ProjectContact SetAsPrimaryContactById(long organisationId, long projectId, long id)
        {
            // SingleOrDefault throws if the project already has more than one primary row; the
            // current primary is cleared only when it is a different row.
            var primaryProjectContact = Context.ProjectContacts.SingleOrDefault(x => x.OrganisationId == organisationId && x.ProjectId == projectId && x.IsPrimary);
            if (primaryProjectContact != null && primaryProjectContact.Id != id)
            {
                primaryProjectContact.IsPrimary = false;
            }

            // Single throws if the target row does not exist in this organisation and project.
            var projectContact = Context.ProjectContacts.Single(x => x.OrganisationId == organisationId && x.ProjectId == projectId && x.Id == id);
            projectContact.IsPrimary = true;

            return projectContact;
        }

        public void RemoveFromInvoiceContact(long projectId, long contactId)
        {
            // Found by contact id, so Single throws if the contact has zero or several rows on the
            // project.
            var projectContact = Context.ProjectContacts.Single(x => x.ProjectId == projectId && x.ContactId == contactId);
            projectContact.IsInvoice = false;
        }

        public void RemoveFromInvoiceContactById(long organisationId, long id)
        {
            var projectContact = Context.ProjectContacts.Where(x => x.OrganisationId == organisationId && x.Id == id).SingleOrDefault();
            projectContact.IsInvoice = false;
        }

        public void UpdateContactRole(long projectId, long contactId, long? roleId, bool hasPortalAccess)
        {
            // Overwrites role and portal access together; a null roleId clears the role.
            var projectContact = Context.ProjectContacts.Single(x => x.ProjectId == projectId && x.ContactId == contactId);
            projectContact.ContactRoleId = roleId;
            projectContact.HasPortalAccess = hasPortalAccess;
        }

        public void UpdateCareOf(long id, long organisationId, long projectId, long contactId, bool isCareOf)
        {
            // All four keys must match exactly one row, or Single throws.
            var projectContact = Context.ProjectContacts.Single(x => x.Id == id && x.OrganisationId == organisationId && x.ProjectId == projectId && x.ContactId == contactId);
            projectContact.IsCareOf = isCareOf;
        }

        public void UpdateContactPortalAccess(long id, long organisationId, long projectId, long contactId, bool hasPortalAccess)
        {
            // Every row of this contact on the project is updated, whatever its role or personnel
            // contact; if none exist, nothing changes.
            var projectContacts = Context.ProjectContacts.Where(x => x.OrganisationId == organisationId && x.ProjectId == projectId && x.ContactId == contactId).ToList();
            // IF the contact being editing isn't on the project as an individual, it's probably a company.
            // In this case, there are potentially multiple personnel contacts of that company that we need to edit rows for too
            foreach (var eachProjectContact in projectContacts)
            {

                eachProjectContact.HasPortalAccess = hasPortalAccess;
                // LastPortalAccessDate is reset on each row, not just the portal flag.
                eachProjectContact.LastPortalAccessDate = null;
                // We want the security matrix to generate again when people in the matrix login again
            }
        }

        public Int64 GetTotal(long projectId, bool? active = null)
        {
            // Counts rows of the project; the optional filter is on the project's IsActive, not
            // the row's, and every row shares the project, so the result is either the full count
            // or zero.
            var query = ContactsQuery(projectId);
            if (active.HasValue)
            {
                query = query.Where(x => x.Project.IsActive == active);
            }
            return query.Count();
        }
        #endregion

        #region GetExsisting (Company Or Individual On Project)
        public ProjectContact GetExsisting(long organisationId, long projectId, long contactId, long? personnnelContactId)
        {
            // Stage-manager rows are excluded, and the personnel id is part of the match, so a
            // company link and an individual link for the same contact are told apart; the first
            // match is returned.
            return Context.ProjectContacts.Where(o => o.OrganisationId == organisationId &&
                                                      o.ProjectId == projectId &&
                                                      o.ContactId == contactId &&
                                                      o.PersonnelContactId == personnnelContactId &&
                                                      o.IsStageManager == false)
                                          .FirstOrDefault();
        }
        #endregion

        #region GetProjectContactRecords
        /// <summary>
        /// Explicit interface implementation, callable only through IProjectContactRepository; rows
        /// are matched by PersonnelContactId, not ContactId.
        /// </summary>
        IList<ProjectContact> IProjectContactRepository.GetProjectContactRecords(Int64 organisationId, Int64 projectId, Int64 contactId)
        {
            var query = Context.ProjectContacts.Where(o => o.OrganisationId == organisationId &&
                                                      o.ProjectId == projectId &&
                                                      o.PersonnelContactId == contactId).ToList();

            return query;
        }
        #endregion

        #region GetPortalContacts
        public IList<ProjectContact> GetPortalContacts(long organisationId, long projectId)
        {
            // Only active rows with portal access, loaded with project, contact, parent contact
            // and role for display.
            return Context.ProjectContacts
                .Include(p => p.Project)
                .Include(p => p.Contact)
                .Include(p => p.Contact.ParentContact)
                .Include(p => p.ContactRole)
                .Where(r => r.OrganisationId == organisationId && r.ProjectId == projectId && r.HasPortalAccess == true && r.IsActive == true)
                .ToList();
        }
        #endregion

        #region GetMultipleById
        /// <summary>
        /// Rows whose id is in the list; an empty list yields an empty result.
        /// </summary>
        public IList<ProjectContact> GetMultipleById(long organisationId, long projectId, List<long> projectContactIds)
        {
            return Context.ProjectContacts
                .Include(p => p.Project)
                .Include(p => p.Contact)
                .Include(p => p.Contact.ParentContact)
                .Include(p => p.ContactRole)
                .Where(r => r.OrganisationId == organisationId && r.ProjectId == projectId && projectContactIds.Contains(r.Id) == true)
                .ToList();
        }

        /// <summary>
        /// Matches on PersonnelContactId only; inactive rows, rows tied to a stage and rows with a
        /// null personnel contact are excluded.
        /// </summary>
        public IList<ProjectContact> GetMultipleByContactId(long organisationId, long projectId, List<long> contactIds)
        {
            return Context.ProjectContacts
                .Include(p => p.Project)
                .Include(p => p.Contact)
                .Include(p => p.Contact.ParentContact)
                .Include(p => p.ContactRole)
                .Where(r => r.OrganisationId == organisationId && r.ProjectId == projectId && r.IsActive == true && r.StageId == null && r.PersonnelContactId != null && contactIds.Contains(r.PersonnelContactId.Value) == true)
                .ToList();
        }
        #endregion

        #region GetForPortal
        public IPagingList<ProjectContact> GetForPortal(PortalContactsCriteria criteria)
        {
            // Portal listing: always limited to active, non-stage rows of one project, then
            // narrowed by access level, search, exclusions and the caller's external-user rules.
            var query = Context.ProjectContacts
                .Include(p => p.Contact)
                .Include(p => p.PersonnelContact)
                .Include(p => p.ContactRole);

            query = query.Where(eachContact => eachContact.OrganisationId == criteria.OrganisationId && eachContact.ProjectId == criteria.ProjectId && eachContact.IsActive == true && eachContact.StageId == null);

            // A positive minimum, e.g. 2, keeps levels 2 and up and drops null levels, since the
            // comparison is false for null; a null or zero minimum keeps null levels and any level
            // of zero or more, so only negative levels are dropped.
            if (criteria.MinPortalAccessLevel != null && criteria.MinPortalAccessLevel != 0)
            {
                query = query.Where(eachContact => eachContact.PortalAccessLevel >= criteria.MinPortalAccessLevel.Value);
            }
            else
            {
                query = query.Where(eachContact => eachContact.PortalAccessLevel == null || eachContact.PortalAccessLevel.Value >= 0);
            }

            if (!string.IsNullOrWhiteSpace(criteria.Search))
            {
                // Same substring search as GetPaged; Project is not eagerly loaded here, but the
                // SQL join still lets its name be searched.
                query = query.Where(eachContact => eachContact.Contact.Email.Contains(criteria.Search)
                || eachContact.Contact.Name.Contains(criteria.Search)
                || eachContact.Project.Name.Contains(criteria.Search)
                || eachContact.PersonnelContact.Name.Contains(criteria.Search)
                );
            }

            if (criteria.ExcludeProjectContactIds != null)
            {
                // Rows whose id is in the exclusion list are removed; a null list means no
                // exclusion.
                query = query.Where(eachContact => criteria.ExcludeProjectContactIds.Contains(eachContact.Id) == false);
            }

            // Internal users skip this block and see every row left by the filters above.
            if (criteria.IsExternalUser)
            {
                // If user is of type individual, only contact with IsStaff = true & current contact should be found 
                if (criteria.IsIndividual)
                {
                    query = query.Where(eachContact => eachContact.Contact.IsStaff || eachContact.ContactId == criteria.CurrentContactId);
                }
                // If user is of regular external type and associated with parentcontactid, only contact with IsStaff = true & matching parent contact id should be found 
                else if (criteria.ParentContactId != null && criteria.ParentContactId > 0)
                {
                    query = query.Where(eachContact => eachContact.Contact.IsStaff || eachContact.PersonnelContact.ParentContactId == criteria.ParentContactId);
                }
            }

            // Always sorted by contact name before paging.
            query = query.OrderBy(x => x.Contact.Name);

            return query.ToPagingList(criteria, true);
        }
        #endregion

        #region GetManagers
        public List<ProjectContact> GetManagers(long organisationId, long projectId)
        {
            // Active manager rows of the project; an inactive manager is not returned.
            return Context.ProjectContacts
                .Where(eachProjectContact => eachProjectContact.OrganisationId == organisationId
                                             && eachProjectContact.ProjectId == projectId
                                             && eachProjectContact.IsActive == true
                                             && eachProjectContact.IsManager == true).ToList();
        }
        #endregion

        #region GetProjectContactsForUpdatingBrokenProjectManagers
        public IQueryable<ProjectContact> GetProjectContactsForUpdatingBrokenProjectManagers(long organisationId)
        {
            // Returned as an unexecuted query of rows flagged as both manager and stage manager,
            // so the caller can narrow it further or enumerate and change the rows against this
            // context.
            return Context.ProjectContacts
                .Where(x => x.IsManager == true && x.IsStageManager == true && x.OrganisationId == organisationId);
        }
        #endregion

    }
}
