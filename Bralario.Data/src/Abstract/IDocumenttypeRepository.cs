/*
 * Declares organisation-scoped storage for document types: create, read, update and delete, paged
 * queries, and checks for a unique description and for use.
 */
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;

namespace Bralario.Data.Abstract
{
    public interface IDocumentTypeRepository
    {

        /// <summary>
        /// Onboarding takes an industry id as well as the organisation id, unlike the file-type,
        /// prefix, scale and size repositories.
        /// </summary>
        void Onboard(long organisationId, long industryId);
        DocumentType Create(DocumentType documentType);
        DocumentType Update(DocumentType documentType);
        void Delete(long organisationId, long id);
        DocumentType GetbyId(long organisationId, long id);
        IPagingList<DocumentType> GetPaged(long organisationId, FilterCriteria criteria);
        bool IsUniqueDescription(long organisationId, long id, string description);
        bool IsUsed(long organisationId, long id);
    }
}
