/*
 * Records where an email thread was filed: project and folder ids with their display names, an
 * optional document id, the thread id, and the internet message ids of its messages.
 */
using System.Collections.Generic;

using Bralario.Models.Outlook;

namespace Bralario.Models.Outlook
{
    public class InboxAssistantFiledEmailThreadMapping
    {
        public InboxAssistantFiledEmailThreadMapping()
        {
            // Starts as an empty list so callers can add ids without a null check.
            InternetMessageIds = new List<string>();
        }

        public long ProjectId { get; set; }

        public string ProjectName { get; set; }

        public string ProjectNumber { get; set; }

        public long FolderId { get; set; }

        public string FolderName { get; set; }

        public long? DocumentId { get; set; }

        public string ThreadId { get; set; }

        public List<string> InternetMessageIds { get; set; }
    }
}
