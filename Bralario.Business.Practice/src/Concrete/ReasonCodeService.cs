/*
 * Handles the business rules for an organisation's reason codes on top of the shared database unit
 * of work. Most reads are passed straight to the ReasonCodes repository. GetDefault instead picks
 * the first entry of the full list. Create and Update validate before staging and calling
 * SaveChanges. Delete adds a guard that refuses records the repository reports as used, so a code
 * already referenced stays in place.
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
    public class ReasonCodeService : IReasonCodeService
    {
        /// <summary>
        /// Unit of work from the constructor; every method uses its ReasonCodes repository, and
        /// writes are committed through SaveChanges.
        /// </summary>
        private IDatabaseUnitOfWork db;

        public ReasonCodeService(IDatabaseUnitOfWork db)
        {
            this.db = db;
        }

        public IPagingList<ReasonCode> GetPagedReasonCodes(long organisationId, FilterCriteria criteria)
        {
            return db.ReasonCodes.GetPaged(organisationId, criteria);
        }

        public ReasonCode Get(long organisationId, long id)
        {
            return db.ReasonCodes.GetbyId(organisationId, id);
        }

        /// <summary>
        /// Returns the first element of GetAll, so the default depends on the order that list comes
        /// back in. An organisation with no reason codes gets null.
        /// </summary>
        public ReasonCode GetDefault(long organisationId)
        {
            return db.ReasonCodes.GetAll(organisationId).FirstOrDefault();
        }

        public ReasonCode Update(ReasonCode ReasonCode)
        {
            Validate(ReasonCode);

            var result = db.ReasonCodes.Update(ReasonCode);
            db.SaveChanges();

            return result;
        }

        public ReasonCode Create(ReasonCode ReasonCode)
        {
            Validate(ReasonCode);

            ReasonCode result = db.ReasonCodes.Create(ReasonCode);
            db.SaveChanges();

            return result;
        }

        public ReasonCode Delete(long organisationId, long id)
        {
            var result = db.ReasonCodes.GetbyId(organisationId, id);
            // Existence is checked before usage, so an unknown id reports RecordNotFound rather
            // than the in-use message.
            if (result == null)
                throw new Exception(Strings.RecordNotFound);

            // A code the repository reports as used is never deleted; the exception is thrown
            // before any delete is staged.
            if (db.ReasonCodes.IsUsed(organisationId, id))
            {
                throw new Exception(String.Format(Strings.XYZCannotBeDeletedAsItHasBeenUsed, Strings.ReasonCode));
            }

            db.ReasonCodes.Delete(organisationId, id);
            db.SaveChanges();

            return result;
        }

        /// <summary>
        /// Stops at the first failure: Code required, Description required, OrganisationId not 0,
        /// then Code unique and Description unique within the organisation. For example, an empty
        /// Code with a duplicate Description reports Code required, because presence checks run
        /// before either uniqueness query.
        /// </summary>
        private void Validate(ReasonCode ReasonCode)
        {
            if (String.IsNullOrEmpty(ReasonCode.Code))
                throw new Exception(String.Format(Strings.XYZIsRequired, Strings.Code));

            if (String.IsNullOrEmpty(ReasonCode.Description))
                throw new Exception(String.Format(Strings.XYZIsRequired, Strings.Description));

            if (ReasonCode.OrganisationId == 0)
                throw new Exception(String.Format(Strings.XYZIsRequired, Strings.Organisation));

            // Unique Code
            if (!db.ReasonCodes.IsUniqueCode(ReasonCode.OrganisationId, ReasonCode.Id, ReasonCode.Code))
            {
                throw new Exception(String.Format(Strings.XYZMustBeUnique, Strings.Code));
            }

            // Unique Description
            if (!db.ReasonCodes.IsUniqueDescription(ReasonCode.OrganisationId, ReasonCode.Id, ReasonCode.Description))
            {
                throw new Exception(String.Format(Strings.XYZMustBeUnique, Strings.Description));
            }
        }

        /// <summary>
        /// Pure pass-through to the repository's own emptiness check for this organisation; this
        /// service adds no rule of its own.
        /// </summary>
        public bool IsReasonCodeEmpty(long orgId) 
        {
            return db.ReasonCodes.IsReasonCodeEmpty(orgId);
        }

        public IList<ReasonCode> GetAllActive(long organisationId)
        {
            return db.ReasonCodes.GetAllActive(organisationId);
        }

        public IList<ReasonCode> GetAll(long organisationId)
        {
            return db.ReasonCodes.GetAll(organisationId);
        }
    }
}
