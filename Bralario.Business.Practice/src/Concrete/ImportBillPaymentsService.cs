/*
 * Imports bill payments from a spreadsheet DataTable in stages keyed by a job id.
 * ParseBillPayments maps each row onto an ImportBillPaymentRow through the properties marked with
 * ExcelColumnAttribute, checks it and matches it to an existing bill, then stores all rows through
 * the imports repository. Users can page the staged rows and flip Skipped with Select and
 * Deselect. Import reloads the staged rows, sets each matched bill paid or unpaid, saves in
 * batches of CommitSize and writes the tag and bill id back to the rows. Failed rows can be copied
 * into a DataTable for an error file, and the job status is kept on the organisation.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using Bralario.Business.Practice.Abstract;
using Bralario.Business.Practice.Models;
using Bralario.Data.Abstract;
using Bralario.Identity.Abstract;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Abstract;
using Bralario.Models;
using Strings = Bralario.L10n.Strings;
using System.Globalization;

namespace Bralario.Business.Practice.Concrete
{
    /// <summary>
    /// Every public method is scoped by organisation id and, for staged rows, by JobType plus job
    /// id in the imports repository.
    /// </summary>
    public class ImportBillPaymentsService : BaseSecurityService, IImportBillPaymentsService
    {

        /// <summary>
        /// Key that keeps this import's staged rows and stored Excel apart from other import kinds
        /// in the shared repository.
        /// </summary>
        public const string JobType = "IMPORT_BILL_PAYMENTS";
        private IImportsRepository _importsRepository;
        private IDatabaseUnitOfWork _unitOfWork;
        private IUserIdentityService _userIdentityService;
        private ITableUnitOfWork _tableUnitOfWork;
        private IApiTaskImportsRepository _apiTaskRepositoryImports;
        /// <summary>
        /// Import saves and resets after every 50 changed bills. With 120 changed bills it saves
        /// after 50 and 100, and the final Commit saves the remaining 20.
        /// </summary>
        private const int CommitSize = 50;
        /// <summary>
        /// Tried with the invariant culture. These accept a one- or two-digit day and month
        /// separated by slashes, or a full month name between hyphens, always day first.
        /// </summary>
        private static string[] _allowedDateformats = new[] { "d/M/yyyy", "dd/M/yyyy", "d/MM/yyyy", "dd/MM/yyyy", "d-MMMM-yyyy", "dd-MMMM-yyyy" };
        /// <summary>
        /// Parsed dates are written back into the error table in this one form, whatever form the
        /// user typed.
        /// </summary>
        private static string _dateFormatForErrorXls = "dd-MMMM-yyyy";

        public ImportBillPaymentsService(IDatabaseUnitOfWork unitOfWork, IImportsRepository importsRepository,
            IApiTaskImportsRepository apiTaskRepositoryImport, IUserIdentityService userIdentityService, ITableUnitOfWork tableUnitOfWork,
            ISecurityService securityService) : base(securityService)
        {
            _unitOfWork = unitOfWork;
            _importsRepository = importsRepository;
            _apiTaskRepositoryImports = apiTaskRepositoryImport;
            _userIdentityService = userIdentityService;
            _tableUnitOfWork = tableUnitOfWork;
        }

        /// <summary>
        /// Overwrites the organisation's tracked payments job id, status and error together and
        /// saves at once, so the job that was tracked before is replaced.
        /// </summary>
        private void SetJobStatusInDb(long organisationId, string jobId, string jobStatus, string error)
        {
            var organisationDomainObject = _unitOfWork.Organisations.GetById(organisationId);
            organisationDomainObject.ImportPaymentsJobId = jobId;
            organisationDomainObject.ImportPaymentsJobStatus = jobStatus;
            organisationDomainObject.ImportPaymentsJobError = error;
            _unitOfWork.SaveChanges();

        }

        /// <summary>
        /// Status and error change only while jobId is still the organisation's tracked job. An
        /// update for a job that has since been replaced is dropped.
        /// </summary>
        public ImportJobStatus UpdateJobStatus(long organisationId, string jobId, string jobStatus, string error)
        {

            var organisationDomainObject = _unitOfWork.Organisations.GetById(organisationId);

            if (organisationDomainObject.ImportPaymentsJobId == jobId)
            {

                organisationDomainObject.ImportPaymentsJobError = error;
                organisationDomainObject.ImportPaymentsJobStatus = jobStatus;
                _unitOfWork.SaveChanges();


            }


            return null;

        }

        /// <summary>
        /// Returns the stored spreadsheet for this job type and job id, scoped to the organisation
        /// and user.
        /// </summary>
        public byte[] GetJobExcel(long organisationId, string jobId, long loggedInUserId)
        {
            return _importsRepository.GetImportExcel(JobType, jobId, organisationId, loggedInUserId);
        }


        /// <summary>
        /// The whole table is parsed and checked before anything is uploaded. If the column check
        /// throws, no rows reach the repository.
        /// </summary>
        public void ParseBillPayments(long organisationId, long loggedInUserId, string jobId, DataTable tableWithBillPayments)
        {

            var parsedBillPayments = ParseBillPayments(organisationId, tableWithBillPayments);

            _importsRepository.UploadParsedRecords<ImportBillPaymentRow>(JobType, jobId, organisationId, loggedInUserId, parsedBillPayments);

        }

        /// <summary>
        /// Go through the datatable and map each property of each datarow to an object. That object will eventually be uploaded to the DB
        /// </summary>
        /// <param name="table"></param>
        /// <returns></returns>
        private List<ImportBillPaymentRow> ParseBillPayments(long organisationId, DataTable table)
        {
            // Rows stay in spreadsheet order. Rows with errors are kept, with Skipped set, so they
            // can be listed and later written to the error file.
            var parsedBillPayments = new List<ImportBillPaymentRow>();

            // The reflection lookup runs once per table, not once per row.
            var paymentProperties = GetPropertiesWithExcelColumnAttribute();


            // Each row gets a negative temporary id in sheet order (-1, -2, -3 and so on), and
            // Import later keys tempIdAndObjectMap by it.
            int i = 0;

            List<DataColumn> tableColumns = new List<DataColumn>();
            table.Columns?.OfType<DataColumn>().ToList().ForEach(eachColumn =>
            {
                tableColumns.Add(eachColumn);
            });

            // The six named headers must be present and the table must have exactly seven columns.
            // Any missing header, or any extra column, rejects the whole table with one exception.
            if (!table.Columns.Contains(Strings.ImportBillPaymentColumn_BillNumber) ||
                !table.Columns.Contains(Strings.ImportBillPaymentColumn_IsPaid) ||
                !table.Columns.Contains(Strings.ImportBillPaymentColumn_BillContact) ||
                !table.Columns.Contains(Strings.ImportBillPaymentColumn_BillDate) ||
                !table.Columns.Contains(Strings.ImportBillPaymentColumn_PaidBy) ||
                !table.Columns.Contains(Strings.ImportBillPaymentColumn_PaidDate) ||
                (table.Columns.Count != 7)
                )
            {
                throw new Exception("One or more column names in the Excel file is incorrect");
            }
            foreach (DataRow eachRow in table.Rows)
            {
                var billPayment = new ImportBillPaymentRow();
                // For example, the third row read gets Id -3.
                billPayment.Id = --i;

                // loop through all properties with the ExcelColumn attribute
                paymentProperties.ForEach(p =>
                {

                    // Each property is filled from the column whose name equals the attribute's
                    // ColumnName after TrimAndLower is applied to both sides.
                    var excelColumn = p.GetCustomAttribute<ExcelColumnAttribute>();

                    var columnNameToBeMatched = excelColumn.ColumnName;

                    // get the appropriate excel column for the properrty
                    var excelColumnForTheProperty = tableColumns.Where(eachColumn => eachColumn.ColumnName != null && eachColumn.ColumnName.TrimAndLower() == columnNameToBeMatched.TrimAndLower()).FirstOrDefault();

                    // A missing column or a DBNull cell gives null, so the property is cleared
                    // instead of the lookup failing.
                    object cellValue = (excelColumnForTheProperty == null || eachRow[excelColumnForTheProperty.ColumnName] is DBNull) ? null : eachRow[excelColumnForTheProperty.ColumnName];

                    // Only string properties get trimmed text. Other property types receive the
                    // raw cell object, and PropertyInfo.SetValue throws if its type does not fit.
                    if (p.PropertyType == typeof(string) && cellValue != null)
                    {
                        cellValue = cellValue.ToString().Trim();
                    }
                    p.SetValue(billPayment, cellValue);

                });

                // This is a substring test on lower-case text, so "Skip row" or "Imported" pass.
                // Only text containing neither word is an error.
                if (!string.IsNullOrWhiteSpace(billPayment.SkipOrImport))
                {
                    if (!billPayment.SkipOrImport.ToLower().Contains("skip") && !billPayment.SkipOrImport.ToLower().Contains("import"))
                    {
                        billPayment.Errors.Add("Skip or import is invalid. Please enter either Skip or import");
                    }
                }
                else
                {
                    billPayment.Errors.Add("Skip or import is required. Please enter either Skip or import");
                }

                // These flags gate the database lookup, which runs only when both the contact and
                // the date are valid.
                var billContactIsPresent = false;
                var billDateIsPresent = false;

                if (!string.IsNullOrWhiteSpace(billPayment.BillContact))
                {
                    billContactIsPresent = true;
                }
                else
                {
                    billPayment.Errors.Add("Bill contact is required");
                }

                if (!string.IsNullOrWhiteSpace(billPayment.BillDate))
                {
                    // The DateTime.Now value is always overwritten by the out parameter. Only the
                    // date part is kept.
                    var parsedDate = DateTime.Now;
                    if (!ParseDate(billPayment.BillDate, out parsedDate))
                    {
                        billPayment.Errors.Add("Bill date entered is not in a valid format. Enter the date in the Excel file in the format dd/mm/yyyy.");
                    }
                    else
                    {
                        billPayment.ParsedBillDate = parsedDate.Date; ;

                        billDateIsPresent = true;
                    }
                }
                else
                {
                    billPayment.Errors.Add("Bill date is required");
                }

                // When the number is present but the contact or date failed, no lookup and no
                // further error happen here, because those failures already added errors above.
                if (!string.IsNullOrWhiteSpace(billPayment.BillNumber))
                {
                    if (billContactIsPresent && billDateIsPresent)
                    {
                        // Zero matches means not found, one sets BillId, and more than one is
                        // ambiguous. BillId stays 0 unless exactly one bill matched, and the
                        // duplicate check below relies on that.
                        var bills = _unitOfWork.Bills.GetBillForImportPayment(organisationId, billPayment.BillNumber, billPayment.BillContact, billPayment.ParsedBillDate.Value);

                        if (bills.Count > 1)
                        {
                            billPayment.Errors.Add("One or more bills in synergy have the same combination of bill number, bill contact and bill date");
                        }
                        else if (bills.Count == 1)
                        {
                            var billFromDb = bills.FirstOrDefault();
                            if (billFromDb != null)
                            {
                                billPayment.BillId = billFromDb.Id;

                                // An already paid bill still gets its BillId recorded, even though
                                // the row now carries an error.
                                if (billFromDb.IsPaid)
                                {
                                    billPayment.Errors.Add("Bill is already paid");
                                }
                            }
                        }
                        else
                        {
                            billPayment.Errors.Add("Bill not found (check the Bill number, Bill contact and Bill date are correct)");
                        }
                    }
                }
                else
                {
                    billPayment.Errors.Add("Bill number is required");
                }


                // The value is already trimmed by the mapping, so after lower-casing it must be
                // exactly "yes" or "no".
                if (!string.IsNullOrWhiteSpace(billPayment.IsPaid))
                {
                    if (!(billPayment.IsPaid.ToLower() == "yes" || billPayment.IsPaid.ToLower() == "no"))
                    {
                        billPayment.Errors.Add("Is paid (Yes/No) is invalid. Please enter either Yes or No");
                    }
                }
                else
                {
                    billPayment.Errors.Add("Is paid (Yes/No) is required");
                }

                // The paid date is optional. When it is blank, ParsedPaidDate stays unset and no
                // error is added.
                if (!string.IsNullOrWhiteSpace(billPayment.PaidDate))
                {
                    var parsedDate = DateTime.Now;
                    if (!ParseDate(billPayment.PaidDate, out parsedDate))
                    {
                        billPayment.Errors.Add("Paid date entered is not in a valid format. Enter the date in the Excel file in the format dd/mm/yyyy.");
                    }
                    else
                    {
                        billPayment.ParsedPaidDate = parsedDate.Date;
                    }
                }
                // Skipped starts from HasError, then any mention of "skip" forces it on. So only
                // error-free rows that mention "import" and not "skip" stay selected, and text
                // with both words is skipped.
                billPayment.Skipped = billPayment.HasError;

                if (!string.IsNullOrWhiteSpace(billPayment.SkipOrImport))
                {
                    if (billPayment.SkipOrImport.ToLowerInvariant().Contains("skip"))
                    {
                        billPayment.Skipped = true;
                    }
                }

                // Add the mapped payment object to the list
                parsedBillPayments.Add(billPayment);
            }

            //Checking for the combination of bill number, date and bill contact for duplicates in the excel file
            foreach (var paymentRow in parsedBillPayments)
            {
                // Only rows matched to a bill are checked. The comparison uses BillId plus the raw
                // contact and date text, so the same bill with its date written once with and once
                // without leading zeros is not flagged.
                if (paymentRow.BillId != 0)
                {
                    var duplicatesInExcelFile = parsedBillPayments.Where(pr => pr.BillId == paymentRow.BillId
                    && pr.BillContact == paymentRow.BillContact
                    && pr.BillDate == paymentRow.BillDate).ToList();

                    // The search includes the row itself, so a count above one means another row
                    // matches. Every row in the group is flagged, the first included.
                    if (duplicatesInExcelFile.Count() > 1)
                    {
                        paymentRow.Errors.Add("One or more bills in the Excel file have the same combination of bill number, bill contact and bill date");
                        paymentRow.Skipped = true;
                    }
                }
            }
            return parsedBillPayments;
        }

        /// <summary>
        /// A new instance is made just to read its type. CopyRowToDataTable calls this once for
        /// every failed row.
        /// </summary>
        private List<PropertyInfo> GetPropertiesWithExcelColumnAttribute()
        {
            // Return all the properties of the object having the attribute of type ExcelColumnAttribute
            var importRow = new ImportBillPaymentRow();

            return importRow.GetType().GetProperties().Where(p => p.GetCustomAttribute<ExcelColumnAttribute>() != null).ToList();
        }

        /// <summary>
        /// Gets bill payments for the client, paged
        /// </summary>
        /// <param name="organisationId"></param>
        /// <param name="loggedInUserId"></param>
        /// <param name="jobId"></param>
        /// <param name="criteria"></param>
        /// <returns></returns>
        public IPagingList<ImportBillPaymentRow> GetPaged(long organisationId, long loggedInUserId, string jobId, ImportContactsCriteria criteria)
        {
            // Paging and filtering are done by the repository for this job type.
            return _importsRepository.GetPaged<ImportBillPaymentRow>(organisationId, loggedInUserId, jobId, JobType, criteria);

        }

        public ImportJobStatistics GetJobStatistics(long organisationId, long loggedInUserId, string jobId)
        {
            // These statistics include the skipped count that AuditLogImportResult records.
            var stat = _importsRepository.GetJobStatistics<ImportBillPaymentRow>(organisationId, loggedInUserId, jobId, JobType);

            return stat;
        }

        /// <summary>
        /// Select clears Skipped without looking at HasError, so a row with errors can be selected.
        /// Import still rejects such rows because it tests HasError as well.
        /// </summary>
        public void Select(long organisationId, long loggedInUserId, string jobId, List<long> paymentIdsToSelect)
        {
            var billPaymentsToUpdate = _importsRepository.GetById<ImportBillPaymentRow>(organisationId, loggedInUserId, jobId, JobType, paymentIdsToSelect, false).ToList();
            if (billPaymentsToUpdate == null && billPaymentsToUpdate.Count == 0)
            {
                return;
            }

            billPaymentsToUpdate.ForEach(p => p.Skipped = false);

            _importsRepository.Update(organisationId, loggedInUserId, jobId, JobType, billPaymentsToUpdate);

        }

        public void Deselect(long organisationId, long loggedInUserId, string jobId, List<long> paymentIdsToDeselect)
        {
            var billPaymentsToUpdate = _importsRepository.GetById<ImportBillPaymentRow>(organisationId, loggedInUserId, jobId, JobType, paymentIdsToDeselect, false).ToList();
            if (billPaymentsToUpdate == null && billPaymentsToUpdate.Count == 0)
            {
                return;
            }

            // Deselected rows are later listed by Import among its failed records and marked
            // Skipped in the error table.
            billPaymentsToUpdate.ForEach(p => p.Skipped = true);

            _importsRepository.Update(organisationId, loggedInUserId, jobId, JobType, billPaymentsToUpdate);


        }

        public ImportBillPaymentsResult Import(long organisationId, long loggedInUserId, string jobId)
        {
            var result = new ImportBillPaymentsResult();

            var organisation = _unitOfWork.Organisations.GetById(organisationId);
            // All staged rows for the job are loaded into memory at once, and the same list is
            // written back at the end.
            var allBillsInImportTable = _importsRepository.GetAll<ImportBillPaymentRow>(organisationId, loggedInUserId, jobId, JobType);
            // The tag is built once, so every row and bill updated in this run shares the same
            // text.
            result.Tag = GetTag();

            int entityCounter = 0;
            Dictionary<long, Bill> tempIdAndObjectMap = new Dictionary<long, Bill>();

            foreach (var billPaymentRow in allBillsInImportTable)
            {
                // FailedRecords takes both error rows and rows the user left skipped, so the error
                // file lists both kinds.
                if (billPaymentRow.HasError || billPaymentRow.Skipped)
                {
                    result.FailedRecords.Add(billPaymentRow);
                    continue;
                }
                // When the bill is not found, the row is neither counted nor added to the map or
                // to FailedRecords.
                var bill = _unitOfWork.Bills.GetBillById(organisationId, billPaymentRow.BillId);

                if (bill != null)
                {
                    // Rows that reach here passed parsing, so IsPaid is Yes or No in some letter
                    // case. Anything other than "yes" makes the bill unpaid.
                    bill.IsPaid = ((billPaymentRow.IsPaid.ToLower()) == "yes" ? true : false);
                    // When the bill becomes unpaid, its PaidDate and PaidBy are left as they were.
                    if (bill.IsPaid)
                    {
                        var parsedDate = DateTime.Now;
                        if (billPaymentRow.PaidDate != null)
                        {
                            // This uses ParseDate, as parsing did. If it fails, the bill keeps
                            // its existing PaidDate.
                            if (ParseDate(billPaymentRow.PaidDate, out parsedDate))
                            {
                                bill.PaidDate = parsedDate;
                            }
                        }
                        // A blank PaidBy falls back to the import tag, so the bill still shows
                        // which import paid it.
                        bill.PaidBy = string.IsNullOrWhiteSpace(billPaymentRow.PaidBy) ? GetTag() : billPaymentRow.PaidBy;
                    }

                    // The map key is the negative id given during parsing, which is unique within
                    // one parse.
                    tempIdAndObjectMap.Add(billPaymentRow.Id, bill);
                    entityCounter++;
                }


                // entityCounter counts only bills changed since the last save, and ImportedCount
                // grows by that count at each save.
                if (entityCounter >= CommitSize)
                {
                    Commit();
                    result.ImportedCount += entityCounter;
                    entityCounter = 0;
                }
            }

            // This final save takes the remainder below CommitSize. It runs even when the
            // remainder is zero.
            Commit();
            result.ImportedCount += entityCounter;
            entityCounter = 0;

            // Only rows whose bill was updated get the tag and a DatabaseId equal to BillId. All
            // rows are then written back to staging.
            allBillsInImportTable.ForEach(eachPaymentRow =>
            {
                if (tempIdAndObjectMap.ContainsKey(eachPaymentRow.Id))
                {
                    eachPaymentRow.ImportJobTag = result.Tag;
                    eachPaymentRow.DatabaseId = eachPaymentRow.BillId;
                }
            });

            _importsRepository.Update(organisationId, loggedInUserId, jobId, JobType, allBillsInImportTable);

            return result;

        }
        /// <summary>
        /// Each batch is saved, and the unit of work is reset before the next bills are loaded.
        /// </summary>
        private void Commit()
        {
            _unitOfWork.SaveChanges();
            _unitOfWork.Reset();

        }

        /// <summary>
        /// With no failed records, this returns a table with no columns. Otherwise it has an Errors
        /// column plus the six data columns.
        /// </summary>
        public DataTable GetTableWithErrorRecords(ImportBillPaymentsResult result)
        {
            DataTable paymentDataWithError = new DataTable();
            if (result != null && result.FailedRecords != null && result.FailedRecords.Count != 0)
            {
                paymentDataWithError = CopyRowsToDataTable(result.FailedRecords);
            }

            return paymentDataWithError;
        }
        private DataTable CopyRowsToDataTable(List<ImportBillPaymentRow> BillPaymentRows)
        {
            DataTable table = GetEmptyTable();


            BillPaymentRows.ForEach(row =>
            {
                CopyRowToDataTable(table, row);
            });

            return table;

        }
        private void CopyRowToDataTable(DataTable table, ImportBillPaymentRow importRow)
        {
            var paymentProperties = GetPropertiesWithExcelColumnAttribute();

            DataRow row = table.NewRow();
            // A row that was only deselected shows the localised Skipped text. A row with errors
            // shows its messages joined by commas.
            if (importRow.Skipped && !importRow.HasError)
            {
                row["Errors"] = Strings.Skipped;
            }
            else
            {
                if (importRow.Errors != null)
                {
                    row["Errors"] = String.Join(",", importRow.Errors);
                }
            }
            foreach (var property in paymentProperties)
            {
                // Properties are copied only where a column id equals the property name, such as
                // BillNumber. The localised headings are kept in the column captions.
                var dataColumn = table.Columns[property.Name];
                if (dataColumn != null)
                {
                    row[dataColumn] = property.GetValue(importRow);
                }
            }
            // Dates that parsed replace the typed text with the fixed format. Dates that did not
            // parse keep the typed text, so the user sees what was entered.
            if (importRow.ParsedBillDate.HasValue)
            {
                if (importRow.ParsedBillDate.HasValue)
                {
                    row["BillDate"] = importRow.ParsedBillDate.Value.ToString(_dateFormatForErrorXls);
                }
            }
            if (importRow.ParsedPaidDate.HasValue)
            {
                if (importRow.ParsedPaidDate.HasValue)
                {
                    row["PaidDate"] = importRow.ParsedPaidDate.Value.ToString(_dateFormatForErrorXls);
                }
            }
            table.Rows.Add(row);
        }

        private DataTable GetEmptyTable()
        {
            // The keys are the column names that CopyRowToDataTable writes to, and the values
            // become the captions.
            var columnDictionary = new Dictionary<string, string>()
            {
                {"Errors",Strings.Errors},
                { "BillNumber",Strings.ImportBillPaymentColumn_BillNumber },
                { "IsPaid",Strings.ImportBillPaymentColumn_IsPaid },
                { "BillContact",Strings.ImportBillPaymentColumn_BillContact },
                { "BillDate",Strings.ImportBillPaymentColumn_BillDate },
                { "PaidBy",Strings.ImportBillPaymentColumn_PaidBy },
                { "PaidDate",Strings.ImportBillPaymentColumn_PaidDate },
            };

            DataTable table = new DataTable();
            foreach (var pair in columnDictionary)
            {
                AddColumn(table, pair.Key, pair.Value);
            }
            return table;
        }

        private void AddColumn(DataTable table, string columnId, string localisedName)
        {
            table.Columns.Add(columnId);
            table.Columns[columnId].Caption = localisedName;
        }

        private string GetTag()
        {
            // The tag holds the current user's local date. The "/" in a custom format is replaced
            // by the current culture's date separator.
            return string.Format(Strings.ImportedAtDate, _unitOfWork.CurrentUser.UserNow.ToString("dd/MM/yyyy"));
        }

        public void AuditLogImportResult(long organisationId, long loggedInUserId, string jobId, ImportBillPaymentsResult result)
        {
            // Skipped comes from the repository statistics. The error count is FailedRecords,
            // which includes skipped rows as well as rows with errors.
            var stat = _importsRepository.GetJobStatistics<ImportBillPaymentRow>(organisationId, loggedInUserId, jobId, JobType);
            var fullName = _userIdentityService.GetUserFullName(_unitOfWork.CurrentUser.UserName);
            // PathToErrorRecordsFile takes whatever ResultFileName the caller set on result.
            // AuditDateTime is UTC, while the tag uses the user's local date.
            var audit = new ImportAudit
            {
                AuditDateTime = DateTime.UtcNow,
                ImportTypeId = (int)ImportTypes.BillPaymentsImport,
                JobId = jobId,
                OrganisationId = organisationId,
                NumberOfErrorRecords = result.FailedRecords.Count(),
                NumberOfImportedRecords = result.ImportedCount,
                NumberOfSkippedRecords = stat.SkippedRecordCount,
                Tag = result.Tag,
                UserFullname = fullName,
                Username = _unitOfWork.CurrentUser.UserName,
                PathToErrorRecordsFile = result.ResultFileName
            };

            _tableUnitOfWork.ImportAudit.Add(audit);
        }

        public ImportJobStatus GetJobStatus(long organisationId, string jobId)
        {
            var organisationDomainObject = _unitOfWork.Organisations.GetById(organisationId);

            // Returns null when the organisation now tracks another job, so an old job id gets no
            // status.
            if (organisationDomainObject.ImportPaymentsJobId == jobId)
            {
                return new ImportJobStatus
                {
                    Id = jobId,
                    Error = organisationDomainObject.ImportPaymentsJobError,
                    Status = organisationDomainObject.ImportPaymentsJobStatus
                };
            }

            return null;
        }
        /// <summary>
        /// This first tries the exact formats under the invariant culture, then falls back to
        /// DateTime.Parse with the current culture. Only the time-free date is kept by callers.
        /// </summary>
        private bool ParseDate(string dateString, out DateTime parsed)
        {
            // DateTimeStyles.None allows no surrounding spaces, but mapped strings are already
            // trimmed. The day-first formats are tried first, so the culture fallback only sees
            // text they reject, such as text with a time part.
            if (DateTime.TryParseExact(dateString, _allowedDateformats, CultureInfo.InvariantCulture, DateTimeStyles.None, out parsed))
            {
                return true;
            }

            // Any parse failure is caught here and reported through the false return, with parsed
            // left as DateTime.Parse's default.
            try
            {
                parsed = DateTime.Parse(dateString);
                return true;
            }
            catch (Exception)
            {
                //ignore this exception. None of the accepted forms matched.
            }

            return false;
        }

    }
}
