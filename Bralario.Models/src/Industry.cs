/*
 * Defines an industry lookup entity with a name, description, active flag and audit stamps. It
 * derives from NoOrganisationID, so it is not scoped to one organisation.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Bralario.Models
{
    using L10n;

    public class Industry : NoOrganisationID
    {
        public long Id { get; set; }

        /// <summary>
        /// StringLength gives a localised message from the Strings resources when the name exceeds
        /// 100 characters. MaxLength sets the same limit on the column, so the two numbers must
        /// change together.
        /// </summary>
        [StringLength(100, ErrorMessageResourceName = "XYZCannotBeLongerThanABCCharacters", ErrorMessageResourceType = typeof(Strings))]
        [MaxLength(100)]
        public string Name { get; set; }

        [StringLength(200, ErrorMessageResourceName = "XYZCannotBeLongerThanABCCharacters", ErrorMessageResourceType = typeof(Strings))]
        [MaxLength(200)]
        public string Description { get; set; }

        public bool IsActive { get; set; }

        [MaxLength(100)]
        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }

        [MaxLength(100)]
        public string UpdatedBy { get; set; }

        public DateTime UpdatedDate { get; set; }


    }
}
