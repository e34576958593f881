/*
 * An organisation's email template row holding subject, sender, a default flag, a type id and
 * audit fields, with a database-generated identity key.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
    public class EmailTemplate : BasePracticeModelWithOrganisationId
    {
        /// <summary>
        /// IX_EmailTemplate_1 is a composite index with OrganisationId first and Id second, while
        /// IX_EmailTemplate_2 covers OrganisationId alone.
        /// </summary>
        [Index("IX_EmailTemplate_1", Order = 2)]
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long Id { get; set; }

        [Index("IX_EmailTemplate_1", Order = 1)]
        [Index("IX_EmailTemplate_2", Order = 1)]
        public override long OrganisationId { get; set; }

        public virtual Organisation Organisation { get; set; }
        /// <summary>
        /// StringLength checks input with a localised message and MaxLength sizes the column; both
        /// say 1000 here and 500 for From, so change them together.
        /// </summary>
        [StringLength(1000, ErrorMessageResourceName = "XYZCannotBeLongerThanABCCharacters", ErrorMessageResourceType = typeof(L10n.Strings))]
        [MaxLength(1000)]
        public string Subject { get; set; }

        [StringLength(500, ErrorMessageResourceName = "XYZCannotBeLongerThanABCCharacters", ErrorMessageResourceType = typeof(L10n.Strings))]
        [MaxLength(500)]
        public string From { get; set; }
        public bool IsDefault { get; set; }
        public long TypeId { get; set; }

        [MaxLength(100)]
        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }

        [MaxLength(100)]
        public string UpdatedBy { get; set; }

        public DateTime UpdatedDate { get; set; }
    }
}
