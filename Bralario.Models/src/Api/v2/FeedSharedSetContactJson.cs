/*
 * Carries one contact's ids, name, image address and download status as plain settable properties.
 */
namespace Bralario.Models.Api.v2
{
    public class FeedSharedSetContactJson
    {
        public long ContactId { get; set; }

        public long ContactTypeId { get; set; }

        public string Name { get; set; }

        public string ImageUrl { get; set; }

        public string DownloadStatus { get; set; }
    }
}
