/*
 * Pairs a document id with a downloaded flag and a text download state.
 */
namespace Bralario.Models.Api.v2
{
    public class FeedSharedSetDownloadedJson
    {
        public long DocumentId { get; set; }

        public bool IsDownloaded { get; set; }

        public string Downloaded { get; set; }
    }
}
