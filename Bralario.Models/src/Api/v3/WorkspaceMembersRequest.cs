/*
 * Names a project workspace group and the contacts to add to it, along with the creator's email.
 */
using System.Collections.Generic;

namespace Bralario.Models.Api.v3
{
    public class WorkspaceMembersRequest
    {
		public long ProjectId { get; set; }
		public string GroupId { get; set; }
		public List<StaffProjectContactJson> Contacts { get; set; }
		public string CreatorEmail { get; set; }
	}
}
