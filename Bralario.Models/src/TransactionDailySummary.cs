/*
 * Holds one staff member's totals for one day: hours split into utilised and non-utilised, and
 * expense amounts split into cash and travel with their total.
 */
using System;

namespace Bralario.Models
{
    public class TransactionDailySummary
    {
        public long StaffId { get; set; }
        public DateTime Date { get; set; }
        public decimal Hours { get; set; }
        public decimal CashExpenses { get; set; }
        public decimal TravelExpenses { get; set; }
        public decimal TotalExpenses { get; set; }
        public decimal UtilisedHours { get; set; }
        public decimal NonUtlisedHours { get; set; }
    }
}
