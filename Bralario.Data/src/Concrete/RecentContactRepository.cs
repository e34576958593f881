/*
 * Keeps a per-organisation history of recently used contacts for each login, working on the shared
 * practice database context. Lookups by record id also require the organisation to match, so a row
 * from another organisation counts as absent. Add, update and delete only change entities tracked
 * by the context and nothing here saves them, so the caller must commit afterwards. Each bulk
 * delete loads its matches with ToList before the private helper removes them.
 */
using Bralario.Infrastructure.Concrete;
using System.Collections.Generic;
using System.Linq;
using Bralario.Data.Abstract;
using Bralario.Models;
using System.Data.Entity;
using Bralario.L10n;
using Bralario.Resources;


namespace Bralario.Data.Concrete
{
    public class RecentContactRepository : IRecentContactRepository
    {
        /// <summary>
        /// Shared with the caller; every change made here stays pending on this context.
        /// </summary>
        private IPracticeDbContext _context;
        public RecentContactRepository(IPracticeDbContext context)
        {
            _context = context;
        }

        /// <summary>
        /// Throws KeyNotFoundException rather than returning null when no row matches both ids;
        /// Update relies on this.
        /// </summary>
        public RecentContact GetById(long organisationId, long id)
        {
            // retrieve database record
            var dbRecentContact = _context.RecentContact.AsQueryable()
                .Where(i => i.OrganisationId == organisationId && i.Id==id).FirstOrDefault();

            // check that the record exists
            if (dbRecentContact == null)
                throw new KeyNotFoundException(Strings.RecordNotFound);

            return dbRecentContact;
        }

        public void AddHistory(RecentContact RecentContact)
        {
            _context.RecentContact.Add(RecentContact);
        }

        /// <summary>
        /// Removes every recent-contact row of the organisation, whichever login it belongs to.
        /// </summary>
        public void ClearHistoryForOrganisation(long organisationId, long SynergyLoginId)
        {
            var staleHistory = from x in this._context.RecentContact where x.OrganisationId == organisationId select x;
            // Loading first means removal walks a list rather than a live query over the set being
            // changed.
            var staleHistoryList = staleHistory.ToList();

            foreach (RecentContact x in staleHistoryList)
            {
                this._context.RecentContact.Remove(x);
            }
        }

        /// <summary>
        /// Include loads each row's Contact in the same query so callers can read it without
        /// further lookups; a user with no history gets an empty list.
        /// </summary>
        public IList<RecentContact> FindForCurrentUser(long organisationId, long SynergyLoginId)
        {
            IList<RecentContact> list = this._context.RecentContact.AsQueryable()
                                .Where(i => i.OrganisationId == organisationId && i.SynergyLoginId == SynergyLoginId)
                                .Include(i => i.Contact)
                                .ToList();
            return list;
        }

        /// <summary>
        /// Loads the stored row through GetById, so a missing or foreign-organisation id throws,
        /// then copies ContactId and Sequence onto the tracked entity and returns it.
        /// </summary>
        public RecentContact Update(RecentContact RecentContact)
        {
            //update the recent contact
            var recentContactDb = this.GetById(RecentContact.OrganisationId, RecentContact.Id);
            recentContactDb.ContactId = RecentContact.ContactId;
            recentContactDb.Sequence = RecentContact.Sequence;
            recentContactDb.Sequence = RecentContact.Sequence;
            return recentContactDb;
        }

        /// <summary>
        /// Unlike GetById, a missing record is ignored instead of throwing.
        /// </summary>
        public void Delete(long organisationId, long id)
        {
            RecentContact RecentContact = this._context.RecentContact.AsQueryable()
                .Where(i => i.OrganisationId == organisationId && i.Id == id).FirstOrDefault();
            if (RecentContact != null)
            {
                this._context.RecentContact.Remove(RecentContact);
            }
        }

        public void DeleteUser(long SynergyLoginId)
        {
            var history = from x in this._context.RecentContact where x.SynergyLoginId == SynergyLoginId select x;
            var historyList = history.ToList();
            DeleteHistoryCollection(historyList);
        }

        public void DeleteUser(string UserName)
        {
            var history = from x in this._context.RecentContact where x.UserName == UserName select x;
            var historyList = history.ToList();
            DeleteHistoryCollection(historyList);
        }

        private void DeleteHistoryCollection(List<RecentContact> RecentContacts)
        {
            foreach (RecentContact x in RecentContacts)
            {
                this._context.RecentContact.Remove(x);
            }
        }

        public void DeleteHistoryByContactId(long OrganisationId, long ContactId)
        {
            var history = from x in this._context.RecentContact where x.OrganisationId == OrganisationId && x.ContactId == ContactId select x;
            var historyList = history.ToList();
            DeleteHistoryCollection(historyList);
        }

    }
}
