using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models.Announcements
{
    /// <summary>
    /// One row per username per announcement, holding read and email-sent state.
    /// </summary>
    public class AnnouncementRecipient : NoOrganisationID
    {

        public long Id { get; set; }
        public long AnnouncementId { get; set; }
        public virtual Announcement Announcement { get; set; }

        // A staff member (username) who is to receive this annoucement.
        [MaxLength(256)]
        [Index("IX_Announcement_Recipient_Username")]
        public string Username { get; set; }

        public bool IsRead { get; set; }

        public DateTime? ReadDate { get; set; }

        // New announcements are sent by email to staff.
        // This is used to let you know that an email was sent for this announcement
        public bool SentInEmail { get; set; }

        /// <summary>
        /// SentDate, like ReadDate, is nullable and stays null until the matching event.
        /// </summary>
        public DateTime? SentDate { get; set; }

        public string CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; }

        public string UpdatedBy { get; set; }
        public DateTime UpdatedDate { get; set; }
    }
}
