/*
 * Holds one row of a balance import. The string properties tagged with ExcelColumn carry raw cell
 * text under the key named in each attribute, while BalanceInNumber, ContactId and LeaveTaskId
 * carry no column tag.
 */
namespace Bralario.Models
{
    public class ImportBalanceRow : ImportRow
    {
        [ExcelColumn("ImportBalanceColumn_FirstName")]
        public string FirstName { get; set; }

        [ExcelColumn("ImportBalanceColumn_LastName")]
        public string LastName { get; set; }

        [ExcelColumn("ImportBalanceColumn_LeaveTaskName")]
        public string LeaveTaskName { get; set; }

        [ExcelColumn("ImportBalanceColumn_Balance")]
        public string Balance { get; set; }

        [ExcelColumn("ImportBalanceColumn_PublicHolidayCalendar")]
        public string PublicHolidayCalendar { get; set; }

        [ExcelColumn("ImportBalanceColumn_LeavePolicy")]
        public string LeavePolicy { get; set; }



        /// <summary>
        /// Nullable, so a row can keep its Balance text while holding no numeric value.
        /// </summary>
        public decimal? BalanceInNumber { get; set; }

        public long ContactId { get; set; }
        public long LeaveTaskId { get; set; }
    }
}
