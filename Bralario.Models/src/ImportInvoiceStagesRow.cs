/*
 * Holds one spreadsheet row describing an invoice stage. Text cells hold the invoice number,
 * phase, stage and tax rule, and amount cells hold the stage totals and its credit. Id and sort
 * fields carry no ExcelColumn key and sit beside the names they pair with.
 */
namespace Bralario.Models
{
	public class ImportInvoiceStagesRow : ImportRow
	{
        [ExcelColumn("ImportInvoiceStages_InvoiceNumber")]
        public string InvoiceNumber { get; set; }
        [ExcelColumn("ImportInvoiceStages_PhaseName")]
        public string PhaseName { get; set; }
        /// <summary>
        /// Paired with PhaseName; as a long it defaults to zero until set.
        /// </summary>
        public long PhaseId { get; set; }
	    [ExcelColumn("ImportInvoiceStages_StageName")]
        public string StageName { get; set; }
        public long StageId { get; set; }
	    public long StageSort { get; set; }
        [ExcelColumn("ImportInvoiceStages_SubTotal")]
        public decimal? SubTotal { get; set; }
        [ExcelColumn("ImportInvoiceStages_Tax")]
        public decimal? Tax { get; set; }
        [ExcelColumn("ImportInvoiceStages_TaxRule")]
        public string TaxRule { get; set; }
        public long TaxRuleId { get; set; }
        [ExcelColumn("ImportInvoiceStages_Total")]
        public decimal? Total { get; set; }
	    [ExcelColumn("ImportInvoiceStages_CreditSubTotal")]
        public decimal? CreditSubTotal { get; set; }
        [ExcelColumn("ImportInvoiceStages_CreditTax")]
        public decimal? CreditTax { get; set; }
        [ExcelColumn("ImportInvoiceStages_CreditTotal")]
        public decimal? CreditTotal { get; set; }
	}
}
