/*
 * An email address held per organisation, with a validation token, a flag for whether it is
 * validated, and who created and last updated it and when.
 */
namespace Bralario.Models
{
    using System;
    using System.ComponentModel.DataAnnotations;
    public class DefaultEmail : BasePracticeModelWithOrganisationId
    {
        public long Id { get; set; }

        public override long OrganisationId { set; get; }

        [MaxLength(200)]
        public string Email { get; set; }

        /// <summary>
        /// The token and the flag are separate fields, so nothing here clears one when the other
        /// changes.
        /// </summary>
        [MaxLength(200)]
        public string ValidationToken { get; set; }
        public bool IsValidated { get; set; }

        [MaxLength(100)]
        public string CreatedBy { set; get; }

        public DateTime CreatedDate { set; get; }

        [MaxLength(100)]
        public string UpdatedBy { set; get; }

        public DateTime UpdatedDate { set; get; }
    }
}
