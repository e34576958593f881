/*
 * Stores and reads staff pay records for an organisation through Entity Framework, keeping each
 * record's history rows in step with it. Every lookup filters on the organisation id as well as
 * the record or staff id, and a missing record raises KeyNotFoundException with the localised
 * RecordNotFound text. Update copies new values into both the tracked record and its current
 * history row. RestoreFromHistoryId copies a history row's values back onto the record. No method
 * here saves the context, so every change stays pending until the context is saved.
 */
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using Bralario.Data.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.L10n;
using Bralario.Models;

namespace Bralario.Data.Concrete
{
    public class RemunerationRepository : EfRepository<IPracticeDbContext, Remuneration>, IRemunerationRepository
    {
        private IPracticeDbContext _context;

        public RemunerationRepository(IPracticeDbContext context) : base(context)
        {
            _context = context;
        }

        /// <summary>
        /// Returns the first pay record for this staff member with its history eagerly loaded
        /// through Include, or null when there is none.
        /// </summary>
        public Remuneration GetByStaffId(long organisationId, long staffId)
        {
            return Context.Remuneration.Where(r => r.OrganisationId == organisationId && r.StaffId == staffId)
                .Include(x => x.RemunerationHistory).FirstOrDefault();
        }

        /// <summary>
        /// Returns every pay record for the staff member, without history, as a list; the list is
        /// empty when none match.
        /// </summary>
        public IList<Remuneration> GetAll(long organisationId, long staffId)
        {
            return Context.Remuneration.Where(r => r.OrganisationId == organisationId && r.StaffId == staffId).ToList();
        }

        /// <summary>
        /// Returns the entity given by DbSet.Add, which marks it as added to the context.
        /// </summary>
        public Remuneration Create(Remuneration remuneration)
        {
            return Context.Remuneration.Add(remuneration);
        }

        /// <summary>
        /// Looks the record up by organisation and id, so a record from another organisation counts
        /// as not found. It then overwrites the tracked entity's pay fields with the incoming
        /// values.
        /// </summary>
        public void Update(Remuneration remuneration)
        {
            var remunerationToUpdate =
                Context.Remuneration.Where(r => r.OrganisationId == remuneration.OrganisationId && r.Id == remuneration.Id).FirstOrDefault();

            if (remunerationToUpdate == null)
                throw new KeyNotFoundException(Strings.RecordNotFound);

            if (remunerationToUpdate != null)
            {
                remunerationToUpdate.OverheadRate = remuneration.OverheadRate;
                remunerationToUpdate.RemunerationTypeId = remuneration.RemunerationTypeId;
                remunerationToUpdate.ActualCost = remuneration.ActualCost;
                remunerationToUpdate.Charge = remuneration.Charge;
                remunerationToUpdate.CostPerHour = remuneration.CostPerHour;
                remunerationToUpdate.EffectiveDate = remuneration.EffectiveDate;
                remunerationToUpdate.TargetProfit = remuneration.TargetProfit;


                // Finds the history row flagged IsCurrent in the record's history collection. Only
                // that row is kept in step with the record; older history rows are left as they
                // were.
                var remunerationHistoryToUpdate =
                    remunerationToUpdate.RemunerationHistory
                        .Where(
                            h =>
                                h.OrganisationId == remuneration.OrganisationId && h.RemunerationId == remuneration.Id &&
                                h.IsCurrent)
                        .FirstOrDefault();

                // EffectiveDate is not copied here, so the current history row keeps its original
                // EffectiveDateFrom while its amounts follow the edit. When no current row exists,
                // only the record itself changes.
                if (remunerationHistoryToUpdate != null)
                {
                    remunerationHistoryToUpdate.OverheadRate = remuneration.OverheadRate;
                    remunerationHistoryToUpdate.RemunerationTypeId = remuneration.RemunerationTypeId;
                    remunerationHistoryToUpdate.ActualCost = remuneration.ActualCost;
                    remunerationHistoryToUpdate.Charge = remuneration.Charge;
                    remunerationHistoryToUpdate.CostPerHour = remuneration.CostPerHour;
                    remunerationHistoryToUpdate.TargetProfit = remuneration.TargetProfit;
                }
            }
        }

        /// <summary>
        /// Returns null rather than throwing when the id does not belong to the organisation.
        /// </summary>
        public Remuneration Get(long organisationId, long id)
        {
            var rateToGet = Context.Remuneration.Where(r => r.OrganisationId == organisationId && r.Id == id)
                .FirstOrDefault();

            return rateToGet;
        }

        /// <summary>
        /// Throws when the record is absent; otherwise it marks the record for removal in the
        /// context.
        /// </summary>
        public void Delete(long organisationId, long id)
        {
            var remunerationToDelete = Context.Remuneration.Where(r => r.OrganisationId == organisationId

            && r.Id == id).FirstOrDefault();

            if (remunerationToDelete == null)
                throw new KeyNotFoundException(Strings.RecordNotFound);

            Context.Remuneration.Remove(remunerationToDelete);
        }

        /// <summary>
        /// Uses SingleOrDefault, so more than one match throws, and none throws
        /// KeyNotFoundException. The history row's EffectiveDateFrom becomes the record's
        /// EffectiveDate; IsCurrent flags on the history rows are not changed.
        /// </summary>
        public void RestoreFromHistoryId(RemunerationHistory remunerationHistory)
        {
            var rateToRestore = Context.Remuneration
                .Where(r => r.OrganisationId == remunerationHistory.OrganisationId && r.Id == remunerationHistory.RemunerationId).SingleOrDefault();

            if (rateToRestore == null)
                throw new KeyNotFoundException(Strings.RecordNotFound);

            rateToRestore.ActualCost = remunerationHistory.ActualCost;
            rateToRestore.Charge = remunerationHistory.Charge;
            rateToRestore.CostPerHour = remunerationHistory.CostPerHour;
            rateToRestore.EffectiveDate = remunerationHistory.EffectiveDateFrom;
            rateToRestore.OverheadRate = remunerationHistory.OverheadRate;
            rateToRestore.RemunerationTypeId = remunerationHistory.RemunerationTypeId;
            rateToRestore.TargetProfit = remunerationHistory.TargetProfit;
        }

        /// <summary>
        /// The staff and relation ids are set first, so the history row built from the record
        /// carries them too.
        /// </summary>
        public void CreateForNewStaff(Remuneration remuneration, long staffId, long relationId)
        {
            remuneration.StaffId = staffId;
            remuneration.RelationId = relationId;
            // The first history row is marked both current and locked, and it mirrors every pay
            // field of the new record.
            var history = new RemunerationHistory()
            {
                StaffId = remuneration.StaffId,
                RelationId = remuneration.RelationId,
                OrganisationId = remuneration.OrganisationId,
                ActualCost = remuneration.ActualCost,
                Charge = remuneration.Charge,
                CostPerHour = remuneration.CostPerHour,
                EffectiveDateFrom = remuneration.EffectiveDate,
                OverheadRate = remuneration.OverheadRate,
                RemunerationTypeId = remuneration.RemunerationTypeId,
                TargetProfit = remuneration.TargetProfit,
                IsCurrent = true,
                IsLocked = true
            };

            // The history collection must already exist on the entity, or this Add throws. Adding
            // the parent then brings the child row into the context with it.
            remuneration.RemunerationHistory.Add(history);

            Context.Remuneration.Add(remuneration);
        }
    }
}
