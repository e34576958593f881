/*
 * Declares organisation-scoped CRUD and paged listing for document sizes; Delete returns a
 * DocumentSize, not void.
 */
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;

namespace Bralario.Business.Practice.Abstract
{
    public interface IDocumentSizeService
    {
        IPagingList<DocumentSize> GetPagedDocumentSizes(long organisationId, FilterCriteria criteria);

        DocumentSize Get(long organisationId, long id);

        DocumentSize Update(DocumentSize documentSize);

        DocumentSize Create(DocumentSize documentSize);

        DocumentSize Delete(long organisationId, long id);
    }
}
