using System;
using System.Collections.Generic;
using Bralario.Infrastructure.Concrete;

namespace Bralario.Models
{
    /// <summary>
    /// Filter for the report of paid subscription invoices that used credit, by product and payment
    /// date (yyyymmdd numbers).
    /// </summary>
    public class SubscriptionPaymentCreditUsedCriteria : FilterCriteria
    {
        public int EndDateInt { get; set; }
        public int SelectedProductType { get; set; }
        public int StartDateInt { get; set; }
    }
}
