/*
 * Declares organisation-scoped CRUD and paged listing for document prefixes; Delete hands back a
 * DocumentPrefix instead of void.
 */
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;

namespace Bralario.Business.Practice.Abstract
{
    public interface IDocumentPrefixService
    {
        IPagingList<DocumentPrefix> GetPagedDocumentPrefixes(long organisationId, FilterCriteria criteria);

        DocumentPrefix Get(long organisationId, long id);

        DocumentPrefix Update(DocumentPrefix documentPrefix);

        DocumentPrefix Create(DocumentPrefix documentPrefix);

        DocumentPrefix Delete(long organisationId, long id);
    }
}
