/*
 * Carries one legacy cost row as flat fields. These cover its date, project, stage and task, and
 * the staff and rate ids it used. They also hold its units, charge, cost and markup, its tax and
 * net values, and whether, when and on which invoice and invoice stage it was billed. All link ids
 * are non-nullable, so an unset link reads as 0.
 */
using System;
using System.Collections.Generic;

namespace Bralario.Models.Legacy
{
    /// <summary>
    /// A legacy cost row (time, expense or sale) with its project, stage, task, rates, status and
    /// invoicing.
    /// </summary>
    public class Transaction : BaseLegacyModel
    {
        public DateTime? Date { get; set; }
        public long ProjectId { get; set; }
        public long StageId { get; set; }
        public long TaskId { get; set; }
        public decimal GstRate { get; set; }
        public long TypeCounter { get; set; }
        public long StaffId { get; set; }
        public long RateId { get; set; }
        public long CostRateId { get; set; }
        public long TaxRuleId { get; set; }
        public long EnteredTaxRuleId { get; set; }
        public string Status { get; set; }
        public long InvoiceRateId { get; set; }
        public long RateTypeId { get; set; }
        public decimal Units { get; set; }
        /// <summary>
        /// Units and InvoicedUnits are kept apart, as are Charge and InvoiceCharge, so the billed
        /// quantity and amount can differ from the recorded ones.
        /// </summary>
        public decimal InvoicedUnits { get; set; }
        public long OvertimeId { get; set; }
        public decimal InvoiceCharge { get; set; }
        public bool Invoice { get; set; }
        public long ExpenseId { get; set; }
        public decimal Charge { get; set; }
        public decimal Markup { get; set; }
        public decimal Cost { get; set; }
        public decimal InvoiceTotal { get; set; }
        /// <summary>
        /// IsInvoiced and InvoicedDate are separate, and InvoicedDate is nullable, so a row can
        /// carry the flag without a date.
        /// </summary>
        public bool IsInvoiced { get; set; }
        public long ExpenseTypeId { get; set; }
        public string Note { get; set; }
        public DateTime? InvoicedDate { get; set; }
        public string InvoiceNumber { get; set; }
        public long InvoiceId { get; set; }
        public long InvoiceStageId { get; set; }
        public long ReasonId { get; set; }
        public string ReasonComment { get; set; }
        public long ExpenseCounterId { get; set; }
        public decimal ValueGst { get; set; }
        public decimal ValueNet { get; set; }
        public long OfficeId { get; set; }
    }
}
