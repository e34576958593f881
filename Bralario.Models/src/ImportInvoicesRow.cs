/*
 * Holds one spreadsheet row describing an invoice header. Each ExcelColumn key ties a property to
 * a sheet column. Properties without a key sit beside the text they correspond to and hold ids, a
 * terms duration or parsed dates. Dates arrive as raw strings with nullable DateTime companions,
 * so the cell text survives even when no date was parsed.
 */
using System;

namespace Bralario.Models
{
	public class ImportInvoicesRow : ImportRow
	{
        [ExcelColumn("ImportInvoices_InvoiceNumber")]
	    public string InvoiceNumber { get; set; }
        [ExcelColumn("ImportInvoices_InvoicePrefix")]
        public string InvoicePrefix { get; set; }
        /// <summary>
        /// Has no ExcelColumn key; like the other id properties here, it is a long that stays zero
        /// until assigned.
        /// </summary>
        public long InvoiceNumberingId { get; set; }
        [ExcelColumn("ImportInvoices_InvoiceDate")]
        public string InvoiceDate { get; set; }
	    public DateTime? ParsedInvoiceDate { get; set; }
        [ExcelColumn("ImportInvoices_ProjectName")]
        public string ProjectName { get; set; }
        public long ProjectId { get; set; }
        [ExcelColumn("ImportInvoices_ContactName")]
        public string ContactName { get; set; }
        public long ContactId { get; set; }
        [ExcelColumn("ImportInvoices_AttentionName")]
        public string AttentionName { get; set; }
        public long AttentionId { get; set; }
        [ExcelColumn("ImportInvoices_Address")]
        public string Address { get; set; }
        [ExcelColumn("ImportInvoices_InvoiceTerms")]
        public string InvoiceTerms { get; set; }
        public long InvoiceTermsId { get; set; }
        public long InvoiceTermsDuration { get; set; }
        [ExcelColumn("ImportInvoices_StartDate")]
        public string StartDate { get; set; }
        public DateTime? ParsedStartDate { get; set; }
        [ExcelColumn("ImportInvoices_EndDate")]
        public string EndDate { get; set; }
	    public DateTime? ParsedEndDate { get; set; }
        [ExcelColumn("ImportInvoices_Summary")]
        public string Summary { get; set; }
        /// <summary>
        /// Amounts are decimal? so an empty cell can be held as null rather than as a zero total.
        /// </summary>
        [ExcelColumn("ImportTransactions_SubTotal")]
        public decimal? SubTotal { get; set; }
        [ExcelColumn("ImportTransactions_Tax")]
        public decimal? Tax { get; set; }
        [ExcelColumn("ImportTransactions_Total")]
        public decimal? Total { get; set; }
        /// <summary>
        /// Credit amounts are kept apart from SubTotal, Tax and Total, each with its own column
        /// key.
        /// </summary>
        [ExcelColumn("ImportInvoices_CreditSubTotal")]
        public decimal? CreditSubTotal { get; set; }
        [ExcelColumn("ImportInvoices_CreditTax")]
        public decimal? CreditTax { get; set; }
        [ExcelColumn("ImportInvoices_CreditTotal")]
        public decimal? CreditTotal { get; set; }
	}
}
