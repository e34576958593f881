/*
 * One row of a calendar import: three ExcelColumn-tagged text cells naming a person and a public
 * holiday calendar, plus an untagged ContactId.
 */
namespace Bralario.Models
{
    public class ImportCalendarRow : ImportRow
    {
        [ExcelColumn("ImportCalendarColumn_FirstName")]
        public string FirstName { get; set; }

        [ExcelColumn("ImportCalendarColumn_LastName")]
        public string LastName { get; set; }

        [ExcelColumn("ImportCalendarColumn_PublicHolidayCalendar")]
        public string PublicHolidayCalendar { get; set; }





        public long ContactId { get; set; }
    }
}
