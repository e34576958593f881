/*
 * Table-row form of a project template; NumberRuleId is a string here but a long on
 * ProjectTemplate, so copying between them needs a conversion.
 */
using Bralario.Infrastructure.Concrete;

namespace Bralario.Models
{
    public class ProjectTemplateRow : TableObject
    {
        public long OrganisationId { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string NumberRuleId { get; set; }
        public long ManagerId { get; set; }
        public string WBS { get; set; }
        public bool IsDefault { get; set; }
    }
}
