/*
 * Declares storage and queries for ResourcingEstimate records by project, stage, rate, staff and
 * date span, along with hours-per-day and allocation figures. Most members take organisationId
 * first; GetWeekNumbersForPeriod and the CacheHoursPerDayValue property do not. Estimates relate
 * to stage summaries through the members that take a StageResourcingSummary or its id, which pair
 * with IStageResourcingSummaryRepository. Several queries return DTO shapes such as
 * ResourcingEstimateByRate, ResourcingSummary and StaffAllocation rather than entities.
 */
using Bralario.Models;
using System;
using System.Collections.Generic;

namespace Bralario.Data.Abstract
{
    public interface IResourcingEstimatesRepository
    {

        /// <summary>
        /// Unlike the other members this is a property, so its setting belongs to the repository
        /// instance rather than to a single call.
        /// </summary>
        bool CacheHoursPerDayValue { get; set; }
        IList<ResourcingEstimate> GetByProjectId(long organisationId, long projectId);
        IList<ResourcingEstimateByRate> GetByProjectIdGroupedByRate(long organisationId, long projectId);
        IList<ResourcingEstimate> GetByProjectIds(long organisationId, List<long> projectIds);
        IList<ResourcingEstimate> GetByRateIdForDates(long organisationId, DateTime startDate, DateTime endDate, long rateId);
        IList<ResourcingEstimate> GetByStageId(long organisationId, long stageId);
        IList<ResourcingEstimate> GetByStageIdNoIncludes(long organisationId, long stageId);
        ResourcingEstimate Create(long organisationId, Action<ResourcingEstimate> onCreated);
        ResourcingEstimate Update(long organisationId, long id, Action<ResourcingEstimate> onUpdated);
        void Delete(long organisationId, long id);
        ResourcingEstimate GetById(long organisationId, long id);
        /// <summary>
        /// Returns unnamed Tuple&lt;long, decimal&gt; pairs, so callers read Item1 and Item2 by
        /// position. GetTotalHoursInSpan has the same shape and arguments.
        /// </summary>
        List<Tuple<long, decimal>> GetMaxAllocationInSpan(long organisationId, List<long> staffIds, DateTime startDate, DateTime endDate);
        List<Tuple<long, decimal>> GetTotalHoursInSpan(long organisationId, List<long> staffIds, DateTime startDate, DateTime endDate);
        /// <summary>
        /// rateId is nullable and staffId is optional with a default of null, so
        /// GetHoursPerDayForToday(orgId, null) is a valid call. GetHoursPerDay takes the same ids
        /// plus an explicit date, but staffId is required there.
        /// </summary>
        decimal GetHoursPerDayForToday(long organisationId, long? rateId, long? staffId = null);
        decimal GetHoursPerDay(long organisationId, long? rateId, long? staffId, DateTime date);
        List<long> GetUnAllocatedRates(long organisationId, long projectId);
        List<long> GetAssignedStaff(long organisationId, long projectId);
        List<ResourcingSummary> GetResourcingSummary(long organisationId, DateTime startDate, DateTime endDate, List<long> staffIds);
        decimal GetStaffMaxAllocation(long organisationId, long staffId, DateTime startDate, DateTime endDate);
        /// <summary>
        /// Returns a dictionary keyed by a long, each key mapping to a list of ResourcingSummary.
        /// GetResourcingSummary and GetLeaveSummary take their staffIds after the dates, but here
        /// staffIds comes before them, so positional calls must follow each signature.
        /// </summary>
        Dictionary<long, List<ResourcingSummary>> GetStaffUtilisation(long organisationId, List<long> staffIds, DateTime startDate, DateTime endDate);
        /// <summary>
        /// staffId comes after the dates here, unlike GetStaffMaxAllocation and GetDayWise, where
        /// it comes before them.
        /// </summary>
        List<long> GetProjectIdListByResource(long organisationId, DateTime startDate, DateTime endDate, long staffId);

        List<StaffAllocation> GetDayWise(long organisationId, long staffId, DateTime startDate, DateTime endDate);
        ResourcingEstimate GetByIdNoInclude(long organisationId, long id);
        List<ResourcingEstimate> GetAllForProject(long organisationId, long projectId);
        List<ResourcingEstimate> GetAllWithManualResourcingStage(long organisationId);
        List<ResourcingEstimate> GetLeaveResourcingEstimate(long organisationId, DateTime startDate, DateTime endDate, List<long> staffIds);
        List<ResourcingSummary> GetLeaveSummary(long organisationId, DateTime startDate, DateTime endDate, List<long> staffIds);
        List<long> GetStageIdListFromEstimates(long organisationId);
        /// <summary>
        /// staffId is nullable while projectId, stageId and rateId are not, and the summary is
        /// passed as an object rather than by id.
        /// </summary>
        void UpdateSummaryIdValue(long organisationId, StageResourcingSummary stageResoucingSummary,
            long projectId, long stageId, long? staffId, long rateId);
        IList<ResourcingEstimateByRate> GetDTOByStageId(long organisationId, long stageId);
        /// <summary>
        /// This and the next two members look estimates up by the id of a StageResourcingSummary
        /// rather than by stage.
        /// </summary>
        IList<ResourcingEstimateByRate> GetDTOByStageResourcingSummaryId(long organisationId, long stageResourcingSummaryId);
        int GetCountByStageResourcingSummaryId(long organisationId, long stageResourcingSummaryId);
        List<ResourcingEstimate> GetByStageResourcingSummaryId(long organisationId, long stageResourcingSummaryId);
        List<ResourcingEstimateWeeklyData> GetResourcingEstimateWeeklyHoursByStageId(long organisationId, long stageId);
        IList<ResourcingEstimate> GetByMultipleIds(long organisationId, List<long> ids);
        /// <summary>
        /// Takes only the two dates and no organisationId.
        /// </summary>
        List<ResourceWeek> GetWeekNumbersForPeriod(DateTime startDate, DateTime endDate);
    }
}
