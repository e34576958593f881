using System;
using System.Collections.Generic;

namespace Bralario.Infrastructure.Models
{
    /// <summary>
    /// A queued e-mail in table storage. Template is the partition ("standalone" for single
    /// messages); SendAfter is the inverse time tick of the earliest send time and the row key.
    /// </summary>
    public class EmailSchedule
    {
        public string Id { get; set; }

        public string Template { get; set; }

        public string Email { get; set; }

        public string SendAfter { get; set; }

        public string Subject { get; set; }

        public string Body { get; set; }

        public DateTime DateScheduled { get; set; }
    }

    /// <summary>
    /// The queued messages of one template for one recipient, sent as a single e-mail.
    /// </summary>
    public class EmailScheduleMerged
    {
        public string Template { get; set; }

        public string Email { get; set; }

        public List<EmailSchedule> Items { get; set; }
    }
}
