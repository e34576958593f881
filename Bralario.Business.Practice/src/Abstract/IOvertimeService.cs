/*
 * Declares overtime rate records. Create and Update take the Overtime alone, while reads and
 * Delete go by organisation id. It also exposes a default rate, a staff default, and a check for
 * transactions against a rate.
 */
using System.Collections.Generic;
using Bralario.Infrastructure.Abstract;
using Bralario.Models;

namespace Bralario.Business.Practice.Abstract
{
    /// <summary>
    /// Overtime rates of an organisation.
    /// </summary>
    public interface IOvertimeService
    {
        Overtime Create(Overtime overtime);
        Overtime Update(Overtime overtime);
        void Delete(long organisationId, long id);
        Overtime GetById(long organisationId, long id);
        StaffOvertime GetStaffDefault(long organisationId);
        Overtime GetDefault(long organisationId);
        IList<Overtime> GetAll(long organisationId);
        IPagingList<Overtime> GetPaged(long organisationId, OvertimesCriteria criteria);
        IList<Overtime> FindStaffOvertimes(long organisationId);
        /// <summary>
        /// Reports, for one rate id, whether transactions exist for that rate.
        /// </summary>
        bool HasTransactions(long organisationId, long overtimeRateId);
    }
}
