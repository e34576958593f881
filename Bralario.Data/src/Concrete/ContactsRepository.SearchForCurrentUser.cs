/*
 * Searches, lists and deletes contacts. Some of the work goes through the EF context and some
 * through raw SQL. The current user's search runs a name query over the active organisations where
 * that user is active staff. It then runs a tag query over the same staff scope and folds the tag
 * matches into the name results by contact id. Each SQL query opens its own connection from the
 * "DefaultConnection" string and binds the user name and the %-wrapped search text as parameters.
 * SelectHeader turns contact queries into header rows for GetRecentSubContacts, and CanBeDeleted
 * tests the references that stand in the way of removing a contact.
 */
using Bralario.Data.Abstract;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Infrastructure.Models;
using Bralario.Models;
using System.Data.SqlClient;
using System.Configuration;

namespace Bralario.Data.Concrete
{
    public partial class ContactsRepository : EfRepository<IPracticeDbContext, Contact>, IContactsRepository
    {
        /// <summary>
        /// Only adds a projection to the query, so it is translated and run in the database when
        /// the caller enumerates it. Example: a contact with a null ParentContactId gets ParentId
        /// 0, so callers cannot tell "no parent" from a parent with id 0.
        /// </summary>
        private IQueryable<ContactHeader> SelectHeader(IQueryable<Contact> query)
        {
            // Address is the first linked address whose ContactAddressTypeId is 10, or null if
            // there is none. Roles become ListItems pairing the role name with its id, cast to
            // int.
            return query.Select(x => new ContactHeader
            {
                Id = x.Id,
                OrganisationId = x.OrganisationId,
                Name = x.Name,
                FirstName = x.FirstName,
                LastName = x.LastName,
                UserName = x.UserName,
                CardId = x.CardId,
                IsStaff = x.IsStaff,
                ContactTypeId = x.ContactTypeId,
                IsActive = x.IsActive,
                Email = x.Email,
                Phones = x.Phones,
                ParentId = (x.ParentContactId == null ? 0 : x.ParentContactId.Value),

                Address = x.ContactAddress.Where(a => a.ContactAddressTypeId == 10).Select(a => a.Address).FirstOrDefault(),
                Roles = x.Roles.Select(r => new ListItem { Text = r.Role.Name, Value = (int)r.Role.Id }),
                ABN = x.ABN
            });
        }

        /// <summary>
        /// Runs up to four separate existence queries and returns false at the first one that finds
        /// a reference; true means none of them did. Only references inside the same organisation
        /// are checked, so a reference from another organisation does not block deletion.
        /// </summary>
        private bool CanBeDeleted(long organisationId, long contactId)
        {
            // Blocks deletion while any contact in the organisation has this contact as its
            // parent.
            if (Context.Contacts.Any(x => x.OrganisationId == organisationId && x.ParentContactId == contactId))
            {
                return false;
            }

            // Blocks deletion while this contact is some contact's account manager.
            if (Context.Contacts.Any(x => x.OrganisationId == organisationId && x.AccountManagerId == contactId))
            {
                return false;
            }

            // Blocks deletion while some contact in the organisation reports to this contact.
            if (Context.Contacts.Any(x => x.OrganisationId == organisationId && x.ReportsToId == contactId))
            {
                return false;
            }

            // Blocks deletion while this contact is linked to any project in the organisation.
            if (Context.ProjectContacts.Any(x => x.OrganisationId == organisationId && x.ContactId == contactId))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Builds one result per returned row from the name query, with contact, organisation,
        /// parent and address details. mergeTagSearch then appends tag-only matches to the same
        /// list and adds tags to the results already in it.
        /// </summary>
        public List<ContactSearchResult> SearchAllForCurrentUser(string search)
        {
            List<ContactSearchResult> searchList = new List<ContactSearchResult>();
            // The Staff self-join limits rows to organisations where the current user is an active
            // staff member. The ParentContact left join reports 0 and empty strings when the
            // parent is missing, inactive or staff. The address left join keeps contacts that have
            // no type-10 address and leaves their address columns null. The same contact can
            // appear more than once if these joins match several rows.
            using (SqlCommand cmd = new SqlCommand(@"
                    select 
	                    Contacts.id as [ContactID]
	                    , Contacts.Name as [Contact]
	                    , Contacts.CardId as [CardID]
	                    , Organisations.Name [Organisation]
	                    , Organisations.Id as [OrganisationId] 
	                    , Organisations.Slug
	                    , Organisations.HasLogo     
	                    , Organisations.OrganisationLogo as [Logo]
                        , IsNull(ParentContact.id, 0) as [ParentContactID]
                        , isNull(ParentContact.Name,'') as [ParentContact]
	                    , ISNULL(ParentContact.cardid, '') as [ParentCardID]
                        , contacts.FormalTitle
                        , contacts.phone
                        , contacts.Email
                        , contacts.website
                        , addresses.address1
                        , addresses.Address2
                        , addresses.town
                        , addresses.[state]
                        , addresses.zipcode 
                        , addresses.Country
                    from 
	                    Contacts
						left outer join Contacts ParentContact on Contacts.ParentContactId = ParentContact.Id and ParentContact.IsActive = 1 and ParentContact.IsStaff = 0
	                    inner join Organisations on Contacts.OrganisationId = Organisations.Id
						inner join Contacts Staff on Staff.OrganisationId = Organisations.Id and Staff.IsStaff = 1 and Staff.IsActive = 1 and Staff.UserName = @1
                        left outer join ContactAddresses on contacts.Id = ContactAddresses.ContactId and ContactAddresses.ContactAddressTypeId = 10
                        left outer join Addresses on ContactAddresses.AddressId = addresses.Id
                    where 
	                    Contacts.IsActive = 1
                        and Organisations.IsActive = 1
						and Contacts.IsStaff = 0
	                    and (Contacts.name like @2 or Contacts.firstname like @2 or Contacts.lastname like @2)
                    order by
	                    Organisations.Name
	                    , Contacts.Name
                "
                ))
            {
                cmd.CommandType = System.Data.CommandType.Text;
                using (SqlConnection TheConnection = new SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString))
                {
                    cmd.Connection = TheConnection;

                    // The staff scope comes from the context's current user, not from a parameter,
                    // so this search always reflects whoever is signed in.
                    cmd.Parameters.Add(new SqlParameter("@1", Context.CurrentUser.UserName.ToString()));
                    // Wrapping the text in % makes LIKE match it anywhere in the name. Example:
                    // "ann" becomes "%ann%", which matches "Joanne". An empty search becomes "%%",
                    // which matches any non-null name.
                    cmd.Parameters.Add(new SqlParameter("@2", "%" + search + "%"));
                    try
                    {
                        System.Data.DataSet data = new System.Data.DataSet();
                        var dataAdapter = new System.Data.SqlClient.SqlDataAdapter(cmd);
                        // Fill opens the closed connection itself and closes it again afterwards,
                        // which is why Open is never called.
                        dataAdapter.Fill(data, "DATA");
                        if (data.Tables.Count > 0)
                        {
                            foreach (System.Data.DataRow row in data.Tables[0].Rows)
                            {
                                ContactSearchResult result = new ContactSearchResult();
                                result.ContactID = row.LongValue("ContactID");
                                result.Contact = row.StringValue("Contact");
                                result.CardID = row.StringValue("CardID");
                                result.OrganisationId = row.LongValue("OrganisationId");
                                result.Organisation = row.StringValue("Organisation");
                                result.Slug = row.StringValue("Slug");
                                result.Logo = row.StringValue("Logo");
                                result.HasLogo = row.BooleanValue("HasLogo");
                                result.ParentContactID = row.LongValue("ParentContactID");
                                result.ParentContact = row.StringValue("ParentContact");
                                result.ParentCardID = row.StringValue("ParentCardID");
                                // The FormalTitle column is stored in the FormatTitle property.
                                result.FormatTitle = row.StringValue("FormalTitle");
                                result.Phone = row.StringValue("Phone");
                                result.Website = row.StringValue("Website");
                                result.Email = row.StringValue("Email");
                                result.Address1 = row.StringValue("Address1");
                                result.Address2 = row.StringValue("Address2");
                                result.Town = row.StringValue("Town");
                                result.State = row.StringValue("State");
                                result.Zipcode = row.StringValue("Zipcode");
                                result.Country = row.StringValue("Country");
                                searchList.Add(result);
                            }
                        }
                    }
                    catch (Exception)
                    {
                        throw;
                    }
                }
            }
            // A failing name query throws above, so the tag search only adds to complete name
            // results.
            return mergeTagSearch(search, searchList);
        }

        /// <summary>
        /// Adds to the list it is given and returns that same instance. Only tags attached to
        /// contacts (ParentTypeId 3) whose text contains the search are read, within the same staff
        /// scope as the name query.
        /// </summary>
        private List<ContactSearchResult> mergeTagSearch(string search, List<ContactSearchResult> results)
        {
            using (SqlCommand cmd = new SqlCommand(@"
                    select 
	                    Contacts.id as [ContactID]
	                    , Contacts.Name as [Contact]
	                    , Contacts.CardId as [CardID]
	                    , Organisations.Name [Organisation]
	                    , Organisations.Id as [OrganisationId] 
	                    , Organisations.Slug
	                    , Organisations.HasLogo
	                    , Organisations.OrganisationLogo as [Logo]
                        , IsNull(ParentContact.id, 0) as [ParentContactID]
                        , isNull(ParentContact.Name,'') as [ParentContact]
	                    , ISNULL(ParentContact.cardid, '') as [ParentCardID]
						, Tags.[Text] as [Tag]
                    from 
	                    Contacts
						left outer join Contacts ParentContact on Contacts.ParentContactId = ParentContact.Id and ParentContact.IsActive = 1 and ParentContact.IsStaff = 0
	                    inner join Organisations on Contacts.OrganisationId = Organisations.Id
						inner join Contacts Staff on Staff.OrganisationId = Organisations.Id and Staff.IsStaff = 1 and Staff.IsActive = 1 and Staff.UserName = @1
                    	inner join tags on Contacts.id = tags.ParentId and tags.ParentTypeId = 3 and tags.[text] like @2
					where 
	                    Contacts.IsActive = 1
						and Contacts.IsStaff = 0
                    order by
	                    Organisations.Name
	                    , Contacts.Name
                "
                ))
            {
                cmd.CommandType = System.Data.CommandType.Text;
                using (SqlConnection TheConnection = new SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString))
                {
                    cmd.Connection = TheConnection;

                    cmd.Parameters.Add(new SqlParameter("@1", Context.CurrentUser.UserName.ToString()));
                    cmd.Parameters.Add(new SqlParameter("@2", "%" + search + "%"));
                    try
                    {
                        System.Data.DataSet data = new System.Data.DataSet();
                        var dataAdapter = new System.Data.SqlClient.SqlDataAdapter(cmd);
                        dataAdapter.Fill(data, "DATA");
                        if (data.Tables.Count > 0)
                        {
                            foreach (System.Data.DataRow row in data.Tables[0].Rows)
                            {
                                // Tags that are blank after trimming are ignored, so they neither
                                // add a contact nor add an empty tag.
                                string tag = row.StringValue("Tag").Trim();
                                if (!String.IsNullOrEmpty(tag))
                                {
                                    // A linear lookup by contact id, run once for each tag row. A
                                    // contact already found by name gets its tags added to that
                                    // result instead of a second entry. Example: contact 42
                                    // matched by name and tagged "vip" and "vip-gold" gives one
                                    // result with both tags for the search "vip".
                                    var result = results.Where(p => p.ContactID == row.LongValue("ContactID")).FirstOrDefault();
                                    // Contacts matched only by tag are created from the first
                                    // matching row and reused for later rows. Their phone, email,
                                    // website and address fields are left unset. They are appended
                                    // after all name results, so the list is sorted within each
                                    // group but not across the two groups.
                                    if (result == null)
                                    {
                                        result = new ContactSearchResult();
                                        result.ContactID = row.LongValue("ContactID");
                                        result.Contact = row.StringValue("Contact");
                                        result.CardID = row.StringValue("CardID");
                                        result.OrganisationId = row.LongValue("OrganisationId");
                                        result.Organisation = row.StringValue("Organisation");
                                        result.Slug = row.StringValue("Slug");
                                        result.Logo = row.StringValue("Logo");
                                        result.HasLogo = row.BooleanValue("HasLogo");
                                        result.ParentContactID = row.LongValue("ParentContactID");
                                        result.ParentContact = row.StringValue("ParentContact");
                                        result.ParentCardID = row.StringValue("ParentCardID");
                                        results.Add(result);
                                    }
                                    result.Tags.Add(tag);
                                }
                            }
                        }
                    }
                    catch (Exception)
                    {
                        throw;
                    }
                }
            }
            return results;
        }

        /// <summary>
        /// Takes a contact relation id and removes that relation, every role of the related
        /// contact, and the contact itself. The removals are only marked on the context, because
        /// nothing here saves changes.
        /// </summary>
        public void DeleteContact(long contactRelationId)
        {
            var relation = Context.ContactRelations.Where(x => x.Id == contactRelationId).FirstOrDefault();
            // The contact id is read before the relation is removed.
            var contactId = relation.Contact.Id;
            Context.ContactRelations.Remove(relation);

            foreach (var role in Context.ContactRoles.Where(x => x.ContactId == contactId))
            {
                Context.ContactRoles.Remove(role);
            }

            var contact = Context.Contacts.Where(x => x.Id == contactId).FirstOrDefault();
            Context.Contacts.Remove(contact);

            // Organisation statistics are reset by way of the parent unit of work, using the
            // organisation id of the contact just marked for removal.
            _parentUnitOfWork.Organisations.ResetStatistics(contact.OrganisationId);
        }

        /// <summary>
        /// The parent's sub-contacts as headers, most recently updated first; a null total returns
        /// all of them.
        /// </summary>
        public IList<ContactHeader> GetRecentSubContacts(long parentContactId, int? total)
        {
            // The sort is applied before Take, so the limit keeps the most recently updated
            // sub-contacts rather than an arbitrary subset.
            var query = Context.Contacts.Where(x => x.ParentContactId == parentContactId).OrderByDescending(x => x.UpdatedDate).AsQueryable();
            if (total.HasValue)
            {
                query = query.Take(total.Value);
            }
            return SelectHeader(query).ToList();
        }

        /// <summary>
        /// One page of the active non-staff contacts whose name, first name or last name contains
        /// the search text, in the active organisations where the user is active staff (the same
        /// scope as SearchAllForCurrentUser), ordered by organisation and contact name.
        /// </summary>
        public IPagingList<ContactView> GetPagedContactsForSearch(string userName, string search, long page, long pageSize)
        {
            // Left as a query, not a list, so it becomes a subquery of the search below and both
            // run in one database round trip.
            var organisationIds = Context.Contacts
                .Where(s => s.UserName == userName && s.IsStaff && s.IsActive && s.Organisation.IsActive)
                .Select(s => s.OrganisationId);

            // The name filter, the sort and the projection all run in the database. ToPagingList
            // receives the page and page size cast to int.
            return Context.Contacts
                .Where(c => organisationIds.Contains(c.OrganisationId) && c.IsActive && !c.IsStaff
                            && (c.Name.Contains(search) || c.FirstName.Contains(search) || c.LastName.Contains(search)))
                .OrderBy(c => c.Organisation.Name)
                .ThenBy(c => c.Name)
                .Select(c => new ContactView
                {
                    Id = c.Id,
                    Name = c.Name,
                    CardId = c.CardId,
                    Email = c.Email,
                    OrganisationId = c.OrganisationId,
                    OrganisationName = c.Organisation.Name,
                    Slug = c.Organisation.Slug
                })
                .ToPagingList((int)page, (int)pageSize);
        }
    }
}
