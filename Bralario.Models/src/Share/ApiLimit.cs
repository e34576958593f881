/*
 * Holds a per-application counter alongside an Id and a string date stamp, as properties only.
 */
using Bralario.Infrastructure;

namespace Bralario.Models.Share
{
    public class ApiLimit
    {
        public string Id { get; set; }
        public long ApplicationId { get; set; }
        public int Count { get; set; }
        public string DateStamp { get; set; }
    }
}
