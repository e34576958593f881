/*
 * Declares the storage contract for import jobs. The two create methods return the job id as a
 * string. Most other members then reach that job's data with the jobId together with jobType,
 * organisationId and, mostly, loggedInUserId. Row-level members are generic over T and constrained
 * to ImportRow, so one contract serves several row shapes.
 */
using System.Collections.Generic;
using Bralario.Models;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Models;
using System;

namespace Bralario.Data.Abstract
{
    public interface IImportsRepository
    {
        /// <summary>
        /// Accepts the workbook as raw bytes and returns a string. GetImportExcel is the byte[]
        /// counterpart and is keyed by the same jobType, jobId, organisation and user.
        /// </summary>
        string CreateJob(string jobType, long organisationId, long loggedInUserId, byte[] excelWorkbook);

        /// <summary>
        /// Unlike most generic members here, T has no ImportRow constraint. The contacts arrive as
        /// a Tuple that pairs a long with the list, the same shape
        /// GetImportAccountingContactsFromStorage returns for a jobId.
        /// </summary>
        string CreateImportAccountingContactsJob<T>(string existingJobId, string jobType, 
            long organisationId, long loggedInUserId, Tuple<long, List<T>> contacts, string contactType );
        Tuple<long, List<T>> GetImportAccountingContactsFromStorage<T>(string jobType, long organisationId, 
                long loggedInUserId, string jobId);
        byte[] GetImportExcel(string jobType, string jobId, long organisationId, long loggedInUserId);
        void UploadParsedRecords<T>(string jobType, string jobId, long organisationId, long loggedInUserId, List<T> recordsToImport) where T : ImportRow;
        /// <summary>
        /// jobId defaults to null, so callers can omit it. Like the non-generic CreateJob, this
        /// returns a string.
        /// </summary>
        string CreateJob<T>(string jobType, long organisationId, long loggedInUserId, List<T> contactsToImport, string jobId = null) where T : ImportRow;
        /// <summary>
        /// filterFunc is optional and defaults to null. It is a Func&lt;T,bool&gt; predicate over
        /// rows that can be passed in addition to the ImportContactsCriteria.
        /// </summary>
        IPagingList<T> GetPaged<T>(long organisationId, long loggedInUserId, string jobId, string jobType, ImportContactsCriteria criteria, Func<T, bool> filterFunc = null) where T : ImportRow;
        List<T> GetAll<T>(long organisationId, long loggedInUserId, string jobId, string jobType) where T : ImportRow;
        /// <summary>
        /// rowIds is a list, so one call covers several rows. includeChild has no default and must
        /// always be given.
        /// </summary>
        IList<T> GetById<T>(long organisationId, long loggedInUserId, string jobId, string jobType, List<long> rowIds, bool includeChild) where T : ImportRow;
        IList<T> GetByParentId<T>(long organisationId, long loggedInUserId, string jobId, string jobType, List<long> parentIds) where T : ImportRow;
        void Update<T>(long organisationId, long loggedInUserId, string jobId, string jobType, List<T> updated) where T : ImportRow;
        int GetSkippedRowCount<T>(long organisationId, long loggedInUserId, string jobId, string jobType) where T : ImportRow;
        int GetErrorRowCount<T>(long organisationId, long loggedInUserId, string jobId, string jobType) where T : ImportRow;
        ImportJobStatistics GetJobStatistics<T>(long organisationId, long loggedInUserId, string jobId, string jobType) where T : ImportRow;
        /// <summary>
        /// Takes no loggedInUserId, unlike the row members. DownloadExcelWithErrorRecords below is
        /// the only member keyed by a fileName instead of a jobId.
        /// </summary>
        string SaveErrorRecordExcel<T>(long organisationId, string jobId, string jobType, byte[] workbook) where T : ImportRow;
        byte[] DownloadExcelWithErrorRecords(long organisationId, string fileName );
        /// <summary>
        /// T is unconstrained here. GetImportResult takes the same organisationId, jobId and
        /// jobType keys.
        /// </summary>
        string SaveImportResult<T>(long organisationId, string jobId, string jobType, T result);

        T GetImportResult<T>(long organisationId, string jobId, string jobType);

        /// <summary>
        /// importJobType is an int, whereas every other member takes jobType as a string.
        /// </summary>
        string ValidateJobId(long organisationId, int importJobType, string jobId );
    }
}
