/*
 * Declares read-only access to document template types by string id, by name, as a full list or as
 * the default, with no organisation id.
 */
using Bralario.Infrastructure.Concrete;
using Bralario.Models;
using System.Collections.Generic;

namespace Bralario.Business.Practice.Abstract
{
    public interface IDocumentTemplateTypeService
    {
        IList<DocumentTemplateType> GetAll();
        DocumentTemplateType GetById(string id);
        DocumentTemplateType GetByName(string name);
        DocumentTemplateType GetDefault();
    }
}
