/*
 * Builds name-ordered contact queries for one organisation. The summary search narrows the
 * Contacts set by optional criteria; when a project is given it switches to the project's links,
 * loaded through the parent unit of work. It then maps the rows to ContactSummary with a localized
 * type label and pages the list. A second search pages whole Contact entities that have an email.
 * A queryable helper can leave out the Employee, Contractor and Volunteer types, and
 * GetContactName builds a display name from the name fields.
 */
using Bralario.Data.Abstract;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Security.Claims;
using System.Security.Principal;
using Bralario.L10n;
using KnownContactTypes = Bralario.Infrastructure.Models.ContactTypeEnum;

namespace Bralario.Data.Concrete
{
    public partial class ContactsRepository : EfRepository<IPracticeDbContext, Contact>, IContactsRepository
    {
        /// <summary>
        /// Each criteria filter adds another Where, so they all combine with AND. When criteria is
        /// null, only the organisation filter applies and active state is not filtered.
        /// </summary>
        public IPagingList<ContactSummary> GetContactsAndStaffSummaryWithSearch(long organisationId, ContactListCriteria criteria)
        {
            var query = Context.Contacts.Where(x => x.OrganisationId == organisationId);
            if (criteria != null)
            {
                if (!string.IsNullOrWhiteSpace(criteria.Search))
                { 
                    query = query.Where(x => x.Name.Contains(criteria.Search));
                }

                // ContactTypeIds is read without a null check, so the criteria must carry a list,
                // even an empty one.
                if (criteria.ContactTypeIds.Count > 0)
                {
                    query = query.Where(x => criteria.ContactTypeIds.Contains(x.ContactTypeId));
                }

                // The parent filter applies only when no project is given; with a project,
                // membership filtering below replaces it.
                if (criteria.ParentContactId > 0 && criteria.ProjectId == 0)
                {
                    if (criteria.IncludeParent)
                    {
                        query = query.Where(x => x.ParentContactId == criteria.ParentContactId ||
                                                    x.Id == criteria.ParentContactId);
                    }
                    else
                    {
                        query = query.Where(x => x.ParentContactId == criteria.ParentContactId);
                    }
                }

                if (criteria.ProjectId > 0 )
                {
                    var projectContactIds = new List<long>();
                    // Project links are loaded into memory and filtered there; only the resulting
                    // id list reaches the database query, as a Contains.
                    var projectContacts = _parentUnitOfWork.ProjectContacts.GetByProjectId(organisationId, criteria.ProjectId).ToList();
                    // Null and true both keep active links only; false keeps only inactive ones.
                    // For example, ProjectContactActiveState null with links A (active) and B
                    // (inactive) keeps A.
                    if (criteria.ProjectContactActiveState == true || criteria.ProjectContactActiveState == null)
                    {
                        projectContacts = projectContacts.Where(eachProjectContact => eachProjectContact.IsActive).ToList();
                    }
                    else
                    {
                        projectContacts = projectContacts.Where(eachProjectContact => eachProjectContact.IsActive == criteria.ProjectContactActiveState.Value).ToList();
                    }

                    if (criteria.InvoiceContactsOnly)
                    {
                        projectContacts = projectContacts.Where(eachProjectContact => eachProjectContact.IsInvoice).ToList();
                    }

                    // When Personnel is among the requested types, contacts match on each link's
                    // PersonnelContactId instead of its ContactId, and links without a personnel
                    // id are dropped. The type filter above still applies as well.
                    if (criteria.ContactTypeIds.Contains((long)KnownContactTypes.Personnel))
                    {
                        projectContactIds = projectContacts.Where(eachProjectContact => eachProjectContact.PersonnelContactId.HasValue).Select(eachProjectContact => eachProjectContact.PersonnelContactId.Value).ToList();
                        query = query.Where(c => c.OrganisationId == organisationId && projectContactIds.Contains(c.Id));
                    }
                    else
                    {
                        List<long> validProjectContactIds = projectContacts.Select(pc => pc.ContactId).ToList();
                        query = query.Where(c => validProjectContactIds.Contains(c.Id));
                    }
                }

                if (criteria.MinSecurityLevel > 0)
                {
                    query = query.Where(x => x.SecurityLevel.BaseAccessLevel >= criteria.MinSecurityLevel);
                }

                // Contact active state is filtered only without a project, since project links
                // carry their own active flag. ActiveId null keeps active contacts, 0 keeps
                // inactive ones, and any other value applies no active filter.
                if (criteria.ProjectId <= 0)
                {
                    if (criteria.ActiveId == null)
                    {
                        query = query.Where(x => x.IsActive == true);
                    }
                    else if (criteria.ActiveId == 0)
                    {
                        query = query.Where(x => x.IsActive == false);
                    }
                }
            }
            query = query.OrderBy(c => c.Name);
            var orderContacts = query.OrderBy(c => c.Name);

            // The anonymous projection runs in the database, including the parent name and
            // sub-contact count. AsEnumerable then moves to memory so the private
            // getContactTypeDisplay can run. The full list is built before ToPagingList, so paging
            // happens in memory.
            return (from c in orderContacts
                    select new {
                        c.Id,
                        c.OrganisationId,
                        c.CardId,
                        c.ContactTypeId,
                        c.ParentContactId,
                        ParentContactName = c.ParentContact.Name,
                        PersonnelCount = c.SubContacts.Count(),
                        c.Email,
                        c.Name
                    }).AsEnumerable().Select(c => new ContactSummary
                    {
                        Id = c.Id,
                        OrganisationId = c.OrganisationId,
                        CardId = (c.CardId == null) ? "" : c.CardId,
                        ContactTypeId = c.ContactTypeId,                        
                        Email = c.Email,
                        Name = c.Name,
                        ParentContactID = c.ParentContactId == null ? 0 : c.ParentContactId.Value,
                        ParentContactName = (string.IsNullOrEmpty(c.ParentContactName))? "": c.ParentContactName,
                        PersonnelCount = c.PersonnelCount,
                        TypeDisplay = getContactTypeDisplay(c.ContactTypeId, c.ParentContactId)
                    }).ToList().ToPagingList(criteria);


        }
        /// <summary>
        /// Maps a type id to a localized label, and for companies and individuals also uses whether
        /// a parent exists. For example, ContactCompany with a null or 0 parent gives Company, and
        /// with parent 5 gives Office. Types not listed give an empty string.
        /// </summary>
        private string getContactTypeDisplay(long contactTypeId, long? parentContactId)
        {
            var result = "";
            switch (contactTypeId)
            {
                case (long)KnownContactTypes.ContactCompany:
                    result = parentContactId.GetValueOrDefault(0) == 0 ? Strings.Company : Strings.Office;
                    break;
                case (long)KnownContactTypes.Individual:
                    result = parentContactId.GetValueOrDefault(0) == 0 ? Strings.Individual : Strings.Personnel;
                    break;
                case (long)KnownContactTypes.Personnel:
                    result = Strings.Personnel;
                    break;
                case (long)KnownContactTypes.Volunteer:
                    result = Strings.Volunteer;
                    break;
                case (long)KnownContactTypes.Contractor:
                    result = Strings.Contractor;
                    break;
                case (long)KnownContactTypes.Employee:
                    result = Strings.Employee;
                    break;
            }

            return result;
        }

        public IPagingList<Contact> GetContactsAndStaffWithSearchExcludingNoEmails(long organisationId, FilterCriteria criteria)
        {
            var query = contactsAndStaffQuery(organisationId);
            // Only null emails are removed; an empty email string still passes.
            query = query.Where(o => o.Email != null);
            if (criteria != null && !string.IsNullOrWhiteSpace(criteria.Search))
            {
                query = query.Where(x => x.Name.Contains(criteria.Search));
            }

            // Ordering comes before paging so each page is a stable slice by name.
            query = query.OrderBy(c => c.Name);

            return query.ToPagingList(criteria, true);
        }

        /// <summary>
        /// Companies use Name. Otherwise the order is "First Last", then FirstName or LastName
        /// alone when the other is blank, then UserName when both are blank. For example, FirstName
        /// "Ann" with a blank LastName gives "Ann".
        /// </summary>
        private string GetContactName(Contact entity)
        {
            if (entity.IsCompany)
            {
                return entity.Name;
            }

            if (string.IsNullOrWhiteSpace(entity.FirstName))
            {
                if (string.IsNullOrWhiteSpace(entity.LastName))
                {
                    return entity.UserName;
                }

                return entity.LastName;
            }

            return string.IsNullOrWhiteSpace(entity.LastName) ? entity.FirstName : $"{entity.FirstName} {entity.LastName}";
        }

        /// <summary>
        /// The query is returned unexecuted, so callers can add filters before it runs.
        /// </summary>
        public IQueryable<Contact> OrganisationContactsQueryable(long organisationId, bool includeStaff = false)
        {
            var query = Context.Contacts.Where(x => x.OrganisationId == organisationId);
            if (!includeStaff)
            {
                // With includeStaff false, Employee, Contractor and Volunteer contacts are
                // removed; every other type, including Personnel, stays.
                query = query.Where(x => x.ContactTypeId != (long)KnownContactTypes.Employee
                                        && x.ContactTypeId != (long)KnownContactTypes.Contractor
                                        && x.ContactTypeId != (long)KnownContactTypes.Volunteer);
            }

            query = query.OrderBy(x => x.Name);
            return query;

        }

    }

}
