using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
    /// <summary>
    /// There are no index attributes, so lookups by organisation or ExternalId get no index from
    /// this class.
    /// </summary>
    public class DocumentExternalLink : BasePracticeModelWithOrganisationId
    {

        /// <summary>
        /// System generated id
        /// </summary>
        public long Id { get; set; }

        /// <summary>
        /// Practice generated id
        /// </summary>
        public override long OrganisationId { get; set; }

        /// <summary>
        /// The Document that was uploaded
        /// </summary>
        public long DocumentId { get; set; }
        /// <summary>
        /// DocumentId and DocumentVersionId are non-nullable, so a link always belongs to one
        /// stored document version.
        /// </summary>
        public virtual Document Document { get; set; }

        /// <summary>
        /// The Document Version that was uploaded
        /// </summary>
        public long DocumentVersionId { get; set; }
        public virtual DocumentVersion DocumentVersion { get; set; }

        /// <summary>
        /// Id for the External Document, we can use this for checking new versions
        /// </summary>
        [MaxLength(50)]
        public string ExternalId { get; set; }

        /// <summary>
        /// Unique Id of the external project that owns this Document
        /// </summary>
        [MaxLength(50)]
        public string ExternalProjectId { get; set; }

        /// <summary>
        /// Revision Number, this is available when retrieving the document again
        /// </summary>
        public int ExternalRevisionNumber { get; set; }

        /// <summary>
        /// The Id o the Queued uplaod
        /// </summary>
        [MaxLength(50)]
        public string UploadId { get; set; }

        /// <summary>
        /// Status of the document upload
        /// </summary>
        [MaxLength(50)]
        public string UploadStatus { get; set; }

        /// <summary>
        /// Flag set on the link row itself; nothing in this class sets or clears it.
        /// </summary>
        public bool IsOldVersionAlert { get; set; }
        
        [MaxLength(100)]
        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }

        [MaxLength(100)]
        public string UpdatedBy { get; set; }

        public DateTime UpdatedDate { get; set; }
    }
}
