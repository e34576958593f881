/*
 * Describes one bill-line row of an import sheet. The text and amount fields carry ExcelColumn
 * keys, and the id fields next to them are untagged, so they are set in code rather than from a
 * column.
 */
namespace Bralario.Models
{
    public class ImportBillLineRow : ImportRow
    {
        [ExcelColumn("ImportBillLine_BillNumber")]
        public string BillNumber { get; set; }

        [ExcelColumn("ImportBillLine_BillContact")]
        public string BillContact { get; set; }

        public long ContactId { get; set; }

        [ExcelColumn("ImportBillLine_LineDescription")]
        public string LineDescription { get; set; }

        [ExcelColumn("ImportBillLine_ExpenseType")]
        public string ExpenseType { get; set; }

        /// <summary>
        /// Unlike ContactId and TaxRuleId, this id is nullable, so a line can hold no expense type
        /// at all. The other two read 0 when unset.
        /// </summary>
        public long? ExpenseTypeId { get; set; }

        [ExcelColumn("ImportBillLine_Qty")]
        public decimal? Qty { get; set; }

        [ExcelColumn("ImportBillLine_SubTotal")]
        public decimal? SubTotal { get; set; }

        [ExcelColumn("ImportBillLine_Tax")]
        public decimal? Tax { get; set; }

        [ExcelColumn("ImportBillLine_TaxRule")]
        public string TaxRule { get; set; }

        public long TaxRuleId { get; set; }

        [ExcelColumn("ImportBillLine_Total")]
        public decimal? Total { get; set; }
    }
}
