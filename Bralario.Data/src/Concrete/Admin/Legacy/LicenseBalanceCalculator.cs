/*
 * Works out how much of the last invoice is still unused on a licence. The billing cycle is the
 * period that ends on the expiration date. The balance is either the full invoice amount or a
 * daily rate multiplied by the days left.
 */
using System;
using Bralario.Models.Admin.Legacy;

namespace Bralario.Data.Concrete.Admin.Legacy
{
    public class LicenseBalanceCalculator
    {
        public enum BillingPeriod
        {
            Monthly = 1,
            Quarterly = 3,
            SixMonthly = 6,
            Annually = 12
        }

        public BillingPeriod GetBillingPeriod(int months)
        {
            // Month counts other than 3, 6 or 12, including zero or negative ones, map to Monthly.
            if (months == 3) return BillingPeriod.Quarterly;
            if (months == 6) return BillingPeriod.SixMonthly;
            if (months == 12) return BillingPeriod.Annually;
            return BillingPeriod.Monthly;
        }

        public LicenseBalance Calculate(DateTime expirationDate, DateTime calculateFromDate, BillingPeriod period, decimal lastInvoiceAmount)
        {
            LicenseBalance result = new LicenseBalance();

            // The cycle starts the period's number of months before expiry, so its length in days
            // follows the calendar months.
            DateTime periodStart = expirationDate.Date.AddMonths(-1 * (int)period).Date;
            result.DaysInCycle = ((expirationDate.Date) - periodStart).TotalDays;
            result.DaysRemaining = ((expirationDate.Date) - (calculateFromDate.Date)).TotalDays;

            // When the days left cover a whole cycle or more, the full invoice amount is the
            // balance. With zero or negative days left, neither branch runs and this method sets
            // no rate or balance.
            if (result.DaysInCycle > 0 && result.DaysRemaining >= result.DaysInCycle && result.DaysRemaining > 0)
            {
                result.DailyRate = lastInvoiceAmount / (decimal)result.DaysInCycle;
                result.Balance = lastInvoiceAmount;
            }
            // Example: a quarterly cycle of 90 days, 30 days left and a last invoice of 900 give a
            // daily rate of 10 and a balance of 300.00, rounded to two places.
            if (result.DaysInCycle > 0 && result.DaysInCycle > result.DaysRemaining && result.DaysRemaining > 0)
            {
                result.DailyRate = lastInvoiceAmount / (decimal)result.DaysInCycle;
                result.Balance = Math.Round(result.DailyRate * (decimal)result.DaysRemaining, 2);
            }

            return result;
        }

    }
}
