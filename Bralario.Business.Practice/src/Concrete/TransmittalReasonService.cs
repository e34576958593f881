/*
 * Manages transmittal reasons per organisation in the same way as the method service: paged
 * listing, lookup by id, and create, update and delete through the unit of work. Validate guards
 * Create and Update before anything is written, and SaveChanges follows each write so a failed
 * validation commits nothing.
 */
using System;
using Bralario.Business.Practice.Abstract;
using Bralario.Data.Abstract;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;
using Bralario.L10n;

namespace Bralario.Business.Practice.Concrete
{
    public class TransmittalReasonService : ITransmittalReasonService
    {
        private IDatabaseUnitOfWork db;

        public TransmittalReasonService(IDatabaseUnitOfWork db)
        {
            this.db = db;
        }

        public IPagingList<TransmittalReason> GetTransmittalReasons(long organisationId, FilterCriteria criteria)
        {
            return db.TransmittalReasons.GetPaged(organisationId, criteria);
        }

        public TransmittalReason Get(long organisationId, long id)
        {
            return db.TransmittalReasons.GetbyId(organisationId, id);
        }

        public TransmittalReason Update(TransmittalReason transmittalReason)
        {
            // Validation runs before the repository call so a rejected reason is never handed to
            // the unit of work.
            this.Validate(transmittalReason);
            var updatedTransmittalReason = db.TransmittalReasons.Update(transmittalReason);
            db.SaveChanges();

            return updatedTransmittalReason;
        }

        public TransmittalReason Create(TransmittalReason transmittalReason)
        {
            this.Validate(transmittalReason);
            var newTransmittalReason = db.TransmittalReasons.Create(transmittalReason);
            db.SaveChanges();

            return newTransmittalReason;
        }

        public TransmittalReason Delete(long organisationId, long id)
        {
            // Fetching first lets Delete return the removed reason and throw the localised
            // not-found error for an unknown id instead of deleting nothing.
            var transmittalReasonToDelete = db.TransmittalReasons.GetbyId(organisationId, id);
            if (transmittalReasonToDelete == null)
            {
                throw new Exception(Strings.RecordNotFound);
            }
            else
            {
                db.TransmittalReasons.Delete(organisationId, id);
                db.SaveChanges();
            }

            return transmittalReasonToDelete;
        }

        private void Validate(TransmittalReason transmittalReason)
        {
            // A null or empty description fails here; the first failing check throws, so the
            // database uniqueness query runs only after both cheap checks pass.
            if (string.IsNullOrEmpty(transmittalReason.Description))
            {
                throw new Exception(string.Format(Strings.XYZIsRequired, Strings.Description));
            }

            // Zero is treated as no organisation.
            if (transmittalReason.OrganisationId == 0)
            {
                throw new Exception(string.Format(Strings.XYZIsRequired, Strings.Organisation));
            }

            // The check is scoped to the organisation and also receives this reason's Id.
            if (!db.TransmittalReasons.IsUniqueDescription(transmittalReason.OrganisationId, transmittalReason.Id, transmittalReason.Description))
            {
                throw new Exception(string.Format(Strings.XYZMustBeUnique, Strings.Description));
            }
        }
    }
}
