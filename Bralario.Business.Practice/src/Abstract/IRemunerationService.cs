/*
 * Declares remuneration operations for staff: Get by staff and relation ids, GetAll for one staff
 * member, a single CreateOrUpdate, history lookup by id, and Delete.
 */
using Bralario.Models;
using System.Collections.Generic;

namespace Bralario.Business.Practice.Abstract
{
    public interface IRemunerationService
    {
        Remuneration Get(long organisationId, long staffId, long relationId);
        IList<Remuneration> GetAll(long organisationId, long staffId);
        void CreateOrUpdate(Remuneration remuneration);

        RemunerationHistory GetRemunerationHistory(long organisationId, long id);
        void Delete(long organisationId, long id);
    }
}
