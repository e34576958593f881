/*
 * Describes a reusable project setup that is validated through data annotations; ManagerName and
 * NumberingName carry display text alongside the ids.
 */
using System.ComponentModel.DataAnnotations;

namespace Bralario.Models
{
    public class ProjectTemplate : BasePracticeModelWithOrganisationId
    {
        public string Id { get; set; }
        public override long OrganisationId { get; set; }

        [Required]
        public string Name { get; set; }

        public string Description { get; set; }

        [Required]
        [Display(Name = "Project #")]
        public long NumberRuleId { get; set; }

        /// <summary>
        /// A ManagerId of 0, the default, fails the range check with the message Manager is
        /// required.
        /// </summary>
        [Display(Name = "Manager")]
        [Range(1, long.MaxValue, ErrorMessage = "Manager is required")]
        public long ManagerId { get; set; }

        [Display(Name = "Work Break Down")]
        public string WBS { get; set; }

        public bool IsDefault { get; set; }

        /// <summary>
        /// A template counts as new while its string Id is null, empty or whitespace.
        /// </summary>
        public bool IsNew
        {
            get { return (string.IsNullOrWhiteSpace(Id)); }
        }

        public string ManagerName { get; set; }
        public string NumberingName { get; set; }
    }
}
