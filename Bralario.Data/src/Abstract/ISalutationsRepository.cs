/*
 * Declares salutation storage for an organisation, including name-based CreateIfNew and Find,
 * uniqueness and use checks, paging and onboarding by industry.
 */
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace Bralario.Data.Abstract
{
    public interface ISalutationsRepository
    {
        IList<Salutation> GetAll(long organisationId);
        Salutation Create(Salutation salutation);
        /// <summary>
        /// Takes a plain string and returns a Salutation entity, so callers do not build the entity
        /// themselves.
        /// </summary>
        Salutation CreateIfNew(long organisationId, string salutation);
        bool IsUnique(long organisationId, long Id, string Name);
        Salutation Update(Salutation salutation);
        /// <summary>
        /// Takes only an id, with no organisationId, unlike GetById and the checks.
        /// </summary>
        void Delete(long Id);
        bool IsUsed(long organisationId, long id);
        IPagingList<Salutation> GetPaged(long organisationId, FilterCriteria criteria);
        Salutation GetById(long organisationId, long Id);
        Salutation Find(long organisationId, string name);
        void Onboard(long organisationId, long industryId);
    }
}
