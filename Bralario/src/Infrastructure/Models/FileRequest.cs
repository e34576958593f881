/*
 * Identifies a file by container and name, optionally by document version or share id, plus the
 * last downloaded version, which is 0 until set.
 */
using Microsoft.WindowsAzure.Storage.Blob;

namespace Bralario.Infrastructure.Models
{
    public class FileRequest
    {
        public string Container { get; set; }

        public string FileName { get; set; }

        public long? DocumentVersionId { get; set; }
        public long? DocumentShareId { get; set; }

        public int LastDownloadedVersion { get; set; }
    }
}
