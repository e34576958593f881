/*
 * Describes one invoice-payment row of an import sheet. The invoice number, amount, date, type and
 * note are tagged for columns, while the invoice id, parsed date and payment-type id are left for
 * code to set.
 */
using System;

namespace Bralario.Models
{
    public class ImportInvoicePaymentRow : ImportRow
    {
        [ExcelColumn("ImportInvoicePaymentColumn_InvoiceNumber")]
        public string InvoiceNumber { get; set; }

        public long InvoiceId { get; set; }

        [ExcelColumn("ImportInvoicePaymentColumn_AmountIncTax")]
        public decimal? AmountIncTax { get; set; }

        [ExcelColumn("ImportInvoicePaymentColumn_PaymentDate")]
        public string PaymentDate { get; set; }

        /// <summary>
        /// Null until set, while PaymentDate keeps the raw text.
        /// </summary>
        public DateTime? ParsedPaymentDate { get; set; }

        [ExcelColumn("ImportInvoicePaymentColumn_PaymentType")]
        public string PaymentType { get; set; }

        public long PaymentTypeId { get; set; }

        [ExcelColumn("ImportInvoicePaymentColumn_Note")]
        public string Note { get; set; }
    }
}
