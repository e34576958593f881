/*
 * Describes a stored file by unique and display names, size, content type, location, version and
 * extension. It has the same shape as FileDetails but carries a FileShareName instead of a
 * BlobContainerName, and no field is derived from another.
 */
using System;

namespace Bralario.Infrastructure.Models.Common
{
    public class FileDetailsAzureFiles
    {
        public string UniqueName { get; set; }

        public string Name { get; set; }

        public long Size { get; set; }
        public string ContentType { get; set; }

        public string Location { get; set; }

        public int Version { get; set; }

        public string Extension { get; set; }

        public string FileShareName { get; set; }

        /// <summary>
        /// Filename without the extension
        /// </summary>
        public string FileNameWithoutExtension { get; set; }
    }
}
