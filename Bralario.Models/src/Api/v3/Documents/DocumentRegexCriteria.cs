/*
 * Adds an organisation filter and an optional active-state filter to paging criteria.
 */
using Bralario.Infrastructure.Concrete;

namespace Bralario.Models.Api.v3.Documents
{
    public class DocumentRegexCriteria : PagingCriteria
    {
        public long OrganisationId { get; set; }
        public bool? IsActive { get; set; }
    }
}
