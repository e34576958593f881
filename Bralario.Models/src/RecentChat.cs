using System;

namespace Bralario.Models
{
    /// <summary>
    /// A project chat as shown in a contact's recent chats: its subject, the newest reply (or the
    /// opening message when there is none) and how many contacts take part.
    /// </summary>
    public class RecentChat
    {
        public long Id { get; set; }
        public long ProjectId { get; set; }
        public string Subject { get; set; }
        public string Message { get; set; }
        public int Members { get; set; }
        public DateTime UpdatedDate { get; set; }
    }
}
