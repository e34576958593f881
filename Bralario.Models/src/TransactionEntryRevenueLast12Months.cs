/*
 * Carries the dates, cost totals, project and status of a transaction, plus a computed flag
 * derived from the status.
 */
using Bralario.Infrastructure;
using System;

namespace Bralario.Models
{
    public class TransactionEntryRevenueLast12Months
    {
        public long Id { get; set; }
        public DateTime Date { get; set; }
        public DateTime CreatedDate { get; set; }
        public decimal StandardCostTotal { get; set; }
        public decimal ActualCostTotal { get; set; }
        public long ProjectId { get; set; }
        public long StatusId { get; set; }
        public bool IsNotApproved {
            get
            {
                // Statuses 60, 50, 55 and 20 give false and every other StatusId gives true, so a
                // StatusId of 20 reads false and 30 reads true.
                if (this.StatusId == 60 || this.StatusId == 50 || this.StatusId == 55 || this.StatusId == 20)
                {
                    return false;
                }
                return true; 
            } 
        }
    }
}
