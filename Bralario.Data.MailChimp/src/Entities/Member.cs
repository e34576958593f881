using System;
using System.Collections.Generic;

namespace Bralario.Data.MailChimp.Entities
{
    /// <summary>
    /// Fields sent when creating or updating a member; merge_fields starts non-null so callers can
    /// set fields directly.
    /// </summary>
    public class MemberBase
    {
        public MemberBase()
        {
            merge_fields = new MergeFields();
        }

        public string email_address { get; set; }

        /// <summary>
        /// Accepts value of "subscribed" or "unsubscribed" within request (IN)
        /// Outputs value of "transactional", "pending", "subscribed", "unsubscribed", "cleaned"
        /// </summary>
        public string status { get; set; }

        public MergeFields merge_fields { get; set; }
    }

    /// <summary>
    /// Member as returned by the service; activity is filled only for unsubscribed members.
    /// </summary>
    public class Member : MemberBase
    {
        public Member()
        {
            activity = new List<Activity>();
        }
        public string id { get; set; }
        public string unique_email_id { get; set; }
        public DateTime timestamp_opt { get; set; }
        public List<Activity> activity { get; set; }
    }
}
