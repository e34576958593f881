/*
 * Declares Leave storage, most members scoped by organisationId. Create and Update take
 * Action<Leave> callbacks instead of built entities.
 */
using System;
using System.Collections.Generic;
using Bralario.Infrastructure.Abstract;
using Bralario.Models;

namespace Bralario.Data.Abstract
{
    public interface ILeaveRepository
    {
        Leave Create(long organisationId, Action<Leave> onCreated);
        Leave GetById(long organisationId, long id);
        /// <summary>
        /// This overload takes no organisationId.
        /// </summary>
        Leave GetById(long id);
        Leave GetByResourceEstimateId(long organisationId, long resourceEstimateId);
        IPagingList<Leave> GetPagedLeave(LeaveCriteria criteria);
        Leave Update(long organisationId, long id, Action<Leave> onUpdate);
        /// <summary>
        /// Delete returns the Leave rather than void.
        /// </summary>
        Leave Delete(long organisationId, long Id);
        /// <summary>
        /// Takes a date range and a list of staff ids, so one call covers several staff.
        /// </summary>
        List<Leave> GetLeaveRecordsByDateAndStaffIds(long organisationId, DateTime startDate, DateTime endDate, List<long> staffIds);
    }
}
