/*
 * Declares storage for InvoicePayment records, most members scoped by organisationId, including
 * date-based lists and an export list.
 */
using System;
using System.Collections.Generic;
using Bralario.Infrastructure.Abstract;
using Bralario.Models;

namespace Bralario.Data.Abstract
{
    public interface IInvoicePaymentsRepository
    {
        InvoicePayment Create(long organisationId, InvoicePayment payment);
        /// <summary>
        /// Update takes only the payment, with no organisationId, unlike Create and Delete.
        /// </summary>
        InvoicePayment Update(InvoicePayment payment);
        void Delete(long organisationId, long id);
        InvoicePayment GetbyId(long organisationId, long id);
        IPagingList<InvoicePayment> GetPaged(InvoicePaymentsCriteria criteria);
        IList<InvoicePayment> GetAllFromDate(long organisationId, DateTime date);
        IList<InvoicePayment> GetAllFromDateForConnect(long organisationId, DateTime date);
        /// <summary>
        /// This Create overload takes an invoiceId and an Action&lt;InvoicePayment&gt; callback
        /// instead of a built payment.
        /// </summary>
        InvoicePayment Create(long organisationId, long invoiceId, Action<InvoicePayment> onCreated);
        IList<InvoicePayment> GetAllForExport(long organisationId);
    }
}
