using Bralario.Infrastructure.Concrete;

namespace Bralario.Models
{
    /// <summary>
    /// Paging and filter criteria scoped to one organisation.
    /// </summary>
    public class OrganisationCriteria : FilterCriteria
    {
        public long OrganisationId { get; set; }
    }
}
