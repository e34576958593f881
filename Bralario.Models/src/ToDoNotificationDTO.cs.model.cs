/*
 * Links one contact, with its display name, to a to-do for notification.
 */
namespace Bralario.Models
{
    public class ToDoNotificationDTO
    {
        public long Id { get; set; }
        public long ContactId { get; set; }
        public string Name { get; set; }
        public long ToDoId { get; set; }
    }
}
