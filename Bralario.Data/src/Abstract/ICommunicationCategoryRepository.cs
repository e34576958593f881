/*
 * Organisation-scoped contract for communication categories: onboarding from an industry id and a
 * country, create, update, delete, lookup by id, filtered and paged listing, a check for whether a
 * category is in use, and a name uniqueness check that also takes a category id.
 */
using System.Collections.Generic;
using Bralario.Models;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;

namespace Bralario.Data.Abstract
{
    public interface ICommunicationCategoryRepository
    {
        void Onboard(long organisationId, long industryId, string country);

        CommunicationCategory Create(long organisationId, CommunicationCategory category);

        CommunicationCategory Update(long organisationId, CommunicationCategory category);

        void Delete(long organisationId, long id);

        CommunicationCategory GetbyId(long organisationId, long id);

        IList<CommunicationCategory> GetAll(long organisationId, FilterCriteria criteria);

        IPagingList<CommunicationCategory> GetPaged(long organisationId, FilterCriteria criteria);

        bool IsUsed(long organisationId, long id);

        bool IsUnique(long organisationId, long id, string name);
    }
}
