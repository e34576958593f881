/*
 * Stores one line of a subscription payment: unit price, unit count and amounts, an optional
 * prorata amount and unit change, an addon marker, calculation audit text and audit stamps.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Bralario.Models
{
    public class SubscriptionPaymentLine : NoOrganisationID
    {
        public long Id { get; set; }
        public long SubscriptionPaymentId { get; set; }
        public long OrganisationId { get; set; }
        public string UnitDescription { get; set; }
        public decimal UnitPrice { get; set; }
        public long Units { get; set; }
        public decimal Amount { get; set; }
        /// <summary>
        /// Nullable, unlike Amount, so a line may carry no prorata figure at all.
        /// </summary>
        public decimal? AmountProrata { get; set; }
        public decimal AmountChangeMonthly { get; set; }
        public long? UnitChange { get; set; }
        /// <summary>
        /// Optional addon type id; IsAddon is a separate flag, and nothing in this class keeps the
        /// two in step.
        /// </summary>
        public long? SubscriptionAddonTypeId { get; set; }
        public bool IsAddon { get; set; }
        public string CalculationAudit { get; set; }
        [MaxLength(100)]
        public string CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; }
        [MaxLength(100)]
        public string UpdatedBy { get; set; }
        public DateTime UpdatedDate { get; set; }
        public virtual SubscriptionPayment SubscriptionPayment { get; set; }

        [MaxLength(100)]
        public string ChartmogulInvoiceLineUuid { get; set; }
    }
}
