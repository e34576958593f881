/*
 * Describes a stored file by unique and display names, size, content type, location, version,
 * extension and blob container name. Extension and FileNameWithoutExtension are set independently,
 * so nothing keeps them in step with Name.
 */
using System;

namespace Bralario.Infrastructure.Models
{
    public class FileDetails
    {
        public string UniqueName { get; set; }

        public string Name { get; set; }

        public long Size { get; set; }
        public string ContentType { get; set; }

        public string Location { get; set; }

        public int Version { get; set; }

        public string Extension { get; set; }

        public string BlobContainerName { get; set; }

        /// <summary>
        /// Filename without the extension
        /// </summary>
        public string FileNameWithoutExtension { get; set; }
    }
}
