using System;
using System.Collections.Generic;

namespace Bralario.Models.Legacy
{
    /// <summary>
    /// One line (rate) of a legacy tax rule.
    /// </summary>
    public class TaxRuleLine : BaseLegacyModel
    {
        public long TaxRuleId { get; set; }
        public long TaxRateId { get; set; }
        public int Sequence { get; set; }
        public bool PreSubTotal { get; set; }
        public bool Active { get; set; }
    }
}
