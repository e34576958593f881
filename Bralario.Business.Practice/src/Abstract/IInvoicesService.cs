/*
 * Declares the invoice contract. It covers drafts and their numbering and finalising; credits,
 * reversals, write-offs and cancellations; payments; line-total recalculation; counts and owing
 * amounts; revenue between dates; document printing and templates; audit logs; and currency
 * totals. Most members take the organisation id first, but GetProjectTotalInvoices(projectId),
 * GetProjectInvoiceOwingAmount and GetContactTotalInvoices take only a project or contact id. The
 * paged queries take a criteria object instead of separate ids.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Bralario.Infrastructure.Abstract;
using Bralario.Models;
using Bralario.Models.Invoices;

namespace Bralario.Business.Practice.Abstract
{
    public interface IInvoicesService
    {
        /// <summary>
        /// Returns, for one project, a dictionary keyed by a long id with an int count for each
        /// key.
        /// </summary>
        Dictionary<long, int> GetStagesDraftInvoicesCountByProjectId(long organisationId, long projectId);
        IPagingList<InvoicePayment> GetInvoicePaymentsPaged(InvoicePaymentsCriteria criteria);
        /// <summary>
        /// Each of these credit members takes and returns an InvoiceCredit.
        /// </summary>
        InvoiceCredit FinaliseCreditReversal(long organisationId, InvoiceCredit credit);
        InvoiceCredit WriteOffInvoice(long organisationId, InvoiceCredit credit);
        Invoice UpdateInvoicePreBilling(long organisationId, long invoiceId);
        InvoiceCredit CancelInvoice(long organisationId, InvoiceCredit credit);
        InvoiceCredit FinaliseInvoiceCredit(long organisationId, InvoiceCredit credit);
        Invoice GetDraftCredit(long organisationId, long invoiceId);
        InvoiceCredit UpdateInvoiceCreditDraft(long organisationId, InvoiceCredit credit);
        void IncrementInvoiceRevisionNumber(long organisationId, long invoiceId);
        List<Invoice> GetChildInvoices(long organisationId, long invoiceId);
        InvoiceStatus GetInvoiceStatus(long organisationId, long invoiceId);
        List<InvoiceStatus> GetInvoiceStatuses();
        IPagingList<Invoice> GetPaged(InvoicesCriteria criteria);
        Invoice CreateDraft(long organisationId, long projectId);
        Invoice Create(long organisationId, long projectId, Invoice draft);
        Invoice CreateForImport(long organisationId, long projectId, Invoice invoice);
        Invoice GetDraftById(long organisationId, long invoiceId, bool loadDetails);
        /// <summary>
        /// suppressPrinting defaults to false, so a plain call passes false.
        /// </summary>
        Invoice SaveDraft(Invoice draft, bool suppressPrinting=false);
        /// <summary>
        /// The first recalculation member takes ids. The next one takes an Invoice with explicit
        /// from and to dates.
        /// </summary>
        Invoice RecalculateDraftbasedOnWipDates(long organisationId, long invoiceId);
        Invoice RecalculateDraftbasedOnDates(Invoice invoice, DateTime from, DateTime to);
        Invoice AssignDraftInvoiceNumber(long organisationId, long invoiceId, long number);
        /// <summary>
        /// AssignInvoiceNumber and AssignCreditNumber take a numbering id and return a
        /// NumberingResult, whereas AssignDraftInvoiceNumber above takes only a number and returns
        /// the Invoice.
        /// </summary>
        NumberingResult AssignInvoiceNumber(long organisationId, long invoiceId, long numberingId, long number);
        NumberingResult AssignCreditNumber(long organisationId, long invoiceId, long numberingId, long number);
        Invoice FinaliseDraft(long organisationId, long invoiceId);
        void DeleteCancelled(long organisationId, long invoiceId);
        void DeleteDraft(long organisationId, long invoiceId);
        Invoice GetById(long organisationId, long invoiceId);
        Invoice GetByIdForConnect(long organisationId, long invoiceId);

        Invoice Update(long organisationId, Invoice invoice);

        InvoicePayment GetPaymentById(long organisationId, long id);
        InvoicePayment CreatePayment(InvoicePayment invoicePayment);
        InvoicePayment UpdatePayment(InvoicePayment invoicePayment);
        /// <summary>
        /// DeletePayment takes the whole payment object rather than ids, as CreatePayment and
        /// UpdatePayment do.
        /// </summary>
        void DeletePayment(InvoicePayment invoicePayment);
        Invoice CreditInvoice(long organisationId, CreditInvoice credit);
        Invoice UpdateInvoiceStatus(long organisationId, long invoiceId);
        /// <summary>
        /// Returns one decimal total for a number of units at a rate variation on a date.
        /// GetRecalcultedTotals below returns nothing and takes a list of
        /// InvoiceTransactionCalculation values.
        /// </summary>
        decimal GetRecalculatedTotal(long transactionId, long rateVariationId, decimal units, DateTime date);
        void GetRecalcultedTotals(long organisationId, IList<InvoiceTransactionCalculation> calculations, DateTime date);
        decimal GetInvoicelineTotal(long organisationId, long rateVariationId, decimal units, DateTime date);
        long GetOrganisationTotalDraftInvoices(long organisationId);
        long GetOrganisationTotalUnpaidInvoices(long organisationId);
        /// <summary>
        /// This GetProjectTotalInvoices overload takes the organisation id. A second overload
        /// further down takes only the project id.
        /// </summary>
        long GetProjectTotalInvoices(long organisationId, long projectId);
        long GetProjectTotalDraftInvoices(long organisationId, long projectId);
        long GetProjectTotalUnpaidInvoices(long organisationId, long projectId);
        /// <summary>
        /// Returns a colour as a string for one project.
        /// </summary>
        string GetAgedWIPColor(long organisationId, long projectId);
        long GetProjectTotalInvoices(long projectId);
        decimal GetProjectInvoiceOwingAmount(long projectId);
        long GetContactTotalInvoices(long contactId);

        IList<Invoice> GetInvoicesByOrganisationId(long organisationId);
        /// <summary>
        /// projectId is nullable, so a caller may pass null for it.
        /// </summary>
        IList<Invoice> GetInvoices(long organisationId, long? projectId, DateTime fromDate, DateTime toDate);
        InvoiceDocument GetInvoiceDocumentDetails(long organisationId, Invoice invoice);
        /// <summary>
        /// Returns the printed invoice as a byte array. resetLayout is passed along with the
        /// invoice.
        /// </summary>
        byte[] PrintInvoice(long organisationId, Invoice invoice, bool resetLayout);
        Invoice ChangeInvoiceDocumentTemplate(long organisationId, long templateId, long invoiceId);
        /// <summary>
        /// Takes the file as a Stream with its name and content type, an upload comment and an
        /// ignoreBookmarks flag, and returns an InvoiceDocumentUploadResult.
        /// </summary>
        InvoiceDocumentUploadResult UploadNewInvoiceDocument(long organisationId, long invoiceId, long documentId, 
            string fileName, Stream fileStream, string contentType, string uploadComment, bool ignoreBookmarks);

        /// <summary>
        /// Takes a numbering rule id, prefix, tag and balance-forward date, plus two dictionaries
        /// keyed by a long: one maps to lists of transaction ids and the other to decimal invoice
        /// values. CreateForImport above takes a prebuilt Invoice instead.
        /// </summary>
        Invoice CreateInvoiceForImport(long organisationId, long projectId, long numberingRuleId, string prefix,
            string tag, Dictionary<long, List<long>> stageAndTransactionIdMapForInvoice,
            Dictionary<long, decimal> stageIdAndInvoiceValueMap, DateTime balanceForwardDate);
        List<InvoiceAudit> GetAuditLogs(long organisationId, long invoiceId);
        IList<Invoice> GetByProjectIdWithoutTracking(long organisationId, long projectId);
        InvoiceCredit CreateDraftCreditReversal(long organisationId, long creditId);
        InvoiceCredit CreateDraftCredit(long organisationId, long invoiceId);
        /// <summary>
        /// The three revenue queries return InvoiceEntryRevenueLast12Months entries for a date
        /// range. The first takes an optional project, the second a manager, and the third neither.
        /// </summary>
        IList<InvoiceEntryRevenueLast12Months> GetInvoicesBetweenDates(long organisationId, long? projectId,
            DateTime fromDate,
            DateTime toDate);
        IList<InvoiceEntryRevenueLast12Months> GetInvoicesByProjectManagerBetweenDatesGroupedByMonth(
            long organisationId, long managerId, DateTime fromDate, DateTime toDate);
        IList<InvoiceEntryRevenueLast12Months> GetInvoicesBetweenDatesGroupedByMonth(long organisationId, DateTime fromDate,
            DateTime toDate);
        int GetInvoiceCountByOrganisationId(long organisationId);
        InvoiceCurrency GetInvoiceCurrency(Invoice invoice);
        /// <summary>
        /// Takes an InvoiceCurrency, the type GetInvoiceCurrency returns, together with an
        /// InvoiceTotals, and returns InvoiceTotals.
        /// </summary>
        InvoiceTotals CalculateForeignCurrencyTotals(InvoiceCurrency invoiceCurrency, InvoiceTotals totals);
        Invoice GetByIdNoIncludes(long organisationId, long invoiceId);
    }
}
