/*
 * Plain record of the ids, base URL and approvals-override flag that go with one queued invoice
 * job.
 */
using System.ComponentModel.DataAnnotations;
using System.Web;

namespace Bralario.Models
{
    public class InvoiceUserJobData
    {
        public long UserJobQueueId { get; set; }
        public long InvoiceId { get; set; }
        public long OrganisationId { get; set; }
        public long StaffId { get; set; }
        public string BaseUrl { get; set; }
        public long ProjectId { get; set; }
        public bool IsApprovalsOverriden { get; set; }
    }
}
