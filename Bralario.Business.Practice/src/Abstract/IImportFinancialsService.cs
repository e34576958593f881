/*
 * Declares the financial-data import workflow. A job is created from file bytes, a DataTable is
 * parsed, and rows are paged and selected or deselected one at a time. The import then runs
 * directly or is queued. Both import paths take balanceForwardDate as an int. Results, an uploaded
 * error workbook, audit logs and job status are stored and read per organisation and job id.
 */
using Bralario.Business.Practice.Models;
using Bralario.Infrastructure.Abstract;
using System.Collections.Generic;
using System.Data;
using Bralario.Models;

namespace Bralario.Business.Practice.Abstract
{
    public interface IImportFinancialsService
    {
        string CreateJob(long organisationId, long loggedInUserId, byte[] fileContent);
        byte[] GetJobExcel(long organisationId, string jobId, long loggedInUserId);
        void Parse(long organisationId, long loggedInUserId, string jobId, DataTable financialsTable);
        IPagingList<ImportFinancialsRow> GetPaged(long organisationId, long loggedInUserId, string jobId, ImportContactsCriteria criteria);
        /// <summary>
        /// balanceForwardDate is an int here, while IImportFinancialsTransactionService declares
        /// its balanceForwardDate as a DateTime.
        /// </summary>
        void QueueImport(long organisationId, long loggedInUserId, string jobId, int balanceForwardDate);
        ImportFinancialsResult Import(long organisationId, long loggedInUserId, string jobId, int balanceForwardDate);
        DataTable CopyRowsToDatatable(List<ImportFinancialsRow> financialRows);
        /// <summary>
        /// Uploads the workbook bytes and returns a string. GetExcelWithErrorRecords takes a file
        /// name string.
        /// </summary>
        string UploadErrorExcelToBlob(long organisationId, string jobId, byte[] workbook);
        byte[] GetExcelWithErrorRecords(long organisationId, string fileName);
        void SaveResult(long organisationId, string jobId, ImportFinancialsResult result);
        ImportJobStatistics GetJobStatistics(long organisationId, long loggedInUserId, string jobId);
        /// <summary>
        /// Select and Deselect take a single row id here, unlike the list-based versions in the
        /// other import interfaces.
        /// </summary>
        void Deselect(long organisationId, long loggedInUserId, string jobId, long rowId);
        void Select(long organisationId, long loggedInUserId, string jobId, long rowId);
        ImportFinancialsResult GetResult(long organisationId, string jobId);
        ImportJobStatus GetJobStatus(long organisationId, string jobId);
        ImportJobStatus UpdateJobStatus(long organisationId, string jobId, string jobStatus, string error);
        void AuditLogImportResult(long organisationId, long loggedInUserId, string jobId, ImportFinancialsResult result);
    }
}
