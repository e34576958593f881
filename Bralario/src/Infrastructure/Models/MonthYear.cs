/*
 * Pairs a month number with a year; neither is range-checked.
 */
namespace Bralario.Infrastructure.Models
{
    public class MonthYear
    {
        public int Month { get; set; }

        public int Year { get; set; }
    }
}
