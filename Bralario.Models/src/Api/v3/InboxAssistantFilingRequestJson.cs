/*
 * Asks for inbox assistant emails to be filed for one staff mailbox. The emails are grouped by
 * project and folder, and the request is tied to a job queue entry.
 */
using System.Collections.Generic;

namespace Bralario.Models.Api.v3
{
	public class InboxAssistantFilingRequestJson
	{
		public long StaffId { get; set; }
		public string StaffMailBox { get; set; }
		public List<RequestGroupedByProjectAndFolder> RequestsGroupedByProjectAndFolder { get; set; }
		public long UserJobQueueId { get; set; }
	}

	public class RequestGroupedByProjectAndFolder
	{
		public long ProjectId { get; set; }
		public long FolderId { get; set; }
		/// <summary>
		/// Maps a long key to a string value. Duplicate keys cannot be held.
		/// </summary>
		public Dictionary<long,string> InboxAssistantInternetMessageIds { get; set; }
	}
}
