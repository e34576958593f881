/*
 * Declares the bill-payment import workflow for a job identified by a string job id. A DataTable
 * of payments is parsed, the parsed rows are paged, payments are selected or deselected by id,
 * statistics are read, and then the import runs and its result is audited. Job status can be read,
 * or updated with a status string and an error string. No member here creates the job.
 */
using System.Collections.Generic;
using System.Data;
using Bralario.Business.Practice.Models;
using Bralario.Infrastructure.Abstract;
using Bralario.Models;

namespace Bralario.Business.Practice.Abstract
{
    public interface IImportBillPaymentsService
    {
        ImportJobStatus UpdateJobStatus(long organisationId, string jobId, string jobStatus, string error);
        byte[] GetJobExcel(long organisationId, string jobId, long loggedInUserId);
        void ParseBillPayments(long organisationId, long loggedInUserId, string jobId,
            DataTable tableWithBillPayments);
        /// <summary>
        /// Paging uses ImportContactsCriteria rather than a payment-specific criteria type.
        /// </summary>
        IPagingList<ImportBillPaymentRow> GetPaged(long organisationId, long loggedInUserId, string jobId,
            ImportContactsCriteria criteria);
        ImportJobStatistics GetJobStatistics(long organisationId, long loggedInUserId, string jobId);
        void Select(long organisationId, long loggedInUserId, string jobId, List<long> paymentIdsToSelect);
        void Deselect(long organisationId, long loggedInUserId, string jobId, List<long> paymentIdsToDeselect);
        ImportBillPaymentsResult Import(long organisationId, long loggedInUserId, string jobId);
        /// <summary>
        /// Takes the ImportBillPaymentsResult type that Import returns and returns the error
        /// records as a DataTable.
        /// </summary>
        DataTable GetTableWithErrorRecords(ImportBillPaymentsResult result);
        void AuditLogImportResult(long organisationId, long loggedInUserId, string jobId,
            ImportBillPaymentsResult result);
        ImportJobStatus GetJobStatus(long organisationId, string jobId);
    }
}
