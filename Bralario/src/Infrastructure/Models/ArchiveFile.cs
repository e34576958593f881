/*
 * Holds a file's name, its blob name and its raw bytes.
 */
namespace Bralario.Infrastructure.Models
{
    public class ArchiveFile
    {
        public string FileName { get; set; }

        public string BlobFileName { get; set; }

        public byte[] Data { get; set; }
    }
}
