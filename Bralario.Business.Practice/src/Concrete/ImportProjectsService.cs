/*
 * Imports projects from a spreadsheet in stages. A DataTable is parsed into ImportProjectRow
 * records: cells are matched by header to properties carrying ExcelColumnAttribute, then resolved
 * against the organisation's statuses, types, rate groups, staff, offices and numbering rules,
 * validated, and stored by the imports repository under the job id. Import reads the stored rows
 * back and maps each row that has no errors and is not skipped to a Project with one default
 * phase. It saves them in batches of 50, tags each project, raises numbering maxima and queues a
 * provisioning task. The organisation record holds the current job id, status and error, and the
 * Parse and Import steps are started by posting API task URLs. The used-name and used-number lists
 * are instance fields that are filled on every parse and never cleared here, so their duplicate
 * checks span every Parse call made on one instance.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Bralario.Business.Practice.Abstract;
using Bralario.Business.Practice.Models;
using Bralario.Data;
using Bralario.Data.Abstract;
using Bralario.Identity.Abstract;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;

namespace Bralario.Business.Practice.Concrete
{
    public class ImportProjectsService : IImportProjectsService
    {
        /// <summary>
        /// Key under which this service's rows, results and error files are kept in the imports
        /// repository; Select and Deselect pass it as ImportProjectsService.JobType.
        /// </summary>
        public const string JobType = "IMPORT_PROJECTS";
        private IImportsRepository _importsRepository;
        private IDatabaseUnitOfWork _unitOfWork;
        private IUserIdentityService _userIdentityService;
        private IOfficeService _officeService;
        /// <summary>
        /// Used only to add the audit entry written by AuditLogImportResult.
        /// </summary>
        private ITableUnitOfWork _tableUnitOfWork;
        /// <summary>
        /// Posts the relative API URLs that run the Parse, Import and provisioning steps as
        /// separate tasks, carrying the job id in the query string.
        /// </summary>
        private IApiTaskImportsRepository _apiTaskRepositoryImports;

        /// <summary>
        /// Number of pending changes after which Import saves and resets the unit of work. In the
        /// first pass each created project counts as one change; in the tag pass each tag counts as
        /// one.
        /// </summary>
        private const int CommitSize = 50;
        /// <summary>
        /// Exact formats ParseDate tries first with the invariant culture: day and month of one or
        /// two digits separated by slashes, or day, full month name and four-digit year separated
        /// by hyphens. Day always comes before month, so a value whose first part is 3 and second
        /// part is 5 reads as the 3rd day of the 5th month.
        /// </summary>
        private static string[] _allowedDateformats = {"d/M/yyyy", "dd/M/yyyy", "d/MM/yyyy", "dd/MM/yyyy","d-MMMM-yyyy", "dd-MMMM-yyyy" };
        /// <summary>
        /// Pairs Address property names with the localised spreadsheet headers that GetAddress
        /// reads. The header texts are taken from L10n.Strings when the service is constructed.
        /// </summary>
        private Dictionary<string, string> projectAddressPropAndColumnMap = new Dictionary<string, string>
        {
            { "Address1", L10n.Strings.ImportProjectColumn_Streetaddressaddress1 },
            { "Address2", L10n.Strings.ImportProjectColumn_StreetaddressAddress2 },
            { "Town", L10n.Strings.ImportProjectColumn_Streetaddresssuburbtown },
            { "State", L10n.Strings.ImportProjectColumn_StreetaddressState },
            { "ZipCode", L10n.Strings.ImportProjectColumn_StreetaddressPostcode },
            { "Country", L10n.Strings.ImportProjectColumn_StreetaddressCountry },
            { "Latitude", L10n.Strings.ImportProjectColumn_StreetaddressLatitude },
            { "Longitude", L10n.Strings.ImportProjectColumn_StreetaddressLongitude }
        };
        /// <summary>
        /// Format used for parsed dates written to the error table. It is also in
        /// _allowedDateformats, so a date in a corrected and re-uploaded error file parses back
        /// exactly.
        /// </summary>
        private static string _dateFormatForErrorXls = "dd-MMMM-yyyy";
        /// <summary>
        /// Holds trimmed, lower-cased names of existing projects plus those of rows already parsed;
        /// ValidateMultipleOccurance reports a row whose name is already in the list.
        /// </summary>
        private List<string> _usedNames = new List<string>();
        /// <summary>
        /// Same as _usedNames, but for full project numbers including prefix and suffix.
        /// </summary>
        private List<string> _usedNumbers = new List<string>();
        private List<string> _usedExternalNames = new List<string>();
        private List<string> _usedClientReferenceNumbers = new List<string>();

        public ImportProjectsService(IImportsRepository importsRepository,
            INumberingRepository numberingRepository,
            IDatabaseUnitOfWork unitOfWork,
            IUserIdentityService userIdentityService,
            ITableUnitOfWork tableUnitOfWork,
            IApiTaskImportsRepository apiTaskRepositoryImport,
            IOfficeService officeService)
        {
            _importsRepository = importsRepository;
            _unitOfWork = unitOfWork;
            _userIdentityService = userIdentityService;
            _officeService = officeService;
            _tableUnitOfWork = tableUnitOfWork;
            _apiTaskRepositoryImports = apiTaskRepositoryImport;

        }

        /// <summary>
        /// Stores the uploaded file as a new job and makes it the organisation's current import
        /// with status UPLOAD_COMPLETE. It then posts the Parse task and returns the job id that
        /// later calls pass as jobId. The organisation fields must be set because GetJobStatus and
        /// UpdateJobStatus ignore any job id other than the stored one.
        /// </summary>
        public string CreateJob(long organisationId, long loggedInUserId, byte[] fileContent)
        {
            var jobId = _importsRepository.CreateJob(JobType, organisationId, loggedInUserId, fileContent);
            var org = _unitOfWork.Organisations.GetById(organisationId);
            SetJobStatusInDb(organisationId, jobId, "UPLOAD_COMPLETE", string.Empty);
            // The request body is null; the task finds the job only through the jobId query value.
            _apiTaskRepositoryImports.Post($"/Api/v2/Organisation/{org.Slug}/ImportProjects/Parse?jobId={jobId}", null);
            return jobId;
        }

        /// <summary>
        /// Parses the table at once and creates the job with the parsed rows. It neither touches
        /// the organisation's job fields nor posts a task. A null table, or one with no rows,
        /// returns an empty string instead of a job id.
        /// </summary>
        public string CreateJob(long organisationId, long loggedInUserId, DataTable tableWithProjects)
        {
            if (tableWithProjects == null || tableWithProjects.Rows == null || tableWithProjects.Rows.Count == 0)
            {
                return string.Empty;
            }

            var projectRows = this.Parse(organisationId, tableWithProjects);
            return _importsRepository.CreateJob(JobType, organisationId, loggedInUserId, projectRows);
        }

        /// <summary>
        /// Entry point for the posted Parse task: parses the table and stores the rows against the
        /// existing job id.
        /// </summary>
        public void Parse(long organisationId, long loggedInUserId, string jobId, DataTable tableWithProjects)
        {
            var projectRows = this.Parse(organisationId, tableWithProjects);
            _importsRepository.UploadParsedRecords(JobType, jobId, organisationId, loggedInUserId, projectRows);
        }

        /// <summary>
        /// Returns the repository's stored workbook bytes for this job.
        /// </summary>
        public byte[] GetJobExcel(long organisationId, string jobId, long loggedInUserId)
        {
            return _importsRepository.GetImportExcel(JobType, jobId, organisationId, loggedInUserId);
        }

        /// <summary>
        /// Reports status only for the organisation's current job; any other id, including an
        /// earlier job of the same organisation, yields null.
        /// </summary>
        public ImportJobStatus GetJobStatus(long organisationId, string jobId)
        {
            var org = _unitOfWork.Organisations.GetById(organisationId);
            if (org.ImportProjectsJobId == jobId)
            {
                return new ImportJobStatus
                {
                    Id = jobId,
                    Error = org.ImportProjectsJobError,
                    Status = org.ImportProjectsJobStatus
                };
            }

            return null;
        }

        /// <summary>
        /// Writes the status and error only while jobId is still the organisation's current job, so
        /// an older job cannot overwrite a newer one. The unit of work is reset before the
        /// organisation is read, and the method returns null in both cases.
        /// </summary>
        public ImportJobStatus UpdateJobStatus(long organisationId, string jobId, string jobStatus, string error)
        {
            _unitOfWork.Reset();
            var org = _unitOfWork.Organisations.GetById(organisationId);
            if (org.ImportProjectsJobId == jobId)
            {
                org.ImportProjectsJobError = error;
                org.ImportProjectsJobStatus = jobStatus;
                _unitOfWork.SaveChanges();
            }

            return null;
        }

        /// <summary>
        /// Returns one page of this job's stored project rows, as chosen by the criteria.
        /// </summary>
        public IPagingList<ImportProjectRow> GetPaged(long organisationId, long loggedInUserId, string jobId,
            ImportContactsCriteria criteria)
        {
            return _importsRepository.GetPaged<ImportProjectRow>(organisationId, loggedInUserId, jobId, JobType,
                criteria);
        }

        /// <summary>
        /// Returns the repository's counts for this job's stored project rows.
        /// </summary>
        public ImportJobStatistics GetJobStatistics(long organisationId, long loggedInUserId, string jobId)
        {
            return _importsRepository.GetJobStatistics<ImportProjectRow>(organisationId, loggedInUserId, jobId,
                JobType);
        }

        /// <summary>
        /// Checks the job's stored status before posting the Import task. A missing status, or
        /// IMPORT_END or IMPORT_ERROR, raises ValidationException, so a finished or failed job
        /// cannot be queued again. The organisation is read only for its slug.
        /// </summary>
        public void QueueImport(long organisationId, long loggedInUserId, string jobId)
        {
            var org = _unitOfWork.Organisations.GetById(organisationId);
            var validImportJobStatus =
                _importsRepository.ValidateJobId(organisationId, 2, jobId);
            if (string.IsNullOrEmpty(validImportJobStatus) || validImportJobStatus == "IMPORT_END"||validImportJobStatus== "IMPORT_ERROR")
            {
                throw new ValidationException("Invalid job id");
            }
            _apiTaskRepositoryImports.Post($"/Api/v2/Organisation/{org.Slug}/ImportProjects/Import?jobId={jobId}", null);
        }

        /// <summary>
        /// Makes three passes over the stored rows. First, each row without errors and not skipped
        /// is mapped, created with a default phase and saved in batches. Second, each imported row
        /// gets the new database id and the run's tag. Third, tags are created per project, again
        /// in batches. The rows are then written back, numbering maxima raised, provisioning queued
        /// and the cache cleared. Rows with errors or skipped go only to FailedRecords.
        /// </summary>
        public ImportProjectsResult Import(long organisationId, long loggedInUserId, string jobId)
        {
            var importResult = new ImportProjectsResult();
            var org = _unitOfWork.Organisations.GetById(organisationId);
            var projectRows = _importsRepository.GetAll<ImportProjectRow>(organisationId, loggedInUserId, jobId, JobType);
            // Computed once, so every project of this run carries the same tag text, which is also
            // kept in the result and the audit entry.
            importResult.Tag = GetTag();
            int uncommittedSize = 0;
            // Keyed by the row's Id from Parse, so the later passes can find the saved Project and
            // the Id it got on save.
            Dictionary<long, Project> tempIdAndObjectMap = new Dictionary<long, Project>();
            // Keeps the highest PrefixNumber per numbering rule. For example, rows numbered 7, 12
            // and 9 under one rule leave 12, which UpdatedMaxNumberForNumberings then compares
            // with that rule's MaxNumber.
            Dictionary<long, long> maxNumberForNumberings = new Dictionary<long, long>();
            var staffOffices = _unitOfWork.StaffOffices.GetForStaff(loggedInUserId);
            // The logged-in staff member's office flagged IsDefault is preferred, with the
            // organisation's default office as fallback. Map and CreateDefaultPhase read its Id,
            // so at least one of the two must exist.
            Office defaultOfficeForStaff = staffOffices?.Where(off => off.IsDefault)?.Select(off => off.Office)?.FirstOrDefault();
            Office defaultOffice = _unitOfWork.Offices.GetDefaultOffice(organisationId);
            defaultOfficeForStaff = defaultOfficeForStaff ?? defaultOffice;
            projectRows.ForEach(eachProjectRow =>
            {
                if (eachProjectRow.HasError || eachProjectRow.Skipped)
                {
                    importResult.FailedRecords.Add(eachProjectRow);
                }
                else
                {
                    var mapped = Map(organisationId, eachProjectRow, defaultOfficeForStaff);
                    // Dictionary.Add throws if two stored rows share an Id.
                    tempIdAndObjectMap.Add(eachProjectRow.Id, mapped);
                    _unitOfWork.Projects.CreateForImport(mapped);
                    // Attaches the single phase to the project object before the next Commit.
                    CreateDefaultPhase(mapped,defaultOfficeForStaff);
                    uncommittedSize++;
                    if (!maxNumberForNumberings.ContainsKey(mapped.NumberingId))
                    {
                        maxNumberForNumberings.Add(mapped.NumberingId, 0);
                    }

                    if (maxNumberForNumberings[mapped.NumberingId] < mapped.PrefixNumber)
                    {
                        maxNumberForNumberings[mapped.NumberingId] = mapped.PrefixNumber;
                    }

                    // With CommitSize 50, 120 valid rows are saved as 50 and 50 inside the loop
                    // and the last 20 by the Commit after it. ImportedCount grows only when a
                    // batch is saved.
                    if (uncommittedSize >= CommitSize)
                    {
                        Commit();
                        importResult.ImportedCount += uncommittedSize;
                        uncommittedSize = 0;
                    }
                }
            });
            // Saves the remainder of the first pass; it runs even when nothing is pending.
            Commit();
            importResult.ImportedCount += uncommittedSize;
            uncommittedSize = 0;

            projectRows.ForEach(eachProjectRow =>
            {
                // Only imported rows are in the map, so failed and skipped rows get neither a
                // DatabaseId nor the tag.
                if (tempIdAndObjectMap.ContainsKey(eachProjectRow.Id))
                {
                    eachProjectRow.ImportJobTag = importResult.Tag;
                    // Read after the commits, so the Id holds the value the project received when
                    // it was saved.
                    eachProjectRow.DatabaseId = tempIdAndObjectMap[eachProjectRow.Id].Id;
                }
            });

            projectRows.ForEach(eachProjectRow =>
            {
                if (eachProjectRow.HasError || eachProjectRow.Skipped)
                {
                    return;
                }

                // Each project gets the run's tag first, then the comma-separated entries of its
                // Tags column. Empty entries are dropped but entries are not trimmed, so "a, b"
                // gives "a" and " b".
                var tags = new List<string>();
                tags.Add(importResult.Tag);
                if (!string.IsNullOrWhiteSpace(eachProjectRow.Tags))
                {
                    tags.AddRange(eachProjectRow.Tags.Split(new[] {","}, StringSplitOptions.RemoveEmptyEntries));
                }

                Project mapped = tempIdAndObjectMap[eachProjectRow.Id];
                AddTagsToImportedProject(organisationId, mapped.Id, tags);

                // The pending count here is the number of tags, so a batch can go past CommitSize;
                // for example, at 48 pending, a project with three tags brings it to 51 and
                // triggers a save.
                uncommittedSize += tags.Count;
                if (uncommittedSize >= CommitSize)
                {
                    Commit();
                    uncommittedSize = 0;
                }
            });
            Commit();
            // Writes back the DatabaseId and ImportJobTag set in the second pass.
            _importsRepository.Update(organisationId, loggedInUserId, jobId, JobType, projectRows);
            UpdatedMaxNumberForNumberings(organisationId, maxNumberForNumberings);

            // Collects the saved projects so their ids can be queued for provisioning.
            var newProjects = tempIdAndObjectMap.Select(eachKeyValuePairs => eachKeyValuePairs.Value).ToList();
            if (newProjects != null)
            {
                this.QueueProjectProvisioning(organisationId, org.Slug ,newProjects);
            }

            // Clears cached entries whose keys start with this organisation's prefix after the
            // import.
            this.ClearStatisticsCache(organisationId);
            return importResult;
        }

        /// <summary>
        /// Saves the given workbook bytes as this job's error-record file and returns the
        /// repository's reference to it.
        /// </summary>
        public string UploadErrorExcelToBlob(long organisationId, string jobId,byte[] workbook)
        {
            return _importsRepository.SaveErrorRecordExcel<ImportProjectRow>(organisationId, jobId, JobType, workbook);
        }

        #region Mapping

        /// <summary>
        /// Replaces any phases on the project with one phase at position and sort 1, named with the
        /// localised phase text. The phase is placed in the fallback office, even when the row
        /// named another office for the project itself.
        /// </summary>
        private void CreateDefaultPhase(Project mapped, Office defaultOfficeLoggedInStaff)
        {
            var mappedPhases = new Phase()
                              {
                                  Project = mapped,
                                  OrganisationId = mapped.OrganisationId,
                                  Position = 1,
                                  Sort = 1,
                                  Name = L10n.Strings.Phase,
                                  OfficeId = defaultOfficeLoggedInStaff.Id
                              };
           mapped.Phases = new List<Phase>();
            mapped.Phases.Add(mappedPhases);
        }

        /// <summary>
        /// Hands the ids of all new projects to PostApiTaskAfterSave as one task of the
        /// import-provision queue type, then calls SaveChanges.
        /// </summary>
        private void QueueProjectProvisioning(long organisationId, string slug, List<Project> newProjects)
        {
            var newProjectIds = newProjects.Select(eachProject => eachProject.Id).ToList();
           _unitOfWork.PostApiTaskAfterSave($"/Api/v2/Organisation/{slug}/ImportProjects/ProvisionProjectsAfterImport", newProjectIds, WellKnownConstants.JobQueueType.ImportProjectProvision);
            _unitOfWork.SaveChanges();
        }

        #endregion

        /// <summary>
        /// Builds the tag from the localised ImportedAtDate pattern and the current user's local
        /// date in day/month/year form, so two runs on the same day produce the same tag text.
        /// </summary>
        private string GetTag()
        {
            return
                $"{string.Format(L10n.Strings.ImportedAtDate, _unitOfWork.CurrentUser.UserNow.ToString("dd/MM/yyyy"))}";
        }

        /// <summary>
        /// Turns each table row into an ImportProjectRow. Cells are copied by header, then dates,
        /// billable flag, status, type, rate group, manager and number are resolved, the address is
        /// read, and validation runs. Errors accumulate, so one row can carry several messages.
        /// </summary>
        private List<ImportProjectRow> Parse(long organisationId, DataTable table)
        {
            var projectRows = new List<ImportProjectRow>();

            // Loaded once per call, so every row is checked against the same snapshot. Parsed rows
            // are not added to Projects, so number clashes inside the file are caught by the
            // used-number list, not by AssignProjectNumber.
            MasterRecords masterRecords = LoadAllMasterRecords(organisationId);
            var projectProperties = GetPropertiesWithExcelColumnAttribute();
            // Rows get Ids -1, -2, -3 and so on, in table order.
            int idCounter = 0;
            FillUsedCollections(masterRecords);

          
            //copy columns to list.
            List<DataColumn> tableColumns=new List<DataColumn>();
            if (table.Columns != null)
            {
                foreach (DataColumn eachColumn in table.Columns)
                {
                    tableColumns.Add(eachColumn);
                }
            }

            foreach (DataRow eachRow in table.Rows)
            {
                var importProjectRow = new ImportProjectRow();
                importProjectRow.Id = --idCounter;
                projectProperties.ForEach(p =>
                {
                    // Headers match ignoring case and surrounding spaces. If several columns
                    // match, the first wins; a property with no matching column is set to null.
                    var columnName = p.GetCustomAttribute<ExcelColumnAttribute>().ColumnName;
                            var matchingColumn = tableColumns.Where(eachColumn =>
                                eachColumn.ColumnName != null && eachColumn.ColumnName.TrimAndLower() ==
                                columnName.TrimAndLower()).FirstOrDefault();
                    
                    
                    object value = null;
                    // A DBNull cell becomes null, so properties never receive DBNull.
                    if (matchingColumn == null || eachRow[matchingColumn.ColumnName] is DBNull)
                    {
                        value = null;
                    }
                    else
                    {
                        value = eachRow[matchingColumn.ColumnName];
                    }

                    // Only string properties are trimmed. Other properties receive the cell object
                    // as it is, so its runtime type must suit the property or SetValue throws.
                    if (p.PropertyType == typeof(string) && value != null)
                    {
                        value = value.ToString().Trim();
                    }

                    p.SetValue(importProjectRow, value);
                });
                // Dates are parsed before the other checks, so their errors join the same Errors
                // list.
                AssignStartAndEndDate(importProjectRow);

                AssignIsOffice(importProjectRow);
                AssignStatus(importProjectRow, masterRecords.ProjectStatus);
                AssignProjectType(importProjectRow, masterRecords.ProjectTypes);
                AssignRateGroup(importProjectRow, masterRecords.RateGroups);
                AssignProjectManager(importProjectRow, masterRecords.Contacts,masterRecords.AllSecurityLevels);
                AssignProjectNumber(importProjectRow, masterRecords.Projects, masterRecords.Numberings);
                // The address is read straight from the DataRow through the localised header map,
                // not through ExcelColumnAttribute.
                importProjectRow.Address = GetAddress(eachRow, projectAddressPropAndColumnMap);
                // Every row gets the organisation's default currency.
                importProjectRow.CurrencyId = masterRecords.DefaultCurrency.Id;
                // Runs after the Assign steps, so its messages are added to any they have already
                // recorded.
                Validate(ref importProjectRow, organisationId);
                // Any error forces Skipped. A SkipOrImport value containing "skip" in any case,
                // such as "Skip row", marks even a valid row skipped; nothing here un-skips a row.
                importProjectRow.Skipped = importProjectRow.HasError;
                if(!string.IsNullOrWhiteSpace(importProjectRow.SkipOrImport) && importProjectRow.SkipOrImport.ToLowerInvariant().Contains("skip"))
                {
                    importProjectRow.Skipped = true;
                }

                projectRows.Add(importProjectRow);
            }

            return projectRows;
        }

        /// <summary>
        /// Splits ProjectNumber into prefix, digits and optional suffix, then matches the prefix to
        /// a numbering rule. For example, prefix "PRJ", suffix "A" and number "PRJ42A" give digits
        /// "42"; with a rule format of length 4 these are padded to "0042" and NumberingId is set.
        /// Each failed check adds one error and stops.
        /// </summary>
        private void AssignProjectNumber(ImportProjectRow importProjectRow, List<Project> projects,List<Numbering> numberings)
        {
            if (string.IsNullOrWhiteSpace(importProjectRow.Prefix))
            {
                importProjectRow.Errors.Add("Project Number Prefix column cannot be blank in the Excel file.");
                return;
            }

            if (string.IsNullOrEmpty(importProjectRow.ProjectNumber))
            {
                importProjectRow.Errors.Add("Project Number column cannot be blank in the Excel file.");
                return;
               
            }
            // StartsWith here is case-sensitive and uses the current culture; the prefix lookup
            // against numbering rules below is an exact match as well.
            if (!importProjectRow.ProjectNumber.StartsWith(importProjectRow.Prefix))
            {
                importProjectRow.Errors.Add("Project Number column in the Excel file must include the project prefix and number.");
                return;
            }

            if (!string.IsNullOrWhiteSpace(importProjectRow.Suffix) && !importProjectRow.ProjectNumber.EndsWith(importProjectRow.Suffix))
            {
                importProjectRow.Errors.Add("When the suffix is in the Excel file, it must be included in the Project Number column.");
                return;
            }

            importProjectRow.Number = importProjectRow.ProjectNumber.Remove(0, importProjectRow.Prefix.Length);
            if (!string.IsNullOrWhiteSpace(importProjectRow.Suffix))
            {
                // The suffix is cut from the end after the prefix is removed, so "PRJA" with
                // prefix "PRJ" and suffix "A" leaves an empty string, which the blank check below
                // reports.
                importProjectRow.Number = importProjectRow.Number.Remove(importProjectRow.Number.Length-importProjectRow.Suffix.Length, importProjectRow.Suffix.Length);
            }
            if (string.IsNullOrWhiteSpace(importProjectRow.Number))
            {
                importProjectRow.Errors.Add("Project number must be made up of a prefix and number. Add both in the Excel and try again.");
                return;
            }

            var projectNumberFormatted = 0L;
            // A value beyond long's range fails TryParse and gets the non-numeric message.
            var isNumber = long.TryParse(importProjectRow.Number, out projectNumberFormatted);
            if (!isNumber)
            {
                importProjectRow.Errors.Add("The project number section must be numeric. Alpha characters can only be in the prefix or suffix.");
                return;
            }

            if (projectNumberFormatted == 0)
            {
                importProjectRow.Errors.Add("Project numbers must be > 0 and cannot be blank.");
                return;
            }
            
            var matchingNumbering = numberings.Where(eachNumbering => eachNumbering.Prefix == importProjectRow.Prefix).FirstOrDefault();
            if (matchingNumbering == null)
            {
                importProjectRow.Errors.Add("Project prefix and numbering format not found. Add this format in Settings > Project numbers.");
                return;
            }

            // Shorter numbers are zero-padded to the format length, so only longer ones fail the
            // length check below. With a format length of 4, "7" becomes "0007" and "12345" is
            // rejected.
            if(importProjectRow.Number.Length< matchingNumbering.Format.Length)
            {
                importProjectRow.Number = importProjectRow.Number.PadLeft(matchingNumbering.Format.Length, '0');
            }

            if (matchingNumbering.Format.Length!= importProjectRow.Number.Length)
            {
                importProjectRow.Errors.Add($"The project number with the prefix '{matchingNumbering.Prefix}' must be {matchingNumbering.Format.Length} digits long.");
                return;
            }

            // Existing projects are matched on the full ProjectNumber text, ignoring case, so the
            // same digits with a different suffix do not clash.
            Project existingProject = projects.Where(eachProject => string.Compare(eachProject.Number, importProjectRow.ProjectNumber, true) == 0)
                                              .FirstOrDefault();
            if (existingProject != null)
            {
                importProjectRow.Errors.Add("A project with this number already exists. Update the project number or add a suffix and try again.");
                return;
            }

            // Set only when every check passes. Map calls long.Parse on Number, which is safe only
            // for rows that reach this point without errors.
            importProjectRow.NumberingId = matchingNumbering.Id;
        }

        /// <summary>
        /// Blank dates are allowed and leave the parsed values unset, and any time part is dropped.
        /// The end date is not compared with the start date.
        /// </summary>
        private void AssignStartAndEndDate(ImportProjectRow importProjectRow)
        {
            DateTime parsedDate;
            if (!string.IsNullOrWhiteSpace(importProjectRow.StartDate))
            {
                if (!ParseDate(importProjectRow.StartDate ,out parsedDate))
                {
                    importProjectRow.Errors.Add("The start date entered is not in a valid format. Enter the date in the Excel file in the format dd/mm/yyyy.");
                }
                else
                {
                    importProjectRow.ParsedStartDate = parsedDate.Date;
                }
            }

            if (!string.IsNullOrWhiteSpace(importProjectRow.EndDate))
            {
                if (!ParseDate(importProjectRow.EndDate, out parsedDate))
                {
                    importProjectRow.Errors.Add("The end date entered is not in a valid format. Enter the date in the Excel file in the format dd/mm/yyyy.");
                    return;
                }


                importProjectRow.ParsedEndDate = parsedDate.Date;
            }
        }

        /// <summary>
        /// Status is required. A blank value adds the cannot-be-blank error, and a value matching
        /// no loaded status by name (lower-cased cell text against the lower-cased name) adds a
        /// not-found error. On a match, both StatusId and StatusTypeId are copied from it.
        /// </summary>
        private void AssignStatus(ImportProjectRow row, List<ProjectStatus> allProjectStatus)
        {
            var formattedStatus = row.Status?.TrimAndLower();
            var matchingStatus = allProjectStatus
                .Where(s => s.Name.ToLowerInvariant() == formattedStatus)
                .FirstOrDefault();

            if (string.IsNullOrEmpty(formattedStatus))
            {
                row.Errors.Add(string.Format(L10n.Strings.ImportProjects_ProjectStatusCannotBeBlank));
                return;
            }

            if (!string.IsNullOrWhiteSpace(row.Status) && matchingStatus == null)
            {
                row.Errors.Add(string.Format(L10n.Strings.ProjectStatusDoesNotExistInSynergy, row.Status));
                return;
            }

            if (matchingStatus == null)
            {
                matchingStatus = allProjectStatus.Where(s => s.IsDefault == true).FirstOrDefault();
            }

            if (matchingStatus == null)
            {
                row.Errors.Add("Project stauts not specified and default status not configured.");
                return;
            }

            row.StatusId = matchingStatus.Id;
            row.StatusTypeId = matchingStatus.StatusTypeId;
        }

        /// <summary>
        /// Type is optional. A named type must exist, compared as lower-cased text, and the
        /// not-found message shows that lower-cased text. With no name, the type flagged IsDefault
        /// is used, and an error is added if there is none.
        /// </summary>
        private void AssignProjectType(ImportProjectRow row, List<ProjectType> allProjectTypes)
        {
            var formattedType = row.ProjectType?.TrimAndLower();
            var matchingProjectType = allProjectTypes
                .Where(pt => pt.Name.ToLowerInvariant() == formattedType)
                .FirstOrDefault();

            if (!string.IsNullOrWhiteSpace(row.ProjectType) && matchingProjectType == null)
            {
                row.Errors.Add(string.Format(L10n.Strings.ProjectTypeDoesNotExistInSynergy, formattedType));
                return;
            }

            if (matchingProjectType == null)
            {
                matchingProjectType = allProjectTypes.Where(pt => pt.IsDefault == true).FirstOrDefault();
            }

            if (matchingProjectType == null)
            {
                row.Errors.Add("Project type not specified and default type not configured.");
                return;
            }

            row.ProjectTypeId = matchingProjectType.Id;
        }

        /// <summary>
        /// A named rate group must exist by description. RateGroupId is then set to the matched
        /// group, or 0 when none is named.
        /// </summary>
        private void AssignRateGroup(ImportProjectRow row, List<RateGroup> rateGroups)
        {
            var formattedRateGroup = row.RateGroup?.TrimAndLower();
            var matchingRateGroup = rateGroups
                .Where(rg => rg.Description.ToLower() == formattedRateGroup)
                .FirstOrDefault();

            // Blank or whitespace-only text raises no error and leaves RateGroupId at 0.
            if (!string.IsNullOrWhiteSpace(formattedRateGroup) && matchingRateGroup == null)
            {
                row.Errors.Add(string.Format(L10n.Strings.RateGroupDoesNotExistInSynergy, formattedRateGroup));
                return;
            }

            row.RateGroupId = matchingRateGroup?.Id ?? 0;
        }

        /// <summary>
        /// The manager must match by name, ignoring case, a contact that is staff and has a
        /// security level, and that level's BaseAccessLevel must be at least 6. Both failures give
        /// the same not-found message. When several contacts share the name, the first in load
        /// order is taken.
        /// </summary>
        private void AssignProjectManager(ImportProjectRow row, List<ContactItemForImport> contacts, List<SecurityLevel> allSecurityLevels)
        {
            if (string.IsNullOrWhiteSpace(row.ProjectManager))
            {
                row.Errors.Add(L10n.Strings.ImportProjects_ProjectManagerCannotbeBlank);
                return;
            }

            var formattedName = row.ProjectManager.TrimAndLower();
            ContactItemForImport matchingStaff = contacts.Where(s => s.Name != null && s.Name.ToLower() == formattedName &&
                                                                     s.IsStaff == true && s.SecurityLevelId != null)
                                       .FirstOrDefault();
            
            if (matchingStaff == null)
            {
                row.Errors.Add(string.Format(L10n.Strings.ProjectManagerDoesNotExistInSynergy, row.ProjectManager));
                return;
            }

            var matchingSecurityLevel = allSecurityLevels.Where(eachLevel => eachLevel.Id == matchingStaff.SecurityLevelId)
                                                         .FirstOrDefault();
            if (matchingSecurityLevel == null || matchingSecurityLevel.BaseAccessLevel < 6)
            {
                row.Errors.Add(string.Format(L10n.Strings.ProjectManagerDoesNotExistInSynergy, row.ProjectManager));
                return;
            }

            row.ProjectManagerContactId = matchingStaff.Id;
        }

        /// <summary>
        /// Billable "no" in any case makes the row an office project and blank makes it not one;
        /// any other text leaves IsOffice unchanged. Validate separately reports a blank value or
        /// one other than the localised Yes or No.
        /// </summary>
        private void AssignIsOffice(ImportProjectRow row)
        {
            if (string.IsNullOrWhiteSpace(row.Billable))
            {
                row.IsOffice = false;
                return;
            }
            if (string.Compare(row.Billable.TrimAndLower(), "no") == 0)
            {
                row.IsOffice = true;
                return;
            }

            return;
        }

        /// <summary>
        /// True for a blank office or "primary office" in any case. Such rows keep OfficeId null,
        /// and Map then falls back to the staff or organisation default office.
        /// </summary>
        private bool SetPrimaryOffice(string office)
        {
            return string.IsNullOrEmpty(office) || office.ToUpper() == "primary office".ToUpper();
        }

        /// <summary>
        /// Adds data-annotation errors, duplicate checks on name and number, 150-character limits,
        /// the office lookup, coordinate ranges and the billable check. TryValidateObject is called
        /// without the validate-all-properties flag, so it checks only Required attributes.
        /// </summary>
        private void Validate(ref ImportProjectRow importProjectRow, long organisationId)
        {
            var validationContext = new ValidationContext(importProjectRow);
            var context = new List<ValidationResult>();
            Validator.TryValidateObject(importProjectRow, validationContext, context);
            importProjectRow.Errors.AddRange(context.Select(eachValidationResult => eachValidationResult.ErrorMessage));

            // Values are registered as they are seen, so the first row with a value passes and
            // later rows with the same value get the error. A row registers its name and number
            // even when it has other errors.
            this.ValidateMultipleOccurance(importProjectRow.Name, _usedNames, L10n.Strings.ProjectNamesAreUniqueAlreadyExists, importProjectRow);
            this.ValidateMultipleOccurance(importProjectRow.ProjectNumber, _usedNumbers, L10n.Strings.ProjectNumberIsUniqueAlreadyExists, importProjectRow);

            if (!string.IsNullOrWhiteSpace(importProjectRow.Name) && importProjectRow.Name.Length > 150)
            {
                importProjectRow.Errors.Add(L10n.Strings.ErrProjectNameCannotBeGreaterThan150Chars);
            }

            if (!string.IsNullOrWhiteSpace(importProjectRow.ExternalName) && importProjectRow.ExternalName.Length > 150)
            {
                importProjectRow.Errors.Add(L10n.Strings.ErrExternalNameCannotBeGreaterThan150Chars);
            }

            if (!SetPrimaryOffice(importProjectRow.Office))
            {
                // Offices are fetched again for every row that names one, and names are compared
                // after ToUpper on both sides.
                var offices = _officeService.GetOffices(organisationId);
                string office = importProjectRow.Office;
                Office selectedOffice = offices.FirstOrDefault(x => x.Name.ToUpper() == office.ToUpper());
                if (selectedOffice == null)
                {
                    importProjectRow.Errors.Add("The office " + importProjectRow.Office + " entered in the Excel file is not existing.");
                }
                else
                {
                    importProjectRow.OfficeId = selectedOffice.Id;
                }
            }
            
            //if longitude,lattitude is incorrect value else give error.
            if (importProjectRow.Address != null)
            {
                // Address is always set by GetAddress before Validate runs; coordinates that were
                // absent or blank keep whatever value a new Address holds.
                if (Math.Abs(importProjectRow.Address.Longitude)>180m)
                {
                    importProjectRow.Errors.Add("The longitude value entered in the Excel file is invalid. The number must be between -180 and 180.");
                }

                if (Math.Abs(importProjectRow.Address.Latitude)>90)
                {
                    importProjectRow.Errors.Add("The latitude value entered in the Excel file is invalid. The number must be between -90 and 90.");
                }
            }
            
            // Billable must be present and must equal the localised Yes or No, ignoring case.
            if(string.IsNullOrWhiteSpace(importProjectRow.Billable.TrimAndLower()))
            {
                importProjectRow.Errors.Add(L10n.Strings.BillableProjectColumnCannotBeBlank);
            }
            else if (!string.Equals(importProjectRow.Billable.TrimAndLower(), L10n.Strings.Yes, StringComparison.CurrentCultureIgnoreCase) 
                && !string.Equals(importProjectRow.Billable.TrimAndLower(), L10n.Strings.No, StringComparison.CurrentCultureIgnoreCase))
                    importProjectRow.Errors.Add(L10n.Strings.BillableProjectColumnShouldBeYesOrNo);
            
        }

        /// <summary>
        /// Compares the value formatted by TrimAndLower with the list. Blank values are never
        /// checked or recorded. The first occurrence is added, so "Alpha" followed by "ALPHA" gives
        /// the error on the second row only.
        /// </summary>
        private void ValidateMultipleOccurance(string value, List<string> usedValues, string errorMessage, ImportProjectRow row)
        {
            var formattedValue = value?.TrimAndLower();
            if (string.IsNullOrWhiteSpace(formattedValue))
            {
                return;
            }

            if (usedValues.Contains(formattedValue))
            {
                row.Errors.Add(errorMessage);
            }
            else
            {
                usedValues.Add(formattedValue);
            }
        }

        /// <summary>
        /// Fills each mapped Address property from the localised column of the same row. Decimal
        /// properties are set only for non-blank text, and text that fails to parse becomes 0.
        /// Every other property gets the cell as a string.
        /// </summary>
        private Address GetAddress(DataRow eachRow, Dictionary<string, string> map)
        {
            var address = new Address();
            address.AddressTypeId = 30; //Project's Address.
            foreach (var eachKeyValuePair in map)
            {
                var addressPropertyName = eachKeyValuePair.Key;
                var rowColumn = eachKeyValuePair.Value;
                var prop = address.GetType().GetProperty(addressPropertyName);
                // The DataColumnCollection indexer returns null for an unknown name, so a file
                // without address columns yields an address with no values set instead of an
                // exception.
                var value = eachRow.Table.Columns[rowColumn] == null ? null : eachRow[rowColumn];
                if (value != null)
                {
                    var strValue = eachRow.StringValue(rowColumn);
                    if (prop.PropertyType == typeof(decimal))
                    {
                        if (!string.IsNullOrWhiteSpace(strValue))
                        {
                            decimal result = 0;
                            decimal.TryParse(value.ToString(), out result);
                            prop.SetValue(address, result);
                        }
                    }
                    else
                    {
                        prop.SetValue(address, strValue);
                    }
                }
            }

            return address;
        }

        /// <summary>
        /// Reflects over ImportProjectRow's public properties; only those with ExcelColumnAttribute
        /// take part in header matching and in copying back to the error table.
        /// </summary>
        private List<PropertyInfo> GetPropertiesWithExcelColumnAttribute()
        {
            var mappedItem = new ImportProjectRow();
            return mappedItem.GetType().GetProperties()
                .Where(p => p.GetCustomAttribute<ExcelColumnAttribute>() != null).ToList();
        }

        /// <summary>
        /// Loads the reference data for one parse. Contacts are fetched 100 per page until a page
        /// is empty or reports no next page; 250 contacts, for example, take pages 1 to 3.
        /// </summary>
        private MasterRecords LoadAllMasterRecords(long organisationId)
        {
            var masterRecords = new MasterRecords()
            {
                Projects = _unitOfWork.Projects.All(organisationId).ToList(),
                ProjectStatus = _unitOfWork.ProjectStatus.GetAll(new ProjectStatusCriteria
                {
                    ActiveId = 1,
                    OrganisationId = organisationId
                }).ToList(),
                RateGroups = _unitOfWork.RateGroups.GetAllRateGroups(organisationId, false).ToList(),
                ProjectTypes = _unitOfWork.ProjectTypes.GetAll(organisationId).ToList(),
                Numberings = _unitOfWork.Numberings.GetNumberRules(organisationId, "Project").ToList(),
                DefaultCurrency = _unitOfWork.Currency.Default(organisationId),
                AllSecurityLevels = _unitOfWork.SecurityLevels.All(organisationId)
                
            };

            masterRecords.Contacts = new List<ContactItemForImport>();

            bool hasNext = true;
            int currentPage = 1;
            int pageSize = 100;
            var pagingCriteria = new PagingCriteria();
            pagingCriteria.Page = currentPage;
            pagingCriteria.PageSize = pageSize;
            while (hasNext)
            {
                var contactsPaged = _unitOfWork.Contacts.GetForImport(organisationId, pagingCriteria);
                if (contactsPaged == null || contactsPaged.Items == null || contactsPaged.Items.Count == 0)
                {
                    hasNext = false;
                }
                else
                {
                    masterRecords.Contacts.AddRange(contactsPaged.Items.ToList());
                    // The page advances before HasNext is checked, so the loop ends either on the
                    // flag or on the following empty page.
                    pagingCriteria.Page++;
                    if (!contactsPaged.HasNext)
                    {
                        hasNext = false;
                    }
                }
            }
            
            return masterRecords;
        }

        /// <summary>
        /// Seeds the used lists with the values of existing projects, so the same checks that catch
        /// duplicates inside the file also catch clashes with the database.
        /// </summary>
        private void FillUsedCollections(MasterRecords masterRecords)
        {
            masterRecords.Projects.ForEach(eachProject =>
            {
                AddIfNotEmpty(this._usedNames, eachProject.Name);
                AddIfNotEmpty(this._usedNumbers, eachProject.Number);
                AddIfNotEmpty(this._usedExternalNames, eachProject.ReferenceName);
                AddIfNotEmpty(this._usedClientReferenceNumbers, eachProject.ClientRefNumber);
            });
        }

        private void AddIfNotEmpty(List<string> collection, string value)
        {
            var formattedValue = value.TrimAndLower();
            if (!string.IsNullOrWhiteSpace(formattedValue))
            {
                collection.Add(formattedValue);
            }
        }

        /// <summary>
        /// Copies a validated row to a new Project. ReferenceName falls back to Name and OfficeId
        /// to the default office. PrefixNumber is the digits parsed as long, while NumberFormatted
        /// keeps the padded text, so "0042" gives 42 and "0042". The exchange rate is fixed at 1.
        /// </summary>
        private Project Map(long organisationId, ImportProjectRow row, Office defaultOfficeLoggedInStaff)
        {
            var mapped = new Project();
            mapped.OrganisationId = organisationId;
            mapped.Name = row.Name;
            mapped.ReferenceName = string.IsNullOrWhiteSpace(row.ExternalName) ? row.Name : row.ExternalName;
            mapped.StatusId = row.StatusId;
            mapped.StatusTypeId = row.StatusTypeId;
            mapped.ProjectTypeId = row.ProjectTypeId;
            mapped.DefaultRateGroupId = row.RateGroupId;
            mapped.Scope = row.Scope;
            mapped.IsOfficeProject = row.IsOffice;
            mapped.ClientRefNumber = row.ClientReferenceNumber;
            mapped.OfficeId = row.OfficeId ?? defaultOfficeLoggedInStaff.Id;
            mapped.Number = row.ProjectNumber;
            mapped.NumberingId = row.NumberingId;
            mapped.Prefix = row.Prefix;
            // long.Parse throws for a non-numeric Number, so only rows without errors may reach
            // Map; Import filters on HasError and Skipped.
            mapped.PrefixNumber = long.Parse(row.Number);
            mapped.NumberFormatted = row.Number;
            mapped.Suffix = row.Suffix;
            mapped.CurrencyId= row.CurrencyId;
            mapped.ExchangeRate = 1;
            mapped.ExchangeRateType = 10;
            if(row.ParsedStartDate.HasValue)
            {
                mapped.StartDate = row.ParsedStartDate.Value;
            }
            if (row.ParsedEndDate.HasValue)
            {
                mapped.EndDate = row.ParsedEndDate.Value;
            }

            mapped.Address = row.Address;
           
            // ProjectManagerContactId is 0 when no manager was matched; the manager then added is
            // the project's only contact, with manager, active and portal-access flags set.
            if (row.ProjectManagerContactId != 0)
            {
                mapped.ProjectContacts = new List<ProjectContact>();
                mapped.ProjectContacts.Add(new ProjectContact
                {
                    ContactId = row.ProjectManagerContactId,
                    OrganisationId = organisationId,
                    Project = mapped,
                    PersonnelContactId = row.ProjectManagerContactId,
                    IsManager = true,
                    IsActive = true,
                    HasPortalAccess = true
                });
            }

            return mapped;
        }

        /// <summary>
        /// Creates one Tag per text, linked by ParentId to the project; they are saved by the
        /// caller's next Commit.
        /// </summary>
        private void AddTagsToImportedProject(long organisationId, long projectId, List<string> tags)
        {
            tags.ForEach(eachTag =>
            {
                var tag = new Tag()
                {
                    Text = eachTag,
                    OrganisationId = organisationId,
                    ParentTypeId = 2,
                    ParentId = projectId

                };
                _unitOfWork.Tags.Create(organisationId, tag);
            });
        }

        /// <summary>
        /// Returns null when there are no failed records, otherwise a table from GetEmptyTable with
        /// one row per failed record.
        /// </summary>
        public DataTable GetTableWithErrorRecords(ImportProjectsResult result)
        {
            DataTable dataTable = null;
            if (result != null && result.FailedRecords != null && result.FailedRecords.Count!=0)
            {
                dataTable = CopyRowsToDataTable(result.FailedRecords);
            }

            return dataTable;
        }

        private DataTable CopyRowsToDataTable(List<ImportProjectRow> projectRows)
        {
            var table = GetEmptyTable();

            projectRows.ForEach(row => CopyRowToDataTable(table, row));
            return table;
        }

        /// <summary>
        /// The Errors cell shows the localised Skipped text for rows skipped without error, or else
        /// all messages joined by commas. Properties go into columns whose name equals the property
        /// name. The assignments after that loop set dates in the error-file format and fill the
        /// columns whose names differ from the properties.
        /// </summary>
        private void CopyRowToDataTable(DataTable table, ImportProjectRow importRow)
        {
            var headerProperties = GetPropertiesWithExcelColumnAttribute();

            var tableRow = table.NewRow();
            if (importRow.Skipped && !importRow.HasError)
            {
                tableRow["Errors"] = L10n.Strings.Skipped;
            }
            else if (importRow.Errors != null)
            {
                tableRow["Errors"] = string.Join(",", importRow.Errors);
            }

            foreach (var eachProperty in headerProperties)
            {
                var column = table.Columns[eachProperty.Name];
                if (column != null)
                {
                    tableRow[column] = eachProperty.GetValue(importRow);
                }
            }

            if(importRow.ParsedStartDate.HasValue)
            {
                if (importRow.ParsedStartDate.HasValue)
                {
                    // Parsed dates overwrite any text copied by the property loop, in the day,
                    // full month name and year form that ParseDate accepts.
                    tableRow["StartDate"] = importRow.ParsedStartDate.Value.ToString(_dateFormatForErrorXls);
                }
            }
            if (importRow.ParsedEndDate.HasValue)
            {
                if (importRow.ParsedEndDate.HasValue)
                {
                    tableRow["EndDate"] = importRow.ParsedEndDate.Value.ToString(_dateFormatForErrorXls);
                }
            }
            
            tableRow["ScopeOfWork"] = importRow.Scope;
            tableRow["BillableProject"] = importRow.Billable;   

            // Address values are set one by one because the error columns carry a SiteAddress
            // prefix and some suffixes, such as PostCode, that differ from the Address property
            // names.
            if (importRow.Address != null)
            {
                tableRow["SiteAddressAddress1"] = importRow.Address.Address1;
                tableRow["SiteAddressAddress2"] = importRow.Address.Address2;
                tableRow["SiteAddressTown"] = importRow.Address.Town;
                tableRow["SiteAddressState"] = importRow.Address.State;
                tableRow["SiteAddressPostCode"] = importRow.Address.ZipCode;
                tableRow["SiteAddressCountry"] = importRow.Address.Country;
                tableRow["SiteAddressLatitude"] = importRow.Address.Latitude;
                tableRow["SiteAddressLongitude"] = importRow.Address.Longitude;
            }

            table.Rows.Add(tableRow);
        }

        /// <summary>
        /// Returns the stored error workbook the repository finds under the given file key.
        /// </summary>
        public byte[] GetExcelWithErrorRecords(long organisationId, string resultFileKey)
        {
            return _importsRepository.DownloadExcelWithErrorRecords(organisationId, resultFileKey);
        }

        #region Datatable

        /// <summary>
        /// Column names are the keys CopyRowToDataTable writes to, and captions hold the localised
        /// headers shown in the workbook.
        /// </summary>
        private DataTable GetEmptyTable()
        {
            var columnNames = new Dictionary<string, string>()
            {
                {"Errors",L10n.Strings.Errors },
                {"ProjectNumber",L10n.Strings.ImportProjectColumn_Number },
                {"Prefix",L10n.Strings.ImportProjectColumn_Prefix},
                {"Suffix",L10n.Strings.ImportProjectColumn_Suffix},
                {"Name",L10n.Strings.ImportProjectColumn_Name},
                {"Status",L10n.Strings.ImportProjectColumn_Status},
                {"BillableProject",L10n.Strings.ImportProjectColumn_Billable },
                {"ProjectManager",L10n.Strings.ImportProjectColumn_ProjectManager},
                {"ExternalName",L10n.Strings.ImportProjectColumn_ExternalName},
                {"ProjectType",L10n.Strings.ImportProjectColumn_ProjectType},
                {"RateGroup",L10n.Strings.ImportProjectColumn_RateGroup},
                {"ScopeOfWork",L10n.Strings.ImportProjectColumn_ScopeOfWork},
                {"ClientReferenceNumber",L10n.Strings.ImportProjectColumn_ClientReferenceNumber},
                {"StartDate",L10n.Strings.ImportProjectColumn_StartDate},
                {"EndDate",L10n.Strings.ImportProjectColumn_EndDate},
                {"Tags",L10n.Strings.ImportProjectColumn_Tags},
                {"SiteAddressAddress1",L10n.Strings.ImportProjectColumn_Streetaddressaddress1},
                {"SiteAddressAddress2",L10n.Strings.ImportProjectColumn_StreetaddressAddress2},
                {"SiteAddressTown",L10n.Strings.ImportProjectColumn_Streetaddresssuburbtown},
                {"SiteAddressState",L10n.Strings.ImportProjectColumn_StreetaddressState},
                {"SiteAddressPostCode",L10n.Strings.ImportProjectColumn_StreetaddressPostcode},
                {"SiteAddressCountry",L10n.Strings.ImportProjectColumn_StreetaddressCountry},
                {"SiteAddressLatitude",L10n.Strings.ImportProjectColumn_StreetaddressLatitude},
                {"SiteAddressLongitude",L10n.Strings.ImportProjectColumn_StreetaddressLongitude}
            };
            var table = new DataTable();
            foreach (var eachKeyValuePair in columnNames)
            {
                AddColumn(table, eachKeyValuePair.Key, eachKeyValuePair.Value);
            }

            return table;
        }

        /// <summary>
        /// Columns are added with the default string type, so latitude and longitude end up stored
        /// as text.
        /// </summary>
        void AddColumn(DataTable table, string columnId, string localisedName)
        {
            table.Columns.Add(columnId);
            table.Columns[columnId].Caption = localisedName;
        }

        /// <summary>
        /// Adds the row to the table first, then fills it. Address columns are filled by
        /// reflection, pairing each Address property with a column named SiteAddress plus the
        /// property name, and dates are copied as their stored text.
        /// </summary>
        private void CopyRowToTable(DataTable table, ImportProjectRow importRow)
        {
            var headerProperties = GetPropertiesWithExcelColumnAttribute();

            var tableRow = table.NewRow();
            table.Rows.Add(tableRow);

            if (importRow.Skipped && !importRow.HasError)
            {
                tableRow["Errors"] = L10n.Strings.Skipped;
            }
            else if (importRow.Errors != null)
            {
                tableRow["Errors"] = string.Join(",", importRow.Errors);
            }
            foreach (var eachProperty in headerProperties)
            {
                var column = table.Columns[eachProperty.Name];
                if (column != null)
                {
                    tableRow[column] = eachProperty.GetValue(importRow);
                }
            }

            //Fill Address
            if (importRow.Address == null)
            {
                return;
            }

            foreach (var eachProperty in importRow.Address.GetType().GetProperties())
            {
                var column = table.Columns["SiteAddress" + eachProperty.Name];
                if (column != null)
                {
                    tableRow[column] = eachProperty.GetValue(importRow.Address);
                }
            }
        }
        #endregion

        /// <summary>
        /// Makes this job the organisation's current import and overwrites its status and error;
        /// CreateJob with file bytes is the caller.
        /// </summary>
        private void SetJobStatusInDb(long organisationId, string jobId, string jobStatus, string error)
        {
            var org = _unitOfWork.Organisations.GetById(organisationId);
            org.ImportProjectsJobId = jobId;
            org.ImportProjectsJobStatus = jobStatus;
            org.ImportProjectsJobError = error;
            _unitOfWork.SaveChanges();
        }

        /// <summary>
        /// Any exception from the cache is swallowed, so Import still returns its result.
        /// </summary>
        private void ClearStatisticsCache(long organisationId)
        {
            try
            {
                ApplicationDataCache.ClearStartsWith($"auto_organisationid_{organisationId}_");
            }
            catch
            {
            }
        }

        /// <summary>
        /// Saves pending changes, then calls Reset on the unit of work. Import calls it after each
        /// batch and once at the end of each pass.
        /// </summary>
        private void Commit()
        {
            _unitOfWork.SaveChanges();
            _unitOfWork.Reset();
        }

        /// <summary>
        /// Raises each numbering rule's MaxNumber to the highest imported number unless that is
        /// lower. For example, MaxNumber 30 with imported 42 becomes 42, while imported 12 leaves
        /// 30.
        /// </summary>
        private void UpdatedMaxNumberForNumberings(long organisationId,
            Dictionary<long, long> numberingIdMaxNumber)
        {
            foreach (var eachKeyValuePair in numberingIdMaxNumber)
            {
                var numbering = _unitOfWork.Numberings.GetById(organisationId, eachKeyValuePair.Key);
                if (numbering.MaxNumber <= eachKeyValuePair.Value)
                {
                    numbering.MaxNumber = eachKeyValuePair.Value;
                }
            }

            Commit();
        }

        /// <summary>
        /// The fixed formats are tried first with the invariant culture. Only if none matches is a
        /// culture-dependent parse tried, so text outside those formats can still be read
        /// differently depending on the server culture.
        /// </summary>
        private bool ParseDate(string dateString, out DateTime parsed)
        {
            if (DateTime.TryParseExact(dateString, _allowedDateformats, CultureInfo.InvariantCulture,
                DateTimeStyles.None, out parsed))
            {
                return true;
            }

            // DateTime.Parse throws on unreadable text; the exception is caught and false is
            // returned.
            try
            {
                parsed = DateTime.Parse(dateString);
                return true;
            }
            catch (Exception)
            {
            }

            return false;
        }

        #region Class

        /// <summary>
        /// Reference data loaded once per Parse call and handed to the Assign steps.
        /// </summary>
        class MasterRecords
        {
            public List<Project> Projects { get; set; }

            public List<ProjectStatus> ProjectStatus { get; set; }

            public List<RateGroup> RateGroups { get; set; }

            public List<ProjectType> ProjectTypes { get; set; }

            public List<ContactItemForImport> Contacts { get; set; }

            public List<Numbering> Numberings { get; set; }

            public Currency DefaultCurrency { get; set; }

            public List<SecurityLevel> AllSecurityLevels { get; set; }
        }

        #endregion

        /// <summary>
        /// Clears Skipped on the chosen stored rows and writes them back. Rows with errors are
        /// un-skipped too, but Import still leaves them out because it also checks HasError.
        /// </summary>
        public void Select(long organisationId, long loggedInUserId, string jobId, List<long> projectIdsToSelect)
        {
            var selectedProjectRow = _importsRepository.GetById<ImportProjectRow>(organisationId, loggedInUserId, jobId,
                ImportProjectsService.JobType, projectIdsToSelect, false).ToList();

            if (selectedProjectRow == null && selectedProjectRow.Count == 0)
            {
                return;
            }

            //Select projects 
            selectedProjectRow.ForEach(p => p.Skipped = false);
            _importsRepository.Update(organisationId, loggedInUserId, jobId, ImportProjectsService.JobType, selectedProjectRow);
        }

        /// <summary>
        /// Marks the chosen project rows skipped and writes them back. It then does the same for
        /// every row of the IMPORT_PROJECT_CONTACTS job type whose parent id is among the chosen
        /// ids.
        /// </summary>
        public void Deselect(long organisationId, long loggedInUserId, string jobId, List<long> projectIdsToSelect)
        {
            var selectedProjectRow = _importsRepository.GetById<ImportProjectRow>(organisationId, loggedInUserId, jobId,
                ImportProjectsService.JobType, projectIdsToSelect, false).ToList();

            if (selectedProjectRow == null && selectedProjectRow.Count == 0)
            {
                return;
            }

            var contactRows = _importsRepository.GetByParentId<ImportProjectContactRow>(organisationId, loggedInUserId,
                              jobId, "IMPORT_PROJECT_CONTACTS", projectIdsToSelect).ToList();

            //Deselect projects
            selectedProjectRow.ForEach(p => p.Skipped = true);
            _importsRepository.Update(organisationId, loggedInUserId, jobId, ImportProjectsService.JobType, selectedProjectRow);
            //Deselect all project contacts linked to those project
            contactRows.ForEach(c => c.Skipped = true);
            _importsRepository.Update(organisationId, loggedInUserId, jobId, "IMPORT_PROJECT_CONTACTS", contactRows);
        }

        /// <summary>
        /// Writes one audit entry. The error count comes from FailedRecords, the imported count
        /// from the result, and the skipped count from the stored job statistics; the entry also
        /// holds the run's tag, the user name and full name, and the error file path. The time
        /// stamp is UTC, while the tag uses the user's local date.
        /// </summary>
        public void AuditLogImportResult(long organisationId,string slug, long loggedInUserId, string jobId, ImportProjectsResult result)
        {
            var statistics = _importsRepository.GetJobStatistics<ImportProjectRow>(organisationId, loggedInUserId, jobId,
                JobType);
            var fullname = _userIdentityService.GetUserFullName(_unitOfWork.CurrentUser.UserName);
            var importAudit = new ImportAudit()
            {
                AuditDateTime = DateTime.UtcNow,
                ImportTypeId = 2,
                JobId = jobId,
                NumberOfErrorRecords = result.FailedRecords.Count(),
                NumberOfImportedRecords = result.ImportedCount,
                NumberOfSkippedRecords = statistics.SkippedRecordCount,
                OrganisationId = organisationId,
                Tag = result.Tag,
                UserFullname = fullname,
                Username = _unitOfWork.CurrentUser.UserName,
                PathToErrorRecordsFile = result.ResultFileName
            };
            _tableUnitOfWork.ImportAudit.Add(importAudit);
        }

        /// <summary>
        /// Stores a copy holding only the counts, file name and tag, without the failed records.
        /// The nested contacts result repeats the project ImportedCount and file name.
        /// </summary>
        public void SaveResult(long organisationId, string jobId, ImportProjectsResult result)
        {
            var resultToSave = new ImportProjectsResult()
            {
                ImportedCount = result.ImportedCount,
                ResultFileName = result.ResultFileName,
                SkippedCount = result.SkippedCount,
                Tag = result.Tag,
                ImportContactsResult = new ImportProjectContactsResult()
                {
                    ImportedCount = result.ImportedCount,
                    ResultFileName = result.ResultFileName
                }
                
            };
            _importsRepository.SaveImportResult(organisationId, jobId, JobType, resultToSave);
        }

        /// <summary>
        /// Reads back the result that SaveResult stored for this job.
        /// </summary>
        public ImportProjectsResult GetResult(long organisationId, string jobId)
        {
            return _importsRepository.GetImportResult<ImportProjectsResult>(organisationId, jobId, JobType);
        }
    }
}
