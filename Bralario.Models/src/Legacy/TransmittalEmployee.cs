using System;
using System.Collections.Generic;

namespace Bralario.Models.Legacy
{
    /// <summary>
    /// A staff member a legacy transmittal was sent to.
    /// </summary>
    public class TransmittalEmployee : BaseLegacyModel
    {
        public long EmployeeId { get; set; }
        public long TransmittalId { get; set; }
    }
}
