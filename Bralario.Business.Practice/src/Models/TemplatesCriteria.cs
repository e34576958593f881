/*
 * Filters a template lookup by organisation, a context type and id, an optional template type, a
 * path and search text.
 */
namespace Bralario.Business.Practice.Models
{
    public class TemplatesCriteria
    {
        public string ContextType { get; set; }

        public long ContextId { get; set; }

        public long OrganisationId { get; set; }

        public long? TemplateTypeId { get; set; }

        public string Path { get; set; }

        public string Search { get; set; }

        public bool SearchAll { get; set; }
    }
}
