/*
 * An Entity Framework–style entity for a stored document, whose mapped columns are marked by
 * DataAnnotations. Unmarked properties persist, while every [NotMapped] member is only display or
 * working data that is never stored and must be filled after loading. The only logic is
 * FileNameWithExtension, which joins Name and Extension, and IsImage, which is derived from that
 * joined name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Bralario.Infrastructure;

namespace Bralario.Models
{
    /// <summary>
    /// A document filed in an organisation's document store, for a project, contact or staff member
    /// and in a folder: its name and extension, size, kind (drawing, email, image), check-out and
    /// lock state, and its versions (the files).
    /// </summary>
    public class Document : BasePracticeModelWithOrganisationId
    {
        /// <summary>
        /// The database generates this key on insert, so a new Document's Id stays 0 until it is
        /// saved.
        /// </summary>
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long Id { get; set; }
        /// <summary>
        /// The OrganisationId declared by the base class is overridden here so it becomes a
        /// settable column on this entity.
        /// </summary>
        public override long OrganisationId { get; set; }
        public long? ContactId { get; set; }
        public long? ProjectId { get; set; }
        public long? StaffId { get; set; }
        /// <summary>
        /// Unlike the nullable ContactId, ProjectId and StaffId, StageId and TaskId cannot be null,
        /// so an unset value is stored as 0.
        /// </summary>
        public long StageId { get; set; }
        public long TaskId { get; set; }
        public string FolderName { get; set; }
        public long? FolderId { get; set; }
        public int? VersionsToKeep { get; set; }
        public string Name { get; set; }
        public string ClientNumber { get; set; }
        public string Description { get; set; }
        public string Extension { get; set; }
        /// <summary>
        /// Versions is a plain stored number, and nothing here keeps it in step with the count of
        /// DocumentVersions.
        /// </summary>
        public int Versions { get; set; }
        public long FileSize { get; set; }
        public long? SecurityLevelId { get; set; }
        public long DocumentFileTypeId { get; set; }
        public long DocumentTypeId { get; set; }
        public long DocumentSizeId { get; set; }
        public long DocumentScaleId { get; set; }
        public long DocumentPrefixId { get; set; }
        public bool IsDrawing { get; set; }
        public string DrawingNumber { get; set; }
        public string Number { get; set; }
        public bool IsCheckedOut { get; set; }
        public string CheckedOutUserName { get; set; }
        public bool IsLocked { get; set; }
        public decimal Progress { get; set; }
        public bool IsActive { get; set; }
        public bool IsCarouselImage { get; set; }
        public bool IsPortalHeaderImage { get; set; }
        public DateTime FileCreatedDate { get; set; }
        public DateTime FileUpdatedDate { get; set; }
        /// <summary>
        /// The column holds at most 100 characters, so a longer email id fails validation.
        /// </summary>
        [MaxLength(100)]
        public string EmailId { get; set; }
        public bool EmailHeader { get; set; }
        public string CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; }
        public string UpdatedBy { get; set; }
        public DateTime UpdatedDate { get; set; }
        /// <summary>
        /// Not stored; it is empty until code fills it in after loading.
        /// </summary>
        [NotMapped]
        public string BlobContainerName { get; set; }
        [NotMapped]
        public DateTime? CheckOutDate { get; set; }
        [NotMapped]
        public string CheckOutDateString { get; set; }
        [NotMapped]
        public string CheckedOutUserFullName { get; set; }
        [NotMapped]
        public string CurrentVersion { get; set; }
        [NotMapped]
        public long CurrentVersionId { get; set; }
        /// <summary>
        /// These navigation collections are never initialised here, so they are null unless they
        /// are loaded or assigned.
        /// </summary>
        public virtual ICollection<DocumentComment> DocumentComments { get; set; }
        public virtual ICollection<DocumentDownload> DocumentDownloads { get; set; }
        public virtual ICollection<DocumentExternalLink> DocumentExternalLinks { get; set; }
        public virtual ICollection<DocumentShare> DocumentShares { get; set; }
        public virtual List<DocumentVersion> DocumentVersions { get; set; }
        [NotMapped]
        public int EmailAttachmentsCount { get; set; }
        [NotMapped]
        public string EmailCcDisplayNames { get; set; }
        [NotMapped]
        public string EmailFromAddress { get; set; }
        [NotMapped]
        public string EmailFromDisplayName { get; set; }
        [NotMapped]
        public string EmailSubject { get; set; }
        [NotMapped]
        public string EmailToAddress { get; set; }
        [NotMapped]
        public string EmailToDisplayNames { get; set; }
        /// <summary>
        /// The file name as stored: Name and its Extension (with its dot).
        /// </summary>
        [NotMapped]
        public string FileNameWithExtension
        {
            // Plain string concatenation, for example "plan" and ".pdf" give "plan.pdf". Extension
            // must therefore carry its own dot, and a null part counts as empty, so the result is
            // never null.
            get { return Name + Extension; }
        }
        public virtual Folder Folder { get; set; }
        [NotMapped]
        public string FolderPath { get; set; }
        [NotMapped]
        public bool HasBeenViewedByOtherUsers { get; set; }
        [NotMapped]
        public bool HasBeenViewedByUser { get; set; }
        [NotMapped]
        public bool ImageReady { get; set; }
        [NotMapped]
        public DateTime InvoiceDate { get; set; }
        [NotMapped]
        public long InvoiceId { get; set; }
        [NotMapped]
        public string InvoiceNumber { get; set; }
        [NotMapped]
        public bool IsImage
        {
            // Computed on each read from the joined file name, so it follows any change to Name or
            // Extension.
            get { return FileNameWithExtension.IsImage(); }
        }
        [NotMapped]
        public string LastUpdated { get; set; }
        public virtual Organisation Organisation { get; set; }
        [NotMapped]
        public long ProposalId { get; set; }
        [NotMapped]
        public string SharedBy { get; set; }
        [NotMapped]
        public DateTime SharedOn { get; set; }
        [NotMapped]
        public string Tags { get; set; }
    }
}
