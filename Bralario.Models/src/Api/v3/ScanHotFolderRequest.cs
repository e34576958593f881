/*
 * Asks for a hot mailbox scan, optionally giving a last processed timestamp.
 */
using System;

namespace Bralario.Models.Api.v3
{
	public class ScanHotFolderRequest
	{
		public string HotmailboxAddress { get; set; }
		public DateTime? LastProcessedTimestamp { get; set; }
	}
}
