using System;
using System.Collections.Generic;
using Bralario.Infrastructure.Concrete;
using Bralario.Infrastructure.Models;

namespace Bralario.Models
{
    /// <summary>
    /// Filter for the administration list of subscription payments, by month, year, billing
    /// currency and paid state.
    /// </summary>
    public class SubscriptionPaymentCriteria : FilterCriteria
    {
        public int? Currency { get; set; }
        public List<ListItemString> CurrencyOptions { get; set; }
        public int? IsPaidOption { get; set; }
        public int Month { get; set; }
        public int? ShowLast { get; set; }
        public int Year { get; set; }

        // Option values of Currency, IsPaidOption and ShowLast (kept as strings, as the option
        // lists hold them).
        public const string ALL_CURRENCIES = "0";
        public const string IS_PAID_TRUE = "1";
        public const string IS_PAID_FALSE = "2";
        public const string SHOW_LAST = "1";
    }
}
