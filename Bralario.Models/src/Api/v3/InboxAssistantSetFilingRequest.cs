/*
 * Sets the filing progress for a batch of inbox assistant emails, optionally giving project,
 * folder and team security details.
 */
using static Bralario.Infrastructure.WellKnownConstants;
using System.Collections.Generic;

namespace Bralario.Models.Api.v3
{
	public class InboxAssistantSetFilingRequest
	{
		public InboxAssistantFilingProgress Progress { get; set; }
		public long OrganisationId { get; set; }
		/// <summary>
		/// ProjectId and FolderId are nullable, so a request can leave both unset.
		/// </summary>
		public long? ProjectId { get; set; }
		public long? FolderId { get; set; }
		public string ProjectName { get; set; }
		public string ProjectNumber { get; set; }
		public string FolderName { get; set; }
		public bool ProjectHasTeamSecurity { get; set; }
		public List<long> ProjectTeamContactIds { get; set; }
		public List<long> InboxAssistantEmailIds { get; set; }
		/// <summary>
		/// Maps a string key to a long id. Unlike the other members, this property name starts in
		/// lowercase.
		/// </summary>
		public Dictionary<string, long> internetMessageAndDocumentIdDictionary { get; set; }
	}
}
