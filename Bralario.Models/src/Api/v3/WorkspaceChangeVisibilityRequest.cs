/*
 * Asks for a project workspace group's visibility to be changed to the given text value.
 */
namespace Bralario.Models.Api.v3
{
    public class WorkspaceChangeVisibilityRequest
    {
		public long OrganisationId { get; set; }
		public long ProjectId { get; set; }
		public string GroupId { get; set; }
		public string Visibility { get; set; }
	}
}
