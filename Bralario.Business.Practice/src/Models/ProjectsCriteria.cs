/*
 * Adds optional project type and contact filters to the organisation-level criteria.
 */
using Bralario.Models;

namespace Bralario.Business.Practice.Models
{
    public class ProjectsCriteria : OrganisationCriteria
    {
        public int? ProjectTypeId { get; set; }
        public int? ContactId { get; set; }
    }
}
