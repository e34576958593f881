/*
 * Request body carrying the attachments picked for filing, the EwsUrl and RequestToken strings, a
 * target project and a folder id that may be null.
 */
using System.Collections.Generic;

namespace Bralario.Models.Outlook
{
    /// <summary>
    /// Model for request body.
    /// </summary>
    public class AttachmentList
    {
        public List<AttachmentItem> Items { get; set; }

        public string EwsUrl { get; set; }

        public string RequestToken { get; set; }

        public long ProjectId { get; set; }

        public long? FolderId { get; set; }
    }
}
