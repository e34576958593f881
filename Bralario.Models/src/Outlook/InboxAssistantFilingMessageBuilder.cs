/*
 * Holds the reason type, message type and message count for an inbox assistant filing message; the
 * class has only settable properties and an empty constructor.
 */
using Bralario.Infrastructure;

namespace Bralario.Models.Outlook
{
    public class InboxAssistantFilingMessageBuilder
    {
        public InboxAssistantFilingMessageBuilder()
        {
        }

        public WellKnownConstants.InboxAssistantFillingReasonType ReasonType { get; set; }

        public WellKnownConstants.InboxAssistantMessageType MessageType { get; set; }

        public int MessageCount { get; set; }
    }
}
