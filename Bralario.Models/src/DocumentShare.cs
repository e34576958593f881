using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
    /// <summary>
    /// A Document Shared with a user, they can then download the documents 
    /// </summary>
    public class DocumentShare : BasePracticeModelWithOrganisationId
    {

        /// <summary>
        /// System generated id
        /// </summary>
        [Index("IX_DocumentShareContact_1", Order = 2)]
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long Id { get; set; }

        /// <summary>
        /// Practice generated id
        /// </summary>
        [Index("IX_DocumentShareContact_1", Order = 1)]
        [Index("IX_DocumentShareContact_2", Order = 1)]
        [Column("OrganisationId")]
        public override long OrganisationId { get; set; }

        //Child Objects
        public virtual Organisation Organisation { get; set; }

        /// <summary>
        /// The name of the contact who shared the document
        /// </summary>
        [MaxLength(50)]
        public string SharedBy { get; set; }

        /// <summary>
        /// Date the document was shared on
        /// </summary>
        public DateTime SharedOn { get; set; }

        /// <summary>
        /// A Title to identify the document
        /// </summary>
        [MaxLength(50)]
        public string Title { get; set; }

        /// <summary>
        /// A Key to enable access to the download page
        /// </summary>
        public Guid SetKey { get; set; }

        /// <summary>
        /// A description for this document
        /// </summary>
        [MaxLength(500)]
        public string Comment { get; set; }

        /// <summary>
        /// The latest version that this document was downloaded
        /// </summary>
        public long? LastDownloadedVersion { get; set; }

        public DateTime? LastDownloaded { get; set; }

        /// <summary>
        /// System generated id
        /// </summary>
        public long DocumentId { get; set; }
        public virtual Document Document { get; set; }

        /// <summary>
        /// System generated id
        /// </summary>
        public long ContactId { get; set; }
        public virtual Contact Contact { get; set; }

        /// <summary>
        /// A flag showing whether a document has been downloaded
        /// </summary>
        public bool IsDownloaded { get; set; }

        /// <summary>
        /// A flag for yes/no
        /// </summary>
        public bool Active { get; set; }

        /// <summary>
        /// Audit columns are capped at 100 characters.
        /// </summary>
        [MaxLength(100)]
        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }

        [MaxLength(100)]
        public string UpdatedBy { get; set; }

        public DateTime UpdatedDate { get; set; }
    }
}
