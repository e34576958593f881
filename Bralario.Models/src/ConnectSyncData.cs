using System;
using System.Collections.Generic;

namespace Bralario.Models
{
    /// <summary>
    /// What one sync run with an accounting package is to send and fetch, per record type. A
    /// preview run leaves out what is listed as skipped; a real run keeps only what is listed as
    /// included. Imported payment ids are the package's own ids, so they are strings. Every list
    /// starts empty.
    /// </summary>
    public class ConnectSyncData
    {
        public ConnectSyncData()
        {
            IncludedInvoiceIds = new List<long>();
            SkippedInvoices = new List<ConnectSkippedRecord>();
            IncludedExportPaymentIds = new List<long>();
            SkippedExportPayments = new List<ConnectSkippedRecord>();
            IncludedImportPaymentIds = new List<string>();
            SkippedImportPayments = new List<ConnectSkippedRecord>();
            IncludedCreditNoteIds = new List<long>();
            SkippedCreditNotes = new List<ConnectSkippedRecord>();
            IncludedExpenseIds = new List<long>();
            SkippedExpenses = new List<ConnectSkippedRecord>();
            IncludedBillIds = new List<long>();
            SkippedBills = new List<ConnectSkippedRecord>();
        }

        public bool IsPreview { get; set; }

        /// <summary>
        /// The lower bound of records considered for export.
        /// </summary>
        public DateTime ExportFromDate { get; set; }

        public List<long> IncludedInvoiceIds { get; set; }
        public List<ConnectSkippedRecord> SkippedInvoices { get; set; }
        public List<long> IncludedExportPaymentIds { get; set; }
        public List<ConnectSkippedRecord> SkippedExportPayments { get; set; }
        public List<string> IncludedImportPaymentIds { get; set; }
        public List<ConnectSkippedRecord> SkippedImportPayments { get; set; }
        public List<long> IncludedCreditNoteIds { get; set; }
        public List<ConnectSkippedRecord> SkippedCreditNotes { get; set; }
        public List<long> IncludedExpenseIds { get; set; }
        public List<ConnectSkippedRecord> SkippedExpenses { get; set; }
        public List<long> IncludedBillIds { get; set; }
        public List<ConnectSkippedRecord> SkippedBills { get; set; }
    }
}
