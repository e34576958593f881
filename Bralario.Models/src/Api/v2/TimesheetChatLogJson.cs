/*
 * Builds a chat log from a feed item's replies. Each reply is mapped through
 * TimesheetChatMessageJson together with the viewing contact, so times show in that viewer's zone.
 */
using System.Collections.Generic;
using System.Linq;
using System.Web;

namespace Bralario.Models.Api.v2
{
    public class TimesheetChatLogJson
    {
        public TimesheetChatLogJson()
        {
            ChatMessages = new List<TimesheetChatMessageJson>();
        }

        public long Id { get; set; }
        public int TotalMessageCount { get; set; }
        public string PlaceholderMessageForCurrentViewer { get; set; }
        public List<TimesheetChatMessageJson> ChatMessages { get; set; }
        public TimesheetChatSenderJson CurrentViewer { get; set; }

        /// <summary>
        /// Messages are sorted oldest first by CreatedDate. If Replies is null, the list stays
        /// empty and TotalMessageCount keeps 0; otherwise it equals the number of messages.
        /// currentViewer must be non-null because both mappers read it.
        /// </summary>
        public static TimesheetChatLogJson Map(FeedItem source, Contact currentViewer)
        {
            var mapped = new TimesheetChatLogJson
            {
                Id = source.Id,
                CurrentViewer = TimesheetChatSenderJson.Map(currentViewer),
            };

            if (source.Replies != null)
            {
                source.Replies.OrderBy(eachReply => eachReply.CreatedDate).ToList().ForEach(eachReply =>
                {
                    var message = TimesheetChatMessageJson.Map(eachReply, currentViewer);
                    mapped.ChatMessages.Add(message);
                });
                mapped.TotalMessageCount = mapped.ChatMessages.Count;
            }

            return mapped;
        }
    }


}
