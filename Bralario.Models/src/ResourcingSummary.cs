/*
 * Holds one staff member's resourcing figures for a date, with week, year, hours, work days and
 * available hours side by side, and a nullable rate id that can be left null.
 */
using System;

namespace Bralario.Models
{
    public class ResourcingSummary
    {
        public long StaffId { get; set; }
        
        public long? RateId { get; set; }

        public DateTime Date { get; set; }

        public decimal AllocatedPercentage { get; set; }

        public int Week { get; set; }

        public int Year { get; set; }

        public decimal Hours { get; set; }

        public int NumberOfWorkDays { get; set; }

        public decimal AvailableHours { get; set; }
    }
}
