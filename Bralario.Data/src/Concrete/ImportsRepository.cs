/*
 * Keeps each organisation's import jobs in the blob set returned by blobContext.ImportContactsSet:
 * uploaded workbooks, parsed rows as a JSON list, error workbooks and job results. A job is known
 * outside by an external id, a UTC timestamp unless the caller supplies one. It is stored under an
 * internal id joining job type, organisation, user and external id, so every read must pass the
 * same four values used at creation. Row methods reload the whole list on each call, and Update
 * writes the whole list back. The organisation record holds each import type's current job id and
 * status.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Bralario.Data.Abstract;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;
using System.IO;
using Microsoft.WindowsAzure.Storage;
using Bralario.Data.Office;
using Microsoft.WindowsAzure.Storage.Table;
using static Bralario.Models.ImportContactsCriteria;
using Bralario.Resources;

namespace Bralario.Data.Concrete
{
    public class ImportsRepository : IImportsRepository
    {
        // Import stores the list in the cache for the duration below
        private const int CacheDurationMinutes = 60;

        /// <summary>
        /// Each storage call asks this context afresh for the organisation's blob set rather than
        /// holding one.
        /// </summary>
        private IPracticeBlobContext blobContext;
        /// <summary>
        /// Used only by ValidateJobId to load the organisation record.
        /// </summary>
        private IDatabaseUnitOfWork unitOfWork;

        public ImportsRepository(IPracticeBlobContext blobContext, IDatabaseUnitOfWork unitOfWork)
        {
            this.blobContext = blobContext;
            this.unitOfWork = unitOfWork;
        }

        /// <summary>
        /// Uploads a raw workbook and returns the new external id; the bytes go under the _INPUT_
        /// name built from the internal id, e.g. type STAFF, organisation 7, user 3 and external id
        /// X give STAFF_INPUT_STAFF_7_3_X.xlsx, which GetImportExcel rebuilds from the same
        /// arguments.
        /// </summary>
        public string CreateJob(string jobType, long organisationId, long loggedInUserId, byte[] excelWorkbook)
        {
            var blobSet = blobContext.ImportContactsSet(organisationId);

            // The pattern puts year, then day, then month, then time, so two jobs of the same
            // type, organisation and user started in the same second share an id and thus a blob
            // name.
            var externalJobId = DateTime.UtcNow.ToString("yyyyddMM_HHmmss");
            var internalJobId = GetInternalJobId(jobType, organisationId, loggedInUserId, externalJobId);

            var filePath = GenerateUploadFileName(jobType, internalJobId);
            blobSet.UploadFromBytes(filePath, filePath, excelWorkbook);

            return externalJobId;
        }

        /// <summary>
        /// Stores accounting contacts as JSON under the _INPUT_ name; passing existingJobId targets
        /// the same blob as the earlier call, and GetImportAccountingContactsFromStorage reads it
        /// back with the same type, organisation and user.
        /// </summary>
        public string CreateImportAccountingContactsJob<T>(
            string existingJobId, string jobType, long organisationId, long loggedInUserId, Tuple<long, List<T>> contacts, string contactType)
        {
            var blobSet = blobContext.ImportContactsSet(organisationId);

            // A new id gets the upper-cased contactType appended after the timestamp; contactType
            // is read only on this branch, so a null one fails only when no existing id is passed.
            var externalJobId = string.IsNullOrWhiteSpace(existingJobId) 
                ? DateTime.UtcNow.ToString("yyyyddMM_HHmmss") + "_" + contactType.ToUpper() 
                : existingJobId;
            var internalJobId = GetInternalJobId(jobType, organisationId, loggedInUserId, externalJobId);

            var filePath = GenerateUploadFileName(jobType, internalJobId);
            var jsonObj = JsonConvert.SerializeObject(contacts);
            blobSet.UploadText(filePath, filePath, jsonObj);

            return externalJobId;
        }

        /// <summary>
        /// Rebuilds the blob name from the same four values used by
        /// CreateImportAccountingContactsJob and deserialises the stored tuple; unlike
        /// GetImportExcel, no 404 case is handled here.
        /// </summary>
        public Tuple<long, List<T>> GetImportAccountingContactsFromStorage<T>(
            string jobType, long organisationId, long loggedInUserId, string jobId)
        {
            var blobSet = blobContext.ImportContactsSet(organisationId);
            var internalJobId = GetInternalJobId(jobType, organisationId, loggedInUserId, jobId);
            var filePath = GenerateUploadFileName(jobType, internalJobId);
            var json = blobSet.GetText(filePath);
            return JsonConvert.DeserializeObject<Tuple<long, List<T>>>(json);
        }

        /// <summary>
        /// Returns the uploaded workbook for a job, or null when storage reports 404 for its blob;
        /// any other storage failure is rethrown.
        /// </summary>
        public byte[] GetImportExcel(string jobType, string jobId, long organisationId, long loggedInUserId)
        {
            var blobSet = blobContext.ImportContactsSet(organisationId);

            var internalJobId = GetInternalJobId(jobType, organisationId, loggedInUserId, jobId);
            var filePath = GenerateUploadFileName(jobType, internalJobId);

            try
            {
                return DownloadExcelWithErrorRecords(organisationId, filePath);
            }
            catch (StorageException ex)
            {
                if (ex.RequestInformation.HttpStatusCode == 404)
                {
                    return null;
                }
                else
                {
                    throw ex;
                }
            }
        }

        /// <summary>
        /// Stamps each row's ImportJobId with the internal id, changing the caller's objects, then
        /// serialises the list to the blob named by that internal id, which GetAllRecords later
        /// reads.
        /// </summary>
        public void UploadParsedRecords<T>(string jobType, string jobId, long organisationId, long loggedInUserId, List<T> recordsToImport) where T : ImportRow
        {
            var blobSet = blobContext.ImportContactsSet(organisationId);
            var internalJobId = GetInternalJobId(jobType, organisationId, loggedInUserId, jobId);

            var fileSet = blobContext.ImportContactsSet(organisationId);
            recordsToImport.ForEach(r => r.ImportJobId = internalJobId);
            var serializedParsedRecords = JsonConvert.SerializeObject(recordsToImport);
            blobSet.UploadText(internalJobId, internalJobId, serializedParsedRecords);

            // The cache entry is keyed by the internal id and kept CacheDurationMinutes; reads in
            // this class go to storage, not to this cache.
            ApplicationDataCache.GetOrAddMinutes(internalJobId, CacheDurationMinutes, () => { return recordsToImport; });
        }

        /// <summary>
        /// Stores rows like UploadParsedRecords but also picks the external id: the passed jobId if
        /// non-blank, otherwise a new timestamp, which is returned for later calls.
        /// </summary>
        public string CreateJob<T>(string jobType, long organisationId, long loggedInUserId, List<T> contactsToImport, string jobId = null) where T : ImportRow
        {
            var blobSet = blobContext.ImportContactsSet(organisationId);
            var externalJobId = string.IsNullOrWhiteSpace(jobId) ? DateTime.UtcNow.ToString("yyyyddMM_HHmmss") : jobId;
            var internalJobId = GetInternalJobId(jobType, organisationId, loggedInUserId, externalJobId);

            var fileSet = blobContext.ImportContactsSet(organisationId);

            //force the record to store the appropriate job id
            contactsToImport.ForEach(r => r.ImportJobId = internalJobId);
            var serializedParsedRecords = JsonConvert.SerializeObject(contactsToImport);
            blobSet.UploadText(internalJobId, internalJobId, serializedParsedRecords);

            ApplicationDataCache.GetOrAddMinutes(internalJobId, CacheDurationMinutes, () => { return contactsToImport; });

            return externalJobId;
        }

        /// <summary>
        /// Loads all rows, narrows them by record type and search, puts rows with errors first,
        /// then pages by criteria.
        /// </summary>
        public IPagingList<T> GetPaged<T>(long organisationId, long loggedInUserId, string jobId, string jobType, ImportContactsCriteria criteria, Func<T, bool> filterFunc = null) where T : ImportRow
        {
            var allRecords = GetAllRecords<T>(organisationId, loggedInUserId, jobId, jobType);
            if (allRecords == null)
            {
                return new List<T>().ToPagingList(criteria);
            }

            // Do not serialise if page size is 0 and page index == 0
            if (criteria.PageSize == 0 && criteria.Page == 0)
            {
                return new List<T>().ToPagingList(criteria);
            }

            // RecordCount is the stored total before any filter, so it does not shrink when a
            // filter or search drops rows.
            criteria.RecordCount = allRecords.Count();

            IQueryable<T> final = null;
            // Apply any criteria, error?, skipped?
            if (criteria.RecordTypeFilter != null && criteria.RecordTypeFilter.Count() != 0
                && !criteria.RecordTypeFilter.Contains(RecordTypes.AllContacts))
            {
                // Each selected type adds its rows and Union drops a row matched by more than one,
                // e.g. WithError plus WhichHaveNoErrors yields every row once; a null or empty
                // filter, or one containing AllContacts, takes the else branch and keeps every
                // row.
                if (criteria.RecordTypeFilter.Contains(RecordTypes.WithError))
                {
                    // With for any errors
                    var error = allRecords.Where(r => r.HasError).AsQueryable();
                    final = final == null ? error : final.Union(error);
                }

                if (criteria.RecordTypeFilter.Contains(RecordTypes.WhichWillBeSkipped))
                {
                    var skipped = allRecords.Where(r => r.Skipped).AsQueryable();
                    final = final == null ? skipped : final.Union(skipped);
                }

                if (criteria.RecordTypeFilter.Contains(RecordTypes.WhichHaveNoErrors))
                {
                    var noError = allRecords.Where(r => !r.HasError).AsQueryable();
                    final = final == null ? noError : final.Union(noError);
                }

                if (criteria.RecordTypeFilter.Contains(RecordTypes.WhichWillBeImported))
                {
                    // Rows to be imported have no error, are not skipped and have DatabaseId zero
                    // or below.
                    var importedAsInNew = allRecords.Where(r => !r.HasError && !r.Skipped && r.DatabaseId <= 0).AsQueryable();
                    final = final == null ? importedAsInNew : final.Union(importedAsInNew);
                }
            }
            else
            {
                final = allRecords.AsQueryable();
            }

            // Search text alone changes nothing; the caller's filterFunc does the actual matching.
            if (!string.IsNullOrWhiteSpace(criteria.Search) && filterFunc != null)
            {
                final = final.Where(eachRecord => filterFunc(eachRecord));
            }

            // false sorts before true, so rows with HasError come first, and the stable sort keeps
            // stored order within each group.
            final = final.OrderBy(r => !r.HasError);

            return final.ToPagingList(criteria);
        }

        public List<T> GetAll<T>(long organisationId, long loggedInUserId, string jobId, string jobType) where T : ImportRow
        {
            return GetAllRecords<T>(organisationId, loggedInUserId, jobId, jobType);
        }

        /// <summary>
        /// Matches rows whose Id is in rowIds and, when includeChild is set, rows whose ParentId is
        /// in rowIds; e.g. rowIds [5] with includeChild returns row 5 plus every row with ParentId
        /// 5.
        /// </summary>
        public IList<T> GetById<T>(long organisationId, long loggedInUserId, string jobId, string jobType, List<long> rowIds, bool includeChild) where T : ImportRow
        {         
            var allRecords = GetAllRecords<T>(organisationId, loggedInUserId, jobId, jobType);
            if (allRecords == null)
            {
                return new List<T>();
            }
            
            return allRecords.Where(c => rowIds.Contains(c.Id) || (includeChild && c.ParentId != null && rowIds.Contains((long)c.ParentId))).ToList();            
        }

        /// <summary>
        /// Returns only child rows; a row without a ParentId never matches.
        /// </summary>
        public IList<T> GetByParentId<T>(long organisationId, long loggedInUserId, string jobId, string jobType, List<long> parentIds) where T : ImportRow
        {
            var allRecords = GetAllRecords<T>(organisationId, loggedInUserId, jobId, jobType);

            if (allRecords == null)
            {
                return new List<T>();
            }

            return allRecords.Where(c => c.ParentId != null && parentIds.Contains((long)c.ParentId)).ToList();
        }

        /// <summary>
        /// Merges status fields from updated into the stored rows by Id and writes the whole list
        /// back; a missing or empty stored list leaves storage untouched.
        /// </summary>
        public void Update<T>(long organisationId, long loggedInUserId, string jobId, string jobType, List<T> updated) where T : ImportRow
        {
            var allRecords = GetAllRecords<T>(organisationId, loggedInUserId, jobId, jobType);
            if (allRecords == null || allRecords.Count() == 0)
            {
                return;
            }

            // get rows we need to update
            var rowIdAndRowMap = new Dictionary<long, T>();
            // If updated repeats an Id, the first occurrence wins; Ids absent from storage are
            // ignored.
            updated.ForEach(c => 
            {
                if (!rowIdAndRowMap.ContainsKey(c.Id))
                {
                    rowIdAndRowMap.Add(c.Id, c);
                }
            });

            (allRecords == null ? new List<T>() : allRecords.Where(c => rowIdAndRowMap.ContainsKey(c.Id)).ToList()).ForEach(r =>
            {
                // Only these five fields are copied; every other field of the stored row keeps its
                // stored value.
                var updatedRow = rowIdAndRowMap[r.Id];
                r.Skipped = updatedRow.Skipped;
                r.Errors = updatedRow.Errors;
                r.HasImportError = updatedRow.HasImportError;
                r.DatabaseId = updatedRow.DatabaseId;
                r.ImportJobTag = updatedRow.ImportJobTag;
            });

            var internalJobId = GetInternalJobId(jobType, organisationId, loggedInUserId, jobId);
            var fileSet = blobContext.ImportContactsSet(organisationId);
            // The full list, not just the matched rows, replaces the content of the internal id
            // blob.
            var serializedParsedRecords = JsonConvert.SerializeObject(allRecords);
            fileSet.UploadText(internalJobId, internalJobId, serializedParsedRecords);
        }

        /// <summary>
        /// Counts come from a fresh load on each call; a null list counts as zero, as in
        /// GetErrorRowCount.
        /// </summary>
        public int GetSkippedRowCount<T>(long organisationId, long loggedInUserId, string jobId, string jobType) where T : ImportRow
        {
            var records = GetAllRecords<T>(organisationId, loggedInUserId, jobId, jobType);
            return records == null ? 0 : records.Where(r => r.Skipped).Count();
        }

        public int GetErrorRowCount<T>(long organisationId, long loggedInUserId, string jobId, string jobType) where T : ImportRow
        {
            var records = GetAllRecords<T>(organisationId, loggedInUserId, jobId, jobType);
            return records == null ? 0 : records.Where(r => r.HasError).Count();
        }

        /// <summary>
        /// Returns empty statistics, with JobId unset, when storage yields no list; a row both
        /// skipped and in error counts in both counts.
        /// </summary>
        public ImportJobStatistics GetJobStatistics<T>(long organisationId, long loggedInUserId, string jobId, string jobType) where T : ImportRow
        {
            var result = new ImportJobStatistics();
            var records = GetAllRecords<T>(organisationId, loggedInUserId, jobId, jobType);
            if (records == null)
            {
                return result;
            }

            result.TotalNumberOfRecords = records.Count();
            result.ErrorRecordCount = records.Where(r => r.HasError).Count();
            result.SkippedRecordCount = records.Where(r => r.Skipped).Count();
            result.JobId = jobId;
            return result;
        }

        #region Private

        /// <summary>
        /// Joins the parts with underscores, e.g. STAFF, 7, 3 and X give STAFF_7_3_X; this names
        /// the parsed-row blob and is stamped on each row's ImportJobId.
        /// </summary>
        private string GetInternalJobId(string jobType, long orgId, long userId, string externalJobId)
        {
            return string.Format("{0}_{1}_{2}_{3}", jobType, orgId, userId, externalJobId);
        }

        /// <summary>
        /// Reads the blob named by the internal id and deserialises it as a list of T, so T must
        /// match the type the rows were stored as.
        /// </summary>
        private List<T> GetFromStorage<T>(long organisationId, string internalJobId) where T : ImportRow
        {            
            var fileSet = blobContext.ImportContactsSet(organisationId);
            var previouslyUploaded = fileSet.GetText(internalJobId);
            return JsonConvert.DeserializeObject<List<T>>(previouslyUploaded);
        }

        private List<T> GetAllRecords<T>(long organisationId, long loggedInUserId, string externalJobId, string jobType) where T : ImportRow
        {
            var internalJobId = GetInternalJobId(jobType, organisationId, loggedInUserId, externalJobId);

            return GetFromStorage<T>(organisationId, internalJobId);
        }
       
        /// <summary>
        /// Names the error workbook from jobType and jobId directly, without organisation or user,
        /// e.g. STAFF_ERROR_X.xlsx; the returned name is what DownloadExcelWithErrorRecords takes.
        /// </summary>
        public string SaveErrorRecordExcel<T>(long organisationId, string jobId, string jobType, byte[] workbook) where T : ImportRow
        {
            var blobSet = blobContext.ImportContactsSet(organisationId);

            var filePath = jobType + "_ERROR_" + jobId + ".xlsx";
            blobSet.UploadFromBytes(filePath, filePath, workbook);

            return filePath;
        }

        /// <summary>
        /// Downloads the named blob whole into memory, then copies it out in 250-byte reads until a
        /// read returns fewer bytes than asked; a 600-byte file reads 250, 250, 100 and stops,
        /// while a 500-byte one ends on a read returning 0.
        /// </summary>
        public byte[] DownloadExcelWithErrorRecords(long organisationId, string fileName)
        {
            var blobSet = blobContext.ImportContactsSet(organisationId);
            var bytesFromAzure = new List<byte>();

            var bytesCounter = 250;

            //stream in chuncks
            using (MemoryStream dlFile = new MemoryStream())
            {
                blobSet.DownloadToStream(fileName, dlFile);
                dlFile.Position = 0;
                var outArray = new byte[bytesCounter];
                while (true)
                {
                    var realbytesNum = dlFile.Read(outArray, 0, outArray.Length);
                    if (realbytesNum > 0)
                    {
                        bytesFromAzure.AddRange(outArray.Take(realbytesNum));
                    }

                    if (realbytesNum < bytesCounter)
                        break;
                }
            }

            return bytesFromAzure.ToArray();
        }

        /// <summary>
        /// Serialises result as JSON to the _RESULT_ .txt name built from jobType and jobId, the
        /// same name GetImportResult reads.
        /// </summary>
        public string SaveImportResult<T>(long organisationId, string jobId, string jobType, T result)
        {
            var blobSet = blobContext.ImportContactsSet(organisationId);
            var fileName = GenerateResultFileName(jobType, jobId);
            var jsonObj = JsonConvert.SerializeObject(result);
            blobSet.UploadText(fileName, fileName, jsonObj);
            return fileName;
        }

        /// <summary>
        /// Returns default(T) when the result blob is absent (404) or holds only whitespace; other
        /// storage errors are rethrown.
        /// </summary>
        public T GetImportResult<T>(long organisationId, string jobId, string jobType)
        {
            var blobSet = blobContext.ImportContactsSet(organisationId);
            var fileName = GenerateResultFileName(jobType, jobId);
            try
            {
                var jsonObj = blobSet.GetText(fileName);
                if (!string.IsNullOrWhiteSpace(jsonObj))
                {
                    return JsonConvert.DeserializeObject<T>(jsonObj);
                }

                return default(T);
            }
            catch (StorageException ex)
            {
                if (ex.RequestInformation.HttpStatusCode == 404)
                {
                    return default(T);
                }
                else
                {
                    throw ex;
                }
            }
           
        }

        private string GenerateResultFileName(string jobType, string jobId)
        {
            return jobType + "_RESULT_" + jobId + ".txt";
        }

        private string GenerateUploadFileName(string jobType, string jobId)
        {
            return jobType + "_INPUT_" + jobId + ".xlsx";
        }

        /// <summary>
        /// Returns the organisation's stored status for the import type when jobId equals its
        /// stored job id, otherwise an empty string; the Xero and Kashflow accounting imports share
        /// the payments fields, and unlisted types always yield an empty string.
        /// </summary>
        public string ValidateJobId(long organisationId, int importJobType, string jobId)
        {
            var organisation = this.unitOfWork.Organisations.GetById(organisationId);
            var expectedJobId = string.Empty;
            var expectedJobStatus = string.Empty;
            switch (importJobType)
            {
                case (int)ImportTypes.StaffsImport:
                    expectedJobId = organisation.ImportStaffsJobId;
                    expectedJobStatus = organisation.ImportStaffsJobStatus;
                    break;

                case (int)ImportTypes.ContactsImport:
                    expectedJobId = organisation.ImportContactJobId;
                    expectedJobStatus = organisation.ImportContactJobStatus;
                    break;
                case (int)ImportTypes.ProjectsImport:
                    expectedJobId = organisation.ImportProjectsJobId;
                    expectedJobStatus = organisation.ImportProjectsJobStatus;
                    break;

                case (int)ImportTypes.FinancialsImport:
                    expectedJobId = organisation.ImportFinancialsJobId;
                    expectedJobStatus = organisation.ImportFinancialsJobStatus;
                    break;

                case (int)ImportTypes.AccountingContactsImportXero:
                case (int)ImportTypes.AccountingContactsImportKashflow:
                    expectedJobId = organisation.ImportPaymentsJobId;
                    expectedJobStatus = organisation.ImportPaymentsJobStatus;
                    break;


            }
            return jobId == expectedJobId ? expectedJobStatus : string.Empty;
        }
        #endregion
    }
}
