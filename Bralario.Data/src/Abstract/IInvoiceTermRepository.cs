/*
 * Declares per-organisation storage for InvoiceTerm records. It covers onboarding, paging, active
 * list items and several boolean checks.
 */
using System.Collections.Generic;
using Bralario.Models;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Infrastructure.Models;
using Bralario.L10n;

namespace Bralario.Data.Abstract
{
    public interface IInvoiceTermRepository
    {
        /// <summary>
        /// Onboard takes an industry id and a country string alongside the organisation.
        /// </summary>
        void Onboard(long organisationId, long industryId, string country );
        InvoiceTerm Create(InvoiceTerm term);
        InvoiceTerm Update(InvoiceTerm term);
        InvoiceTerm GetById(long organisationId, long id);
        void Delete(long organisationId, long id);
        IList<InvoiceTerm> All(long organisationId);
        IPagingList<InvoiceTerm> GetPaged(long organisationId, FilterCriteria criteria);
        IList<ListItem> GetActiveItems( long organisationId );
        /// <summary>
        /// IsUnique takes both the record id and the term value as longs. IsUsed and HasAnyActive
        /// need only the ids.
        /// </summary>
        bool IsUnique( long organisationId, long id, long term );
        bool IsUsed(long organisationId, long id );
        bool HasAnyActive(long organisationId);
        InvoiceTerm GetDefault(long organisationId);
    }
}
