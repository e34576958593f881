    /*
     * Request body that names an organisation, a project and a user name, plus two job queue ids
     * for a project sync; it has no behaviour of its own.
     */
    namespace Bralario.Models.Api.v3
    {
        public class SyncProjectToSharepointRequest
        {
            public long OrganisationId { get; set; }
            public long ProjectId { get; set; }
            public string UserName { get; set; }
            public long FullSyncUserJobQueueId { get; set; }
            public long SyncProjectUserJobQueueId { get; set; }
        }
    }
