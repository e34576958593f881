/*
 * Options for payment syncing: direction flags, account and payment type mappings, single-account
 * ids per provider and a journal id.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace Bralario.Models
{
    public class PaymentSyncSettings
    {
        public PaymentSyncSettings()
        {
            // Both directions start enabled and mapping all payments to one account starts on;
            // both dictionaries start empty rather than null.
            ExportPayments = true;
            ImportPayments = true;
            AccountMapping = new Dictionary<string, string>();
            PaymentTypeMapping = new Dictionary<string, string>();
            MapAllPaymentsToOneAccount = true;
        }

        [Display(Name = "Export payments from Synergy to external provider")]
        public bool ExportPayments { get; set; }

        [Display(Name = "Import payments from external provider into Synergy")]
        public bool ImportPayments { get; set; }

        public Dictionary<string, string> AccountMapping { get; set; }

        /// <summary>
        /// The single-account id differs in type by provider: MyobPaymentAccountId and
        /// XeroPaymentAccountId are Guids, while QboPaymentAccountId is a string.
        /// </summary>
        public Guid MyobPaymentAccountId { get; set; }

        [Display(Name = "Map Synergy payment types to single provider account")]
        public bool MapAllPaymentsToOneAccount { get; set; }

        [Display(Name = "Single Xero payment account")]
        public Guid XeroPaymentAccountId { get; set; }

        [Display(Name = "Single QuickBooks Online payment account")]
        public string QboPaymentAccountId { get; set; }

        [Display(Name = "Payment type mapping")]
        public Dictionary<string, string> PaymentTypeMapping { get; set; }

        /// <summary>
        /// Not set in the constructor, so it starts null.
        /// </summary>
        [Display(Name = "Customer payment journal")]
        public string CustomerPaymentJournalId { get; set; }
    }
}
