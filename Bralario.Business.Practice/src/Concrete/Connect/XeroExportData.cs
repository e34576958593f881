/*
 * Carries the data of one Xero sync run, with lists of contacts, invoices, credits, payments,
 * items, bills, expenses and bill payments split by import or export direction, plus the errors
 * gathered along the way. Every list starts empty, so callers can add items without null checks.
 * ProcessingStatusData pairs a processing flag with a status message.
 */
using Bralario.Data.Xero_Net.Models;
using Bralario.Models;
using Bralario.Models.Connect;
using System;
using System.Collections.Generic;

namespace Bralario.Business.Practice.Concrete.Connect
{
    public class XeroExportData
    {
        /// <summary>
        /// Creates every list property, leaving only ExportDate unset.
        /// </summary>
        public XeroExportData()
        {
            ConnectErrors = new List<ConnectError>();
            ImportStaff = new List<XeroContact>();
            ExportInvoices = new List<XeroInvoice>();
            ExportCredits = new List<XeroCreditNote>();
            ImportContacts = new List<XeroContact>();
            ExportContacts = new List<XeroContact>();
            ExportPayments = new List<XeroPayment>();
            ImportPayments = new List<XeroPayment>();
            ExportItems = new List<XeroItem>();
            ExportBills = new List<XeroInvoice>();
            ExportExpenses = new List<XeroInvoice>();
            ImportBillPayments = new List<XeroBillPayment>();
        }
        public List<ConnectError> ConnectErrors { get; set; }
        public List<XeroContact> ImportStaff { get; set; }
        public List<XeroInvoice> ExportInvoices { get; set; }
        public List<XeroCreditNote> ExportCredits { get; set; }
        public List<XeroContact> ImportContacts { get; set; }
        public List<XeroContact> ExportContacts { get; set; }
        public List<XeroPayment> ExportPayments { get; set; }
        public List<XeroPayment> ImportPayments { get; set; }
        public List<XeroItem> ExportItems { get; set; }
        /// <summary>
        /// Not set by the constructor, so it stays DateTime.MinValue until assigned.
        /// </summary>
        public DateTime ExportDate { get; set; }
        public List<XeroInvoice> ExportBills { get; set; }
        /// <summary>
        /// Expenses use the same XeroInvoice type as invoices and bills, which is what
        /// PopulateExpenseLineItems works on.
        /// </summary>
        public List<XeroInvoice> ExportExpenses { get; set; }
        public List<XeroBillPayment> ImportBillPayments { get; set; }
    }
    public class ProcessingStatusData
    {
        public bool IsProcessing { get; set; }
        public string StatusMessage { get; set; }
    }
}
