/*
 * Names an organisation, a message type, a job queue type and a blob file name for one bulk API
 * request.
 */
namespace Bralario.Infrastructure.Models
{
    public class BulkApiRequestMessage
    {
        public long OrganisationId { get; set; }

        public WellKnownConstants.BulkApiRequestMessageType MessageType { get; set; }

        public WellKnownConstants.JobQueueType JobQueueType { get; set; }

        public string BlobContentFileName { get; set; }
    }
}
