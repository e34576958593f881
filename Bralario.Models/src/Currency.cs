/*
 * Per-organisation currency definition with a code, description, symbol, decimal rate, default and
 * active flags, and audit stamps, plus a navigation collection of projects. Required and
 * StringLength attributes validate input with localized messages from Strings, while MaxLength
 * sets column widths, and the two limits agree for each field. The constructor makes new instances
 * active. Projects is not initialised, so it stays null until set or loaded.
 */
using Bralario.Infrastructure;
using Bralario.L10n;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
    public class Currency : BasePracticeModelWithOrganisationId
    {
        public Currency()
        {
            IsActive = true;
        }

        /// <summary>
        /// Identity key; it is the second column of IX_Currency_1, after OrganisationId.
        /// </summary>
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity), Index("IX_Currency_1", IsUnique = false, Order = 2)]
        public long Id { get; set; }

        [Index("IX_Currency_1", IsUnique = false, Order = 1)]
        public override long OrganisationId { get; set; }
        public virtual Organisation Organisation { get; set; }

        /// <summary>
        /// Limited to three characters by both validation and column size.
        /// </summary>
        [Required(ErrorMessageResourceName = "XYZIsRequired", ErrorMessageResourceType = typeof(Strings))]
        [Display(Name = "Currency", ResourceType = typeof(Strings))]
        [StringLength(3, ErrorMessageResourceName = "XYZCannotBeLongerThanABCCharacters", ErrorMessageResourceType = typeof(Strings))]
        [MaxLength(3)]
        public string Code { get; set; }

        [Required(ErrorMessageResourceName = "XYZIsRequired", ErrorMessageResourceType = typeof(Strings))]
        [Display(Name = "Description", ResourceType = typeof(Strings))]
        [StringLength(50, ErrorMessageResourceName = "XYZCannotBeLongerThanABCCharacters", ErrorMessageResourceType = typeof(Strings))]
        [MaxLength(50)]
        public string Description { get; set; }

        [Required(ErrorMessageResourceName = "XYZIsRequired", ErrorMessageResourceType = typeof(Strings))]
        [Display(Name = "Symbol", ResourceType = typeof(Strings))]
        [StringLength(50, ErrorMessageResourceName = "XYZCannotBeLongerThanABCCharacters", ErrorMessageResourceType = typeof(Strings))]
        [MaxLength(50)]
        public string Symbol { get; set; }

        /// <summary>
        /// This class applies no range check, so zero or negative rates are accepted here.
        /// </summary>
        public decimal Rate { get; set; }

        public bool IsDefault { get; set; }

        public bool IsActive { get; set; }

        [MaxLength(100)]
        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }

        [MaxLength(100)]
        public string UpdatedBy { get; set; }

        public DateTime UpdatedDate { get; set; }

        /* Navigational Properties */
        public virtual ICollection<Project> Projects { get; set; }
    }
}
