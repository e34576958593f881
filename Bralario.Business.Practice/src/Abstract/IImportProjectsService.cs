/*
 * Declares the project import workflow. A job is created from a DataTable or from file bytes, then
 * parsed, and rows are paged. Projects are selected or deselected by id, and the import runs
 * directly or is queued. Error records can be taken from the result as a DataTable, uploaded as a
 * workbook, and read back by a result file key. Results and job status are saved and read per
 * organisation and job id, and the audit log also takes a slug.
 */
using System.Collections.Generic;
using System.Data;
using Bralario.Business.Practice.Models;
using Bralario.Infrastructure.Abstract;
using Bralario.Models;

namespace Bralario.Business.Practice.Abstract
{
    public interface IImportProjectsService
    {
        /// <summary>
        /// There are two CreateJob overloads: this DataTable one and a byte-array one further down.
        /// Both return a string.
        /// </summary>
        string CreateJob(long organisationId, long loggedInUserId, DataTable tableWithProjects);
        void Parse(long organisationId, long loggedInUserId, string jobId, DataTable tableWithProjects);
        IPagingList<ImportProjectRow> GetPaged(long organisationId, long loggedInUserId, string jobId, Bralario.Models.ImportContactsCriteria criteria);
        void QueueImport(long organisationId, long loggedInUserId, string jobId);
        ImportProjectsResult Import(long organisationId, long loggedInUserId, string jobId);
        string CreateJob(long organisationId, long loggedInUserId, byte[] fileContent);
        byte[] GetJobExcel(long organisationId, string jobId, long loggedInUserId);
        ImportJobStatistics GetJobStatistics(long organisationId, long loggedInUserId, string jobId);
        /// <summary>
        /// Takes the ImportProjectsResult type that Import returns and gives the error records as a
        /// DataTable.
        /// </summary>
        DataTable GetTableWithErrorRecords(ImportProjectsResult result);
        string UploadErrorExcelToBlob(long organisationId, string jobId, byte[] workbook);
        void Select(long organisationId, long loggedInUserId, string jobId, List<long> projectIdsToSelect);
        void Deselect(long organisationId, long loggedInUserId, string jobId, List<long> projectIdsToSelect);
        void AuditLogImportResult(long organisationId, string slug, long loggedInUserId, string jobId, ImportProjectsResult result);
        byte[] GetExcelWithErrorRecords(long organisationId, string resultFileKey);
        void SaveResult(long organisationId, string jobId, ImportProjectsResult result);
        ImportProjectsResult GetResult(long organisationId, string jobId);
        ImportJobStatus GetJobStatus(long organisationId, string jobId);
        ImportJobStatus UpdateJobStatus(long organisationId, string jobId, string jobStatus, string error);
    }
}
