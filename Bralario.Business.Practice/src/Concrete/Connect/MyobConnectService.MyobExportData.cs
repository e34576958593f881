/*
 * Plain data containers for a sync run. MyobExportData groups Myob entity lists bound for export
 * or read back on import, along with the run's date. ContactReportData holds ContactData rows that
 * set each contact's Synergy id, name and Abn beside the external ones.
 */
using Bralario.Business.Practice.Abstract.Connect;
using Bralario.Data.MyobArl.Entities;
using System;
using System.Collections.Generic;

namespace Bralario.Business.Practice.Concrete.Connect
{
    public partial class MyobConnectService : BaseConnectService, IMyobConnectService
    {
    }

    public class MyobExportData
    {
        /// <summary>
        /// Every list starts empty rather than null, so callers can Add or enumerate straight away.
        /// The setters are public, so a caller can still swap in another list or null.
        /// </summary>
        public MyobExportData()
        {
            ExportInvoices = new List<MyobInvoice>();
            ExportCredits = new List<MyobInvoice>();
            ExportContacts = new List<MyobContact>();
            ImportContacts = new List<MyobContact>();
            ExportPayments = new List<MyobPayment>();
            ImportPayments = new List<MyobPayment>();
            ExportJobs = new List<MyobJob>();
            ExportBills = new List<MyobBill>();
            ExportExpenses = new List<MyobBill>();
            ImportBillPayments = new List<MyobPayment>();
            ExportSuppliers = new List<MyobSupplier>();
        }

        public List<MyobInvoice> ExportInvoices { get; set; }
        public List<MyobInvoice> ExportCredits { get; set; }
        public List<MyobContact> ExportContacts { get; set; }
        public List<MyobContact> ImportContacts { get; set; }
        public List<MyobPayment> ExportPayments { get; set; }
        public List<MyobPayment> ImportPayments { get; set; }
        public List<MyobJob> ExportJobs { get; set; }
        /// <summary>
        /// The constructor leaves this unset, so it stays DateTime.MinValue until a caller assigns
        /// it.
        /// </summary>
        public DateTime ExportDate { get; set; }
        public List<MyobBill> ExportBills { get; set; }
        /// <summary>
        /// Shares the MyobBill type with ExportBills, so the only thing that marks a bill as an
        /// expense is which list holds it.
        /// </summary>
        public List<MyobBill> ExportExpenses { get; set; }
        public List<MyobPayment> ImportBillPayments { get; set; }
        public List<MyobSupplier> ExportSuppliers { get; set; }

    }

    public class ContactReportData
    {
        public ContactReportData()
        {
            this.Contacts = new List<ContactData>();
        }

        /// <summary>
        /// Defaults to false; Contacts starts empty whether or not this flag is ever set.
        /// </summary>
        public bool ContactReportRun { get; set; }
        public List<ContactData> Contacts { get; set; }
    }

    public class ContactData
    {
        public string SynergyUniqueId { get; set; }
        public string SynergyContactName { get; set; }
        public string SynergyAbn { get; set; }
        public string ExternalUniqueId { get; set; }
        public string ExternalContactName { get; set; }
        public string ExternalAbn { get; set; }
    }
}
