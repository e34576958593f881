/*
 * Shapes inbox assistant emails for the API. Each email carries its sender and recipient address
 * details, its suggested filing locations and its body text. The collection class then sorts these
 * same email objects into three separate lists.
 */
using Bralario.Infrastructure;
using static Bralario.Infrastructure.WellKnownConstants;
using System;
using System.Collections.Generic;

namespace Bralario.Models.Api.v3
{
	public class InboxAssistantEmailJson
	{
		/// <summary>
		/// Unlike the criteria type, StaffId, EmailDate, Status and IsHighConfidence are not
		/// nullable, so every email always carries a value for each of them.
		/// </summary>
		public long Id { get; set; }
		public long OrganisationId { get; set; }
		public long StaffId { get; set; }
		public long? ProjectId { get; set; }
		public string StaffEmailAddress { get; set; }
		public string InternetMessageId { get; set; }
		public string Subject { get; set; }
		public DateTime EmailDate { get; set; }
		public string ThreadId { get; set; }
		public InboxAssistantEmailStatuses Status { get; set; }
		public bool IsHighConfidence { get; set; }
		public InboxAssistantAddressDetail FromAddress { get; set; }
		/// <summary>
		/// The To and CC lists are not initialised here and stay null until they are set.
		/// </summary>
		public List<InboxAssistantAddressDetail> ToAddress { get; set; }
		public List<InboxAssistantAddressDetail> CCAddress { get; set; }
		public string ThreadIndex { get; set; }
		public int AttachmentCount { get; set; }
		public long DocumentId { get; set; }
		public List<SuggestedLocation> SuggestedLocations { get; set; }
		/// <summary>
		/// Grouping is nullable, so an email can have no grouping at all.
		/// </summary>
		public InboxAssistantGrouping? Grouping { get; set; }
		public string Body { get; set; }
		public string BodyPreview { get; set; }
		public bool HasAttachments { get; set; }
		public string OutlookId  { get; set; }
	}

	/// <summary>
	/// One email address together with its display name. It is used for the sender and for each
	/// recipient.
	/// </summary>
	public class InboxAssistantAddressDetail
	{
		public string EmailAddress { get; set; }
		public string DisplayName { get; set; }
	}

	/// <summary>
	/// Sorts emails into three lists: NeedWork, Confident and HasSuggestion. Each list holds
	/// InboxAssistantEmailJson items.
	/// </summary>
	public class InboxAssistantEmailsJson
	{
		/// <summary>
		/// All three lists start empty, so a serialised response always includes each key as an
		/// array, even when no emails fall into it.
		/// </summary>
		public InboxAssistantEmailsJson()
		{
			NeedWork = new List<InboxAssistantEmailJson>();
			Confident = new List<InboxAssistantEmailJson>();
			HasSuggestion = new List<InboxAssistantEmailJson>();
		}
		public List<InboxAssistantEmailJson> NeedWork { get; set; }
		public List<InboxAssistantEmailJson> Confident { get; set; }
		public List<InboxAssistantEmailJson> HasSuggestion { get; set; }
	}
}
