/*
 * Provides organisation-scoped listing, paging, lookup, creation, update and deletion of payment
 * types on top of the PaymentTypes repository of a shared unit of work. Update and Create pass the
 * entity through Validate first and then call SaveChanges, so a failed check throws before
 * anything is staged or saved. Delete looks the record up, refuses it when it is missing or in
 * use, and hands back the entity it removed.
 */
using Bralario.Business.Practice.Abstract;
using Bralario.Data.Abstract;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.L10n;
using Bralario.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Bralario.Business.Practice.Concrete
{
    public class PaymentTypeService : IPaymentTypeService
    {
        /// <summary>
        /// Unit of work shared by all methods here; each write method stages its change through
        /// this instance and commits it with its own SaveChanges.
        /// </summary>
        private IDatabaseUnitOfWork db;

        public PaymentTypeService(IDatabaseUnitOfWork db) : base()
        {
            this.db = db;
        }
        public IList<PaymentType> All(long organisationId)
        {
            return db.PaymentTypes.All(organisationId);
        }

        public IPagingList<PaymentType> GetPagedPaymentTypes(long organisationId, FilterCriteria criteria)
        {
            return db.PaymentTypes.GetPaged(organisationId, criteria);
        }

        public PaymentType Get(long organisationId, long id)
        {
            return db.PaymentTypes.GetbyId(organisationId, id);
        }

        public PaymentType Update(PaymentType paymentType)
        {
            // Validation runs first so an empty description, zero organisation or duplicate
            // description throws before the repository sees the change.
            Validate(paymentType);
            var retVal = db.PaymentTypes.Update(paymentType);
            db.SaveChanges();
            return retVal;
        }
        public PaymentType Create(long organisationId, PaymentType paymentType)
        {
            // Validate reads the OrganisationId held on the entity, not the organisationId
            // argument that is passed to the repository.
            Validate(paymentType);
            var retVal = db.PaymentTypes.Create(organisationId, paymentType);
            db.SaveChanges();
            return retVal;
        }

        public PaymentType Delete(long organisationId, long id)
        {
            // The entity is fetched before deletion so it can be returned to the caller after it
            // has been removed.
            var obj = db.PaymentTypes.GetbyId(organisationId, id);
            if (obj == null)
                throw new Exception(Strings.RecordNotFound);
            // A payment type the repository reports as used is never deleted; the message fills
            // the localized format with the payment type label.
            if (db.PaymentTypes.IsUsed(organisationId, id))
                throw new Exception(string.Format(Strings.XYZCannotBeDeletedAsItHasBeenUsed, Strings.PaymentType));
            db.PaymentTypes.Delete(organisationId, id);
            db.SaveChanges();
            return obj;
        }

        private void Validate(PaymentType PaymentType)
        {
            if (string.IsNullOrEmpty(PaymentType.Description))
                throw new System.Exception(string.Format(Strings.XYZIsRequired, Strings.Description));
            if (PaymentType.OrganisationId == 0)
                throw new System.Exception(string.Format(Strings.XYZIsRequired, Strings.Organisation));
            // The cheap field checks come first, so this repository query runs only for a
            // non-empty description and non-zero organisation.
            if(!db.PaymentTypes.IsUniqueDescription(PaymentType.OrganisationId, PaymentType.Id, PaymentType.Description))
                throw new System.Exception(string.Format(Strings.XYZMustBeUnique, Strings.Description));
        }
    }
}
