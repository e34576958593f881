/*
 * Holds the Qbo-side counterpart of MyobExportData: lists of StdConnect entities, shortened
 * through the using aliases, for invoices, credits, contacts, payments, items, bills, expenses and
 * suppliers going out or coming in, plus the run's export date. The constructor starts each list
 * empty so it can be filled without null checks.
 */
using Bralario.Data.QBO.Entities;
using System;
using System.Collections.Generic;
using QboBill = Bralario.Data.QBO.Entities.StdConnectBill;
using QboContact = Bralario.Data.QBO.Entities.StdConnectContact;
using QboCredit = Bralario.Data.QBO.Entities.StdConnectCredit;
using QboInvoice = Bralario.Data.QBO.Entities.StdConnectInvoice;
using QboItem = Bralario.Data.QBO.Entities.StdConnectItem;
using QboPayment = Bralario.Data.QBO.Entities.StdConnectPayment;
using QboSupplier = Bralario.Data.QBO.Entities.StdConnectSupplier;

namespace Bralario.Business.Practice.Concrete.Connect
{
    public class QboExportData
    {
        public QboExportData()
        {
            ExportInvoices = new List<QboInvoice>();
            // Credits get their own StdConnectCredit type here, whereas MyobExportData keeps
            // credits as MyobInvoice.
            ExportCredits = new List<QboCredit>();
            ExportContacts = new List<QboContact>();
            ImportContacts = new List<QboContact>();
            ExportPayments = new List<QboPayment>();
            ImportPayments = new List<QboPayment>();
            ExportItems = new List<QboItem>();
            ExportBills = new List<QboBill>();
            // Expenses reuse StdConnectBill through the QboBill alias, so list membership alone
            // separates them from ExportBills.
            ExportExpenses = new List<QboBill>();
            ExportSuppliers = new List<QboSupplier>();
        }

        public List<QboInvoice> ExportInvoices { get; set; }
        public List<QboCredit> ExportCredits { get; set; }
        public List<QboContact> ExportContacts { get; set; }
        public List<QboContact> ImportContacts { get; set; }
        public List<QboPayment> ExportPayments { get; set; }
        public List<QboPayment> ImportPayments { get; set; }
        public List<QboItem> ExportItems { get; set; }
        /// <summary>
        /// Stays DateTime.MinValue until a caller sets it.
        /// </summary>
        public DateTime ExportDate { get; set; }
        public List<QboBill> ExportBills { get; set; }
        public List<QboBill> ExportExpenses { get; set; }
        public List<QboSupplier> ExportSuppliers { get; set; }
    }
}
