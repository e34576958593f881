/*
 * Holds hours for one week of a year; NumberOfWorkDays is a decimal, so fractional days fit.
 */
namespace Bralario.Models
{
    public class ResourcingWeeklyHours
    {
        public int WeekNo { get; set; }

        public int Year { get; set; }

        public decimal Hours { get; set; }

        public decimal NumberOfWorkDays { get; set; }
    }
}
