/*
 * An organisation's expense type with a required name, an optional account code, an active flag
 * and audit fields, keyed by a database-generated identity.
 */
namespace Bralario.Models
{
    using L10n;
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;

    public class ExpenseType : BasePracticeModelWithOrganisationId
    {
        /// <summary>
        /// The composite index IX_ExpenseType_1 orders OrganisationId first and Id second, by the
        /// Order values.
        /// </summary>
        [Index("IX_ExpenseType_1", Order = 2)]
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long Id { get; set; }

        [Index("IX_ExpenseType_1", Order = 1)]
        public override long OrganisationId { get; set; }

        public virtual Organisation Organisation { get; set; }

        /// <summary>
        /// Validation messages and the display label are looked up in Strings by resource name; the
        /// 50-character StringLength matches MaxLength, which sizes the column, so change both
        /// together.
        /// </summary>
        [Required(ErrorMessageResourceName = "XYZIsRequired", ErrorMessageResourceType = typeof(Strings))]
        [StringLength(50, ErrorMessageResourceName = "XYZCannotBeLongerThanABCCharacters", ErrorMessageResourceType = typeof(Strings))]
        [Display(Name = "Name", ResourceType = typeof(Strings))]
        [MaxLength(50)]
        public string Name { get; set; }

        [StringLength(30, ErrorMessageResourceName = "XYZCannotBeLongerThanABCCharacters", ErrorMessageResourceType = typeof(Strings))]
        [Display(Name = "AccountCode", ResourceType = typeof(Strings))]
        [MaxLength(30)]
        public string AccountCode { get; set; }

        /// <summary>
        /// Active is a plain bool, so a new instance starts inactive until set.
        /// </summary>
        public bool Active { get; set; }

        [MaxLength(100)]
        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }

        [MaxLength(100)]
        public string UpdatedBy { get; set; }

        public DateTime UpdatedDate { get; set; }                       
    }
}
