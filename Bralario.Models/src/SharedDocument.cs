namespace Bralario.Models
{
    /// <summary>
    /// A document shared with a project contact, as listed to that contact: the document with the
    /// name, file and version number of its newest version, and the version they last downloaded.
    /// </summary>
    public class SharedDocument
    {
        public long Id { get; set; }
        public long OrganisationId { get; set; }
        public long ProjectId { get; set; }
        public long DocumentShareId { get; set; }
        public long DocumentVersionId { get; set; }
        public string BlobContainerName { get; set; }
        public string UniqueName { get; set; }
        public string Name { get; set; }
        public string Extension { get; set; }
        public int Version { get; set; }
        public long FileSize { get; set; }
        public long? LastDownloadedVersion { get; set; }

        /// <summary>
        /// The user who created the document.
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// The file name as it is downloaded, name and extension together.
        /// </summary>
        public string FileName
        {
            get { return string.IsNullOrEmpty(Extension) ? Name : Name + Extension; }
        }
    }
}
