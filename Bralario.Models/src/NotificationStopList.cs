/*
 * Persisted row pairing a required notification type string with a length-limited, indexed
 * username, plus created and updated audit fields.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
    /// <summary>
    /// NotificationStopList
    /// </summary>
    public class NotificationStopList
    {
        public long Id { get; set; }

        [Required]
        public string NotificationType { get; set; }

        [MaxLength(256), Index("IX_Notification_Stop_List_Username")]
        public string Username { get; set; }

        public string CreatedBy { get; set; }
        public System.DateTime CreatedDate { get; set; }
        
        public string UpdatedBy { get; set; }
        public System.DateTime UpdatedDate { get; set; }
    }
}
