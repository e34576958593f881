/*
 * Builds the invoice export for one organisation. Each invoice from GetAllForExport becomes one
 * row of dates, totals, credits, write-offs, payments, contact and address fields, and the rows
 * are sorted by project name before becoming a DataTable named tableName. Address type names come
 * from a lookup loaded once up front rather than once per invoice. On success the list holds that
 * one table. On an exception inside the try the failure is logged and AppendErrors is called on
 * the list with the table name.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Bralario.Business.Practice.Abstract;
using Bralario.Business.Practice.Concrete.ExportExtensions;
using Bralario.Data.Abstract;
using Bralario.Infrastructure;

namespace Bralario.Business.Practice.Concrete
{
    public class InvoicesExportDataBuilderService : IExportDataBuilderService
    {
        private readonly IDatabaseUnitOfWork _db;

        public InvoicesExportDataBuilderService(IDatabaseUnitOfWork db)
        {
            _db = db;
        }

        public IList<DataTable> GenerateData(long organisationId, string tableName)
        {
            var dataTables = new List<DataTable>();
            // ToLookup runs the query and groups the results by Id right away, outside the try. A
            // failure here therefore propagates to the caller instead of producing the error
            // entry.
            var addressTypes = _db.AddressTypes.GetAll().ToLookup(x => x.Id);
            var all = _db.Invoices.GetAllForExport(organisationId);
            try
            {
                // If an invoice's AddressTypeId is not in the lookup, the indexer yields an empty
                // sequence, FirstOrDefault is null and Address reads "". With no address at all,
                // the text columns are "" and Latitude and Longitude are 0.
                // ParentInvoiceDisplayNumber stays empty unless ParentInvoiceId has a value.
                // Currency is read without a null check.
                var myDataTable = all.Select(x => new
                {
                    ProjectName = x.ProjectNameDisplay,
                    x.InvoiceNumberDisplay,
                    Date = x.Date.ToString(),
                    From = x.From.ToString(),
                    To = x.To.ToString(),
                    DueDate = x.DueDate.ToString(),
                    x.TotalExTax,
                    x.TotalIncTax,
                    x.TotalTax,
                    Currency = x.Currency.Code,
                    x.AmountExTax,
                    x.AmountIncTax,
                    x.AmountTax,
                    x.AmountAdjustment,
                    x.CreditsExTax,
                    x.CreditsIncTax,
                    x.CreditsTax,
                    x.WriteOffExTax,
                    x.WriteOffIncTax,
                    x.WriteOffTax,
                    x.CreditsAndWriteOffsAmountExTax,
                    x.CreditsAndWriteOffsAmountIncTax,
                    x.AdjustedAmountExTax,
                    x.AdjustedAmountIncTax,
                    x.PaymentsIncTax,
                    x.OwingIncTax,
                    ContactNameDisplay = x.ContactNameDisplay,
                    AttentionNameDisplay = x.AttentionNameDisplay,
                    Status = x.Status,
                    InvoiceTermDisplay = x.InvoiceTermDisplay,
                    Text = x.Text,
                    Address = x.Address == null
                        ? ""
                        : addressTypes[x.Address.AddressTypeId].FirstOrDefault() == null
                            ? ""
                            : addressTypes[x.Address.AddressTypeId].First().Name,
                    Address1 = x.Address == null ? "" : x.Address.Address1,
                    Address2 = x.Address == null ? "" : x.Address.Address2,
                    Town = x.Address == null ? "" : x.Address.Town,
                    State = x.Address == null ? "" : x.Address.State,
                    ZipCode = x.Address == null ? "" : x.Address.ZipCode,
                    Country = x.Address == null ? "" : x.Address.Country,
                    Latitude = x.Address == null ? 0 : x.Address.Latitude,
                    Longitude = x.Address == null ? 0 : x.Address.Longitude,
                    InvoiceType = x.InvoiceType,
                    ParentInvoiceDisplayNumber = !x.ParentInvoiceId.HasValue ? string.Empty : x.ParentInvoice.InvoiceNumberDisplay,
                    x.Prefix,
                    x.Number
                }).OrderBy(x => x.ProjectName).ToDataTable();

                myDataTable.TableName = tableName;
                TraceLogger.LogTrace($"Generated {myDataTable.Rows.Count} rows for {myDataTable.TableName}");
                dataTables.Add(myDataTable);
            }
            catch (Exception ex)
            {
                // This runs for exceptions thrown while projecting, sorting or converting. The
                // list is still returned.
                dataTables.AppendErrors(tableName);
                TraceLogger.LogError($"Failed to export data for {tableName}. OrganisationId = {organisationId}");
                TraceLogger.LogException(ex);
            }

            return dataTables;
        }
    }
}
