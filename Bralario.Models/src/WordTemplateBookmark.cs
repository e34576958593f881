/*
 * Entity for one named bookmark in a Word template, with source, prefix and description text, its
 * owning template and an unmapped table layout. It also has a plain JSON-facing copy of the text
 * fields.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using Bralario.L10n;

namespace Bralario.Models
{
    public class WordTemplateBookmark : BasePracticeModelWithOrganisationId
    {
        /// <summary>
        /// On this table, IX_WordTemplate_1 spans OrganisationId, WordTemplateId and Id in that
        /// order. Index names are per table, so it does not clash with the template's index of the
        /// same name.
        /// </summary>
        [Index("IX_WordTemplate_1", 3)]
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long Id { get; set; }

        [Index("IX_WordTemplate_1", 1)]
        public override long OrganisationId { get; set; }

        [Index("IX_WordTemplate_1", 2)]
        public long WordTemplateId { get; set; }
        public virtual WordTemplate WordTemplate { get; set; }

        /// <summary>
        /// StringLength and MaxLength both use 500 and must be changed together.
        /// </summary>
        [StringLength(500, ErrorMessageResourceName = "XYZCannotBeLongerThanABCCharacters", ErrorMessageResourceType = typeof(Strings))]
        [MaxLength(500)]
        public string Name { get; set; }

        [StringLength(500, ErrorMessageResourceName = "XYZCannotBeLongerThanABCCharacters", ErrorMessageResourceType = typeof(Strings))]
        [MaxLength(500)]
        public string Source { get; set; }

        [StringLength(100, ErrorMessageResourceName = "XYZCannotBeLongerThanABCCharacters", ErrorMessageResourceType = typeof(Strings))]
        [MaxLength(100)]
        public string Prefix { get; set; }

        [StringLength(200, ErrorMessageResourceName = "XYZCannotBeLongerThanABCCharacters", ErrorMessageResourceType = typeof(Strings))]
        [MaxLength(200)]
        public string Description { get; set; }

        [MaxLength(100)]
        public string CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; }
        [MaxLength(100)]
        public string UpdatedBy { get; set; }
        public DateTime UpdatedDate { get; set; }

        /// <summary>
        /// Unmapped, so any table layout set here is lost when the row is saved and loaded again.
        /// </summary>
        [NotMapped]
        public WordTable TableLayout { get; set; }
    }

    /// <summary>
    /// Holds only the four text fields and leaves out ids, audit fields and the layout.
    /// </summary>
    public class WordTemplateBookmarkJson
    {
        public string Name { get; set; }
        public string Source { get; set; }
        public string Prefix { get; set; }
        public string Description { get; set; }
    }
}
