/*
 * Declares access to RemunerationHistory records for staff within an organisation.
 */
using System.Collections.Generic;
using Bralario.Models;

namespace Bralario.Data.Abstract
{
    public interface IRemunerationHistoryRepository
    {
        IList<RemunerationHistory> GetByStaffId(long organisationId,long staffId);
        IList<RemunerationHistory> GetAll(long organisationId, long staffId);
        /// <summary>
        /// Takes a whole Remuneration and no organisationId.
        /// IRemunerationRepository.RestoreFromHistoryId takes the RemunerationHistory type the
        /// other way round.
        /// </summary>
        RemunerationHistory CreateFromRemuneration(Remuneration remuneration);
        RemunerationHistory Get(long organisationId,long id);
        void DeleteHistoryById(long organisationId, long id);
    }
}
