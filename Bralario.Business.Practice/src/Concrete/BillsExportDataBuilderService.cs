/*
 * Builds the bill-item export for one organisation. Each non-cancelled bill item becomes one row
 * that repeats its parent bill's fields next to the item's own fields, and MapBillStatus turns
 * each status id into a display string from Strings. On success, GenerateData returns a list
 * holding the one filled table. If building the table throws, the error is logged and AppendErrors
 * is called on the list with the table name instead.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Bralario.Business.Practice.Abstract;
using Bralario.Business.Practice.Concrete.ExportExtensions;
using Bralario.Data.Abstract;
using Bralario.Infrastructure;
using Bralario.L10n;

namespace Bralario.Business.Practice.Concrete
{
    public class BillsExportDataBuilderService : IExportDataBuilderService
    {
        private readonly IDatabaseUnitOfWork _db;

        public BillsExportDataBuilderService(IDatabaseUnitOfWork db)
        {
            _db = db;
        }

        public IList<DataTable> GenerateData(long organisationId, string tableName)
        {
            var dataTables = new List<DataTable>();
            // Status 4 is the id that MapBillStatus names Cancelled, so those bills never reach
            // the export. Where is deferred, so the rows are read when ToDataTable enumerates them
            // inside the try. The GetAllForExport call itself sits outside the try.
            var all = _db.BillItems.GetAllForExport(organisationId).Where(x => x.Bill.StatusId != 4); // ignore cancelled bills
            try
            {
                // A missing cost centre, discipline, expense type or tax rule comes out as
                // "<UNKNOWN>". Bill and Bill.Contact have no such guard. Dates are converted to
                // text here, before ToDataTable receives them.
                var myDataTable = all.Select(x => new
                {
                    SupplierName = x.Bill.Contact.Name,
                    x.Bill.BillNumber,
                    Date = x.Bill.Date.ToString(),
                    DueDate = x.Bill.DueDate.ToString(),
                    x.Bill.Notes,
                    Department = x.Bill.CostCentre == null ? "<UNKNOWN>" : x.Bill.CostCentre.Name,
                    Section = x.Bill.Discipline == null ? "<UNKNOWN>" : x.Bill.Discipline.Name,
                    ItemNotes = x.Notes,
                    ExpenseType = x.ExpenseType == null ? "<UNKNOWN>" : x.ExpenseType.Name,
                    x.Units,
                    x.UnitAmount,
                    x.AmountExTax,
                    x.AmountIncTax,
                    x.TaxAmount,
                    TaxRule = x.TaxRule == null ? "<UNKNOWN>" : x.TaxRule.Description,
                    x.Bill.SubTotal,
                    x.Bill.Tax,
                    x.Bill.TotalIncTax,
                    Status = MapBillStatus(x.Bill.StatusId),
                    ItemNumber = x.Id,
                    x.Bill.IsLocked,
                    x.Bill.PaidBy,
                    PaidDate = x.Bill.PaidDate.ToString(),
                    x.Bill.PaidNotes
                }).ToDataTable();

                myDataTable.TableName = tableName;
                TraceLogger.LogTrace($"Generated {myDataTable.Rows.Count} rows for {myDataTable.TableName}");
                dataTables.Add(myDataTable);
            }
            catch (Exception ex)
            {
                // Any rows already being built are dropped, so the list holds only what
                // AppendErrors adds. The method still returns the list rather than rethrowing.
                dataTables.AppendErrors(tableName);
                TraceLogger.LogError($"Failed to export data for {tableName}. OrganisationId = {organisationId}");
                TraceLogger.LogException(ex);
            }

            return dataTables;
        }

        /// <summary>
        /// Maps 1 to Draft, 2 to Open, 3 to Paid, 4 to Cancelled and 5 to Disbursed. Any other id,
        /// for example 0 or 6, falls to the default and reads as Active, so the initial
        /// "&lt;UNKNOWN&gt;" is always replaced.
        /// </summary>
        private string MapBillStatus(long statusId)
        {
            var statusName = "<UNKNOWN>";
            switch (statusId)
            {
                case 1:
                    statusName = Strings.Draft;
                    break;
                case 2:
                    statusName = Strings.Open;
                    break;
                case 3:
                    statusName = Strings.Paid;
                    break;
                case 4:
                    statusName = Strings.Cancelled;
                    break;
                case 5:
                    statusName = Strings.Disbursed;
                    break;
                default:
                    statusName = Strings.Active;
                    break;
            }

            return statusName;
        }
    }
}
