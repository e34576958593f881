/*
 * Declares the staff import workflow, shaped like the project import. A job is created from a
 * DataTable or file bytes, then parsed, and rows are paged. Staff are selected or deselected by
 * id, and the import runs directly or is queued. On top of that, it reads a job's skipped staff
 * rows, pages import audits by criteria, and lists ImportStaffRow values through a member that
 * takes no arguments.
 */
using System.Collections.Generic;
using System.Data;
using Bralario.Business.Practice.Models;
using Bralario.Infrastructure.Abstract;
using Bralario.Models;

namespace Bralario.Business.Practice.Abstract
{
    public interface IImportStaffsService
    {
        string CreateJob(long organisationId, long loggedInUserId, DataTable tableWithStaffs);
        /// <summary>
        /// isTest defaults to false, so ordinary callers can leave it out.
        /// </summary>
        void Parse(long organisationId, long loggedInUserId, string jobId, DataTable tableWithStaffs,
            bool isTest = false);
        IPagingList<ImportStaffRow> GetPaged(long organisationId, long loggedInUserId, string jobId, Bralario.Models.ImportContactsCriteria criteria);
        void QueueImport(long organisationId, long loggedInUserId, string jobId);
        ImportStaffsResult Import(long organisationId, long loggedInUserId, string jobId);
        string CreateJob(long organisationId, long loggedInUserId, byte[] fileContent);
        byte[] GetJobExcel(long organisationId, string jobId, long loggedInUserId);
        ImportJobStatistics GetJobStatistics(long organisationId, long loggedInUserId, string jobId);
        DataTable GetTableWithErrorRecords(ImportStaffsResult result);
        string UploadErrorExcelToBlob(long organisationId, string jobId, byte[] workbook);
        /// <summary>
        /// Returns the skipped rows for one job as a list, not a paged result.
        /// </summary>
        List<ImportStaffRow> GetSkippedStaffs(long organisationId, long loggedInUserId, string jobId);
        void Select(long organisationId, long loggedInUserId, string jobId, List<long> staffIdsToSelect);
        void Deselect(long organisationId, long loggedInUserId, string jobId, List<long> staffIdsToSelect);
        void AuditLogImportResult(long organisationId, string slug, long loggedInUserId, string jobId, ImportStaffsResult result);
        IPagingList<ImportAudit> GetPagedAudits(long organisationId, ImportAuditCriteria criteria);
        byte[] GetExcelWithErrorRecords(long organisationId, string resultFileKey);
        void SaveResult(long organisationId, string jobId, ImportStaffsResult result);
        ImportStaffsResult GetResult(long organisationId, string jobId);
        /// <summary>
        /// Takes no organisation, user or job id.
        /// </summary>
        List<ImportStaffRow> GetImportStaffRows();
        ImportJobStatus GetJobStatus(long organisationId, string jobId);
        ImportJobStatus UpdateJobStatus(long organisationId, string jobId, string jobStatus, string error);
    }
}
