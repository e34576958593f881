/*
 * Declares storage for Remuneration records scoped by organisation. GetByStaffId returns a single
 * Remuneration, while GetAll returns a list for the same organisation and staff.
 */
using System.Collections.Generic;
using Bralario.Models;

namespace Bralario.Data.Abstract
{
    public interface IRemunerationRepository
    {
        Remuneration Get(long organisationId, long id);
        Remuneration GetByStaffId(long organisationId, long staffId);
        IList<Remuneration> GetAll(long organisationId, long staffId);
        Remuneration Create(Remuneration remuneration);
        void Update(Remuneration remuneration);
        void Delete(long organisationId, long id);
        void RestoreFromHistoryId(RemunerationHistory remunerationHistory);
        /// <summary>
        /// Takes staffId and relationId in addition to the Remuneration itself, and returns
        /// nothing.
        /// </summary>
        void CreateForNewStaff(Remuneration remuneration,long staffId, long relationId);
    }
}
