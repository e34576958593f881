/*
 * Declares organisation-scoped CRUD and paged listing for document types; Delete returns a
 * DocumentType, not void.
 */
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;

namespace Bralario.Business.Practice.Abstract
{
    public interface IDocumentTypeService
    {
        IPagingList<DocumentType> GetPagedDocumentTypes(long organisationId, FilterCriteria criteria);

        DocumentType Get(long organisationId, long id);

        DocumentType Update(DocumentType documentType);

        DocumentType Create(DocumentType documentType);

        DocumentType Delete(long organisationId, long id);
    }
}
