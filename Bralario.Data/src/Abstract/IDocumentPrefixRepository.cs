/*
 * Declares organisation-scoped storage for document prefixes: onboarding, create, read, update and
 * delete, paged queries, and usage checks.
 */
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;

namespace Bralario.Data.Abstract
{
    public interface IDocumentPrefixRepository
    {
        void Onboard(long organisationId);
        DocumentPrefix Create(DocumentPrefix documentPrefix);
        DocumentPrefix Update(DocumentPrefix documentPrefix);
        void Delete(long organisationId, long id);
        DocumentPrefix GetbyId(long organisationId, long id);
        IPagingList<DocumentPrefix> GetPaged(long organisationId, FilterCriteria criteria);
        /// <summary>
        /// Two separate uniqueness checks, one for the description and one for the prefix text;
        /// each takes the record's id and the organisation.
        /// </summary>
        bool IsUniqueDescription(long organisationId, long id, string description);
        bool IsUniquePrefix(long organisationId, long id, string prefix);
        bool IsUsed(long organisationId, long id);
    }
}
