using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Bralario.L10n;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Bralario.Models
{
    /// <summary>
    /// Data model that stores a name of a public holiday calendar
    /// </summary>
    public class PublicHolidayCalendar : BasePracticeModelWithOrganisationId
    {
        /// <summary>
        /// public holiday id
        /// </summary>
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long Id { get; set; }

        /// <summary>
        /// organisation id
        /// </summary>
        [Index("IX_PublicHolidayCalendar_1", Order = 1)]
        public override long OrganisationId { get; set; }

        /// <summary>
        /// organisation reference
        /// </summary>
        public virtual Organisation Organisation { get; set; }

        /// <summary>
        /// Name of a public holiday
        /// </summary>
        [StringLength(150, ErrorMessageResourceName = "XYZCannotBeLongerThanABCCharacters", ErrorMessageResourceType = typeof(Strings))]
        [MaxLength(150)]
        [Required]
        public string Name { get; set; }

        /// <summary>
        /// the user who created this model
        /// </summary>
        [MaxLength(100)]
        public string CreatedBy { get; set; }

        /// <summary>
        /// the date this model was created
        /// </summary>
        public DateTime CreatedDate { get; set; }

        /// <summary>
        /// the user who last updated this model
        /// </summary>
        [MaxLength(100)]
        public string UpdatedBy { get; set; }

        /// <summary>
        /// the date this model was last updated
        /// </summary>
        public DateTime UpdatedDate { get; set; }

        /// <summary>
        /// list of public holidays belonging to this calendar
        /// </summary>
        public virtual ICollection<PublicHolidays> PublicHolidays { get; set; }
    }
}
