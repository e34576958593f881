/*
 * Declares organisation-scoped storage for document file types: onboarding, create, read, update
 * and delete, paged queries, and checks for a unique description and for use.
 */
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;

namespace Bralario.Data.Abstract
{
    public interface IDocumentFileTypeRepository
    {
        void Onboard(long organisationId);
        DocumentFileType Create(DocumentFileType documentFileType);
        DocumentFileType Update(DocumentFileType documentFileType);
        void Delete(long organisationId, long id);
        DocumentFileType GetbyId(long organisationId, long id);
        IPagingList<DocumentFileType> GetPaged(long organisationId, FilterCriteria criteria);
        /// <summary>
        /// The record's own id is passed with the description, scoped to one organisation.
        /// </summary>
        bool IsUniqueDescription(long organisationId, long id, string description);
        bool IsUsed(long organisationId, long id);
    }
}
