/*
 * Holds one staff member's figures: employment dates, days employed, active project count, rates
 * and costs, weekly hours, and counts of documents, notes and overtime rates.
 */
using System;

namespace Bralario.Models
{
    public class StaffStatistics
    {
        public Int64 ContactId { get; set; }
        /// <summary>
        /// No constructor sets this, so unlike the organisation and project statistics it starts
        /// false.
        /// </summary>
        public bool IsRebuilding { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        public Int32 DaysEmployed { get; set; }
        public Int32 ActiveProjectCount { get; set; }
        public Decimal DefaultRate { get; set; }
        public Decimal CostPerHour { get; set; }
        public Decimal ActualCost { get; set; }
        public Decimal HoursPerWeek { get; set; }
        public Int32 DocumentCount { get; set; }
        public Int32 NoteCount { get; set; }
        public Int32 OvertimeRatesCount { get; set; }
    }
}
