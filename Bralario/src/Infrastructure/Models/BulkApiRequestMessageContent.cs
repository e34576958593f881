/*
 * Message body for a bulk job: organisation id, slug, queue and job types, a progress-tracking
 * flag, a parent object type, and a list of items.
 */
using Bralario.Infrastructure.Concrete;
using System.Collections.Generic;

namespace Bralario.Infrastructure.Models
{
    public class BulkApiRequestMessageContent
    {
        public long OrganisationId { get; set; }

        public string Slug { get; set; }

        public WellKnownConstants.JobQueueType JobQueueType { get; set; }

        public List<BulkApiRequestMessageContentItem> Items { get; set; }

        public bool IsTrackProgress { get; set; }

        public WellKnownConstants.UserQueueJobTypes JobType { get; set; }

        public int ParentObjectType { get; set; }
    }

    public class BulkApiRequestMessageContentItem
    {
        public long Id { get; set; }

        public string ApiTaskUrlTemplate { get; set; }

        /// <summary>
        /// Each item pairs an Id with a URL template and this payload, which is typed as object so
        /// any serializable shape fits.
        /// </summary>
        public object ApiTaskPayload { get; set; }
    }
}
