using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
    /// <summary>
    /// One version (file) of a document: where the file is stored, its name, revision, size, email
    /// details when it came from an email, check-out/in and thumbnail state.
    /// </summary>
    public class DocumentVersion : BasePracticeModelWithOrganisationId
    {
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long Id { get; set; }
        public override long OrganisationId { get; set; }
        public long DocumentId { get; set; }
        public string FilePath { get; set; }
        public string UniqueName { get; set; }
        public int Version { get; set; }
        [MaxLength(10)]
        public string Revision { get; set; }
        public string Description { get; set; }
        public string Name { get; set; }
        public string Extension { get; set; }
        public bool NameWasChanged { get; set; }
        public bool IsOnTransmittal { get; set; }
        public long FileSize { get; set; }
        public bool Active { get; set; }
        [MaxLength(500)]
        public string EmailFromAddress { get; set; }
        public string EmailToAddress { get; set; }
        [MaxLength(1000)]
        public string EmailSubject { get; set; }
        public int EmailAttachmentsCount { get; set; }
        public DateTime? EmailDate { get; set; }
        public string EmailDisplayName { get; set; }
        public bool ImageReady { get; set; }
        public DateTime? CheckOutDate { get; set; }
        public DateTime? CheckInDate { get; set; }
        [MaxLength(500)]
        public string EmailConversationId { get; set; }
        [MaxLength(500)]
        public string EmailMessageId { get; set; }
        public string CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; }
        public string UpdatedBy { get; set; }
        public DateTime UpdatedDate { get; set; }
        [MaxLength(2000)]
        public string ThumbnailGenerationError { get; set; }
        [MaxLength(50)]
        public string ThumbnailGenerationStatus { get; set; }
        public DateTime? SharepointExportDate { get; set; }
        public virtual Document Document { get; set; }
        public virtual List<DocumentEmailAddress> DocumentEmailAddresses { get; set; }
        [NotMapped]
        public List<DocumentAudit> DocumentVersionAudits { get; set; }
        /// <summary>
        /// The version's file name: Name and its Extension (with its dot).
        /// </summary>
        [NotMapped]
        public string FileWithExtension
        {
            get { return Name + Extension; }
        }
        [NotMapped]
        public string LastUpdated { get; set; }
        private static readonly HashSet<string> PreviewExtensions = new HashSet<string> { ".doc", ".docx", ".rtf", ".pdf" };

        /// <summary>
        /// Whether a preview image can be made of the file by converting it (Word documents and PDFs;
        /// images are their own preview).
        /// </summary>
        [NotMapped]
        public bool SupportsPreview
        {
            get { return Extension != null && PreviewExtensions.Contains(Extension.ToLowerInvariant()); }
        }
        [NotMapped]
        public string TransmittalDrawings { get; set; }
    }
}
