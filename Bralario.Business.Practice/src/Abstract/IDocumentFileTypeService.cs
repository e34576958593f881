/*
 * Declares organisation-scoped CRUD and paged listing for document file types; Delete returns a
 * DocumentFileType rather than void.
 */
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;

namespace Bralario.Business.Practice.Abstract
{
    public interface IDocumentFileTypeService
    {
        IPagingList<DocumentFileType> GetPagedDocumentTypes(long organisationId, FilterCriteria criteria);

        DocumentFileType Get(long organisationId, long id);

        DocumentFileType Update(DocumentFileType documentFileType);

        DocumentFileType Create(DocumentFileType documentFileType);

        DocumentFileType Delete(long organisationId, long id);
    }
}
