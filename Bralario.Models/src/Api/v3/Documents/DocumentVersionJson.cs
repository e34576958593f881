/*
 * Describes one stored version of a document: file path, blob container, file names, version
 * number, revision, uploader, comment, a download link and a preformatted creation date.
 */
using System;

namespace Bralario.Models.Api.v3.Documents
{
    public class DocumentVersionJson
    {
        public long Id { get; set; }
        public string FilePath { get; set; }
        /// <summary>
        /// Numeric version counter, separate from the free-text Revision.
        /// </summary>
        public long VersionNo { get; set; }
        public DateTime UpdatedDate { get; set; }
        public long DocumentId { get; set; }
        public string FileName { get; set; }
        public string UniqueName { get; set; }
        public string BlobContainerName { get; set; }
        public string Comment { get; set; }
        public string UploadedBy { get; set; }
        public string Revision { get; set; }
        public string CreatedDateString { get; set; }
        public string FileExtension { get; set; }
        public string FileNameWithExtension { get; set; }
        public string DownloadUrl { get; set; }
    }
}
