using System;
using System.Collections.Generic;

namespace Bralario.Models.Admin.Legacy
{
    /// <summary>
    /// What is left of a legacy licence's paid period: the balance, the daily rate and the days in
    /// and left of the billing cycle.
    /// </summary>
    public class LicenseBalance
    {
        public decimal Balance { get; set; }
        public decimal DailyRate { get; set; }
        public double DaysInCycle { get; set; }
        public double DaysRemaining { get; set; }
    }
}
