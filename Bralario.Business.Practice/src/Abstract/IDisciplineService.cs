/*
 * Declares organisation-scoped CRUD for disciplines, with a default discipline, a filtered full
 * list and a paged list.
 */
using System.Collections.Generic;

using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;

namespace Bralario.Business.Practice.Abstract
{
    public interface IDisciplineService
    {
        Discipline GetDefault(long organisationId);

        /// <summary>
        /// Create and Update take only the Discipline, without a separate organisation id.
        /// </summary>
        Discipline Create(Discipline discipline);

        Discipline Update(Discipline discipline);

        void Delete(long organisationId, long id);

        Discipline GetById(long organisationId, long id);

        IList<Discipline> GetAll(long organisationId, FilterCriteria criteria);

        IPagingList<Discipline> GetPaged(long organisationId, FilterCriteria criteria);
    }
}
