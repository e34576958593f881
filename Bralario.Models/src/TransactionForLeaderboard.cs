/*
 * Carries the dates, staff id and units of a transaction, the few fields a per-staff ranking
 * needs.
 */
using System;

namespace Bralario.Models
{
    public class TransactionForLeaderboard
    {
        public DateTime Date { get; set; }
        public DateTime CreatedDate { get; set; }
        public long StaffId { get; set; }
        public decimal Units { get; set; }
    }
}
