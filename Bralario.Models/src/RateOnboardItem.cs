using System;
using System.Collections.Generic;

namespace Bralario.Models
{
    /// <summary>
    /// An expense rate that new organisations start with.
    /// </summary>
    public class RateOnboardItem
    {
        public decimal ChargeOrMarkup { get; set; }
        public decimal Cost { get; set; }
        public string Name { get; set; }
        public long RateTypeId { get; set; }
    }
}
