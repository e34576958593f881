/*
 * Progress counters for one queued user job: items done, items failed and the total, keyed by a
 * string id and the job queue id.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
    public class UserJobProgress
    {
        public string Id { get; set; }
        public long OrganisationId { get; set; }
        public long UserJobQueueId { get; set; }
        public long CurrentCount { get; set; }
        public long ErrorCount { get; set; }
        public long TotalCount { get; set; }
    }
}
