/*
 * Groups skipped records by kind into seven lists, all of ConnectSkippedRecordJson, together with
 * the connection flag and token lifetime. The constructor creates every list empty, so callers can
 * add to or count any group without null checks.
 */
using System.Collections.Generic;

namespace Bralario.Models.Api.v3.Connect.Common
{
    public class ConnectSkippedRecordsJson
    {
        public ConnectSkippedRecordsJson()
        {
            SkippedInvoices = new List<ConnectSkippedRecordJson>();
            SkippedCredits = new List<ConnectSkippedRecordJson>();
            SkippedExportPayments = new List<ConnectSkippedRecordJson>();
            SkippedImportPayments = new List<ConnectSkippedRecordJson>();
            SkippedBills = new List<ConnectSkippedRecordJson>();
            SkippedBillPayments = new List<ConnectSkippedRecordJson>();
            SkippedExpenses = new List<ConnectSkippedRecordJson>();
        }

        public List<ConnectSkippedRecordJson> SkippedInvoices { get; set; }
        public List<ConnectSkippedRecordJson> SkippedCredits { get; set; }
        /// <summary>
        /// Export and import payments are kept in separate lists although both use the same element
        /// type.
        /// </summary>
        public List<ConnectSkippedRecordJson> SkippedExportPayments { get; set; }
        public List<ConnectSkippedRecordJson> SkippedImportPayments { get; set; }
        public List<ConnectSkippedRecordJson> SkippedBills { get; set; }
        public List<ConnectSkippedRecordJson> SkippedBillPayments { get; set; }
        public List<ConnectSkippedRecordJson> SkippedExpenses { get; set; }

        public double TokenExpiryMinutes { get; set; }
        public bool IsConnected { get; set; }
    }
}
