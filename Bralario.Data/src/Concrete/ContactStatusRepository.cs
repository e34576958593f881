/*
 * Stores and queries an organisation's contact statuses through a shared context, and every query
 * filters by organisation id. Onboard seeds two statuses, while Create, Update and Delete stage
 * changes. None of these methods calls a save, so changes stay pending in the context. Create and
 * Update clear the other defaults when a status becomes the default, and Update and Delete hand
 * the default to another active status when the current one loses it. GetDefaultInActive finds a
 * fallback status for inactive contacts, and IsUsed reports whether any contact references a
 * status.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bralario.Data.Abstract;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;
namespace Bralario.Data.Concrete
{
    public class ContactStatusRepository : IContactStatusRepository
    {
        private IPracticeDbContext _context;

        public ContactStatusRepository(IPracticeDbContext context)
        {
            _context = context;
        }

        public void Onboard(long organisationId)
        {
            // Trace markers bracket the seeding, so the onboarding logs show whether this step
            // started and whether it finished.
            TraceLogger.LogTrace($"OnBoarding - {nameof(ContactStatusRepository)}.Onboard - step 1");

            // Active is the default status; NotActive turns off new bills, projects, timesheets
            // and invoices, and marks contacts under it as not active.
            var contactStatuses = new List<ContactStatus>
            {
                new ContactStatus {Name = L10n.Strings.Active, IsDefault = true},
                new ContactStatus {Name = L10n.Strings.NotActive, AllowNewBills = false, AllowNewProjects = false,
                AllowNewTimesheets = false, AllowNewInvoices = false, ContactIsActive = false}
            };

            // Both seeded rows are enabled and tied to the organisation before they are added.
            contactStatuses.ForEach(c => {
                c.IsActive = true;
                c.OrganisationId = organisationId;
                _context.ContactStatus.Add(c);
            });
            TraceLogger.LogTrace($"OnBoarding - {nameof(ContactStatusRepository)}.Onboard - step 2");
        }
        public ContactStatus GetById(long organisationId, long Id)
        {
            // Because it matches on both ids, this returns null for an id that belongs to another
            // organisation.
            return _context.ContactStatus.AsQueryable().FirstOrDefault(i => i.OrganisationId == organisationId && i.Id == Id);
        }

        public IPagingList<ContactStatus> GetPaged(long organisationId, FilterCriteria criteria)
        {
            var query = _context.ContactStatus.AsQueryable().Where(c => c.OrganisationId == organisationId);

            if (!string.IsNullOrWhiteSpace(criteria.Search))
            {
                // Search is a substring match on the name.
                query = query.Where(x => x.Name.Contains(criteria.Search));
            }
            // A missing ActiveId counts as 1, so by default only active statuses are listed; 0
            // lists only inactive ones, and any other value, such as 2, skips this filter and
            // lists both.
            if (criteria.ActiveId.GetValueOrDefault(1) == 1)
            {
                query = query.Where(x => x.IsActive == true);
            }
            else if (criteria.ActiveId.GetValueOrDefault(1) == 0)
            {
                query = query.Where(x => x.IsActive == false);
            }
            // The query is sorted by name before paging, so each page draws from a fixed order.
            query = query.OrderBy(x => x.Name);

            return query.ToPagingList(criteria, true);
        }

        public IList<ContactStatus> GetAll(long organisationId)
        {
            // Unlike GetPaged, this returns inactive statuses too, sorted by name.
            return _context.ContactStatus
                .Where(c => c.OrganisationId == organisationId)
                .OrderBy(p => p.Name).ToList();
        }

        public ContactStatus GetDefault(long organisationId)
        {
            // Returns null if no status in the organisation is flagged as the default.
            return _context.ContactStatus.AsQueryable().FirstOrDefault(i => i.OrganisationId == organisationId && i.IsDefault == true);
        }

        public ContactStatus GetDefaultInActive(long organisationId)
        {
            // finding a contact status which  is not active and also a default one
            var result = _context.ContactStatus.AsQueryable()
                .FirstOrDefault(i => i.OrganisationId == organisationId && i.IsDefault == true && i.ContactIsActive == false && i.IsActive == true);

            // if above query did not find any data then find the any contact status which is not active
            if (result == null)
            {
                result = _context.ContactStatus.AsQueryable()
                    .FirstOrDefault(i => i.OrganisationId == organisationId && i.ContactIsActive == false && i.IsActive == true);
            }

            // if still no data found then find any contact status which is not active
            if(result == null)
            {
                // This last tier also accepts disabled statuses (IsActive false), so null comes
                // back only when no status in the organisation marks contacts as inactive.
                result = _context.ContactStatus.AsQueryable()
                    .FirstOrDefault(i => i.OrganisationId == organisationId && i.ContactIsActive == false);
            }

            return result;
        }

        public ContactStatus Create(ContactStatus contactStatus)
        {
            if (contactStatus.IsDefault)
            {
                // A new default demotes every existing default in the organisation; the new row is
                // added afterwards, so this query doesn't catch it.
                _context.ContactStatus.Where(t => t.OrganisationId == contactStatus.OrganisationId && t.IsDefault == true).ToList().ForEach(t => t.IsDefault = false);
            }
            return _context.ContactStatus.Add(contactStatus);
        }

        public ContactStatus Update(ContactStatus contactStatus)
        {
            // get from database
            var model = _context.ContactStatus.SingleOrDefault(x => x.OrganisationId == contactStatus.OrganisationId && x.Id == contactStatus.Id);
            // The lookup is scoped by organisation, so an id from another organisation fails the
            // same way as a missing one.
            if (model == null)
                throw new KeyNotFoundException(L10n.Strings.RecordNotFound);
            // update the fields

            model.AllowNewBills = contactStatus.AllowNewBills;
            model.AllowNewInvoices = contactStatus.AllowNewInvoices;
            model.AllowNewProjects = contactStatus.AllowNewProjects;
            model.AllowNewTimesheets = contactStatus.AllowNewTimesheets;
            model.ContactIsActive = contactStatus.ContactIsActive;
            model.Name = contactStatus.Name;
            // Only a change in the default flag triggers this work; when both sides agree,
            // IsDefault stays as it is. Example: A is the default and the update sends IsDefault
            // false, so A is cleared and the first active record among the others, in unsorted
            // query order, becomes the default if one exists.
            if (!contactStatus.IsDefault && model.IsDefault)
            {
                model.IsDefault = false;

                var listData = _context.ContactStatus.Where(t => t.OrganisationId == contactStatus.OrganisationId && t.Id != contactStatus.Id).ToList();

                // making all other record's isDefault flag as false
                listData.ForEach(t => { t.IsDefault = false; });

                // making the first active record the default one
                var defaultData = listData.Where(t => t.IsActive == true).FirstOrDefault();
                if (defaultData != null) defaultData.IsDefault = true;
            }
            else if (contactStatus.IsDefault && !model.IsDefault)
            {
                model.IsDefault = true;
                // Promoting this status demotes every other default in the organisation.
                _context.ContactStatus.Where(t => t.OrganisationId == contactStatus.OrganisationId && t.Id != contactStatus.Id && t.IsDefault == true).ToList().ForEach(t => t.IsDefault = false);
            }

            // IsActive is copied after the default handling, which only looks at the stored
            // IsActive of the other rows.
            model.IsActive = contactStatus.IsActive;

            return model;
        }

        public void Delete(long organisationId, long id)
        {
            var model = _context.ContactStatus.SingleOrDefault(x => x.OrganisationId == organisationId && x.Id == id);
            // A missing id, or one from another organisation, is ignored without error.
            if (model != null)
            {
                // The removal is only staged; the removed entity is still read below to decide
                // whether the default must move.
                _context.ContactStatus.Remove(model);

                // updating the IsDefault flag if the record was the default one
                if (model.IsDefault)
                {
                    var listData = _context.ContactStatus.Where(t => t.OrganisationId == organisationId && t.Id != id).ToList();

                    // making all other record's isDefault flag as false
                    listData.ForEach(t => { t.IsDefault = false; });

                    // making the first active record by name the default one
                    var defaultData = listData.OrderBy(t => t.Name).Where(t => t.IsActive == true).FirstOrDefault();
                    if (defaultData != null) defaultData.IsDefault = true;
                }
            }
        }

        public bool IsUniqueName(long organisationId, long id, string name)
        {
            // Excluding id lets an existing status keep its own name on update; any other status
            // with the same exact name makes this false.
            return _context.ContactStatus.Where(c => c.OrganisationId == organisationId && c.Name == name && c.Id != id).FirstOrDefault() == null;
        }

        /// <summary>
        /// Method to check whether the object is already used by someone
        /// </summary>
        /// <param name="organisationId"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public bool IsUsed(long organisationId, long id)
        {
            // True when at least one contact in the organisation references this status.
            return _context.Contacts.AsQueryable().Where(a => a.ContactStatusId == id && a.OrganisationId == organisationId).Count() > 0;
        }
    }
}
