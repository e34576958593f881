/*
 * Extends the workspace members request with a channel id, reusing the inherited project, group
 * and contact fields.
 */
namespace Bralario.Models.Api.v3
{
    public class WorkspaceChannelMembersRequest : WorkspaceMembersRequest
    {
		public string ChannelId { get; set; }
	}
}
