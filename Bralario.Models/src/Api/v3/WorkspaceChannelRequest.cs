/*
 * Describes one workspace channel to create, with its name, description, membership type code and
 * member contact ids.
 */
using System.Collections.Generic;

namespace Bralario.Models.Api.v3
{
    public class WorkspaceChannelRequest
    {
		public string DisplayName { get; set; }
		public string Description { get; set; }
		public int MembershipType { get; set; }
		public List<long> MembersContactIds { get; set; }
	}
}
