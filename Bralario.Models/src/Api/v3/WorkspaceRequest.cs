/*
 * Requests creation of a project workspace with channels. It is tied to an organisation, a project
 * and a job queue entry, and it can ask for a progress bar.
 */
using System.Collections.Generic;

namespace Bralario.Models.Api.v3
{
	public class WorkspaceRequest
    {
        /// <summary>
        /// The channel list starts empty so callers can add to it directly, while
        /// SharepointProjectGroup stays null until it is set.
        /// </summary>
        public WorkspaceRequest()
        {
			WorkspaceChannels = new List<WorkspaceChannelRequest>();
        }
        public SharepointProjectGroupJson SharepointProjectGroup { get; set; }
		public string WorkspaceName { get; set; }
		public long OrganisationId { get; set; }
		public long ProjectId { get; set; }
		public long UserJobQueueId { get; set; }
		public List<WorkspaceChannelRequest> WorkspaceChannels { get; set; }
		public bool ShowProgressBar { get; set; }
    }
}
