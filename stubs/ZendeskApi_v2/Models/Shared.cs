// Stand-in for ZendeskApi_v2's shared response parts (not served here): the paging fields of a
// list answer and the job status that a bulk request answers with.
using Newtonsoft.Json;

namespace ZendeskApi_v2.Models.Shared
{
    public class GroupResponseBase
    {
        [JsonProperty("count")]
        public int Count { get; set; }

        [JsonProperty("next_page")]
        public string NextPage { get; set; }

        [JsonProperty("previous_page")]
        public string PreviousPage { get; set; }
    }

    public class JobStatus
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("status")]
        public string Status { get; set; }
    }

    public class JobStatusResponse
    {
        [JsonProperty("job_status")]
        public JobStatus JobStatus { get; set; }
    }
}
