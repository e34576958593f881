/*
 * Manages the remuneration record for each staff member and the history entries made from it,
 * using the database unit of work. Get returns the stored record or a new default one, with the
 * history listed newest first. CreateOrUpdate adds a history entry when it creates a record, and
 * on update only when the effective date changes. Deleting acts on single history entries by id.
 */
using Bralario.Business.Common.Abstract;
using Bralario.Business.Practice.Abstract;
using Bralario.Data.Abstract;
using Bralario.Infrastructure.Abstract;
using Bralario.L10n;
using Bralario.Models;
using System.Collections.Generic;
using System.Linq;

namespace Bralario.Business.Practice.Concrete
{
    public class RemunerationService : IRemunerationService
    {
        IDatabaseUnitOfWork _db;
        INotificationService _notificationService;

        public RemunerationService(
            IDatabaseUnitOfWork db,
            INotificationService notificationService)
        {
            _db = db;
            _notificationService = notificationService;
        }

        public IList<Remuneration> GetAll(long organisationId, long staffId)
        {
            return _db.Remunerations.GetAll(organisationId, staffId);
        }

        public Remuneration Get(long organisationId, long staffId, long relationId)
        {
            // The lookup uses staffId alone, and relationId only fills the default record.
            var remuneration = _db.Remunerations.GetByStaffId(organisationId, staffId);
            if (remuneration == null)
            {
                remuneration = new Remuneration
                {
                    RemunerationTypeId = 1,
                    StaffId = staffId,
                    RelationId = relationId,
                    OrganisationId = organisationId
                };
            }
            // Sorting by descending Id lists the most recently created history entries first.
            remuneration.RemunerationHistory = remuneration.RemunerationHistory.OrderByDescending(a => a.Id).ToList();
            return remuneration;
        }

        public void CreateOrUpdate(Remuneration remuneration)
        {
            if (remuneration.Id == 0)
            {
                // The new record is saved before its first history entry is built from the entity
                // the repository returns.
                var entity = _db.Remunerations.Create(remuneration);
                _db.SaveChanges();
                var history = _db.RemunerationHistory.CreateFromRemuneration(entity);
                // The caller's object receives the staff and relation ids recorded on the history
                // entry.
                remuneration.StaffId = history.StaffId;
                remuneration.RelationId = history.RelationId;
                _db.SaveChanges();
                return;
            }
            var entityBeforeUpdateForCheck = _db.Remunerations.Get(remuneration.OrganisationId, remuneration.Id);
            // Only the calendar date is compared, so the same day at another time adds no history,
            // while a different day records the incoming values.
            if (entityBeforeUpdateForCheck.EffectiveDate.Date != remuneration.EffectiveDate.Date)
            {
                _db.RemunerationHistory.CreateFromRemuneration(remuneration);
            }
            _db.Remunerations.Update(remuneration);
            _db.SaveChanges();
        }

        public RemunerationHistory GetRemunerationHistory(long organisationId, long id)
        {
            return _db.RemunerationHistory.Get(organisationId, id);
        }

        public void Delete(long organisationId, long id)
        {
            var entity = _db.RemunerationHistory.Get(organisationId, id);
            // A missing entry throws KeyNotFoundException with the localized not-found text
            // instead of deleting nothing.
            if (entity == null)
            {
                throw new KeyNotFoundException(Strings.RecordNotFound);
            }
            _db.RemunerationHistory.DeleteHistoryById(organisationId, id);
            _db.SaveChanges();
        }
    }
}
