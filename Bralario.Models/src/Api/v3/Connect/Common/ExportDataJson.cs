/*
 * Gathers the data of one Connect exchange: the records to export, the records imported, the
 * errors raised and the export date. The constructor sets each list to an empty instance so
 * callers can append without null checks.
 */
namespace Bralario.Models.Api.v3.Connect.Common
{
    using System;
    using System.Collections.Generic;

    public class ExportDataJson
    {
        public ExportDataJson()
        {
            this.ConnectErrors = new List<ConnectErrorJson>();
            // Staff and both contact lists share ConnectContactJson, so only the property tells
            // staff, imported contacts and exported contacts apart.
            this.ImportStaff = new List<ConnectContactJson>();
            this.ExportInvoices = new List<ConnectInvoiceJson>();
            this.ExportCredits = new List<ConnectCreditJson>();
            this.ImportContacts = new List<ConnectContactJson>();
            this.ExportContacts = new List<ConnectContactJson>();
            this.ExportPayments = new List<ConnectPaymentJson>();
            this.ImportPayments = new List<ConnectPaymentJson>();
            this.ExportItems = new List<ConnectItemJson>();
            this.ExportExpenses = new List<ConnectExpenseJson>();
            this.ExportBills = new List<ConnectBillJson>();
            this.ImportBillPayments = new List<ConnectBillPaymentJson>();
        }

        public List<ConnectErrorJson> ConnectErrors { get; set; }

        public List<ConnectContactJson> ImportStaff { get; set; }

        public List<ConnectInvoiceJson> ExportInvoices { get; set; }

        public List<ConnectCreditJson> ExportCredits { get; set; }

        public List<ConnectContactJson> ImportContacts { get; set; }

        public List<ConnectContactJson> ExportContacts { get; set; }

        /// <summary>
        /// ExportPayments and ImportPayments share ConnectPaymentJson, while bill payments are
        /// imported through their own ConnectBillPaymentJson list.
        /// </summary>
        public List<ConnectPaymentJson> ExportPayments { get; set; }

        public List<ConnectPaymentJson> ImportPayments { get; set; }

        public List<ConnectItemJson> ExportItems { get; set; }

        public List<ConnectExpenseJson> ExportExpenses { get; set; }

        public List<ConnectBillJson> ExportBills { get; set; }

        /// <summary>
        /// ExportDate is not set by the constructor and stays DateTime.MinValue until assigned.
        /// </summary>
        public DateTime ExportDate { get; set; }

        public List<ConnectBillPaymentJson> ImportBillPayments { get; set; }
    }
}
