using System;
using System.Collections.Generic;

namespace Bralario.Models.Legacy
{
    /// <summary>
    /// A contact a legacy transmittal was sent to.
    /// </summary>
    public class TransmittalContact : BaseLegacyModel
    {
        public long ProjectContactId { get; set; }
        public long TransmittalId { get; set; }
    }
}
