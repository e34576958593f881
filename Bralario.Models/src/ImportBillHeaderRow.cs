/*
 * Holds one bill-header row of an import sheet. Each ExcelColumn-tagged property is tied to a
 * sheet column by the attribute's key. The untagged properties beside them are set in code
 * afterwards. Dates are kept as raw strings, and ParsedBillDate and ParsedDueDate stay null until
 * code sets them.
 */
using System;

namespace Bralario.Models
{
    public class ImportBillHeaderRow : ImportRow
    {
        [ExcelColumn("ImportBillHeader_BillNumber")]
        public string BillNumber { get; set; }

        [ExcelColumn("ImportBillHeader_BillContact")]
        public string BillContact { get; set; }
        
        /// <summary>
        /// Not tied to a column. As a plain long it reads 0 until assigned, so 0 cannot be told
        /// apart from an unset id; CostCentreId and DisciplineId behave the same way.
        /// </summary>
        public long ContactId { get; set; }

        [ExcelColumn("ImportBillHeader_BillDate")]
        public string BillDate { get; set; }

        public DateTime? ParsedBillDate { get; set; }

        [ExcelColumn("ImportBillHeader_DueDate")]
        public string DueDate { get; set; }

        public DateTime? ParsedDueDate { get; set; }

        [ExcelColumn("ImportBillHeader_CostCentre")]
        public string CostCentre { get; set; }

        public long CostCentreId { get; set; }

        [ExcelColumn("ImportBillHeader_Discipline")]
        public string Discipline { get; set; }

        public long DisciplineId { get; set; }

        [ExcelColumn("ImportBillHeader_Notes")]
        public string Notes { get; set; }

        /// <summary>
        /// The amounts are nullable decimals, so a missing amount can be held as null, apart from
        /// 0.
        /// </summary>
        [ExcelColumn("ImportBillHeader_SubTotal")]
        public decimal? SubTotal { get; set; }

        [ExcelColumn("ImportBillHeader_Tax")]
        public decimal? Tax { get; set; }

        [ExcelColumn("ImportBillHeader_Total")]
        public decimal? Total { get; set; }
    }
}
