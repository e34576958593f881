/*
 * Models the activity response: a list of actions, each with a timestamp, campaign id and title,
 * plus the total count.
 */
using System;
using System.Collections.Generic;

namespace Bralario.Data.MailChimp.Entities
{
    public class ActivityResponse
    {
        /// <summary>
        /// GetMemberActivity returns only this list to callers.
        /// </summary>
        public List<Activity> activity { get; set; }
        public int total_items { get; set; }
    }

    public class Activity
    {
        public string action { get; set; }
        public DateTime timestamp { get; set; }
        public string campaign_id { get; set; }
        public string title { get; set; }
    }
}
