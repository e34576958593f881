/*
 * Flattens one transaction into a table row: units, dates, staff, contact, phase and stage names
 * with sort keys, value total, and matching sets of figures for the issued invoice and for a draft
 * invoice. It has no logic; every value is assigned by the code that builds the row.
 */
using System;
using System.ComponentModel;

namespace Bralario.Models
{
    public class TransactionTableDTO
    {
        public long Id { get; set; }
        public decimal Units { get; set; }
        public DateTime Date { get; set; }
        public int TransactionTypeId { get; set; }
        public string DisplayDescription { get; set; }
        public string Note { get; set; }
        public DateTime? CreatedDate { get; set; }
        public long TaxRuleId { get; set; }
        public long RateId { get; set; }
        public string StaffName { get; set; }
        public string ContactName { get; set; }
        public string PhaseName { get; set; }
        public long? PhaseId { get; set; }
        /// <summary>
        /// Nullable sort keys for phase and stage, so rows without them can still be listed.
        /// </summary>
        public long? PhaseSort { get; set; }
        public string PhaseNote { get; set; }
        public long StageId { get; set; }
        public string StageName { get; set; }
        public string StageNote { get; set; }
        public long? StageSort { get; set; }
        /// <summary>
        /// Fee type id of the stage, named with an underscore unlike the other members.
        /// </summary>
        public long Stage_FeeTypeId { get; set; }
        public string TaskName { get; set; }
        public string ExpenseType { get; set; }
        public string ProjectCurrencySymbol { get; set; }
        public decimal ValueTotal { get; set; }
        public decimal InvoiceUnits { get; set; }
        public string InvoiceNumber { get; set; }
        public string InvoiceRateName { get; set; }
        /// <summary>
        /// DefaultValue is only metadata read by tools and serializers; the property itself starts
        /// at 0 until assigned.
        /// </summary>
        [DefaultValue(1d)]
        public decimal InvoiceExchangeRate { get; set; }
        public decimal InvoiceRateValue { get; set; }
        public decimal InvoiceTotalTax { get; set; }
        /// <summary>
        ///  invoice total value excluding tax
        /// </summary>
        public decimal InvoiceTotalExTax { get; set; }
        /// <summary>
        /// known as gross value
        /// </summary>
        public decimal InvoiceTotalIncTax { get; set; }
        /// <summary>
        /// excludes tax
        /// </summary>
        public decimal InvoiceOriginalValueTotal { get; set; }
        /// <summary>
        /// Tax and tax-inclusive counterparts of InvoiceOriginalValueTotal.
        /// </summary>
        public decimal InvoiceOriginalValueTotalTax { get; set; }
        public decimal InvoiceOriginalValueTotalIncTax { get; set; }

        /// <summary>
        /// Draft invoice figures mirror the issued invoice ones: units, rate value and totals
        /// before tax, the tax, and with tax.
        /// </summary>
        public decimal DraftInvoiceUnits { get; set; }
        public decimal DraftInvoiceRateValue { get; set; }
        public decimal DraftInvoiceTotalExTax { get; set; }
        public decimal DraftInvoiceTotalTax { get; set; }
        public decimal DraftInvoiceTotalIncTax { get; set; }
    }
}
