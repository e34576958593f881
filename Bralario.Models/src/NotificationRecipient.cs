/*
 * Persisted row tying one notification to one username within an organisation, with a read flag
 * and an optional read time. Username is indexed for per-user lookups.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
    /// <summary>
    /// Holds Notification recipients
    /// </summary>
    public class NotificationRecipient : BasePracticeModelWithOrganisationId
    {
        public long Id { get; set; }

        /// <summary>
        /// Overrides the base class member so the organisation key is declared on this entity.
        /// </summary>
        public override long OrganisationId { get; set; }
        public virtual Organisation Organisation { get; set; }

        public long NotificationId { get; set; }
        public virtual Notifications.Notification Notification { get; set; }

        [MaxLength(256), Index("IX_Notification_Recipient_Username")]
        public string Username { get; set; }

        /// <summary>
        /// IsRead and ReadDate are set independently; nothing here fills ReadDate when IsRead
        /// changes.
        /// </summary>
        public bool IsRead { get; set; }
        public System.DateTime? ReadDate { get; set; }

        public string CreatedBy { get; set; }
        public System.DateTime CreatedDate { get; set; }

        public string UpdatedBy { get; set; }
        public System.DateTime UpdatedDate { get; set; }
    }
}
