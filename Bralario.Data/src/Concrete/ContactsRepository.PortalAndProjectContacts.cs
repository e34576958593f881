/*
 * Answers contact queries for one organisation: which contact or personnel ids are attached to a
 * project, whether an email already belongs to another contact, which contact a portal login maps
 * to for a project, and lists of contacts for pickers, reporting lines and personnel sync.
 * Project-contact filters are chained onto an IQueryable, so each optional condition joins the
 * single database query and only ids are materialised. The portal lookup loads every contact
 * sharing the user name, picks the strongest in memory, and may swap a non-staff login for a
 * personnel contact on that project.
 */
using Unity;
using Bralario.Data.Abstract;
using Bralario.Identity.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Infrastructure.Extensions;
using Bralario.Infrastructure.Models;
using Bralario.Models;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;

namespace Bralario.Data.Concrete
{

    public partial class ContactsRepository : EfRepository<IPracticeDbContext, Contact>, IContactsRepository
    {
        private List<long> GetProjectContactIds(long organisationId, long projectId,
            bool invoiceContactsOnly, int? MinPortalAccessLevel)
        {
            var projectContactIds = new List<long>();
            var proConts = _db.ProjectContacts.Where(l => l.OrganisationId == organisationId && l.ProjectId == projectId);
            // A null level skips the access filter; with 2, rows at level 2 or higher are kept and
            // level 1 rows are dropped.
            if (MinPortalAccessLevel.HasValue)
            {
                proConts = proConts.Where(l => l.PortalAccessLevel >= MinPortalAccessLevel.Value);
            }

            if (invoiceContactsOnly)
            {
                proConts = proConts.Where(l => l.IsInvoice == true);
            }

            // These are the contact ids on the project rows, not the personnel contact ids
            // returned by the method below.
            return proConts.Select(l => l.ContactId).ToList();
        }

        private List<long> GetPersonelProjectContactIds(long organisationId, long projectId,
            bool invoiceContactsOnly, int? MinPortalAccessLevel = null)
        {
            var projectContactIds = new List<long>();
            var proConts = _db.ProjectContacts.Where(l => l.OrganisationId == organisationId && l.ProjectId == projectId);
            if (MinPortalAccessLevel.HasValue)
            {
                proConts = proConts.Where(l => l.PortalAccessLevel >= MinPortalAccessLevel.Value);
            }

            if (invoiceContactsOnly)
            {
                proConts = proConts.Where(l => l.IsInvoice == true);
            }

            // Rows without a personnel contact are removed before reading Value, so the nullable
            // is never read empty.
            return proConts.Where(l => l.PersonnelContactId != null).Select(l => l.PersonnelContactId.Value).ToList();
        }

        public bool IsPrimaryEmailTaken(long organisationId, string primaryEmail, long id)
        {
            // A null or blank email never counts as taken, so any number of contacts may have no
            // email.
            if (String.IsNullOrWhiteSpace(primaryEmail)) return false;

            // The id condition excludes the contact being saved, so re-saving its own unchanged
            // email is not a clash.
            return _db.Contacts.Where(o =>
                 o.OrganisationId == organisationId
                 && o.Id != id
                 && o.Email == primaryEmail
                 ).Any();
        }

        public Contact GetContactByUserNameForPortal(long organisationId, string userName, long projectId)
        {
            var allContacts = Context.Contacts
                .Where(x => x.OrganisationId == organisationId)
                .Where(x => x.UserName == userName)
                .Select(x => x)
                .OrderByDescending(x => x.IsActive)
                .ThenByDescending(x => x.IsStaff)
                .Include(x => x.SecurityLevel)
                .Include(x => x.ProjectContacts)
                .ToList();

            // This in-memory ordering decides the winner: highest BaseSecurityLevel first, then
            // active, then staff contacts.
            Contact loggedInContact = allContacts
                .OrderByDescending(x => x.BaseSecurityLevel)
                .ThenByDescending(x => x.IsActive)
                .ThenByDescending(x => x.IsStaff)
                .FirstOrDefault();

            // Null means no contact in the organisation has this user name; staff logins are
            // returned without any project check.
            if (loggedInContact == null || loggedInContact.IsStaff)
            {
                return loggedInContact;
            }

            // The search covers project rows of every contact with this user name, not only the
            // chosen one, and requires portal access at exactly level 2 on the given project.
            var personellProjectcontact = allContacts
                .SelectMany(pc => pc.ProjectContacts)
                .Where(pc => pc.PersonnelContactId.HasValue && pc.ProjectId == projectId && pc.HasPortalAccess && pc.PortalAccessLevel == 2)
                .FirstOrDefault();

            if (personellProjectcontact != null)
            {
                // The login is then represented by the personnel contact named on that project row
                // instead of the contact that owns the user name.
                return personellProjectcontact.PersonnelContact;
            }

            return loggedInContact;
        }

        public Contact GetContactByIdWithCalAndCost(long organisationId, long contactId)
        {
            // Calendars and staff costs are loaded by Include with the contact; null when the id
            // is not in this organisation.
            return Context.Contacts
                .Include(c => c.ContactCalendars)
                .Include(c => c.StaffCosts)
                .Where(c => (c.Id == contactId && c.OrganisationId == organisationId)).FirstOrDefault();
        }

        public IList<ListItem> GetParentContactList(long organisationId)
        {
            // Only active company, sub-office and individual contacts are offered, as id and name
            // pairs.
            return OrganisationContactsQueryable(organisationId, false)
                .Where(a => a.IsActive && (a.ContactTypeId == (long)ContactTypeEnum.ContactCompany
                                       || a.ContactTypeId == (long)ContactTypeEnum.SubOffice
                                       || a.ContactTypeId == (long)ContactTypeEnum.Individual)
                            )
                .Select(s => new ListItem { Value = s.Id, Text = s.Name }).ToList();
        }

        public long GetCountOfContactsReportToMe(long contactId)
        {
            // Not restricted to an organisation: every contact whose ReportsToId equals contactId
            // is counted.
            return Context.Contacts
                    .Count(x => x.ReportsToId.HasValue && x.ReportsToId.Value == contactId);
        }

        public IList<Contact> GetOrganisationPersonnelByUpdateDate(long organisationId,
            DateTime updateFromDate)
        {
            // Non-staff personnel updated strictly after updateFromDate; one updated exactly at
            // that moment is left out.
            return _db.Contacts.Where(contact => (contact.IsStaff == false) &&
                (contact.UpdatedDate > updateFromDate) && (contact.Organisation.Id == organisationId)
                && contact.ContactTypeId == (long)ContactTypeEnum.Personnel).ToList();
        }
    }
}
