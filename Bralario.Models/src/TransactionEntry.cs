/*
 * Models a transaction entry as it is edited or listed, with its rate, units, value, tax rule,
 * project, contact and two group and transaction pairs, plus names for display. Several members
 * are computed from others on each read: DateInt and DateDisplay from Date, TransactionType and
 * StatusName from WellKnownData lookups, and AmountTotal from the two totals. A marked block holds
 * the fields used when entries are being selected for invoicing, next to invoice and draft-invoice
 * references.
 */
using Bralario.Infrastructure;
using Bralario.Infrastructure.Models;
using System;
using System.ComponentModel.DataAnnotations;

namespace Bralario.Models
{
    public class TransactionEntry : BasePracticeModelWithOrganisationId
    {
        public TransactionEntry() : base() { }
        public long Id { get; set; }
        public string Description { get; set; }
        public long? ContactId { get; set; }
        public DateTime Date { get; set; }
        /// <summary>
        /// Recomputed from Date on each read through the DateToInt extension, so it cannot drift
        /// from Date.
        /// </summary>
        public long DateInt { get { return this.Date.DateToInt(); } }
        /// <summary>
        /// ToShortDateString follows the current culture, so the same Date can display differently
        /// per thread culture.
        /// </summary>
        public string DateDisplay { get { return this.Date.ToShortDateString(); } }
        public string GroupId { get; set; }

        public long CostRateId { get; set; }
        public long CostRateVariationId { get; set; }
        public long RateId { get; set; }
        public long RateVariationId { get; set; }
        public string Rate { get; set; }
        public long TransactionTypeId { get; set; }
        /// <summary>
        /// Looked up from WellKnownData on each read using TransactionTypeId.
        /// </summary>
        public TypeItem TransactionType { get { return WellKnownData.GetTransactionType(this.TransactionTypeId); } }
        /// <summary>
        /// Shows at most two decimals and drops trailing zeros: 1.50 shows as 1.5, 2 as 2 and 1.256
        /// as 1.26.
        /// </summary>
        [DisplayFormat(DataFormatString = "{0:0.##}")]
        public decimal Units { get; set; }
        public decimal Value { get; set; }
        public long ExpenseTypeId { get; set; }
        public long TaxRuleId { get; set; }
        /// <summary>
        /// Overrides the base class member so this type supplies its own settable OrganisationId.
        /// </summary>
        public override long OrganisationId { get; set; }
        public long ProjectId { get; set; }
        public long? Group1Id { get; set; }
        public long? Tran1Id { get; set; }
        public long? Group2Id { get; set; }
        public long? Tran2Id { get; set; }
        public string Note { get; set; }
        public long BillId { get; set; }
        public bool IsOrganisation { get; set; }
        public string ProjectName { get; set; }
        public string ContactName { get; set; }
        public string Group1Name { get; set; }
        public string Tran1Name { get; set; }
        public string Group2Name { get; set; }
        public string Tran2Name { get; set; }
        public string RateName { get; set; }
        public decimal Charge { get; set; }
        public decimal Cost { get; set; }
        public decimal CostTotal { get; set; }
        public decimal ChargeTotal { get; set; }
        /// <summary>
        /// Adds charge and cost totals on each read, so a ChargeTotal of 150 and a CostTotal of 60
        /// give 210.
        /// </summary>
        public decimal AmountTotal { get { return this.ChargeTotal + this.CostTotal; } }
        public long StatusId { get; set; }
        /// <summary>
        /// Reads Name from the status that WellKnownData returns for StatusId, evaluated each time
        /// the property is read.
        /// </summary>
        public string StatusName { get { return WellKnownData.GetTransactionStatus(this.StatusId).Name; } }
        public long? InvoiceId { get; set; }

        // <transaction-select>
        public bool Selected { get; set; }
        /// <summary>
        /// Same two-decimal display rule as Units.
        /// </summary>
        [DisplayFormat(DataFormatString = "{0:0.##}")]
        public decimal InvoicedUnits { get; set; }
        public decimal InvoicedAmount { get; set; }
        public string InvoicedNumber { get; set; }
        // </transaction-select>

        public string InvoiceNumber { get; set; }
        /// <summary>
        /// Paired with DraftInvoiceId to point at a draft invoice, kept apart from InvoiceId and
        /// InvoiceNumber.
        /// </summary>
        public bool IsInvoiceDraft { get; set; }
        public long? DraftInvoiceId { get; set; }
    }
}
