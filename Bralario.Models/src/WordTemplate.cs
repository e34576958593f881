/*
 * Entity for a Word document template owned by an organisation. It holds the name and description,
 * document type, default file name, folder and document number, and security level. It also tracks
 * versions and usage, status flags, preview generation state and its bookmarks. Validation
 * attributes take their error messages and display names from the Strings resource, while
 * MaxLength sets column sizes. Two composite indexes cover lookups by organisation with id and by
 * organisation with document type.
 */
using Newtonsoft.Json;
using Bralario.L10n;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using System.Linq;

namespace Bralario.Models
{
    public class WordTemplate : BasePracticeModelWithOrganisationId
    {
        /// <summary>
        /// Second column of IX_WordTemplate_1, after OrganisationId.
        /// </summary>
        [Index("IX_WordTemplate_1", 2)]
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long Id { get; set; }

        [Index("IX_WordTemplate_1", 1)]
        [Index("IX_WordTemplate_2", 1)]
        public override long OrganisationId { get; set; }
        public virtual Organisation Organisation { get; set; }

        /// <summary>
        /// StringLength drives the validation message and MaxLength the column size. Both use 150,
        /// so they must change together or validation and storage will disagree.
        /// </summary>
        [StringLength(150, ErrorMessageResourceName = "XYZCannotBeLongerThanABCCharacters", ErrorMessageResourceType = typeof(Strings))]
        [MaxLength(150)]
        [Required]
        public string Name { get; set; }

        [StringLength(200, ErrorMessageResourceName = "XYZCannotBeLongerThanABCCharacters", ErrorMessageResourceType = typeof(Strings))]
        [MaxLength(200)]
        [Display(Name = "Description", ResourceType = typeof(Strings))]
        public string Description { get; set; }

        /// <summary>
        /// Second column of IX_WordTemplate_2, after OrganisationId.
        /// </summary>
        [Index("IX_WordTemplate_2", 2)]
        [MaxLength(50)]
        [Required]
        [Display(Name = "DocumentType", ResourceType = typeof(Strings))]
        public string DocumentType { get; set; }

        /// <summary>
        /// Unmapped, so it is never saved and must be filled after loading.
        /// </summary>
        [NotMapped]
        public string DocumentTypeDisplay { get; set; }

        [StringLength(255, ErrorMessageResourceName = "XYZCannotBeLongerThanABCCharacters", ErrorMessageResourceType = typeof(Strings))]
        [MaxLength(255)]
        public string DefaultName { get; set; }

        [StringLength(255, ErrorMessageResourceName = "XYZCannotBeLongerThanABCCharacters", ErrorMessageResourceType = typeof(Strings))]
        [MaxLength(255)]
        [Display(Name = "FolderName", ResourceType = typeof(Strings))]
        public string DefaultFolder { get; set; }

        [Display(Name = "SecurityLevel", ResourceType = typeof(Strings))]
        public long SecurityLevelId { get; set; }

        public DateTime? LatestVersion { get; set; }

        [MaxLength(100)]
        public string LastVersionBy { get; set; }

        public long Versions { get; set; }

        public bool Active { get; set; }

        public bool IsDefault { get; set; }

        public bool CopyOnNew { get; set; }

        public bool IsDraft { get; set; }

        public DateTime? LastUsed { get; set; }

        [MaxLength(100)]
        public string LastUsedBy { get; set; }

        /// <summary>
        /// True when no file name is set or when the name contains ".docx" anywhere. Contains is
        /// case-sensitive, so "a.docx" gives true, while "a.DOCX" and "a.doc" give false.
        /// </summary>
        [NotMapped]
        public bool CanHaveBookMarks { get { return String.IsNullOrEmpty(this.FileName) || this.FileName.Contains(".docx"); } }


        [MaxLength(100)]
        public string FileName { get; set; }
        [MaxLength(100)]
        public string CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; }
        [MaxLength(100)]
        public string UpdatedBy { get; set; }
        public DateTime UpdatedDate { get; set; }
        /// <summary>
        /// Virtual, so EF can load the bookmarks on demand; each bookmark points back through
        /// WordTemplateId.
        /// </summary>
        public virtual ICollection<WordTemplateBookmark> WordTemplateBookmarks { get; set; }

        public string PreviewGenerationStatus { get; set; }

        [MaxLength(2000)]
        public string PreviewGenerationError { get; set; }

        public string PreviewGeneratedVersion { get; set; }

        [StringLength(255, ErrorMessageResourceName = "XYZCannotBeLongerThanABCCharacters", ErrorMessageResourceType = typeof(Strings))]
        [MaxLength(255)]
        public string DefaultDocumentNumber { get; set; }
    }
}
