/*
 * A short text label attached to a staff member, project, contact or document in an organisation,
 * where ParentTypeId holds a TagType value and ParentId holds the record's id.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Bralario.Infrastructure;
using Bralario.L10n;

namespace Bralario.Models
{
    public class Tag: BasePracticeModelWithOrganisationId
    {
        /// <summary>
        /// The kinds of record a tag can be attached to, as stored in ParentTypeId.
        /// </summary>
        public enum TagType
        {
            /// <summary>
            /// The values skip 4, so casting 4 to TagType gives an unnamed value.
            /// </summary>
            Staff = 1,
            Projects = 2,
            Contact = 3,
            Document = 5
        }

        [Index("IX_Tag_1", Order = 2)]
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public Int64 Id { get; set; }

        /// <summary>
        /// OrganisationId leads both indexes. IX_Tag_1 orders by organisation then Id, and IX_Tag_2
        /// by organisation, parent type and parent id, which matches looking up every tag of one
        /// record.
        /// </summary>
        [Index("IX_Tag_1", Order = 1)]
        [Index("IX_Tag_2", Order = 1)]
        public override Int64 OrganisationId { get; set; }

        [Index("IX_Tag_2", Order = 2)]
        public Int64 ParentTypeId { get; set; }

        [Index("IX_Tag_2", Order = 3)]
        public Int64 ParentId { get; set; }

        /// <summary>
        /// StringLength supplies the localised validation message, while MaxLength sets the
        /// 50-character column size.
        /// </summary>
        [Required(ErrorMessageResourceName = "XYZIsRequired", ErrorMessageResourceType = typeof(Strings))]
        [StringLength(50, ErrorMessageResourceName = "XYZCannotBeLongerThanABCCharacters", ErrorMessageResourceType = typeof(Strings))]
        [Display(Name = "Tag")]
        [MaxLength(50)]
        public string Text { get; set; }

        [MaxLength(100)]
        public string CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; }
        [MaxLength(100)]
        public string UpdatedBy { get; set; }
        public DateTime UpdatedDate { get; set; }

    }
}
