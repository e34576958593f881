/*
 * Same shape as ApiApplicationUsage, kept as a separate type for history records of application
 * counts by slug and date stamp.
 */
namespace Bralario.Models.Share
{
    public class ApiApplicationUsageHistory
    {
        public string Id { get; set; }

        public long ApplicationId { get; set; }

        public string Slug { get; set; }

        public long Count { get; set; }

        public string DateStamp { get; set; }
    }
}
