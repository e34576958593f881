/*
 * Declares the contact import workflow. A job is created from a DataTable or from file bytes, then
 * parsed, and its rows are paged and selected. Duplicates can be checked before the import runs
 * directly or is queued. Job-level members take the organisation id and a string job id, and most
 * also take the logged-in user id. Results, error spreadsheets and job status can be saved and
 * read back. The three Format...FromStorage members each return a DataTable built for a job.
 */
using System.Collections.Generic;
using System.Data;
using Bralario.Business.Practice.Models;
using Bralario.Infrastructure.Abstract;
using Bralario.Models;

namespace Bralario.Business.Practice.Abstract
{
    public interface IImportContactsService
    {
        /// <summary>
        /// There are two CreateJob overloads: this one takes an already loaded DataTable and the
        /// next takes raw file bytes. Both return a string.
        /// </summary>
        string CreateJob(long organisationId, long loggedInUserId, DataTable contactsTable);
        string CreateJob(long organisationId, long loggedInUserId, byte[] fileContent);
        byte[] GetJobExcel(long organisationId, string jobId, long loggedInUserId);
        IPagingList<ImportContactRow> GetPaged(long organisationId, long loggedInUserId, string jobId, ImportContactsCriteria criteria);
        /// <summary>
        /// Returns the rows as ImportContactRow values, so callers get the records themselves and
        /// not just a count.
        /// </summary>
        List<ImportContactRow> CheckDuplicatesBeforeImport(long organisationId, long loggedInUserId, string jobId);
        /// <summary>
        /// Both Import and QueueImport take autoSkipDuplicates, so the queued path carries the same
        /// choice.
        /// </summary>
        ImportContactsResult Import(long organisationId, long loggedInUserId, string jobId, bool autoSkipDuplicates);
        void QueueImport(long organisationId, long loggedInUserId, string jobId, bool autoSkipDuplicates);
        /// <summary>
        /// Select and Deselect take a list of row ids. ToggleSkipAllNoErrorRecords sets the skipped
        /// state for a group through a bool, and SkipAllErrors takes no row list.
        /// </summary>
        void Deselect(long organisationId, long loggedInUserId, string jobId, List<long> rowIdsToSkip);
        void Select(long organisationId, long loggedInUserId, string jobId, List<long> rowIdsToSkip);
        void ToggleSkipAllNoErrorRecords(long organisationId, long loggedInUserId, string jobId, bool setSkipped);
        DataTable CopyRowsToDatatable(List<ImportContactRow> contactRows);
        ImportJobStatistics GetJobStatistics(long organisationId, long loggedInUserId, string jobId);
        void SkipAllErrors(long organisationId, long loggedInUserId, string jobId);
        IPagingList<ImportAudit> GetPagedAudits(long organisationId, ImportAuditCriteria criteria);
        /// <summary>
        /// Takes a file name string rather than a job id.
        /// </summary>
        byte[] GetExcelWithErrorRecords(long organisationId, string fileName);
        void SaveResult(long organisationId, string jobId, ImportContactsResult result);
        ImportContactsResult GetResult(long organisationId, string jobId);
        void Parse(long organisationId, long loggedInUserId, string jobId, DataTable contactsTable);
        ImportJobStatus GetJobStatus(long organisationId, string jobId);
        ImportJobStatus UpdateJobStatus(long organisationId, string jobId, string jobStatus, string error);
        DataTable FormatXeroContactsFromStorage(long organisationId, long loggedInUserId, string jobId);
        DataTable FormatMyobContactsFromStorage(long organisationId, long loggedInUserId, string jobId);
        DataTable FormatQboContactsFromStorage(long organisationId, long loggedInUserId, string jobId);
    }
}
