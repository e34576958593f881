/*
 * Describes one email to be filed from a hot mailbox. It names the target organisation, project
 * and folder, plus the message identifiers. ReceivedDateTime may be null.
 */
using System;

namespace Bralario.Models.Api.v3.PIM
{
    public class FileEmailFromHotFolderRequest
    {
        public long OrganisationId { get; set; }
        public long ProjectId { get; set; }
        public long FolderId { get; set; }
        public long RoutingInformationId { get; set; }
        public string Subject { get; set; }
        public DateTime? ReceivedDateTime { get; set; }
        public string ConversationId { get; set; }
        public string InternetMessageId { get; set; }
        public string OutlookEmailId { get; set; }
        public string StaffMailBox { get; set; }
        public string HotmailboxAddress { get; set; }
    }
}
