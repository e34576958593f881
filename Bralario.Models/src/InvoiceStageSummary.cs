/*
 * Flat record of invoice figures for one stage within a project: invoice and reverse type, last
 * date, fee type, status text, credit and total amounts split by tax, and payments including tax.
 * It has no navigation properties or validation, and keeps the property name Organisationid as
 * spelled.
 */
using Bralario.L10n;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
    public class InvoiceStageSummary
    {
        public long Id { get; set; }
        public long Organisationid { get; set; }
        public long ProjectId { get; set; }
        public long StageId { get; set; }

        public string InvoiceType { get; set; }
        public string ReverseType { get; set; }
        public DateTime? LastDate { get; set; }
        public long FeeTypeId { get; set; }
        public string Status { get; set; }
        public decimal CreditsTax { get; set; }
        public decimal CreditsExTax { get; set; }
        public decimal CreditsIncTax { get; set; }

        public decimal PaymentsIncTax { get; set; }

        public decimal InvoiceTotalExTax { get; set; }
        public decimal TotalExTax { get; set; }
        public decimal TotalIncTax { get; set; }
        public decimal TotalTax { get; set; }
    }
}
