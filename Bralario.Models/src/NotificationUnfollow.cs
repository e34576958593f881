/*
 * Carries a parent type and a subject, both starting as empty strings rather than null.
 */
namespace Bralario.Models
{
    public class NotificationUnfollow
    {
        public NotificationUnfollow()
        {
            ParentType = string.Empty;
            Subject = string.Empty;
        }

        public string ParentType{ get; set; }
        public string Subject { get; set; }
    }
}
