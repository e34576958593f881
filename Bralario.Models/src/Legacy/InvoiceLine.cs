/*
 * Holds one stage line of a legacy invoice: which invoice and stage it belongs to; the stage's
 * name, phase, manager, status, fee type and classification ids; its fee settings; and the amounts
 * invoiced before and on this line, with and without tax.
 */
using System;
using System.Collections.Generic;

namespace Bralario.Models.Legacy
{
    /// <summary>
    /// One stage line of a legacy invoice, with the stage's fee settings and the amounts invoiced.
    /// </summary>
    public class InvoiceLine : BaseLegacyModel
    {
        public long ProjectId { get; set; }
        public string InvoiceNumber { get; set; }
        /// <summary>
        /// The line repeats InvoiceNumber, ParentInvoiceId and InvoiceType from its invoice, so
        /// these can be read from the line alone.
        /// </summary>
        public long InvoiceId { get; set; }
        public long ParentInvoiceId { get; set; }
        public string InvoiceType { get; set; }
        public long ProjectManagerId { get; set; }
        public long StageId { get; set; }
        public string Name { get; set; }
        public string Phase { get; set; }
        public string PhaseDescription { get; set; }
        public long Sort { get; set; }
        public long ManagerId { get; set; }
        public long StatusId { get; set; }
        public long StatusTypeId { get; set; }
        public long FeeTypeId { get; set; }
        public long CostCentreId { get; set; }
        public long DisciplineId { get; set; }
        /// <summary>
        /// AgreedFee, Percent, Cap, Budget and Residual are stored values only; this class does no
        /// fee arithmetic.
        /// </summary>
        public decimal AgreedFee { get; set; }
        public decimal Percent { get; set; }
        public decimal Cap { get; set; }
        public decimal Budget { get; set; }
        public decimal Residual { get; set; }
        public decimal PreviouslyInvoiced { get; set; }
        public decimal InvoicedPercent { get; set; }
        public decimal TotalExTax { get; set; }
        public decimal TotalIncTax { get; set; }
        public long TaxRuleId { get; set; }
        public long OfficeId { get; set; }
    }
}
