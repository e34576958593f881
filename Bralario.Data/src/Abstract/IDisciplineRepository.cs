/*
 * Declares organisation-scoped discipline storage: onboarding per organisation and industry,
 * create, read, update and delete, list and paged queries driven by FilterCriteria, uniqueness and
 * usage checks, and a default lookup. Create and Update take only the entity, with no separate
 * organisation id.
 */
using System.Collections.Generic;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;

namespace Bralario.Data.Abstract
{
    public interface IDisciplineRepository
    {
        void Onboard(long organisationId, long industryId);
        Discipline Create(Discipline discipline);
        Discipline Update(Discipline discipline);
        Discipline GetById(long organisationId, long id);
        Discipline GetByName(long organisationId, string name);
        void Delete(long organisationId, long id);
        IList<Discipline> GetAll(long organisationId, FilterCriteria criteria);
        IPagingList<Discipline> GetPaged(long organisationId, FilterCriteria criteria);
        /// <summary>
        /// Uniqueness checks take both the record id and the candidate value, scoped to one
        /// organisation.
        /// </summary>
        bool IsUniqueCode(long organisationId, long id, string code);
        bool IsUniqueName(long organisationId, long id, string name);
        void AddDefaultCodes(long organisationId, IList<Discipline> disciplines);
        bool IsUsed(long organisationId, long id);
        Discipline GetDefault(long organisationId);
    }
}
