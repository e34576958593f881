/*
 * Top-level sync options: an export start date plus one settings object each for invoices,
 * contacts, payments, tracking categories, bills, expenses and expense tax mapping.
 */
using Bralario.Infrastructure;
using System;
using System.ComponentModel.DataAnnotations;

namespace Bralario.Models
{
    public class SyncSettings
    {
        [Display(Name = "Export Data From Date")]        
        public DateTime ExportFromDate { get; set; }

        public InvoiceSyncSettings InvoiceSyncSettings { get; set; }
        public ContactSyncSettings ContactSyncSettings { get; set; }
        public PaymentSyncSettings PaymentSyncSettings { get; set; }
        public TrackingCategorySettings TrackingCategorySettings { get; set; }

        public BillSyncSettings BillSyncSettings { get; set; }
        public ExpenseSyncSettings ExpenseSyncSettings {get;set;}
        public ExpenseTaxMappingSettings ExpenseTaxMappingSettings {get;set;}

        public SyncSettings() 
        {
            // The constructor fills every part, so no section is null after construction, and it
            // sets ExportFromDate to DateTime.MinValue.
            ExportFromDate = DateTime.MinValue;
            InvoiceSyncSettings = new InvoiceSyncSettings();
            ContactSyncSettings = new ContactSyncSettings();
            PaymentSyncSettings = new PaymentSyncSettings();
            TrackingCategorySettings = new TrackingCategorySettings();
            BillSyncSettings = new BillSyncSettings();
            ExpenseSyncSettings = new ExpenseSyncSettings();
            ExpenseTaxMappingSettings = new ExpenseTaxMappingSettings();
        }

        /// <summary>
        /// Differs from the constructor only in ExportFromDate, which it sets to the current local
        /// time from DateTime.Now; new SyncSettings() keeps DateTime.MinValue.
        /// </summary>
        public static SyncSettings Initialise()
        {
            var settings = new SyncSettings();
            settings.ExportFromDate = DateTime.Now;
            return settings;
        }
    }
}
