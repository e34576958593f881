/*
 * Describes one credit-note row of an import sheet. The number, prefix, date and invoice reference
 * are kept as text from tagged columns, beside untagged numeric fields that code fills in later.
 */
using System;

namespace Bralario.Models
{
    public class ImportCreditNoteRow : ImportRow
    {
        [ExcelColumn("ImportCreditNotes_CreditNumber")]
        public string CreditNumber { get; set; }

        [ExcelColumn("ImportCreditNotes_CreditPrefix")]
        public string CreditPrefix { get; set; }

        /// <summary>
        /// Number, CreditNumberingId and ProjectId carry no column key, and each reads 0 until
        /// assigned.
        /// </summary>
        public long Number { get; set; }

        public long CreditNumberingId { get; set; }

        [ExcelColumn("ImportCreditNotes_CreditDate")]
        public string CreditDate { get; set; }

        /// <summary>
        /// Stays null until set, while CreditDate keeps the raw text.
        /// </summary>
        public DateTime? ParsedCreditDate { get; set; }

        [ExcelColumn("ImportCreditNotes_InvoiceNumber")]
        public string InvoiceNumber { get; set; }

        public long ProjectId { get; set; }

        [ExcelColumn("ImportCreditNotes_Notes")]
        public string Notes { get; set; }

        [ExcelColumn("ImportCreditNotes_SubTotal")]
        public decimal? SubTotal { get; set; }

        [ExcelColumn("ImportCreditNotes_Tax")]
        public decimal? Tax { get; set; }

        [ExcelColumn("ImportCreditNotes_Total")]
        public decimal? Total { get; set; }
    }
}
