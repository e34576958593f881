/*
 * Declares the contract for staff leave records. Every member takes the organisation id first,
 * except the paged register query, which takes only a criteria object. Create returns a list of
 * Leave, while the other writes return a single Leave.
 */
using System;
using System.Collections.Generic;
using Bralario.Infrastructure.Abstract;
using Bralario.Models;

namespace Bralario.Business.Practice.Abstract
{
    /// <summary>
    /// Staff leave: requests, approvals and the leave registers.
    /// </summary>
    public interface ILeaveService
    {
        Leave GetById(long organisationId, long id);
        Leave GetByResourceEstimateId(long organisationId, long resourceEstimateId);
        /// <summary>
        /// Create takes one Leave together with lists of contact ids and office ids. It also takes
        /// four link flags that all default to false, and it returns a List of Leave rather than
        /// the single record passed in.
        /// </summary>
        List<Leave> Create(long organisationId, long currentUserContactId, Leave leave, List<long> contactIds, List<long> officeIds, bool includeAllStaffLink = false, bool includeOfficeLink = false, bool includeMyStaffLink = false, bool IsReportToOthers = false);
        /// <summary>
        /// Update takes an own-leave flag and a report-to-others flag before the Leave itself.
        /// </summary>
        Leave Update(long organisationId, bool isOwnLeave, bool IsReportToOthers, Leave leave);
        Leave SetStatus(long organisationId, long leaveId, long leaveRequestStatus);
        Leave Delete(long organisationId, long id);
        IPagingList<Leave> GetPagedStaffLeaveRegisters(LeaveCriteria criteria);
        IList<StageSummary> GetLeaveTypes(long organisationId);
        List<Leave> GetLeaveRecordsByDateAndStaffIds(long organisationId, DateTime startDate, DateTime endDate, List<long> staffIds);
    }
}
