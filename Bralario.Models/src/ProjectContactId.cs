/*
 * Organisation-scoped record tying a project to a contact and a personnel contact, carrying the
 * contact's name for display.
 */
using Bralario.Infrastructure;

namespace Bralario.Models
{
    public class ProjectContactId : BasePracticeModelWithOrganisationId
    {
        public long Id { get; set; }

        public override long OrganisationId { get; set; }

        public long ProjectId { get; set; }

        public long ContactId { get; set; }

        public long PersonnelContactId { get; set; }

        public string ContactName { get; set; }
    }
}
