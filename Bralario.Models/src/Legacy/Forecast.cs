using System;
using System.Collections.Generic;

namespace Bralario.Models.Legacy
{
    /// <summary>
    /// A revenue forecast amount of a legacy project stage for one month.
    /// </summary>
    public class Forecast : BaseLegacyModel
    {
        public long StageId { get; set; }
        public decimal Amount { get; set; }
        public DateTime Date { get; set; }
    }
}
