/*
 * Declares lookups for document template types; none of its members takes an organisation id.
 */
using System.Collections.Generic;
using Bralario.Models;

namespace Bralario.Data.Abstract
{
    public interface IDocumentTemplateTypeRepository
    {
        IList<DocumentTemplateType> GetAll();
        /// <summary>
        /// Template type ids are strings here, not longs.
        /// </summary>
        DocumentTemplateType GetById(string id);

        DocumentTemplateType GetByName(string name);

        DocumentTemplateType GetDefault();
    }
}
