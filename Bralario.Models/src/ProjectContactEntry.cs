/*
 * Organisation-scoped entry for one contact's place on a project, with an optional role, primary
 * and invoice flags, and portal access.
 */
using System.ComponentModel.DataAnnotations;
using Bralario.Infrastructure;
using Bralario.L10n;

namespace Bralario.Models
{
    public class ProjectContactEntry : BasePracticeModelWithOrganisationId
    {
        public long Id { get; set; }

        public string Name { get; set; }
        public string Email { get; set; }

        public override long OrganisationId { get; set; }

        public long ProjectId { get; set; }
        public string ProjectName { get; set; }

        /// <summary>
        /// The field label comes from the entry named Role in the localized Strings resource.
        /// </summary>
        [Display(Name = "Role", ResourceType = typeof(Strings))]
        public long? RoleId { get; set; }

        public bool IsPrimary { get; set; }
        public bool IsInvoice { get; set; }

        public bool HasPortalAccess { get; set; }
    }
}
