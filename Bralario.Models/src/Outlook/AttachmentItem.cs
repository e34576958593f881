namespace Bralario.Models.Outlook
{
    /// <summary>
    /// Model for Email message attachments.
    /// </summary>
    public class AttachmentItem
    {
        /// <summary>
        /// The item Id value can be used to uniquely identify the item.
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// The filename to display for the attachment.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// True if the attachment is to be filed.
        /// </summary>
        public bool IsSelected { get; set; }
    }
}
