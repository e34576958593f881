using System;
using System.Collections.Generic;

namespace Bralario.Models.Legacy
{
    /// <summary>
    /// A currency of the legacy account with its exchange factor.
    /// </summary>
    public class Currency : BaseLegacyModel
    {
        public string Code { get; set; }
        public string Description { get; set; }
        public string Symbol { get; set; }
        public decimal Factor { get; set; }
        public bool IsActive { get; set; }
        public bool IsDefault { get; set; }
    }
}
