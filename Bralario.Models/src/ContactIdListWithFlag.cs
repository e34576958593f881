using System.Collections.Generic;

namespace Bralario.Models
{
    /// <summary>
    /// used for set contact in/active
    /// </summary>
    public class ContactIdListWithFlag
    {
        /// <summary>
        /// True deactivates the listed contacts, false reactivates them.
        /// </summary>
        public bool SetInactive { get; set; }
        public List<long> ContactIds { get; set; }
    }
}
