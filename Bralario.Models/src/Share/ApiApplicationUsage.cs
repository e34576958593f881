/*
 * Count recorded for one API application and slug, keyed by a string id and a date stamp held as
 * text.
 */
namespace Bralario.Models.Share
{
    public class ApiApplicationUsage
    {
        public string Id { get; set; }

        public long ApplicationId { get; set; }

        public string Slug { get; set; }

        public long Count { get; set; }

        public string DateStamp { get; set; }
    }
}
