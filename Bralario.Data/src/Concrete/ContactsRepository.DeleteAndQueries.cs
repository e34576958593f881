/*
 * Deletes a contact together with its dependent rows and answers read queries over one
 * organisation's contacts, as one part of the partial ContactsRepository class. Most queries start
 * from the contacts set filtered by organisation, either directly or through
 * OrganisationContactsQueryable and contactsQuery. They project rows into light item, header,
 * import or dashboard types, and some are paged through ToPagingList. The IsUsedFor and
 * BelongsToChats checks report whether other records still point at a contact.
 * GetPersonnelStatistics runs one raw SQL query over its own ADO.NET connection rather than
 * through the context.
 */
using Bralario.Data.Abstract;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Infrastructure.Models;
using Bralario.Models;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.SqlClient;
using System.Linq;
using System.Configuration;
using System.Data;
using System;
using ContactTypes = Bralario.Infrastructure.Models.ContactTypeEnum;
using ParentTypes = Bralario.Infrastructure.WellKnownConstants.TagParentType;

namespace Bralario.Data.Concrete
{
    public partial class ContactsRepository : EfRepository<IPracticeDbContext, Contact>, IContactsRepository
    {
        /// <summary>
        /// Marks the contact and the rows that depend on it for removal in the context: roles,
        /// contact-type tags, address links with their addresses, and import mappings. It then
        /// resets statistics on the parent contact and on the organisation. The contact must exist
        /// in the organisation; otherwise FirstOrDefault yields null and reading ParentContact
        /// throws before anything else happens.
        /// </summary>
        public void Delete(long organisationId, long id)
        {
            // cascade deletes
            foreach (ContactRole rel in Context.ContactRoles.Where(x => x.OrganisationId == organisationId && x.ContactId == id))
            {
                // roles
                Context.ContactRoles.Remove(rel);
            }

            // Tags are shared by several parent kinds, so ParentTypeId must be matched as well as
            // ParentId; without it, a tag of another kind that has the same numeric id would be
            // removed.
            foreach (var tag in Context.Tags.Where(x => x.ParentTypeId == (long)ParentTypes.Contact && x.OrganisationId == organisationId && x.ParentId == id))
            {
                Context.Tags.Remove(tag);
            }

            // this will be fetching contact addresses so work behind the scene will be addresses deleted
            var assignedAddresses = Context.ContactAddresses.Where(a => a.ContactId == id).ToList();
            // The links are loaded into a list first, so the loop walks a fixed set while removals
            // change the context. Each link's Address is removed along with the link itself.
            foreach(var assigned in assignedAddresses) {
                Context.Addresses.Remove(assigned.Address);
                Context.ContactAddresses.Remove(assigned);
            }

            foreach (var mapping in Context.ConnectImportContactMappings.Where(m => m.ContactId == id).ToList()) {
                Context.ConnectImportContactMappings.Remove(mapping);
            }

            // The contact is read before it is removed so that its ParentContact reference is
            // still available for the statistics reset below.
            var contact = Context.Contacts.Where(x => x.OrganisationId == organisationId && x.Id == id).FirstOrDefault();

            if (contact.ParentContact != null) {
                this.ResetStatistics(contact.ParentContact.OrganisationId, contact.ParentContact.Id);
            }

            Context.Contacts.Remove(contact);


            // Runs after the removals so that every cascade step above has been staged before the
            // organisation's statistics are reset.
            _parentUnitOfWork.Organisations.ResetStatistics(organisationId);
        }


        /// <summary>
        /// Keeps only company and individual contact types, so contacts of any other type, such as
        /// sub-offices and personnel, are left out. The result is sorted by name for pick lists and
        /// has no active filter.
        /// </summary>
        public IList<ContactItem> GetActiveItemsWithoutSubContacts(long organisationId)
        {
            return Context.Contacts.Where(x => x.OrganisationId == organisationId)
                .Where(x => x.ContactTypeId == (long)ContactTypes.ContactCompany || x.ContactTypeId == (long)ContactTypes.Individual)
                .OrderBy(x => x.Name)
                .Select(x => new ContactItem
                {
                    Value = (int)x.Id,
                    Text = x.Name,
                    Address = x.AddressHome
                })
                .ToList();
        }


        /// <summary>
        /// Returns unpaged headers for every contact that OrganisationContactsQueryable yields for
        /// the organisation.
        /// </summary>
        public IList<ContactHeader> GetAll(long organisationId)
        {
            var contacts = OrganisationContactsQueryable(organisationId);  // Security checks
            return SelectHeader(contacts).ToList();
        }

        /// <summary>
        /// Builds the choices for a contact's parent. Because &amp;&amp; binds tighter than ||, a
        /// row passes if it is the current parent, even when inactive or of another type, or if it
        /// is an active company or individual. For example, with parentContactId 7 pointing to an
        /// inactive sub-office, 7 still appears, so an existing assignment stays selectable.
        /// </summary>
        public IList<ListItem> GetAvailableParentContacts(long organisationId, long? currentContactId = null, long? parentContactId = null)
        {
            var contacts = OrganisationContactsQueryable(organisationId);

            contacts = contacts.Where(x => parentContactId != null && x.Id == parentContactId || x.IsActive && (x.ContactTypeId == (long)ContactTypes.ContactCompany || x.ContactTypeId == (long)ContactTypes.Individual));

            // Drops the contact being edited, so a contact can never be offered as its own parent.
            if (currentContactId != null) {
                contacts = contacts.Where(x => x.Id != currentContactId.Value);
            }

            return contacts
                .Select(s => new ListItem
                {
                    Value = s.Id,
                    Text = s.Name
                })
                .ToList();
        }

        /// <summary>
        /// Pages a flat projection for import matching, with parent, name parts, staff flag,
        /// security level, type and card id. It passes true as the second argument of
        /// OrganisationContactsQueryable, unlike GetAll.
        /// </summary>
        public IPagingList<ContactItemForImport> GetForImport(long organisationId, PagingCriteria pagingCriteria) {


            return OrganisationContactsQueryable(organisationId, true)
                .Select(eachContact => new ContactItemForImport {
                    Id = eachContact.Id,
                    ParentContactId = eachContact.ParentContactId,
                    Name = eachContact.Name,
                    OrganisationId = eachContact.OrganisationId,
                    FirstName = eachContact.FirstName,
                    LastName = eachContact.LastName,
                    IsStaff = eachContact.IsStaff,
                    SecurityLevelId = eachContact.SecurityLevelId,
                    ContactTypeId = eachContact.ContactTypeId,
                    CardId = eachContact.CardId
                })
                .ToPagingList(pagingCriteria);
        }


        /// <summary>
        /// Returns every staff contact in the organisation, active or not, as full entities.
        /// </summary>
        public IList<Contact> GetAllStaff(long organisationId)
        {
            return Context.Contacts
                .Where(c => c.OrganisationId == organisationId
                            && c.IsStaff == true)
                .ToList();
        }

        /// <summary>
        /// Only active staff are returned, ordered by first name and then last name, so two staff
        /// members with the same first name are ordered by surname.
        /// </summary>
        public IList<StaffDashboard> GetStaffForDashboard(long organisationId)
        {
            return Context.Contacts.Where(c => c.OrganisationId == organisationId
                                        && c.IsStaff == true
                                        && c.IsActive == true)
                                    .OrderBy(s => s.FirstName)
                                    .ThenBy(s => s.LastName)
                                    .Select(s => new StaffDashboard
                                    {
                                        Id = s.Id,
                                        ContactTypeId = s.ContactTypeId,
                                        Name = s.Name,
                                        Email = s.Email,
                                        UserName = s.UserName,
                                    }).ToList();
        }
        /// <summary>
        /// The search filter applies only when criteria is present and Search has text. A blank or
        /// whitespace search returns the whole organisation list, paged.
        /// </summary>
        public IPagingList<ContactHeader> GetAllWithSearch(long organisationId, FilterCriteria criteria)
        {
            var contacts = OrganisationContactsQueryable(organisationId, false);  // Security checks

            if (criteria != null && !string.IsNullOrWhiteSpace(criteria.Search)) {
                contacts = contacts.Where(x => x.Name.Contains(criteria.Search));
            }

            return SelectHeader(contacts).ToPagingList(criteria);
        }

        /// <summary>
        /// Applies the list filters in turn: name search, active state, role, and the first
        /// character of the name. Each filter narrows the same query before it is paged.
        /// </summary>
        public IPagingList<ContactHeader> GetPagedAll(ContactListCriteria criteria)
        {
            var contacts = OrganisationContactsQueryable(criteria.OrganisationId); // Security checks

            if (!string.IsNullOrWhiteSpace(criteria.Search)) {
                contacts = contacts.Where(x => x.Name.Contains(criteria.Search));
            }
            
            // A null ActiveId defaults to the true value, so an unset filter shows active contacts
            // only. The false value shows inactive ones. Any other value matches neither branch
            // and leaves both kinds in the list.
            if (criteria.ActiveId.GetValueOrDefault(true.ToInt()) == true.ToInt()) {
                contacts = contacts.Where(x => x.IsActive == true);
            } else if (criteria.ActiveId.GetValueOrDefault(true.ToInt()) == false.ToInt()) {
                contacts = contacts.Where(x => x.IsActive == false);
            }
      
            // A null or zero RoleId applies no role filter. Any other id keeps contacts that hold
            // at least one role with that id.
            if (criteria.RoleId.GetValueOrDefault() != 0) {
                contacts = contacts.Where(x => x.Roles.Any(c => c.RoleId == criteria.RoleId));
            }

            // Each named band filters on the first character of Name, for example PToR keeps names
            // starting with P, Q or R. VToZ covers five letters and 0To9 covers ten digits. An
            // unrecognised value matches no branch and leaves the list unfiltered, and names
            // beginning with any other character appear only when no band is chosen.
            if (!string.IsNullOrEmpty(criteria.StartsWithRange)) {

                if (criteria.StartsWithRange == "AToC") {
                    contacts = contacts.Where(x => x.Name.StartsWith("A") || x.Name.StartsWith("B") || x.Name.StartsWith("C"));
                }

                if (criteria.StartsWithRange == "DToF") {
                    contacts = contacts.Where(x => x.Name.StartsWith("D") || x.Name.StartsWith("E") || x.Name.StartsWith("F"));
                }

                if (criteria.StartsWithRange == "GToI") {
                    contacts = contacts.Where(x => x.Name.StartsWith("G") || x.Name.StartsWith("H") || x.Name.StartsWith("I"));
                }

                if (criteria.StartsWithRange == "JToL") {
                    contacts = contacts.Where(x => x.Name.StartsWith("J") || x.Name.StartsWith("K") || x.Name.StartsWith("L"));
                }

                if (criteria.StartsWithRange == "MToO") {
                    contacts = contacts.Where(x => x.Name.StartsWith("M") || x.Name.StartsWith("N") || x.Name.StartsWith("O"));
                }

                if (criteria.StartsWithRange == "PToR") {
                    contacts = contacts.Where(x => x.Name.StartsWith("P") || x.Name.StartsWith("Q") || x.Name.StartsWith("R"));
                }

                if (criteria.StartsWithRange == "SToU") {
                    contacts = contacts.Where(x => x.Name.StartsWith("S") || x.Name.StartsWith("T") || x.Name.StartsWith("U"));
                }

                if (criteria.StartsWithRange == "VToZ") {
                    contacts = contacts.Where(x => x.Name.StartsWith("V") || x.Name.StartsWith("W") || x.Name.StartsWith("X") || x.Name.StartsWith("Y") || x.Name.StartsWith("Z"));
                }

                if (criteria.StartsWithRange == "0To9") {
                    contacts = contacts.Where(x => x.Name.StartsWith("0") || x.Name.StartsWith("1") || x.Name.StartsWith("2") || x.Name.StartsWith("3") || x.Name.StartsWith("4") || x.Name.StartsWith("5") || x.Name.StartsWith("6") || x.Name.StartsWith("7") || x.Name.StartsWith("8") || x.Name.StartsWith("9"));
                }

            }

            return SelectHeader(contacts).ToPagingList(criteria);
        }

        /// <summary>
        /// Finds the contact by key alone, with no organisation check. Find looks among the
        /// entities already tracked by the context before querying the database. Clean is applied
        /// to the returned entity before it goes back to the caller.
        /// </summary>
        public Contact GetById(long contactId)
        {
            var query = Context.Contacts.Find(contactId);
            query.Clean();
            return query;
        }

        /// <summary>
        /// Returns null when the id is not among the rows that contactsQuery yields for the
        /// organisation.
        /// </summary>
        public ListItem GetItemById(long organisationId, long contactId)
        {
            return contactsQuery(organisationId).Where(x => x.Id == contactId)
                .Select(x => new ListItem
                {
                    Value = (int)x.Id,
                    Text = x.Name
                })
                .FirstOrDefault();
        }

        /// <summary>
        /// Several contacts in one organisation can share a user name, and one is chosen in this
        /// order: highest BaseAccessLevel first, with no security level counting as 0, then active
        /// before inactive, then staff before non-staff.
        /// </summary>
        public Contact GetContactByUserName(long organisationId, string userName)
        {
            return Context.Contacts.Include(x => x.SecurityLevel).Where(x => x.OrganisationId == organisationId)
                                                               .Where(x => x.UserName == userName)
                                                               .OrderByDescending(x => x.SecurityLevel != null ? x.SecurityLevel.BaseAccessLevel : 0)
                                                               .ThenByDescending(x => x.IsActive)
                                                               .ThenByDescending(x => x.IsStaff)
                                                               .FirstOrDefault();
        }
        /// <summary>
        /// Filters the loaded staff list in memory. Contacts with no security level are kept, and
        /// those whose BaseAccessLevel is 0 or below are dropped along with inactive ones.
        /// </summary>
        public IList<Contact> GetActiveStaff(long organisationId)
        {
            return GetAllStaff(organisationId).Where(x => x.IsActive && (x.SecurityLevel == null || x.SecurityLevel.BaseAccessLevel > 0)).ToList();
        }

        public long GetActiveTotal(long organisationId)
        {
            return contactsQuery(organisationId).Where(c => c.IsActive == true).Count(); 
        }

        /// <summary>
        /// Counts active direct children of the given contact, of any contact type.
        /// </summary>
        public long GetSubContactsActiveTotal(long organisationId, long id)
        {
            return contactsQuery(organisationId).Where(c => c.ParentContactId == id && c.IsActive == true).Count();
        }

        /// <summary>
        /// Like GetSubContactsActiveTotal, but counts only children of the sub-office type.
        /// </summary>
        public long GetSubOfficesActiveTotal(long organisationId, long id)
        {
            return contactsQuery(organisationId).Where(c => c.ParentContactId == id && c.ContactTypeId == (long)ContactTypes.SubOffice && c.IsActive == true).Count();
        }

        /// <summary>
        /// Like GetSubContactsActiveTotal, but counts only children of the personnel type.
        /// </summary>
        public long GetPersonnelActiveTotal(long organisationId, long id)
        {
            return contactsQuery(organisationId).Where(c => c.ParentContactId == id && c.ContactTypeId == (int)ContactTypes.Personnel && c.IsActive == true).Count();
        }

        /// <summary>
        /// Returns the header of the contact whose id is given, or null when it is not in the
        /// organisation.
        /// </summary>
        public ContactHeader GetParentDetailsByContact(long organisationId, long contactId)
        {
            var contacts = contactsQuery(organisationId).Where(x => x.Id == contactId);
            return SelectHeader(contacts).FirstOrDefault();
        }

        /// <summary>
        /// The contact counts as used when an active project link names it either as the project
        /// contact or as the personnel contact.
        /// </summary>
        public bool IsUsedForProject(long organisationId, long id)
        {
            if(Context.ProjectContacts.Where(p => p.OrganisationId == organisationId && p.IsActive == true && (p.ContactId == id || p.PersonnelContactId == id)).FirstOrDefault() != null) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// True when any contact in the organisation, active or not, has this contact as its
        /// parent.
        /// </summary>
        public bool IsUsedForParentContact(long organisationId, long id)
        {
            if(Context.Contacts.Where(p => p.OrganisationId == organisationId && p.ParentContactId == id).FirstOrDefault() != null) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// An invoice uses the contact either as its billed contact or as its attention contact.
        /// </summary>
        public bool IsUsedForInvoice(long organisationId, long id)
        {
            if(Context.Invoices.Where(p => p.OrganisationId == organisationId && (p.ContactId == id || p.AttentionId == id)).FirstOrDefault() != null) {
                return true;
            }
            return false;
        }


        /// <summary>
        /// True when any note link in the organisation has this contact as its chat contact.
        /// </summary>
        public bool BelongsToChats(long organisationId, long id)
        {
            return Context.NoteLinks.Any(link => link.OrganisationId == organisationId && link.ChatContactId == id);
        }

        public bool IsUsedForBill(long organisationId, long id)
        {
            return false;
        }

        /// <summary>
        /// True when any rate variation in the organisation is tied to the contact.
        /// </summary>
        public bool IsUsedForRateVariation(long organisationId, long id)
        {
            if(Context.RateVariations.Where(p => p.OrganisationId == organisationId && p.ContactId == id).FirstOrDefault() != null) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Gathers invoice totals and counts of bills, projects, personnel, notes, documents,
        /// images and rate variations for one contact in a single round trip. The outer FROM with
        /// its WHERE ties the result to the organisation, while each subquery filters on ContactId
        /// alone. In the project counts, the status test sits in the LEFT JOIN condition and COUNT
        /// skips nulls, so a contact with no matching projects still gives 0 rather than losing its
        /// row.
        /// </summary>
        public ContactStatistics GetPersonnelStatistics(long OrganisationId, long ContactId)
        {
            ContactStatistics stats = new ContactStatistics();


            using (SqlCommand cmd = new SqlCommand(@"
                       SELECT 
                           (SELECT isnull(SUM(TotalIncTax),0)
                              FROM Invoices i
                             where i.ContactId = @ContactId and i.Status <> 'DRAFT') InvoiceTotal,
                           (SELECT isnull(SUM(OwingIncTax),0)
                              FROM Invoices i
                             where i.ContactId = @ContactId and i.Status = 'OWING') UnpaidInvoiceTotal,
                           (SELECT isnull(count(b.Id),0)
                              FROM Bills b
                             where ContactId = @ContactId) BillCount,
		                    (select isnull(count(activeProjects.Id),0)
			                    from Contacts Contact
			                    left join ProjectContacts pc on pc.PersonnelContactId = Contact.Id
			                    left join Projects ActiveProjects on activeProjects.Id = pc.ProjectId and activeProjects.StatusTypeId in (20, 10)
			                    where Contact.Id = @ContactId) ActiveProjectCount,
		                    (select isnull(count(CompletedProjects.Id),0)
			                    from Contacts Contact
			                    left join ProjectContacts pc on pc.PersonnelContactId = Contact.Id
			                    left join Projects CompletedProjects on CompletedProjects.Id = pc.ProjectId and CompletedProjects.StatusTypeId = 60
			                    where Contact.Id = @ContactId) CompletedProjectCount,
		                    (select count(Contact.Id)
			                    from Contacts Contact
			                    where Contact.ParentContactId = @ContactId and IsActive = 1) as PersonnelCount,
		                    (select count(Links.ContactId)
			                    from NoteLinks Links
			                    where Links.ContactId = @ContactId) NoteCount,
		                    (select count(Docs.ContactId)
			                    from Documents Docs
			                    where Docs.ContactId = @ContactId
                                and Docs.IsActive = 1) DocCount,
                            (select count(Images.ContactId)
			                    from Documents Images
			                    where Images.ContactId = @ContactId
                                and Images.IsActive = 1
                                and (Extension like '%.jpg' or Extension like '%.jpeg' or Extension like '%.bmp' or Extension like '%.gif' or Extension like '%.png' )) ImagesCount,
		                    (select count(Variations.ContactId)
			                    from RateVariations Variations
			                    where Variations.ContactId = @ContactId) as RateVariationCount
                      FROM Contacts c
                      where c.id = @ContactId and c.OrganisationId = @OrganisationId
                "))
            {
                cmd.CommandType = CommandType.Text;

                // The command and this connection are disposed at the end of their using blocks.
                using (SqlConnection connection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString)) {

                    cmd.Connection = connection;
                    cmd.Parameters.Add(new SqlParameter("@ContactId", ContactId));
                    cmd.Parameters.Add(new SqlParameter("@OrganisationId", OrganisationId));

                    // Fill opens the closed connection and closes it again once the table is
                    // loaded. Any failure, whether a SQL error, a missing row or a bad conversion,
                    // is caught and swallowed, so the caller always receives a ContactStatistics
                    // object, possibly with fields left at their defaults.
                    try {
                        DataSet dataset = new DataSet();
                        SqlDataAdapter adapter = new SqlDataAdapter(cmd);
                        adapter.Fill(dataset, "DATA");

                        if (dataset.Tables.Count > 0) {
                            // The outer select is driven by "FROM Contacts c where c.id =
                            // @ContactId" in the organisation, so an id with no contact row there
                            // gives a table with zero rows and Rows[0] throws; the catch below then
                            // returns stats with every field at its default.
                            var row = dataset.Tables[0].Rows[0];
                            // The two money sums are converted with Convert.ToInt32, while the
                            // counts go through the IntValue row helper.
                            stats.InvoiceTotal = Convert.ToInt32(row["InvoiceTotal"]);
                            stats.UnpaidInvoiceTotal = Convert.ToInt32(row["UnpaidInvoiceTotal"]);
                            stats.BillCount = row.IntValue("BillCount");
                            stats.ActiveProjectCount = row.IntValue("ActiveProjectCount");
                            stats.CompletedProjectCount = row.IntValue("CompletedProjectCount");
                            stats.PersonnelCount = row.IntValue("PersonnelCount");
                            stats.NoteCount = row.IntValue("NoteCount");
                            stats.DocCount = row.IntValue("DocCount");
                            stats.ImagesCount = row.IntValue("ImagesCount");
                            stats.RateVariationCount = row.IntValue("RateVariationCount");
                        }
                    }
                    catch (Exception) {

                    }

                }

            }

            return stats;
        }

        /// <summary>
        /// Matches the address against any of the four email fields or EmailDomain, among active
        /// contacts only. There is no ordering, so when several contacts match, the database
        /// decides which one is returned.
        /// </summary>
        public Contact GetByEmail(long OrganisationId, string email)
        {
            return _db.Contacts
                      .Where(o => o.OrganisationId == OrganisationId && (o.Email == email || o.Email2 == email || o.Email3 == email || o.Email4 == email || o.EmailDomain == email) && o.IsActive)
                      .FirstOrDefault();
        }

        /// <summary>
        /// Compares only the primary Email field and includes inactive contacts, returning all
        /// matches.
        /// </summary>
        public List<Contact> GetAllByPrimaryEmail(long OrganisationId, string email)
        {
            return _db.Contacts.Where(o => o.OrganisationId == OrganisationId && o.Email == email).ToList();
        }

        /// <summary>
        /// Lowercasing both sides makes the name match ignore case, for example "Acme Ltd" matches
        /// "ACME LTD". Only active contacts are searched, and the first match is returned with no
        /// ordering.
        /// </summary>
        public Contact FindCompanyTypeContactByName(long organisationId, string name)
        {
            return _db.Contacts.Where(o => o.OrganisationId == organisationId && o.IsActive && o.Name.ToLower() == name.ToLower()).FirstOrDefault();
        }
    }
}
