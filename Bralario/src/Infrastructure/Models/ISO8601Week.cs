/*
 * A week number and year with a string Key; nothing here computes them.
 */
namespace Bralario.Infrastructure.Models
{
    public class ISO8601Week
    {
        public int WeekNo { get; set; }

        public int Year { get; set; }

        public string Key { get; set; }
    }
}
