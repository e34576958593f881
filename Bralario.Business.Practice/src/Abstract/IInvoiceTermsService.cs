/*
 * Declares invoice-term management per organisation: listing, paging with FilterCriteria, list
 * items, lookup by id, create, update and delete. CalculateDueDate returns a DateTime from an
 * invoice date and a term id.
 */
using System;
using System.Collections.Generic;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Infrastructure.Models;
using Bralario.Models;

namespace Bralario.Business.Practice.Abstract
{
    public interface IInvoiceTermsService
    {
        IList<InvoiceTerm> All(long organisationId);
        IPagingList<InvoiceTerm> GetPaged(long organisationId, FilterCriteria criteria);
        IList<ListItem> GetItems(long organisationId);
        InvoiceTerm GetById(long organisationId, long id);
        /// <summary>
        /// Create and Update take only the term object, with no separate organisation id.
        /// </summary>
        InvoiceTerm Create(InvoiceTerm term);
        InvoiceTerm Update(InvoiceTerm term);
        void Delete(long organisationId, long id);
        DateTime CalculateDueDate(long organisationId, DateTime invoiceDate, long invoiceTermId);
    }
}
