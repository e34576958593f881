/*
 * Request to email a stored report document from one sender to individual and team recipients,
 * with a message and a Bcc flag.
 */
using System.Collections.Generic;

namespace Bralario.Models.Reports
{
    public class ReportEmailSendRequest
    {
        public long DocumentId { get; set; }
        public long SenderId { get; set; }
        public List<long> Receipients { get; set; }
        public List<long> TeamReceipients { get; set; }
        public string Message { get; set; }
        public string ScheduleName { get; set; }
        public bool SendAsBcc { get; set; }
    }
}
