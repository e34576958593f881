/*
 * Builds the invoice payment export for one organisation, one row per payment from
 * GetAllForExport. Each row carries the parent invoice's display number and owing amount next to
 * the payment's own amount and source details. The rows become a DataTable named tableName. If
 * building it throws, the failure is logged with the organisation id and AppendErrors is called on
 * the list instead.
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
    public class InvoicePaymentsExportDataBuilderService : IExportDataBuilderService
    {
        private readonly IDatabaseUnitOfWork _db;

        public InvoicePaymentsExportDataBuilderService(IDatabaseUnitOfWork db)
        {
            _db = db;
        }

        public IList<DataTable> GenerateData(long organisationId, string tableName)
        {
            var dataTables = new List<DataTable>();
            var all = _db.InvoicePayments.GetAllForExport(organisationId);
            try
            {
                // A payment whose invoice has no project, or that has no payment type, shows
                // "<UNKNOWN>"; Invoice itself is not null-checked. OwingIncTax is taken from the
                // invoice, so the same value repeats on every payment of that invoice.
                var myDataTable = all.Select(x => new
                {
                    invoiceNumberDisplay = x.Invoice.InvoiceNumberDisplay,
                    ProjectName = x.Invoice.Project == null ? "<UNKNOWN>" : x.Invoice.Project.Name,
                    Date = x.Date.ToString(),
                    PaymentTypeDescription = x.PaymentType == null ? "<UNKNOWN>" : x.PaymentType.Description,
                    x.Note,
                    x.Invoice.OwingIncTax,
                    x.AmountIncTax,
                    x.Source,
                    x.SourceReference,
                    x.SourceAmountIncTax,
                    SourceDate = x.SourceDate.ToString()
                }).ToDataTable();

                myDataTable.TableName = tableName;
                TraceLogger.LogTrace($"Generated {myDataTable.Rows.Count} rows for {myDataTable.TableName}");
                dataTables.Add(myDataTable);
            }
            catch (Exception ex)
            {
                dataTables.AppendErrors(tableName);
                TraceLogger.LogError($"Failed to export data for {tableName}. OrganisationId = {organisationId}");
                TraceLogger.LogException(ex);
            }

            return dataTables;
        }
    }
}
