/*
 * Records, for each kind of record, which ids were included in a sync and which were skipped,
 * along with the date the export starts from. The constructor gives every list an empty instance,
 * so callers can add to any of them without null checks.
 */
namespace Bralario.Models.Api.v3.Connect.Common
{
    using System;
    using System.Collections.Generic;

    public class ConnectSyncDataJson
    {
        public ConnectSyncDataJson()
        {
            this.IncludedInvoiceIds = new List<long>();
            this.SkippedInvoices = new List<ConnectSkippedRecordJson>();
            this.IncludedExportPaymentIds = new List<long>();
            this.SkippedExportPayments = new List<ConnectSkippedRecordJson>();
            this.IncludedImportPaymentIds = new List<string>();
            this.SkippedImportPayments = new List<ConnectSkippedRecordJson>();
            this.IncludedCreditNoteIds = new List<long>();
            this.SkippedCreditNotes = new List<ConnectSkippedRecordJson>();
            this.IncludedExpenseIds = new List<long>();
            this.SkippedExpenses = new List<ConnectSkippedRecordJson>();
            this.IncludedBillIds = new List<long>();
            this.SkippedBills = new List<ConnectSkippedRecordJson>();
            this.IncludedBillPaymentIds = new List<long>();
            this.SkippedBillPayments = new List<ConnectSkippedRecordJson>();
        }

        public List<long> IncludedInvoiceIds { get; set; }

        /// <summary>
        /// Each skipped list pairs with the included list before it and holds
        /// ConnectSkippedRecordJson entries.
        /// </summary>
        public List<ConnectSkippedRecordJson> SkippedInvoices { get; set; }

        public List<long> IncludedExportPaymentIds { get; set; }

        public List<ConnectSkippedRecordJson> SkippedExportPayments { get; set; }

        /// <summary>
        /// Import payment ids are strings, unlike the long ids in every other included list.
        /// </summary>
        public List<string> IncludedImportPaymentIds { get; set; }

        public List<ConnectSkippedRecordJson> SkippedImportPayments { get; set; }

        public List<long> IncludedCreditNoteIds { get; set; }

        public List<ConnectSkippedRecordJson> SkippedCreditNotes { get; set; }

        /// <summary>
        /// ExportFromDate and ExportFromDateAsInt are two separate fields, and nothing here keeps
        /// them in step.
        /// </summary>
        public DateTime ExportFromDate { get; set; }

        public int ExportFromDateAsInt { get; set; }

        public List<long> IncludedExpenseIds { get; set; }

        public List<ConnectSkippedRecordJson> SkippedExpenses { get; set; }

        public List<long> IncludedBillIds { get; set; }

        public List<ConnectSkippedRecordJson> SkippedBills { get; set; }

        public List<long> IncludedBillPaymentIds { get; set; }

        public List<ConnectSkippedRecordJson> SkippedBillPayments { get; set; }
    }
}
