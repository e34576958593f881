/*
 * Declares the per-organisation payment type contract: onboarding, lookup, paging by
 * FilterCriteria, deletion, and checks for description uniqueness and usage.
 */
using System.Collections.Generic;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;

namespace Bralario.Data.Abstract
{
    public interface IPaymentTypeRepository
    {
        void Onboard(long organisationId);
        /// <summary>
        /// Takes a built PaymentType rather than a delegate, unlike the create methods of the other
        /// repositories here.
        /// </summary>
        PaymentType Create(long organisationId, PaymentType paymentType);
        /// <summary>
        /// Takes no organisation id, so any scoping comes from the PaymentType passed in.
        /// </summary>
        PaymentType Update(PaymentType paymentType);
        void Delete(long organisationId, long id);
        PaymentType GetbyId(long organisationId, long id);
        IPagingList<PaymentType> GetPaged(long organisationId, FilterCriteria criteria);
        IList<PaymentType> All(long organisationId);
        bool IsUniqueDescription(long organisationId, long id, string description);
        bool IsUsed(long organisationId, long id);
    }
}
