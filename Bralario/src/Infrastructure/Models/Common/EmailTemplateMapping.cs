/*
 * Pairs an email type string with a template name string.
 */
namespace Bralario.Infrastructure.Models.Common
{
    public class EmailTemplateMapping
    {
        public string EmailType { get; set; }
        public string TemplateName { get; set; }
    }
}
