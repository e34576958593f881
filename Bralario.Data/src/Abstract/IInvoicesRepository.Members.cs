/*
 * Declares the main Invoice storage contract. Nearly every member is scoped by organisationId, but
 * some project and contact totals take only a projectId or contactId. Create and both Update
 * variants take an Action<Invoice> callback instead of a built invoice. Reads come as id lookups,
 * lists by project, contact or document, date-ranged lists, counts and totals, and aged-debtor
 * summaries.
 */
using System.Collections.Generic;
using Bralario.Models;
using Bralario.Infrastructure.Abstract;
using System;

namespace Bralario.Data.Abstract
{
    public interface IInvoicesRepository
    {
        /// <summary>
        /// Returns a Dictionary from a long key to an int count for one project.
        /// </summary>
        Dictionary<long, int> GetStagesDraftInvoicesCountByProjectId(long organisationId, long projectId);
        Invoice GetDraftCredit(long organisationId, long invoiceId);
        DateTime? GetFirstInvoiceCreateDateTime(long organisationId, string staffUserName);
        List<Invoice> GetChildInvoices(long organisationId, long invoiceId);
        IList<Invoice> GetAllFromDate(long organisationId, DateTime date);
        IList<Invoice> GetAllFromDateForConnect(long organisationId, DateTime date);
        IPagingList<Invoice> GetPagedInvoices(InvoicesCriteria criteria);
        IList<Invoice> GetInvoicesByOrganisationId(long organisationId);
        IList<Invoice> GetInvoicesByInvoiceNumbers(long organisationId, List<string> invoiceNumbers);
        IList<Invoice> GetInvoices(long organisationId, long? projectId, DateTime fromDate, DateTime toDate);
        Invoice Create(long organisationId, Action<Invoice> onCreated);
        Invoice Update(long organisationId, long id, Action<Invoice> onUpdated);
        /// <summary>
        /// Has the same signature as Update, so callers choose between the two by name alone.
        /// </summary>
        Invoice UpdateInvoiceWithoutRecalculation(long organisationId, long id, Action<Invoice> onUpdated);
        /// <summary>
        /// GetById, GetByIdForConnect, GetByIdWithTracking and GetByIdNoIncludes all take
        /// organisationId and id and return one Invoice. They differ only by name.
        /// </summary>
        Invoice GetById(long organisationId, long id);
        Invoice GetByIdForConnect(long organisationId, long id);
        Invoice GetByIdWithTracking(long organisationId, long id);
        void Delete(long organisationId, long id);
        void UpdateInvoiceStatus(Invoice invoice);
        IList<Invoice> GetByProjectIdWithoutTracking(long organisationId, long ProjectId);
        IList<Invoice> GetByProjectId(long organisationId, long projectId);
        /// <summary>
        /// invoiceType is a string that defaults to "I" when omitted.
        /// </summary>
        IList<Invoice> GetInvoicesByTypeForProjectId(long organisationId, long projectId, string invoiceType = "I");
        /// <summary>
        /// projectId and contactId are both nullable, so either may be left out.
        /// </summary>
        IList<Invoice> GetOwing(long organisationId, long? projectId, long? contactId);
        /// <summary>
        /// projectIds is a list, so one call covers several projects. contactId is nullable.
        /// </summary>
        IList<AgedDebtorSummary> GetAgedDebtorSummary(long organisationId, List<long> projectIds, long? contactId );
        /// <summary>
        /// Takes the invoice's own id as well as the number string.
        /// </summary>
        bool IsUniqueInvoiceNumber(long organisationId, long id, string invoiceNumber);
        bool IsNumberUsed(long organisationId, long numberingId, string type);
        /// <summary>
        /// Both last-used getters take a numberingId and return a long. IsNumberUsed takes the same
        /// numberingId plus a type string.
        /// </summary>
        long GetLastUsedInvoiceNumber(long organisationId, long numberingId);
        long GetLastUsedCreditNumber(long organisationId, long numberingId);
        int CountByStageId(long organisationId, long stageId);
        long GetOrganisationTotalDraftInvoices(long organisationId);
        long GetOrganisationTotalUnpaidInvoices(long organisationId);
        long GetProjectTotalInvoices(long organisationId, long projectId );
        long GetProjectTotalDraftInvoices(long organisationId, long projectId );
        long GetProjectTotalUnpaidInvoices(long organisationId, long projectId);
        /// <summary>
        /// This overload and GetProjectTotalUnpaidInvoicesAmount take no organisationId, unlike the
        /// overload above.
        /// </summary>
        long GetProjectTotalInvoices(long projectId);
        decimal GetProjectTotalUnpaidInvoicesAmount(long projectId);
        /// <summary>
        /// contactId is the only key, with no organisationId.
        /// </summary>
        long GetContactTotalInvoices( long contactId );
        IList<Invoice> GetOwingByProjectList(long organisationId, List<long> projectIds);
        Invoice GetByDocumentId(long organisationId, long documentId);
        IList<Invoice> GetByContactId(long organisationId, long contactId);
        IList<Invoice> GetAllForExport( long organisationId );
        /// <summary>
        /// Returns an Invoice, not a bool.
        /// </summary>
        Invoice DraftCreditExistsForProject( long organisationId, long projectId );
        /// <summary>
        /// Works for any fromDate to toDate range given, and projectId is nullable.
        /// </summary>
        IList<InvoiceEntryRevenueLast12Months> GetInvoicesBetweenDates(long organisationId, long? projectId, DateTime fromDate, DateTime toDate);
        IList<OwingInvoiceDates> GetOwingInvoiceDates(long organisationId);
        IList<OwingInvoiceDates> GetOwingInvoiceDatesByProjectId(long organisationId, long projectId);
        InvoiceCountsByStatus GetInvoiceCountsByStatus(long organisationId);
        InvoiceCountsByStatus GetInvoiceCountsByStatusByProjectId(long organisationId, long projectId);
        IList<InvoiceEntryRevenueLast12Months> GetInvoicesByProjectManagerBetweenDatesGroupedByMonth(long organisationId, long managerId, DateTime fromDate, DateTime toDate);
        IList<InvoiceEntryRevenueLast12Months> GetInvoicesBetweenDatesGroupedByMonth(long organisationId, DateTime fromDate, DateTime toDate);
        int GetInvoiceCount(long organisationId);
        IList<InvoiceMonthTotal> GetInvoiceTotalsFromDateGroupedByMonth(long organisationId, DateTime fromDate);
        List<InvoiceMonthTotal> GetInvoiceStageTotalsFromDateGroupedByMonth(long organisationId, long stageId, DateTime fromDate);
        /// <summary>
        /// Both variants return the same AgedDebtorSummary type as GetAgedDebtorSummary. contactId
        /// defaults to null; the two differ by name only.
        /// </summary>
        IList<AgedDebtorSummary> GetAgedDebtorSummaryGroupedByInvoiceDate(long organisationId, List<long> projectIds, long? contactId = null);
        IList<AgedDebtorSummary> GetAgedDebtorSummaryGroupedByDueDate(long organisationId, List<long> projectIds, long? contactId = null);
        /// <summary>
        /// Takes organisation, project and office ids, the same signature as
        /// IInvoiceStagesRepository.UpdateOfficeId.
        /// </summary>
        void UpdateOfficeId(long organisationId, long projectId, long officeId);
        Invoice GetByIdNoIncludes(long organisationId, long id);
    }
}
