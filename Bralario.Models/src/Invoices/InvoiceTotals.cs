using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using Bralario.Models.Common;

namespace Bralario.Models.Invoices
{
    /// <summary>
    /// Invoice amount totals; InvoiceTotalIncTax and OwingTotalIncTax may describe a different
    /// invoice than the ex, tax and inc totals.
    /// </summary>
    public class InvoiceTotals
    {
        public InvoiceTotals()
        {
            Lines = new List<InvoiceTotalLine>();
        }

        public decimal InvoiceTotalIncTax { get; set; }

        public decimal OwingTotalIncTax { get; set; }

        public decimal TotalExTax { get; set; }

        public decimal TotalTax { get; set; }

        public decimal TotalIncTax { get; set; }

        /// <summary>
        /// The credit being entered: its tax, its total ex tax and its total inc tax.
        /// </summary>
        public decimal CreditTax { get; set; }
        public decimal CreditTotal { get; set; }
        public decimal CreditTotalIncTax { get; set; }

        /// <summary>
        /// The documents already against the invoice (credits, write-offs, payments), one line
        /// each.
        /// </summary>
        public List<InvoiceTotalLine> Lines { get; set; }

        /// <summary>
        /// One document against an invoice: InvoiceType "C" credit, "W" write-off, "R" reversal,
        /// "P" payment.
        /// </summary>
        public class InvoiceTotalLine
        {
            public long Id { get; set; }
            public string InvoiceType { get; set; }
            public string InvoiceNumber { get; set; }
            public string PaymentNumber { get; set; }
            public string ReverseType { get; set; }
            public bool IsFinalised { get; set; }
            public DateTime Date { get; set; }
            public decimal TotalIncTax { get; set; }
        }
    }
}
