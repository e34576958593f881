/*
 * Holds expand or collapse flags for one contact's leave view.
 */
using System.Runtime.CompilerServices;

namespace Bralario.Models.Api.v3
{
    public class LeaveToggleState
    {
		public long contactId { get; set; }
		public bool isStaffExpanded { get; set; }
		public bool isInternalProjectExpanded { get; set; }
    }
}
