/*
 * Declares per-organisation cost centre management. It covers onboarding from an industry id and a
 * country, create, update and delete, and lookups by id, by name or for the default. Full and
 * paged listings go through FilterCriteria. IsUniqueCode and IsUniqueName check a value together
 * with an id, and IsUsed checks whether a cost centre is in use.
 */
using System.Collections.Generic;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;

namespace Bralario.Data.Abstract
{
    public interface ICostCentreRepository
    {
        void Onboard(long organisationId, long industryId, string country);
        CostCentre Create(CostCentre costCentre);
        CostCentre Update(CostCentre costCentre);
        void Delete(long organisationId, long id);
        CostCentre GetbyId(long organisationId, long id);
        IList<CostCentre> GetAll(long organisationId, FilterCriteria criteria);
        IPagingList<CostCentre> GetPaged(long organisationId, FilterCriteria criteria);

        bool IsUniqueCode(long organisationId, long id, string code);
        bool IsUniqueName(long organisationId, long id, string name);
        bool IsUsed(long organisationId, long id);


        CostCentre GetDefault(long organisationId);

        CostCentre GetByName(long organisationId, string name);
    }
}
