using System;
using System.Collections.Generic;

namespace Bralario.Models.Legacy
{
    /// <summary>
    /// A delivery method (email, post …) of legacy transmittals.
    /// </summary>
    public class TransmittalMethod : BaseLegacyModel
    {
        public string Code { get; set; }
        public string Description { get; set; }
        public bool Active { get; set; }
    }
}
