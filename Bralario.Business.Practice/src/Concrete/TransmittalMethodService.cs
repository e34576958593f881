/*
 * Handles the per-organisation list of transmittal methods: paged listing, lookup, and create,
 * update and delete through the unit of work. Create and Update run Validate before writing and
 * call SaveChanges only after it passes, so an invalid record leaves nothing pending; Delete
 * confirms the record exists first.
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
    public class TransmittalMethodService : ITransmittalMethodService
    {
        private IDatabaseUnitOfWork db;

        public TransmittalMethodService(IDatabaseUnitOfWork db)
        {
            this.db = db;
        }

        public IPagingList<TransmittalMethod> GetPagedTransmittalMethods(long organisationId, FilterCriteria criteria)
        {
            return db.TransmittalMethods.GetPaged(organisationId, criteria);
        }

        public TransmittalMethod Get(long organisationId, long id)
        {
            return db.TransmittalMethods.GetbyId(organisationId, id);
        }

        public TransmittalMethod Update(TransmittalMethod transmittalMethod)
        {
            this.Validate(transmittalMethod);
            var updatedTransmittalMethod = db.TransmittalMethods.Update(transmittalMethod);
            db.SaveChanges();

            return updatedTransmittalMethod;
        }

        public TransmittalMethod Create(TransmittalMethod transmittalMethod)
        {
            this.Validate(transmittalMethod);
            var newTransmittalMethod = db.TransmittalMethods.Create(transmittalMethod);
            db.SaveChanges();

            return newTransmittalMethod;
        }

        public TransmittalMethod Delete(long organisationId, long id)
        {
            // The record is read before deletion so it can be returned to the caller afterwards.
            var transmittalMethodToDelete = db.TransmittalMethods.GetbyId(organisationId, id);
            // A missing id raises a general exception with the localised not-found message rather
            // than returning null.
            if (transmittalMethodToDelete == null)
            {
                throw new Exception(Strings.RecordNotFound);
            }
            else
            {
                db.TransmittalMethods.Delete(organisationId, id);
                db.SaveChanges();
            }

            return transmittalMethodToDelete;
        }

        private void Validate(TransmittalMethod transmittalMethod)
        {
            // Checks run in order and the first failure throws, so the database uniqueness query
            // only runs once description and organisation are present.
            if (string.IsNullOrEmpty(transmittalMethod.Description))
            {
                throw new Exception(string.Format(Strings.XYZIsRequired, Strings.Description));
            }

            // An OrganisationId of zero counts as missing.
            if (transmittalMethod.OrganisationId == 0)
            {
                throw new Exception(string.Format(Strings.XYZIsRequired, Strings.Organisation));
            }

            // Uniqueness is checked within the organisation and passes the record's own Id too.
            if (!db.TransmittalMethods.IsUniqueDescription(transmittalMethod.OrganisationId, transmittalMethod.Id, transmittalMethod.Description))
            {
                throw new Exception(string.Format(Strings.XYZMustBeUnique, Strings.Description));
            }
        }
    }
}
