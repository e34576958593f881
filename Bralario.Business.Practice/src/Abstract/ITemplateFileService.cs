/*
 * Declares adding, removing and versioning template files; the alias pins TemplateFile to the
 * Practice models type.
 */
using Bralario.Business.Practice.Models;
using TemplateFile = Bralario.Business.Practice.Models.TemplateFile;

namespace Bralario.Business.Practice.Abstract
{
    public interface ITemplateFileService
    {
        TemplateFile Add(Template template);
        TemplateFile RemoveFile(string Id);
        TemplateFile GetTemplateFileVersion(Template template);
    }
}
