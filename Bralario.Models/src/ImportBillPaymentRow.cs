/*
 * Describes one bill-payment row of an import sheet. Its tagged properties keep the cells as text,
 * including the paid flag and both dates.
 */
using System;

namespace Bralario.Models
{
    public class ImportBillPaymentRow : ImportRow
    {
        [ExcelColumn("ImportBillPaymentColumn_BillNumber")]
        public string BillNumber { get; set; }

        /// <summary>
        /// Has no column key and stays 0 until code assigns it.
        /// </summary>
        public long BillId { get; set; }

        [ExcelColumn("ImportBillPaymentColumn_IsPaid")]
        public string IsPaid { get; set; }

        [ExcelColumn("ImportBillPaymentColumn_BillContact")]
        public string BillContact { get; set; }

        [ExcelColumn("ImportBillPaymentColumn_BillDate")]
        public string BillDate { get; set; }

        public DateTime? ParsedBillDate { get; set; }

        [ExcelColumn("ImportBillPaymentColumn_PaidBy")]
        public string PaidBy { get; set; }

        [ExcelColumn("ImportBillPaymentColumn_PaidDate")]
        public string PaidDate { get; set; }

        /// <summary>
        /// Null until set, while PaidDate keeps the raw text; ParsedBillDate works the same way for
        /// BillDate.
        /// </summary>
        public DateTime? ParsedPaidDate { get; set; }
    }
}
