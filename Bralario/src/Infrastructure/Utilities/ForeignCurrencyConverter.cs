/*
 * Converts money amounts between a base and a foreign currency with a single rate, rounding
 * results to two decimals. A rate of 0 is treated as "no conversion", and the nullable overloads
 * turn any missing input into 0. InverseExchangeRate flips a rate to the other direction with
 * six-decimal precision.
 */
namespace Bralario.Infrastructure.Utilities
{
    using System;

    public static class ForeignCurrencyConverter
    {
        //conver from base currency to the foreign currency
        public static decimal BaseToForeign(decimal amount, decimal fxRate)
        {
            // A zero rate returns the amount unchanged instead of zeroing it. For example, 100 at
            // rate 35 gives 3500.00.
            if (fxRate == 0)
            {
                return amount;
            }

            // Math.Round with no mode rounds midpoints to even, so 2.345 becomes 2.34.
            return Math.Round((amount * fxRate), 2);
        }

        public static decimal BaseToForeign(decimal? amount, decimal? fxRate)
        {
            // A null amount or a null rate gives 0, not the amount.
            if (amount == null || fxRate == null)
            {
                return 0;
            }

            if (fxRate == 0)
            {
                return (decimal)amount;
            }

            return Math.Round(((decimal)amount * (decimal)fxRate), 2);
        }


        //conver from foreign to base
        public static decimal ForeignToBase(decimal amount, decimal fxRate)
        {
            // Dividing by a zero rate would throw, so the amount is returned as it is. For
            // example, 3500 at rate 35 gives 100.00.
            if (fxRate == 0)
            {
                return amount;
            }

            return Math.Round((amount / fxRate), 2);
        }

        public static decimal ForeignToBase(decimal? amount, decimal? fxRate)
        {
            if (amount == null || fxRate == null)
            {
                return 0;
            }

            if (fxRate == 0)
            {
                return (decimal)amount;
            }

            return Math.Round(((decimal)amount / (decimal)fxRate), 2);
        }

        //cannonically example of bi-directional exchange rate is USD/THB = 35 or THB/USD = 1/35
        public static decimal InverseExchangeRate(decimal fxRate)
        {
            if (fxRate == 0)
            {
                return fxRate;
            }

            // 35 gives 1/35 = 0.0285714..., which rounds to 0.028571.
            return Math.Round((1 / fxRate), 6);
        }
    }
}
