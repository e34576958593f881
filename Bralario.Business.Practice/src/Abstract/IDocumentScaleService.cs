/*
 * Declares organisation-scoped CRUD and paged listing for document scales; Delete hands back a
 * DocumentScale instead of void.
 */
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;

namespace Bralario.Business.Practice.Abstract
{
    public interface IDocumentScaleService
    {
        IPagingList<DocumentScale> GetPagedDocumentScales(long organisationId, FilterCriteria criteria);

        DocumentScale Get(long organisationId, long id);

        DocumentScale Update(DocumentScale documentScale);

        DocumentScale Create(DocumentScale documentScale);

        DocumentScale Delete(long organisationId, long id);
    }
}
