/*
 * Imports invoice payments from an uploaded spreadsheet as a multi-step job that is tracked on the
 * organisation record. CreateJob stores the file, marks the job UPLOAD_COMPLETE and posts a Parse
 * request. ParseInvoicePayments turns a DataTable into validated rows with negative temporary ids
 * and stores them in the imports repository. Select and Deselect flip the Skipped flag on stored
 * rows, QueueImport posts an Import request, and Import creates payments in batches, refreshes
 * invoice statuses and writes the rows back with their database ids. Failed rows can then be built
 * into an error table, saved as a workbook and recorded in the import audit.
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
using Bralario.Data.Abstract;
using Bralario.Identity.Abstract;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Abstract;
using Bralario.L10n;
using Bralario.Models;

namespace Bralario.Business.Practice.Concrete
{
    public class ImportInvoicePaymentsService : BaseSecurityService, IImportInvoicePaymentsService
    {
        /// <summary>
        /// Key passed with nearly every imports-repository call to scope stored files, rows,
        /// statistics and results to this import type; UploadErrorExcelToBlob passes
        /// "IMPORT_PAYMENTS" instead.
        /// </summary>
        public const string JobType = "IMPORT_INVOICE_PAYMENTS";
        private readonly IImportsRepository _importsRepository;
        private readonly IDatabaseUnitOfWork _unitOfWork;
        private readonly IUserIdentityService _userIdentityService;
        private readonly ITableUnitOfWork _tableUnitOfWork;
        private readonly IApiTaskImportsRepository _apiTaskRepositoryImports;
        private readonly IInvoicesService _invoiceService;
        /// <summary>
        /// Number of payments created between saves in Import; for example, 120 importable rows are
        /// saved after 50, after 100, and the last 20 in the final commit.
        /// </summary>
        private const int CommitSize = 50;

        /// <summary>
        /// Exact, day-first formats that ParseDate tries with the invariant culture before it falls
        /// back to a culture-dependent parse.
        /// </summary>
        private static string[] _allowedDateformats = new string[] { "d/M/yyyy", "dd/M/yyyy", "d/MM/yyyy", "dd/MM/yyyy", "d-MMMM-yyyy", "dd-MMMM-yyyy" };
        /// <summary>
        /// Format used to write parsed payment dates back into the error table; it is also one of
        /// the accepted import formats.
        /// </summary>
        private static string _dateFormatForErrorXls = "dd-MMMM-yyyy";

        public ImportInvoicePaymentsService(IDatabaseUnitOfWork unitOfWork, IInvoicesService invoiceService, IImportsRepository importsRepository, IApiTaskImportsRepository apiTaskRepositoryImport, IUserIdentityService userIdentityService, ITableUnitOfWork tableUnitOfWork
            ,ISecurityService securityService) : base(securityService)
        {
            this._unitOfWork = unitOfWork;
            this._invoiceService = invoiceService;
            this._importsRepository = importsRepository;
            this._apiTaskRepositoryImports = apiTaskRepositoryImport;
            this._userIdentityService = userIdentityService;
            this._tableUnitOfWork = tableUnitOfWork;
        }

        /// <summary>
        /// Stores the uploaded bytes as a new job and makes it the organisation's current payment
        /// import with status UPLOAD_COMPLETE. It then posts a Parse request built from the
        /// organisation slug and the job id. The organisation is loaded before the status is saved,
        /// so a missing organisation fails at the slug lookup after the job row already exists.
        /// </summary>
        public string CreateJob(long organisationId, long loggedInUserId, byte[] fileContent)
        {
            string jobId = _importsRepository.CreateJob(JobType, organisationId, loggedInUserId, fileContent);
            Organisation organisation = _unitOfWork.Organisations.GetById(organisationId);
            SetJobStatusInDb(organisationId, jobId, "UPLOAD_COMPLETE", string.Empty);
            _apiTaskRepositoryImports.Post("/Api/v2/Organisation/" + organisation.Slug + "/ImportPayments/Parse?jobId=" + jobId, null);
            return jobId;
        }

        /// <summary>
        /// The organisation holds only one payment import job id, status and error, so this
        /// overwrites whatever job was tracked before.
        /// </summary>
        private void SetJobStatusInDb(long organisationId, string jobId, string jobStatus, string error)
        {
            var organisation = _unitOfWork.Organisations.GetById(organisationId);
            organisation.ImportPaymentsJobId = jobId;
            organisation.ImportPaymentsJobStatus = jobStatus;
            organisation.ImportPaymentsJobError = error;
            _unitOfWork.SaveChanges();
        }

        /// <summary>
        /// Writes the status only when jobId is still the organisation's current job, so updates
        /// for a replaced job are dropped. It returns null in every case.
        /// </summary>
        public ImportJobStatus UpdateJobStatus(long organisationId, string jobId, string jobStatus, string error)
        {
            var organisation = _unitOfWork.Organisations.GetById(organisationId);
            if (organisation.ImportPaymentsJobId == jobId)
            {
                organisation.ImportPaymentsJobError = error;
                organisation.ImportPaymentsJobStatus = jobStatus;
                _unitOfWork.SaveChanges();
            }

            return null;
        }

        public byte[] GetJobExcel(long organisationId, string jobId, long loggedInUserId)
        {
            return _importsRepository.GetImportExcel(JobType, jobId, organisationId, loggedInUserId);
        }

        /// <summary>
        /// Validates the table into rows and hands the whole list to the repository under this job;
        /// nothing is written to invoices or payments here.
        /// </summary>
        public void ParseInvoicePayments(long organisationId, long loggedInUserId, string jobId, DataTable tableWithInvoicePayments)
        {
            var parsedPayments = ParseInvoicePayments(organisationId, tableWithInvoicePayments);
            _importsRepository.UploadParsedRecords(JobType, jobId, organisationId, loggedInUserId, parsedPayments);
        }

        /// <summary>
        /// Builds one ImportInvoicePaymentRow per DataRow, fills every property that carries an
        /// ExcelColumnAttribute from the column whose header matches, and then validates each row.
        /// Each check appends a message to Errors rather than stopping, so one row can collect
        /// several messages. A second pass flags invoices whose imported total exceeds the amount
        /// owing.
        /// </summary>
        private List<ImportInvoicePaymentRow> ParseInvoicePayments(long organisationId, DataTable table)
        {
            List<ImportInvoicePaymentRow> importRows = new List<ImportInvoicePaymentRow>();
            List<PropertyInfo> props = GetPropertiesWithExcelColumnAttribute();
            // Decremented before each use, so rows get ids -1, -2, -3 and so on; Import later uses
            // these ids as unique keys.
            int idIndex = 0;

            List<DataColumn> tableColumns = new List<DataColumn>();
            if (table.Columns != null)
            {
                foreach (DataColumn column in table.Columns)
                {
                    tableColumns.Add(column);
                }
            }

            // The five localised headers must be present and the count must be exactly six, so
            // exactly one more column of any name is allowed, and any extra or missing column
            // rejects the whole file.
            if (!table.Columns.Contains(Strings.ImportInvoicePaymentColumn_InvoiceNumber) ||
                !table.Columns.Contains(Strings.ImportInvoicePaymentColumn_AmountIncTax) ||
                !table.Columns.Contains(Strings.ImportInvoicePaymentColumn_PaymentDate) ||
                !table.Columns.Contains(Strings.ImportInvoicePaymentColumn_PaymentType) ||
                !table.Columns.Contains(Strings.ImportInvoicePaymentColumn_Note) ||
                table.Columns.Count != 6)
            {
                throw new Exception("One or more column names in the Excel file is incorrect");
            }

            // Loaded once per file; every row's payment type is resolved against this list in
            // memory.
            List<PaymentType> paymentTypes = _unitOfWork.PaymentTypes.All(organisationId).ToList();
            PaymentType defaultPaymentType = paymentTypes.Where(pt => pt.IsDefault).FirstOrDefault();

            var invoices = new List<Invoice>();
            foreach (DataRow eachRow in table.Rows)
            {
                ImportInvoicePaymentRow importRow = new ImportInvoicePaymentRow();
                // The prefix decrement gives the first row -1, not 0.
                importRow.Id = --idIndex;
                props.ForEach(p =>
                {
                    var propertyColumnName = p.GetCustomAttribute<ExcelColumnAttribute>().ColumnName;
                    // Headers are matched after TrimAndLower on both sides, so differences in
                    // spacing or case between the sheet and the attribute name still match.
                    DataColumn columnFound = tableColumns.Where(eachColumn => eachColumn.ColumnName != null && eachColumn.ColumnName.TrimAndLower() == propertyColumnName.TrimAndLower()).FirstOrDefault();
                    // Nullable decimal properties go through TryParseDecimal. If the cell is blank
                    // or unparseable, the property stays null, so an unparseable amount later
                    // reports "required" rather than a format error.
                    if (GetPropertyType(p) == typeof(decimal) && columnFound != null)
                    {
                        var valString = eachRow[columnFound.ColumnName] == DBNull.Value ? null : eachRow[columnFound.ColumnName].ToString();
                        if (!string.IsNullOrWhiteSpace(valString))
                        {
                            decimal decVal = 0;
                            if (TryParseDecimal(valString, out decVal))
                            {
                                // This is done, because if excel treats the column type as a number and sees '%' at the end of a
                                // number, it will divide that number by 100. For example, 10 will become 0.1 in that instance
                                if (valString.EndsWith("%"))
                                {
                                    // TryParseDecimal has already stripped the '%' and parsed the
                                    // digits, so "10%" arrives here as 10 and is stored as 0.1.
                                    decVal /= 100;
                                }

                                p.SetValue(importRow, decVal);
                            }
                        }
                    }
                    else
                    {
                        // A missing column or a DBNull cell sets the property to null. String
                        // values are trimmed, so a cell of "  INV-1 " is stored as "INV-1".
                        var val = columnFound == null || eachRow[columnFound.ColumnName] == DBNull.Value ? null : eachRow[columnFound.ColumnName];
                        if (p.PropertyType == typeof(string) && val != null)
                        {
                            val = val.ToString().Trim();
                        }
                        p.SetValue(importRow, val);
                    }
                });

                if (!string.IsNullOrWhiteSpace(importRow.SkipOrImport))
                {
                    // The lower-cased text only has to contain "skip" or "import", so a value such
                    // as "Import now" is accepted.
                    if (!importRow.SkipOrImport.ToLower().Contains("skip") && !importRow.SkipOrImport.ToLower().Contains("import"))
                    {
                        importRow.Errors.Add("Skip or import is invalid. Please enter either Skip or import");
                    }
                }
                else
                {
                    importRow.Errors.Add("Skip or import is required. Please enter either Skip or import");
                }

                if (!string.IsNullOrWhiteSpace(importRow.InvoiceNumber))
                {
                    // Runs one lookup per row. Found invoices are kept in invoices, duplicates
                    // included, for the date check and the overpayment pass below.
                    var invoice = _unitOfWork.Invoices.GetInvoicesByInvoiceNumbers(organisationId, new List<string>(new string[] { importRow.InvoiceNumber })).ToList().FirstOrDefault();
                    if (invoice != null)
                    {
                        invoices.Add(invoice);
                        importRow.InvoiceId = invoice.Id;
                        // A paid invoice still gets its InvoiceId set, so the row takes part in
                        // the later per-invoice grouping.
                        if (invoice.IsPaid)
                        {
                            importRow.Errors.Add("Invoice is already paid");
                        }
                    }
                    else
                    {
                        importRow.Errors.Add("Invalid invoice number");
                    }
                }
                else
                {
                    importRow.Errors.Add("Invoice number is required");
                }

                if (importRow.AmountIncTax.HasValue)
                {
                    if (importRow.AmountIncTax.Value <= 0)
                    {
                        importRow.Errors.Add("Amount inc. tax is invalid");
                    }
                }
                else
                {
                    importRow.Errors.Add("Amount inc. tax is required");
                }

                if (!string.IsNullOrWhiteSpace(importRow.PaymentType))
                {
                    // Matches on the payment type description without regard to case. A blank cell
                    // falls back to the organisation's default type, then to the first type. If
                    // the organisation has no types, PaymentTypeId is left unset and no error is
                    // added.
                    var matchedPaymentType = paymentTypes.Where(pt => pt.Description.ToLower() == importRow.PaymentType.ToLower()).FirstOrDefault();
                    if (matchedPaymentType != null)
                    {
                        importRow.PaymentTypeId = matchedPaymentType.Id;
                    }
                    else
                    {
                        importRow.Errors.Add("Payment type is invalid");
                    }
                }
                else if (defaultPaymentType != null)
                {
                    importRow.PaymentTypeId = defaultPaymentType.Id;
                }
                else if (paymentTypes.Count() > 0)
                {
                    importRow.PaymentTypeId = paymentTypes.First().Id;
                }

                if (!string.IsNullOrWhiteSpace(importRow.PaymentDate))
                {
                    DateTime parsedPaymentDate;
                    if (!ParseDate(importRow.PaymentDate, out parsedPaymentDate))
                    {
                        importRow.Errors.Add("Payment date entered is not in a valid format. Enter the date in the Excel file in the format dd/mm/yyyy.");
                    }
                    else
                    {
                        // InvoiceId is 0 when the invoice lookup failed, so no invoice matches and
                        // the date-order check is skipped.
                        var invoice = invoices.Where(i => i.Id == importRow.InvoiceId).FirstOrDefault();
                        // Only the date parts are compared: a payment dated the same day as the
                        // invoice passes, and the day before fails.
                        if (invoice != null && invoice.Date > parsedPaymentDate.Date)
                        {
                            importRow.Errors.Add("Payment date cannot be before Invoice date");
                        }
                        importRow.ParsedPaymentDate = parsedPaymentDate.Date;
                    }
                }
                else
                {
                    importRow.Errors.Add("Payment date is required");
                }

                // Rows with errors start out skipped, and a "skip" choice forces Skipped even on a
                // valid row. Select can later clear the flag, but Import still refuses rows with
                // errors.
                importRow.Skipped = importRow.HasError;
                if (!string.IsNullOrWhiteSpace(importRow.SkipOrImport) && importRow.SkipOrImport.ToLowerInvariant().Contains("skip"))
                {
                    importRow.Skipped = true;
                }
                importRows.Add(importRow);
            }

            invoices = invoices.Distinct().ToList();
            // Rows with InvoiceId 0 had no matching invoice and are left out. Every other id came
            // from an invoice added to invoices, so the lookup inside the loop finds it.
            foreach (var invoiceId in importRows.Where(row => row.InvoiceId != 0).Select(row => row.InvoiceId).Distinct())
            {
                // Sums every row for the invoice, including rows already skipped or in error, and
                // Sum ignores null amounts. For example, with 100 owing, rows of 60 and 50 total
                // 110, so both rows get the error and are skipped.
                var totalPayment = importRows.Where(row => row.InvoiceId == invoiceId).Sum(row => row.AmountIncTax);
                var invoice = invoices.Where(i => i.Id == invoiceId).FirstOrDefault();
                if (!invoice.IsPaid && totalPayment > invoice.OwingIncTax)
                {
                    foreach (var row in importRows)
                    {
                        if (row.InvoiceId == invoiceId)
                        {
                            row.Errors.Add("The sum of total payments being imported for this invoice exceeds the invoice's 'owing inc tax' amount");
                            row.Skipped = true;
                        }
                    }
                }
            }

            return importRows;
        }

        /// <summary>
        /// Unwraps Nullable&lt;T&gt; to T, so a decimal? property is recognised by the caller's
        /// decimal check.
        /// </summary>
        private Type GetPropertyType(PropertyInfo propInfo)
        {
            if (propInfo.PropertyType.IsGenericType &&
            propInfo.PropertyType.GetGenericTypeDefinition() == typeof(Nullable<>))
            {
                return Nullable.GetUnderlyingType(propInfo.PropertyType);
            }
            else
            {
                return propInfo.GetType();
            }
        }

        /// <summary>
        /// Tries three parses in order. The first uses current-culture currency style; in a culture
        /// with comma thousands and dot decimals, "$1,234.50" gives 1234.50. If that fails, a
        /// trailing '%' is stripped and the rest parsed, so "10%" yields 10. Last comes float
        /// style, which accepts exponents such as "1e3" = 1000. The caller divides percentages by
        /// 100, not this method.
        /// </summary>
        private bool TryParseDecimal(string value, out decimal parsedVal)
        {
            if (decimal.TryParse(value, NumberStyles.Currency, CultureInfo.CurrentCulture, out parsedVal))
            {
                return true;
            }

            if (value.EndsWith("%"))
            {
                value = value.Substring(0, value.Length - 1);
                if (decimal.TryParse(value, out parsedVal))
                {
                    return true;
                }
            }

            // If the '%' branch ran, value here is the stripped string, so this attempt also works
            // on the digits alone.
            if (decimal.TryParse(value, NumberStyles.Float, null, out parsedVal))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Reflection over the row type. It runs again for each call and for each error row written
        /// in CopyRowToDataTable.
        /// </summary>
        private List<PropertyInfo> GetPropertiesWithExcelColumnAttribute()
        {
            ImportInvoicePaymentRow row = new ImportInvoicePaymentRow();
            return row.GetType().GetProperties().Where(p => p.GetCustomAttribute<ExcelColumnAttribute>() != null).ToList();
        }

        /// <summary>
        /// Pages through the stored rows of this job for display; the criteria type is shared with
        /// the contacts import.
        /// </summary>
        public IPagingList<ImportInvoicePaymentRow> GetPaged(long organisationId, long loggedInUserId, string jobId, ImportContactsCriteria criteria)
        {
            return _importsRepository.GetPaged<ImportInvoicePaymentRow>(organisationId, loggedInUserId, jobId, JobType, criteria);
        }

        public ImportJobStatistics GetJobStatistics(long organisationId, long loggedInUserId, string jobId)
        {
            return _importsRepository.GetJobStatistics<ImportInvoicePaymentRow>(organisationId, loggedInUserId, jobId, JobType);
        }

        /// <summary>
        /// Loads the stored rows for the given ids, clears Skipped on each and writes them back.
        /// Errors are left untouched, so rows with errors stay excluded in Import.
        /// </summary>
        public void Select(long organisationId, long loggedInUserId, string jobId, List<long> paymentIdsToSelect)
        {
            var invoicesToUpdate = _importsRepository.GetById<ImportInvoicePaymentRow>(organisationId, loggedInUserId, jobId, JobType, paymentIdsToSelect, false).ToList();
            if (invoicesToUpdate == null && invoicesToUpdate.Count == 0)
            {
                return;
            }

            invoicesToUpdate.ForEach(p => p.Skipped = false);
            _importsRepository.Update<ImportInvoicePaymentRow>(organisationId, loggedInUserId, jobId, JobType, invoicesToUpdate);
        }

        /// <summary>
        /// Mirror of Select: it sets Skipped on the chosen stored rows so that Import passes over
        /// them.
        /// </summary>
        public void Deselect(long organisationId, long loggedInUserId, string jobId, List<long> paymentIdsToDeselect)
        {
            var invoicesToUpdate = _importsRepository.GetById<ImportInvoicePaymentRow>(organisationId, loggedInUserId, jobId, JobType, paymentIdsToDeselect, false).ToList();
            if (invoicesToUpdate == null && invoicesToUpdate.Count == 0)
            {
                return;
            }

            invoicesToUpdate.ForEach(p => p.Skipped = true);
            _importsRepository.Update<ImportInvoicePaymentRow>(organisationId, loggedInUserId, jobId, JobType, invoicesToUpdate);
        }

        /// <summary>
        /// Rejects unknown jobs and jobs whose status is IMPORT_END or IMPORT_ERROR with a
        /// ValidationException, so a finished job cannot be queued twice. Otherwise it posts the
        /// Import request using the organisation slug.
        /// </summary>
        public void QueueImport(long organisationId, long loggedInUserId, string jobId)
        {
            var organisation = _unitOfWork.Organisations.GetById(organisationId);
            string jobStatus = _importsRepository.ValidateJobId(organisationId, (int)ImportTypes.InvoicePaymentsImport, jobId);
            if (string.IsNullOrEmpty(jobStatus) || jobStatus == "IMPORT_END" || jobStatus == "IMPORT_ERROR")
            {
                throw new ValidationException("Invalid job id");
            }

            _apiTaskRepositoryImports.Post("/Api/v2/Organisation/" + organisation.Slug + "/ImportPayments/Import?jobId=" + jobId, null);
        }


        /// <summary>
        /// Creates a payment for each stored row that has no errors and is not skipped, and saves
        /// every CommitSize creations. After the final save, the new payment ids are read back
        /// through idMapping. It then refreshes the status of every affected invoice, saves again,
        /// writes the rows back with their tag and DatabaseId, and clears cached figures. Rows left
        /// out go to FailedRecords, which holds both skipped rows and rows with errors.
        /// </summary>
        public ImportInvoicePaymentsResult Import(long organisationId, long loggedInUserId, string jobId)
        {
            ImportInvoicePaymentsResult result = new ImportInvoicePaymentsResult();

            var organisation = _unitOfWork.Organisations.GetById(organisationId);
            List<ImportInvoicePaymentRow> importRows = _importsRepository.GetAll<ImportInvoicePaymentRow>(organisationId, loggedInUserId, jobId, JobType);
            result.Tag = GetTag();
            int importCount = 0;
            Dictionary<long, InvoicePayment> idMapping = new Dictionary<long, InvoicePayment>();
            foreach (var row in importRows)
            {
                if (row.HasError || row.Skipped)
                {
                    result.FailedRecords.Add(row);
                    continue;
                }

                var savingInvoicePayment = Map(organisationId, row);
                var savedInvoicePayment = _unitOfWork.InvoicePayments.Create(organisationId, savingInvoicePayment);
                // Keyed by the row's negative temporary id; Add throws if two stored rows share an
                // id.
                idMapping.Add(row.Id, savedInvoicePayment);
                importCount++;

                if (importCount >= CommitSize)
                {
                    // ImportedCount only grows after a successful save, so it counts payments
                    // saved so far rather than payments merely created.
                    Commit();
                    result.ImportedCount += importCount;
                    importCount = 0;
                }
            }

            // Saves the last partial batch; it also runs when no rows were importable, which adds
            // 0 to ImportedCount.
            Commit();
            result.ImportedCount += importCount;
            importCount = 0;
            var invoiceNumbersOfPayments = new List<string>();

            foreach (var row in importRows)
            {
                if (idMapping.ContainsKey(row.Id))
                {
                    row.ImportJobTag = result.Tag;
                    // Reads the Id of the saved entity after the commits above, which is why this
                    // loop follows the final save instead of running inside the first loop.
                    row.DatabaseId = idMapping[row.Id].Id;
                    invoiceNumbersOfPayments.Add(row.InvoiceNumber);
                }
            }
            // Several payments to one invoice still lead to a single status refresh for that
            // invoice.
            invoiceNumbersOfPayments = invoiceNumbersOfPayments.Distinct().ToList();
            foreach (var invoice in _unitOfWork.Invoices.GetInvoicesByInvoiceNumbers(organisationId, invoiceNumbersOfPayments))
            {
                _unitOfWork.Invoices.UpdateInvoiceStatus(invoice);
            }
            Commit();

            // Persists the tag and DatabaseId on imported rows, so the stored job shows which rows
            // produced which payments.
            _importsRepository.Update<ImportInvoicePaymentRow>(organisationId, loggedInUserId, jobId, JobType, importRows);

            ClearStatisticsCache(organisationId);

            return result;
        }

        /// <summary>
        /// Removes every cache entry whose key starts with this organisation's prefix, so figures
        /// that depend on payments are rebuilt. Any failure is ignored and does not affect the
        /// finished import.
        /// </summary>
        private void ClearStatisticsCache(long organisationId)
        {
            try
            {
                ApplicationDataCache.ClearStartsWith(string.Format("auto_organisationid_{0}_", organisationId));
            }
            catch
            {
                // no worries, this is all best effort
            }
        }

        /// <summary>
        /// Saves pending changes and then calls Reset on the unit of work; Import calls this after
        /// each batch and at the end.
        /// </summary>
        private void Commit()
        {
            _unitOfWork.SaveChanges();
            _unitOfWork.Reset();
        }

        /// <summary>
        /// Returns a table with no columns when there is nothing to report; otherwise one row per
        /// failed record under the columns from GetEmptyTable.
        /// </summary>
        public DataTable GetTableWithErrorRecords(ImportInvoicePaymentsResult result)
        {
            DataTable wholePaymentsTable = new DataTable();

            if (result != null && result.FailedRecords != null && result.FailedRecords.Count > 0)
            {
                wholePaymentsTable = CopyRowsToDataTable(result.FailedRecords);
            }

            return wholePaymentsTable;
        }

        private DataTable CopyRowsToDataTable(List<ImportInvoicePaymentRow> invoicePaymentRows)
        {
            var table = GetEmptyTable();
            invoicePaymentRows.ForEach(row => CopyRowToDataTable(table, row));
            return table;
        }

        /// <summary>
        /// The Errors cell reads Strings.Skipped for rows skipped without errors; otherwise it
        /// holds the messages joined by commas. Properties are copied only when a column has the
        /// same property name, so properties without a column in GetEmptyTable are left out.
        /// </summary>
        private void CopyRowToDataTable(DataTable table, ImportInvoicePaymentRow importRow)
        {
            var props = GetPropertiesWithExcelColumnAttribute();
            DataRow dataRow = table.NewRow();
            if (importRow.Skipped && !importRow.HasError)
            {
                dataRow["Errors"] = Strings.Skipped;
            }
            else if (importRow.Errors != null)
            {
                dataRow["Errors"] = string.Join(",", importRow.Errors);
            }

            foreach (var prop in props)
            {
                var columnFound = table.Columns[prop.Name];
                if (columnFound != null)
                {
                    dataRow[columnFound] = prop.GetValue(importRow);
                }
            }
            if (importRow.ParsedPaymentDate.HasValue)
            {
                if (importRow.ParsedPaymentDate.HasValue)
                {
                    // Replaces the raw date text with the parsed date in _dateFormatForErrorXls,
                    // so 5 March 2021 is written as "05-" followed by the current culture's full
                    // month name and "-2021".
                    dataRow["PaymentDate"] = importRow.ParsedPaymentDate.Value.ToString(_dateFormatForErrorXls);
                }
            }

            table.Rows.Add(dataRow);
        }

        /// <summary>
        /// Column names are property names, so CopyRowToDataTable can find them by prop.Name, while
        /// each caption holds the localised header. The dictionary order sets the column order,
        /// with Errors first.
        /// </summary>
        private DataTable GetEmptyTable()
        {
            var columnInfoKeyValue = new Dictionary<string, string>
            {
                { "Errors", Strings.Errors },
                { nameof(ImportInvoicePaymentRow.InvoiceNumber), Strings.ImportInvoicePaymentColumn_InvoiceNumber },
                { nameof(ImportInvoicePaymentRow.AmountIncTax), Strings.ImportInvoicePaymentColumn_AmountIncTax },
                { nameof(ImportInvoicePaymentRow.PaymentDate), Strings.ImportInvoicePaymentColumn_PaymentDate },
                { nameof(ImportInvoicePaymentRow.PaymentType), Strings.ImportInvoicePaymentColumn_PaymentType },
                { nameof(ImportInvoicePaymentRow.Note), Strings.ImportInvoicePaymentColumn_Note },
            };

            DataTable table = new DataTable();
            foreach (var keyValue in columnInfoKeyValue)
            {
                AddColumn(table, keyValue.Key, keyValue.Value);
            }

            return table;
        }

        private void AddColumn(DataTable table, string columnId, string localisedName)
        {
            table.Columns.Add(columnId);
            table.Columns[columnId].Caption = localisedName;
        }

        /// <summary>
        /// Stores the workbook under the "IMPORT_PAYMENTS" key rather than JobType and returns what
        /// the repository gives back for the saved file.
        /// </summary>
        public string UploadErrorExcelToBlob(long organisationId, string jobId, byte[] workbook)
        {
            return _importsRepository.SaveErrorRecordExcel<ImportInvoicePaymentRow>(organisationId, jobId, "IMPORT_PAYMENTS", workbook);
        }

        /// <summary>
        /// The tag embeds the current user's local date as dd/MM/yyyy, so all payments imported on
        /// the same day share a tag.
        /// </summary>
        private string GetTag()
        {
            return string.Format(Strings.ImportedAtDate, _unitOfWork.CurrentUser.UserNow.ToString("dd/MM/yyyy"));
        }

        /// <summary>
        /// Builds an unsaved payment from a parsed row. A null amount becomes 0 and a missing
        /// parsed date leaves Date at its default; Import only maps rows without errors.
        /// </summary>
        private InvoicePayment Map(long organisationId, ImportInvoicePaymentRow row)
        {
            InvoicePayment invoicePayment = new InvoicePayment();
            invoicePayment.OrganisationId = organisationId;
            invoicePayment.InvoiceId = row.InvoiceId;
            invoicePayment.AmountIncTax = row.AmountIncTax.HasValue ? row.AmountIncTax.Value : 0;
            invoicePayment.PaymentTypeId = row.PaymentTypeId;
            invoicePayment.Note = row.Note;
            if (row.ParsedPaymentDate.HasValue)
            {
                invoicePayment.Date = row.ParsedPaymentDate.Value;
            }
            return invoicePayment;
        }



        /// <summary>
        /// Writes one audit entry for the job. The error count is the size of FailedRecords, which
        /// includes skipped rows, while the skipped count comes from the repository's job
        /// statistics.
        /// </summary>
        public void AuditLogImportResult(long organisationId, long loggedInUserId, string jobId, ImportInvoicePaymentsResult result)
        {
            var stats = _importsRepository.GetJobStatistics<ImportInvoicePaymentRow>(organisationId, loggedInUserId, jobId, JobType);
            string userFullName = _userIdentityService.GetUserFullName(_unitOfWork.CurrentUser.UserName);
            var importAudit = new ImportAudit
            {
                AuditDateTime = DateTime.UtcNow,
                ImportTypeId = (int)ImportTypes.InvoicePaymentsImport,
                JobId = jobId,
                NumberOfErrorRecords = result.FailedRecords.Count(),
                NumberOfImportedRecords = result.ImportedCount,
                NumberOfSkippedRecords = stats.SkippedRecordCount,
                OrganisationId = organisationId,
                Tag = result.Tag,
                UserFullname = userFullName,
                Username = _unitOfWork.CurrentUser.UserName,
                PathToErrorRecordsFile = result.ResultFileName
            };

            _tableUnitOfWork.ImportAudit.Add(importAudit);
        }

        public byte[] GetExcelWithErrorRecords(long organisationId, string resultFileKey)
        {
            return _importsRepository.DownloadExcelWithErrorRecords(organisationId, resultFileKey);
        }

        /// <summary>
        /// Copies the result into new objects, giving both the invoice and bill parts the top-level
        /// ResultFileName. Both nested results are dereferenced, so neither may be null.
        /// </summary>
        public void SaveResult(long organisationId, string jobId, Models.ImportPaymentsResult result)
        {
            var importResultToSave = new ImportPaymentsResult
            {
                ResultFileName = result.ResultFileName,
                ImportInvoicePaymentsResult = new ImportInvoicePaymentsResult
                {
                    ImportedCount = result.ImportInvoicePaymentsResult.ImportedCount,
                    SkippedCount = result.ImportInvoicePaymentsResult.SkippedCount,
                    Tag = result.ImportInvoicePaymentsResult.Tag,
                    ResultFileName = result.ResultFileName,
                },
                ImportBillPaymentsResult = new ImportBillPaymentsResult
                {
                    ImportedCount = result.ImportBillPaymentsResult.ImportedCount,
                    SkippedCount = result.ImportBillPaymentsResult.SkippedCount,
                    Tag = result.ImportBillPaymentsResult.Tag,
                    ResultFileName = result.ResultFileName
                }
            };

            _importsRepository.SaveImportResult(organisationId, jobId, JobType, importResultToSave);
        }

        public ImportPaymentsResult GetResult(long organisationId, string jobId)
        {
            return _importsRepository.GetImportResult<ImportPaymentsResult>(organisationId, jobId, JobType);
        }

        /// <summary>
        /// Reports status only for the organisation's current job; any other job id yields null, as
        /// it does in UpdateJobStatus.
        /// </summary>
        public ImportJobStatus GetJobStatus(long organisationId, string jobId)
        {
            var organisation = _unitOfWork.Organisations.GetById(organisationId);
            if (organisation.ImportPaymentsJobId == jobId)
            {
                return new ImportJobStatus
                {
                    Id = jobId,
                    Error = organisation.ImportPaymentsJobError,
                    Status = organisation.ImportPaymentsJobStatus,
                };
            }

            return null;
        }

        private bool ParseDate(string dateString, out DateTime parsed)
        {
            // The exact formats accept day-first dates with slashes, or dashes with full month
            // names in English, such as "5-March-2021". They are tried first, so an ambiguous date
            // like 03/04 is read day-first whatever the server culture.
            if (DateTime.TryParseExact(dateString, _allowedDateformats, CultureInfo.InvariantCulture, DateTimeStyles.None, out parsed))
            {
                return true;
            }

            try
            {
                // DateTime.Parse uses the current culture; it is tried only when no exact format
                // matches.
                parsed = DateTime.Parse(dateString);
                return true;
            }
            catch (Exception)
            {
            }
            // Reached when DateTime.Parse throws; parsed then still holds the default value set by
            // the failed TryParseExact.
            return false;
        }
    }
}
