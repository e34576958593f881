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
        public bool? IsPaidOption { get; set; }
        public int Month { get; set; }
        public bool? ShowLast { get; set; }
        public int Year { get; set; }
    }
}
