/*
 * Declares organisation-scoped CRUD for cost centres, plus a filtered full list, a paged list and
 * a default cost centre per organisation.
 */
using System.Collections.Generic;

using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;

namespace Bralario.Business.Practice.Abstract
{
    public interface ICostCentreService
    {
        /// <summary>
        /// Create and Update take only the entity, without a separate organisation id.
        /// </summary>
        CostCentre Create(CostCentre costCentre);

        CostCentre Update(CostCentre costCentre);

        void Delete(long organisationId, long id);

        CostCentre GetbyId(long organisationId, long id);

        IList<CostCentre> GetAll(long organisationId, FilterCriteria criteria);

        IPagingList<CostCentre> GetPaged(long organisationId, FilterCriteria criteria);

        CostCentre GetDefault(long organisationId);
    }
}
