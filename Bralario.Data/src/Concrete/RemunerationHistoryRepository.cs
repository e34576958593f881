/*
 * Maintains the dated history of staff remuneration settings, kept in step with the Remuneration
 * records it copies. Each time a remuneration changes, CreateFromRemuneration closes off that
 * remuneration's existing history and adds a new current, unlocked record starting at its
 * effective date. Deleting a history record reverses this: the latest remaining record becomes
 * current again and its values are copied back onto the remuneration. Queries filter on
 * organisation id, and all changes stay pending on the context until the caller saves it.
 */
using Bralario.Infrastructure.Concrete;
using System.Collections.Generic;
using System.Linq;
using Bralario.Data.Abstract;
using Bralario.Models;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using Bralario.L10n;


namespace Bralario.Data.Concrete
{
    public class RemunerationHistoryRepository : EfRepository<IPracticeDbContext, RemunerationHistory>, IRemunerationHistoryRepository
    {
        private IPracticeDbContext _context;
        public RemunerationHistoryRepository(IPracticeDbContext context) : base (context)
        {
            _context = context;
        }

        /// <summary>
        /// Returns the staff member's history oldest first by creation date; GetAll returns the
        /// same rows unordered.
        /// </summary>
        public IList<RemunerationHistory> GetByStaffId(long organisationId, long staffId)
        {
             return Context.RemunerationHistory.Where((r => r.OrganisationId == organisationId && r.StaffId == staffId)).OrderBy(d => d.CreatedDate).ToList();
        }

        /// <summary>
        /// Example: with existing history ids 5 and 9, both become non-current and locked, record 9
        /// gets EffectiveDateTo set to the new effective date, and a new current record from that
        /// date is added; with no history, only the new record is added.
        /// </summary>
        public RemunerationHistory CreateFromRemuneration(Remuneration remuneration)
        {
            //Get current setting, and UNDO isCurrent.
            //All are locked for older records, to ensure effectivefrom and effectiveTo are on anything but current setting.
            var recentHistoryRecords = Context.RemunerationHistory.Where(t => t.OrganisationId == remuneration.OrganisationId && t.RemunerationId == remuneration.Id).ToList();
            foreach(var oldHistoryRecord in recentHistoryRecords)
            {
                oldHistoryRecord.IsCurrent = false; //undo isCurrent
                oldHistoryRecord.IsLocked = true;
            }

            //check now to see if any existing historyRecords with RemunerationId == RemunerationHistory.RemunerationId
            var prevHistory = Context.RemunerationHistory.Where(t => t.OrganisationId == remuneration.OrganisationId && t.RemunerationId == remuneration.Id).OrderByDescending(x => x.Id).Take(1).FirstOrDefault();
            if (prevHistory != null)
                prevHistory.EffectiveDateTo = remuneration.EffectiveDate; //<<Effectivefrom, when current history record turned into old record.

            //Start a fresh History record
            var remuneHistory = new RemunerationHistory()
            {
                OrganisationId = remuneration.OrganisationId,
                StaffId = remuneration.StaffId,
                RelationId = remuneration.RelationId,

                IsCurrent = true,
                IsLocked = false,

                ActualCost = remuneration.ActualCost,
                CostPerHour = remuneration.CostPerHour,
                Charge = remuneration.Charge,
                TargetProfit = remuneration.TargetProfit,
                OverheadRate = remuneration.OverheadRate,
                RemunerationId = remuneration.Id,

                RemunerationTypeId = remuneration.RemunerationTypeId,
                EffectiveDateFrom = remuneration.EffectiveDate
            };

            // Returns the entity as added to the context; it is stored only when the caller saves.
            return Context.RemunerationHistory.Add(remuneHistory);
        }

        /// <summary>
        /// Returns null when no record matches, unlike DeleteHistoryById, which throws.
        /// </summary>
        public RemunerationHistory Get(long organisationId, long id)
        {
            return Context.RemunerationHistory.Where((r => r.OrganisationId == organisationId && r.Id == id)).FirstOrDefault();
        }

        public IList<RemunerationHistory> GetAll (long organisationId, long staffId)
        {
            return Context.RemunerationHistory.Where(r => r.OrganisationId == organisationId && r.StaffId == staffId).ToList();
        }

        public void DeleteHistoryById(long organisationId, long id)
        {
            // SingleOrDefault also throws if more than one row matches.
            var entity =  Context.RemunerationHistory.Where((r => r.OrganisationId == organisationId && r.Id == id)).SingleOrDefault();
            if (entity == null)
                throw new KeyNotFoundException(Strings.RecordNotFound);

            if (entity != null)
            {
                // The queries below exclude this id, since the removed row can still come back
                // from the database until the context is saved.
                Context.RemunerationHistory.Remove(entity);

                //Get most recent history record
                var historyRecord = Context.RemunerationHistory.Where(t => t.OrganisationId == organisationId && t.RemunerationId == entity.RemunerationId && t.Id != id).OrderByDescending(t => t.Id).FirstOrDefault();

                // Every remaining record is first locked and marked not current; the latest one is
                // then reopened below.
                var remainingHistoryRecords = Context.RemunerationHistory.Where(t => t.OrganisationId == organisationId && t.RemunerationId == entity.RemunerationId && t.Id != id).ToList();

                //Remaining history records are no longer current and become locked
                foreach (var oldHistoryRecord in remainingHistoryRecords)
                {
                    oldHistoryRecord.IsCurrent = false; //undo isCurrent
                    oldHistoryRecord.IsLocked = true;
                }

                //Remaining history record becomes current again
                if (historyRecord != null)
                {
                    //Revert safeness
                    historyRecord.IsCurrent = true;

                    // Example: if ids 3 and 7 remain, record 7 becomes current and unlocked; if
                    // only record 3 remains, it becomes current but stays locked.
                    historyRecord.IsLocked = remainingHistoryRecords.Count == 1 ? true : false;

                    // For current history record nullify EffectiveTo - gets set for current record when 'update' action is performed.
                    historyRecord.EffectiveDateTo = null;
                }

                //Finally, we need to ensure remuneration saftey settings are moved up to remaining RemunerationHistory record
                var remuneration = Context.Remuneration.Where(r => r.Id == entity.RemunerationId).FirstOrDefault();
                // When no history remains, the remuneration keeps its values; otherwise it takes
                // the latest remaining record's values, using that record's start date as its
                // effective date.
                if (remuneration != null && historyRecord != null)
                {
                    remuneration.ActualCost        = historyRecord.ActualCost;
                    remuneration.Charge            = historyRecord.Charge;
                    remuneration.CostPerHour       = historyRecord.CostPerHour;
                    remuneration.EffectiveDate     = historyRecord.EffectiveDateFrom;
                    remuneration.OverheadRate      = historyRecord.OverheadRate;
                    remuneration.RemunerationTypeId= historyRecord.RemunerationTypeId;
                    remuneration.TargetProfit      = historyRecord.TargetProfit;
                }
            }
        }

    }
}
