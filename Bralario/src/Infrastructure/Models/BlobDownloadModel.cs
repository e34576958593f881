/*
 * Carries a downloaded blob's name, content type, length and content, held either as a
 * MemoryStream or as a general Stream.
 */
namespace Bralario.Infrastructure.Models
{
    using System.IO;

    public class BlobDownloadModel
    {
        public MemoryStream BlobStream { get; set; }

        public string BlobFileName { get; set; }

        public string BlobContentType { get; set; }

        public long BlobLength { get; set; }

        public Stream CloudBlobStream {get; set;}
    }
}
