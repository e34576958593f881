/*
 * Maps one feed-item reply to a chat message, taking the sender from the reply's Contact.
 */
using System.Web;
using Bralario.Infrastructure;

namespace Bralario.Models.Api.v2
{
    public class TimesheetChatMessageJson
    {
        public long Id { get; set; }
        public long FeedItemId { get; set; }
        public string DateDisplay { get; set; }
        public string Message { get; set; }
        public TimesheetChatSenderJson SentBy { get; set; }

        /// <summary>
        /// The stored CreatedDate is shifted to currentViewer's TimezoneId through AsLocalTime and
        /// printed with the "g" pattern, which is the current culture's short date plus short time.
        /// </summary>
        public static TimesheetChatMessageJson Map(FeedItemReply source, Contact currentViewer)
        {
            return new TimesheetChatMessageJson
            {
                Id = source.Id,
                Message = source.ReplyMessage,
                SentBy = TimesheetChatSenderJson.Map(source.Contact),
                DateDisplay = source.CreatedDate.AsLocalTime(currentViewer.TimezoneId).ToString("g"),
                FeedItemId = source.FeedItemId,
            };
        }
    }
}
