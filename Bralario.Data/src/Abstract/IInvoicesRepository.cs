/*
 * Adds invoice lookups to the generic repository, each scoped to one organisation: child invoices,
 * draft credits, export lists and monthly totals.
 */
using System;
using System.Collections.Generic;
// Project

using Bralario.Models;
using Bralario.Infrastructure.Abstract;

namespace Bralario.Data.Abstract
{
    public interface IInvoicesRepository : IRepository<Invoice>
    {
        List<Invoice> GetChildInvoices(long organisationId, long invoiceId);
        Invoice GetDraftCredit(long organisationId, long invoiceId);
        Invoice DraftCreditExistsForProject(long organisationId, long projectId);
        IList<Invoice> GetAllForExport(long organisationId);
        /// <summary>
        /// Counts only non-draft invoices of type I, giving one row per month.
        /// </summary>
        IList<InvoiceMonthTotal> GetInvoiceTotalsFromDateGroupedByMonth(long organisationId, DateTime fromDate);
    }
}
