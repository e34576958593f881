/*
 * Holds won, lost and proposed counts and fee totals for one date; the constructor starts every
 * total at zero and leaves Date unset.
 */
using System;

namespace Bralario.Models
{
    public class ProjectWinLoss
    {
        public ProjectWinLoss()
        {
            WonCount = 0;
            WonFee = 0;
            LostCount = 0;
            LostFee = 0;
            ProposedCount = 0;
            ProposedFee = 0;
        }

        public DateTime Date { get; set; }
        public int WonCount { get; set; }
        public decimal WonFee { get; set; }
        public int LostCount { get; set; }
        public decimal LostFee { get; set; }
        public int ProposedCount { get; set; }
        public decimal ProposedFee { get; set; }
    }
}
