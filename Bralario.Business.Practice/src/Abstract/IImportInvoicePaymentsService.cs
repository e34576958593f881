/*
 * Declares the invoice-payment import workflow. A job is created from file bytes, a DataTable is
 * parsed, rows are paged, and payments are selected or deselected by id before the import runs
 * directly or is queued. Error records come out of the import result as a DataTable, and a
 * workbook of them can be uploaded and read back by a result file key. SaveResult and GetResult
 * use ImportPaymentsResult, while Import, the error table and the audit log use
 * ImportInvoicePaymentsResult.
 */
using System.Collections.Generic;
using System.Data;
using Bralario.Business.Practice.Models;
using Bralario.Infrastructure.Abstract;
using Bralario.Models;

namespace Bralario.Business.Practice.Abstract
{
    public interface IImportInvoicePaymentsService
    {
        string CreateJob(long organisationId, long loggedInUserId, byte[] fileContent);
        ImportJobStatus UpdateJobStatus(long organisationId, string jobId, string jobStatus, string error);
        byte[] GetJobExcel(long organisationId, string jobId, long loggedInUserId);
        void ParseInvoicePayments(long organisationId, long loggedInUserId, string jobId,
            DataTable tableWithInvoicePayments);
        /// <summary>
        /// The criteria type is written with its full namespace but is the same
        /// ImportContactsCriteria that the other import interfaces use.
        /// </summary>
        IPagingList<ImportInvoicePaymentRow> GetPaged(long organisationId, long loggedInUserId, string jobId,
            Bralario.Models.ImportContactsCriteria criteria);
        ImportJobStatistics GetJobStatistics(long organisationId, long loggedInUserId, string jobId);
        void Select(long organisationId, long loggedInUserId, string jobId, List<long> paymentIdsToSelect);
        void Deselect(long organisationId, long loggedInUserId, string jobId, List<long> paymentIdsToDeselect);
        /// <summary>
        /// QueueImport returns nothing, whereas Import below returns the result object.
        /// </summary>
        void QueueImport(long organisationId, long loggedInUserId, string jobId);
        ImportInvoicePaymentsResult Import(long organisationId, long loggedInUserId, string jobId);
        DataTable GetTableWithErrorRecords(ImportInvoicePaymentsResult result);
        string UploadErrorExcelToBlob(long organisationId, string jobId, byte[] workbook);
        void AuditLogImportResult(long organisationId, long loggedInUserId, string jobId,
            ImportInvoicePaymentsResult result);
        /// <summary>
        /// Takes a result file key string rather than the job id.
        /// </summary>
        byte[] GetExcelWithErrorRecords(long organisationId, string resultFileKey);
        void SaveResult(long organisationId, string jobId, ImportPaymentsResult result);
        ImportPaymentsResult GetResult(long organisationId, string jobId);
        ImportJobStatus GetJobStatus(long organisationId, string jobId);
    }
}
