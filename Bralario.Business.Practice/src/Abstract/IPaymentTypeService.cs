/*
 * Declares listing, paging, reading, creating, updating and deleting payment types. Update takes
 * the PaymentType alone, while Create and Delete also take the organisation id. Delete returns a
 * PaymentType.
 */
using System.Collections.Generic;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;

namespace Bralario.Business.Practice.Abstract
{
    /// <summary>
    /// Payment types of an organisation.
    /// </summary>
    public interface IPaymentTypeService
    {
        IList<PaymentType> All(long organisationId);
        IPagingList<PaymentType> GetPagedPaymentTypes(long organisationId, FilterCriteria criteria);
        PaymentType Get(long organisationId, long id);
        PaymentType Update(PaymentType paymentType);
        PaymentType Create(long organisationId, PaymentType paymentType);
        PaymentType Delete(long organisationId, long id);
    }
}
