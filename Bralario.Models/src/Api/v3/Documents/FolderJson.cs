/*
 * Represents a document folder as a tree node, linked up through ParentFolderId and down through
 * Children. It also carries owner ids, a display path, a file count and flags marking special
 * folder roles.
 */
using System.Collections.Generic;

namespace Bralario.Models.Api.v3.Documents
{
    public class FolderJson
    {
        public long Id { get; set; }
        public long OrganisationsId { get; set; }
        public long? ParentFolderId { get; set; }
        public string Name { get; set; }
        public long? ProjectId { get; set; }
        public long? ContactId { get; set; }
        public long? StaffId { get; set; }
        public string DisplayPath { get; set; }
        public long? SecurityLevelId { get; set; }
        public long FilesCount { get; set; }
        /// <summary>
        /// Depth value stored as given; it is not computed from Children here.
        /// </summary>
        public int Levels { get; set; }
        /// <summary>
        /// Not created by default, so a leaf may carry null rather than an empty list.
        /// </summary>
        public List<FolderJson> Children { get; set; }
        public bool IsInvoiceFolder { get; set; }
        public bool IsBullclipFolder { get; set; }
        public bool IsPortalDocumentsFolder { get; set; }
        public bool IsDefaultEmailFolder { get; set; }
        public bool IsDefaultAttachmentFolder { get; set; }
        public bool IsTransmittalsFolder { get; set; }
        public bool IsDefaultCertificatesFolder { get; set; }
        public string PreferredLayout { get; set; }
    }
}
