/*
 * Two plain message shapes: one with only a subject and body, and one that also carries message
 * and conversation identifiers.
 */
namespace Bralario.Models
{
    public class Email
    {
        public string Subject { get; set; }
        public string Body { get; set; }
    }

    public class EmailDescription
    {
        public string Subject { get; set; }

        public string Body { get; set; }

        public string InternetMessageId { get; set; }

        public string ConversationId { get; set; }
    }
}
