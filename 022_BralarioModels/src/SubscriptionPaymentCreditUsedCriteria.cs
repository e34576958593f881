using System;
using System.Collections.Generic;
using Bralario.Infrastructure.Concrete;

namespace Bralario.Models
{
    /// <summary>
    /// TODO
    /// </summary>
    public class SubscriptionPaymentCreditUsedCriteria : FilterCriteria
    {
        public int EndDateInt { get; set; }
        public int SelectedProductType { get; set; }
        public int StartDateInt { get; set; }
    }
}
