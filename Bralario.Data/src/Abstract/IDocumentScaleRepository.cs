/*
 * Declares organisation-scoped storage for document scales: onboarding, create, read, update and
 * delete, paged queries, and checks for a unique description and for use.
 */
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;

namespace Bralario.Data.Abstract
{
    public interface IDocumentScaleRepository
    {
        void Onboard(long organisationId);
        DocumentScale Create(DocumentScale documentScale);
        DocumentScale Update(DocumentScale documentScale);
        void Delete(long organisationId, long id);
        DocumentScale GetbyId(long organisationId, long id);
        IPagingList<DocumentScale> GetPaged(long organisationId, FilterCriteria criteria);
        /// <summary>
        /// The record's own id is passed alongside the description being checked.
        /// </summary>
        bool IsUniqueDescription(long organisationId, long id, string description);
        bool IsUsed(long organisationId, long id);
    }
}
