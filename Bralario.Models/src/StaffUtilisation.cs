/*
 * One row of a staff member's hours, split into utilised and non-utilised, for a given year, month
 * and week, with a slug and a value.
 */
using System;

namespace Bralario.Models
{
    public class StaffUtilisation
    {
        public String Slug { get; set; }
        public Int32 Year { get; set; }
        public Int32 Month { get; set; }
        public Int32 Week { get; set; }
        public Int64 StaffId { get; set; }
        public Decimal UtilisedHours { get; set; }
        public Decimal NonUtilisedHours { get; set; }
        public Decimal Value { get; set; }
    }
}
