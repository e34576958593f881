/*
 * Declares organisation-scoped storage for document sizes: onboarding, create, read, update and
 * delete, paged queries, and checks for a unique description and for use.
 */
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;

namespace Bralario.Data.Abstract
{
    public interface IDocumentSizeRepository
    {
        void Onboard(long organisationId);
        DocumentSize Create(DocumentSize documentSize);
        DocumentSize Update(DocumentSize documentSize);
        void Delete(long organisationId, long id);
        DocumentSize GetbyId(long organisationId, long id);
        IPagingList<DocumentSize> GetPaged(long organisationId, FilterCriteria criteria);
        /// <summary>
        /// The record's own id is passed alongside the description being checked.
        /// </summary>
        bool IsUniqueDescription(long organisationId, long id, string description);
        bool IsUsed(long organisationId, long id);
    }
}
