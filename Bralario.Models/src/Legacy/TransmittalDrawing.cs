using System;
using System.Collections.Generic;

namespace Bralario.Models.Legacy
{
    /// <summary>
    /// A drawing (version) sent with a legacy transmittal.
    /// </summary>
    public class TransmittalDrawing : BaseLegacyModel
    {
        public long TransmittalId { get; set; }
        public long DrawingRegisterId { get; set; }
        public long DrawingRegisterVersionId { get; set; }
        public bool IsActive { get; set; }
        public string ClientNumber { get; set; }
    }
}
