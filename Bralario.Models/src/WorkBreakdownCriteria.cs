/*
 * Pairs a work breakdown job-queue id with a cache key string.
 */
namespace Bralario.Models
{
    public class WorkBreakdownCriteria
    {
        public long WbsJobQueueId { get; set; }
        public string CacheKey { get; set; }
    }
}
