/*
 * Builds the body of a daily notification email from a NotificationStatistics value by running an
 * ordered list of fragment builders and joining what they return. Each builder reads the counts of
 * new mentions, recent announcements and older or recent missed conversations, then returns a
 * fragment or an empty string. Build skips empty fragments and fixes the spacing around commas.
 * The fragments read correctly only in the listed order, because each one picks its connective and
 * its final period from what the other fragments will say.
 */
using Bralario.Resources.EmailTemplates;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Bralario.Business.Common.Concrete
{
    public class DailyNotificationEmailMessageBuilder
    {
        /// <summary>
        /// Order matters: the mention sentence, a connective, the announcement clause, a
        /// connective, the missed-conversation clause, then the closing line. For New=2,
        /// RecentAnnouncementCount=1, Recent=1 and Old=0 the result is "It's all happening, you
        /// were mentioned in 2 recent conversations, there is a new Synergy announcement and there
        /// is a conversation you may have missed. Check them out to ensure you aren't missing
        /// anything important."
        /// </summary>
        static List<Func<NotificationStatistics, string>> messagePartBuilders = new List<Func<NotificationStatistics, string>>
        {
            (statistics) =>
            {
                if(statistics.New == 1)
                {
                    const string newMessage = "It's all happening, you were mentioned in a recent conversation";
                    // The period is added only when no announcement or missed-conversation clause
                    // will follow, so this fragment ends the sentence.
                    if(statistics.RecentAnnouncementCount == 0 && statistics.Old == 0 && statistics.Recent == 0)
                    {
                        return newMessage + ".";
                    }
                    else
                    {
                        return newMessage;
                    }

                }
                else if(statistics.New > 1)
                {
                    var newMessage = $"It's all happening, you were mentioned in {statistics.New} recent conversations";
                    if(statistics.RecentAnnouncementCount == 0 && statistics.Old == 0 && statistics.Recent == 0)
                    {
                        return newMessage + ".";
                    }
                    else
                    {
                        return newMessage;
                    }
                }
                else
                {
                    // With no new mentions the opening still returns text, so Build never starts
                    // with an empty buffer.
                    if(statistics.Recent > 0)
                    {
                        return "No new notifications yesterday";
                    }
                    else
                    {
                        return "No new notifications recently";
                    }
                }
            },
            (statistics) =>
            {
                var recentAnnouncementCount = statistics.RecentAnnouncementCount;
                if(recentAnnouncementCount > 0)
                {
                    // The connective depends on the opening. "but there" contrasts with a
                    // no-new-notifications opening, ", there" continues a list when a
                    // missed-conversation clause also follows, and "and there" joins the second of
                    // only two clauses.
                    if(statistics.New < 1)
                    {
                        return "but there";
                    }
                    if (statistics.Old + statistics.Recent > 0)
                    {
                        return ", there";
                    }
                    return "and there";
                }

                return string.Empty;
            },
            (statistics) =>
            {
                if (statistics.RecentAnnouncementCount == 1)
                {
                    const string message = "is a new Synergy announcement";
                    // The sentence ends here only when no missed-conversation clause follows.
                    if (statistics.Old == 0 && statistics.Recent == 0)
                    {
                        return message + ".";
                    }
                    else
                    {
                        return message;
                    }

                }
                else if (statistics.RecentAnnouncementCount > 1)
                {
                    var message = $"are {statistics.RecentAnnouncementCount} new Synergy announcements";
                    if (statistics.Old == 0 && statistics.Recent == 0)
                    {
                        return message + ".";
                    }
                    else
                    {
                        return message;
                    }
                }
                else
                {
                    return string.Empty;
                }
            },
            (statistics) =>
            {
                var totalCount = statistics.RecentAnnouncementCount + statistics.New + statistics.Recent + statistics.Old;
                // Emits a connective only when a missed-conversation clause follows: "and there"
                // after a mention or announcement clause, otherwise "but there". For example,
                // New=0, RecentAnnouncementCount=0 and Recent=2 give "No new notifications
                // yesterday but there are 2 conversations you may have missed."
                return totalCount != 0 && statistics.Recent + statistics.Old != 0
                    ? statistics.RecentAnnouncementCount + statistics.New != 0
                        ? "and there"
                        : statistics.Old + statistics.Recent > 0
                            ? "but there"
                            : string.Empty
                    : string.Empty;
            },
            (statistics) =>
            {
                var count = statistics.Old + statistics.Recent;
                if (count == 1)
                {
                    return "is a conversation you may have missed.";
                }
                else if (count > 1)
                {
                    return $"are {count} conversations you may have missed.";
                }
                return string.Empty;
            },
            (statistics) => statistics.RecentAnnouncementCount + statistics.New + statistics.Recent + statistics.Old == 1
                    ? "Check it out to ensure you aren't missing anything important."
                    : "Check them out to ensure you aren't missing anything important."
        };

        public static string Build(NotificationStatistics statistics)
        {
            var message = new StringBuilder();

            messagePartBuilders.ForEach((eachBuilder) =>
            {
                var nextMessagePart = eachBuilder(statistics);
                if (!string.IsNullOrWhiteSpace(nextMessagePart))
                {
                    // A fragment that starts with a comma attaches directly to the previous word,
                    // so the space added after that word is removed first. The first builder
                    // always returns text, so the buffer has a last character to inspect by this
                    // point.
                    if (nextMessagePart.StartsWith(",") && message[message.Length - 1] == ' ')
                    {
                        message.Remove(message.Length - 1, 1);
                    }

                    // Every other fragment gets one trailing space, the last one included, so the
                    // returned string ends with a space.
                    if (!nextMessagePart.EndsWith(","))
                    {
                        nextMessagePart += " ";
                    }

                    message.Append(nextMessagePart);
                }
            });

            return message.ToString();
        }
    }
}
