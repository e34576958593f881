/*
 * Declares the resourcing contract for staff allocation against stages and projects. It covers
 * utilisation and over-allocation checks over date ranges, full recalculation by stage or project,
 * creating, splitting, re-dating and validating ResourcingEstimate rows, and assigning or removing
 * staff and roles on a stage resourcing summary. Several methods that change an estimate take a
 * caller-owned List<ValidationResult<ResourcingEstimate>> for messages, beside their return value.
 * Recalculation entry points take a WellKnownConstants.ResourcingRecalculationSource with a
 * default, so callers that don't pass one are tagged by that default.
 */
using Bralario.Infrastructure;
using Bralario.Models;
using System;
using System.Collections.Generic;

namespace Bralario.Business.Practice.Abstract
{
    public interface IResourcingService
    {
        /// <summary>
        /// primaryRateInPrimaryOffice is a required bool, so every caller must choose between the
        /// two lookups.
        /// </summary>
        IList<Contact> GetActiveStaffForRate(long orgnaisationId, long officeId, long rateId, bool primaryRateInPrimaryOffice);

        ResourcingEstimate GetById(long organisationId, long id);

        /// <summary>
        /// hoursToAllocate is one decimal applied across the list of staffIds for the whole
        /// startDate to endDate range.
        /// </summary>
        List<StaffUtilisationAfterAllocation> GetStaffUtilisationAfterAllocation(long organisationId, List<long> staffIds, decimal hoursToAllocate, DateTime startDate, DateTime endDate);

        void UpdateStageResourcingFromRate(long organisationId, long stageId, long rateId, decimal utilisation);

        void RemoveStaff(long organisationId, long stageResourcingSummaryId, decimal hoursToDeallocate, bool removeRole);

        void RemoveRoleByResourcingEstimate(long organisationId, ResourcingEstimate currentEstimate, decimal hoursToDeallocate);

        List<ResourcingSummary> GetResourcingSummary(long organisationId, DateTime startDate, DateTime endDate, List<long> staffIds);

        decimal GetStaffMaxAllocation(long organisationId, long staffId, DateTime startDate, DateTime endDate);

        void DetermineResourceOverAllocation(long organisationId, List<ProjectForecastHeader> projects);

        void AssignTotalStaffHoursInStage(long organisationId, long projectId, ForecastWorkBreakdown workBreakdown);

        void AssignStageWorkingDays(long organisationId, ForecastWorkBreakdown workBreakdown);

        /// <summary>
        /// rateId and staffId are both nullable, so callers may supply either, both or neither.
        /// </summary>
        decimal GetTotalStaffHoursInStage(long organisationId, long? rateId, long? staffId, DateTime startDate, DateTime endDate);

        /// <summary>
        /// Takes no organisationId or ids and works only on its four arguments: the date range,
        /// hours per day and allocated hours.
        /// </summary>
        decimal GetPercentForHours(DateTime startDate, DateTime endDate, decimal hoursPerDay, decimal allocatedHours);

        List<long> GetProjectIdListByResource(long organisationId, DateTime startDate, DateTime endDate, long staffId);

        List<StaffAllocation> GetDayWiseAllocation(long organisationId, long staffId, DateTime startDate, DateTime endDate);

        /// <summary>
        /// Takes several date ranges plus an overall minDate and maxDate, and returns one tuple per
        /// result of start, end and a list of long ids.
        /// </summary>
        List<Tuple<DateTime, DateTime, List<Int64>>> GetOverallocatedStaff(long organisationId, List<long> staffIds, List<Tuple<DateTime, DateTime>> dateRanges, DateTime minDate, DateTime maxDate);

        /// <summary>
        /// allResourceConfigLines and allStagesInProject default to null, and source defaults to
        /// EditTask.
        /// </summary>
        void CalculateResourcingByStage(long organisationId, Stage stage, List<ResourcingConfiguration> allResourceConfigLines = null, List<Stage> allStagesInProject = null, WellKnownConstants.ResourcingRecalculationSource source = WellKnownConstants.ResourcingRecalculationSource.EditTask);

        void ResetResourcingFromBudget(long organisationId, long projectId);

        /// <summary>
        /// useCacheForHoursPerDay defaults to false and source defaults to UserAccess.
        /// </summary>
        void CalculateResourcingSlow(long organisationId, long projectId, bool useCacheForHoursPerDay = false, WellKnownConstants.ResourcingRecalculationSource source = WellKnownConstants.ResourcingRecalculationSource.UserAccess);

        IList<ResourcingEstimate> GetByProjectId(long organisationId, long projectId);

        IList<ResourcingEstimateByRate> GetByProjectIdGroupedByRate(long organisationId, long projectId);

        IList<ResourcingEstimate> GetByProjectIds(long organisationId, List<long> projectIds);

        void ResetRateVariationCacheForTesting();

        void UpdateRole(long organisationId, long projectId, long resourcingEstimateId, bool isBudgetAutoCalculated, decimal utilisationChange, long staffId, decimal maxHoursToAllocate, long rateId);

        List<ResourcingEstimate> GetLeaveResourcingEstimates(long id, DateTime firstDate, DateTime dateTime, List<long> staffIds);

        List<ResourcingSummary> GetLeaveSummary(long organisationId, DateTime startDate, DateTime endDate, List<long> staffIds);

        /// <summary>
        /// staffId is nullable, so an estimate can be created with only a rateId and no staff
        /// member.
        /// </summary>
        ResourcingEstimate CreateResourcingEstimate(long organisationId, long stageId, DateTime startDate, DateTime endDate, long stageResourcingSummaryId, long rateId, long? staffId, decimal utilisation);

        List<StageResourceSummaryDTO> GetStageResourcingSummariesWithDetails(long organisationId, long stageId, bool includeResouringEstimatates);

        StageResourcingSummary GetStageResourcingSummaryById(long organisationId, long stageId);

        int GetResourcingEstimateCountByStageResourcingSummaryId(long organisationId, long stageResourcingSummaryId);

        List<ResourcingEstimate> GetByStageResourcingSummaryId(long organisationId, long stageResourcingSummaryId);

        /// <summary>
        /// isSplit, percentToAssign and splitId are all required, even when no split is made.
        /// </summary>
        void AssignStaffToResourcingEstimates(long organisationId, long stageResourceSummaryId, long staffId, bool isSplit, decimal percentToAssign, int splitId);

        /// <summary>
        /// messages is a list the caller passes in, so any validation results added to it are seen
        /// by the caller after the call, alongside the returned estimate.
        /// </summary>
        ResourcingEstimate SplitUpResourcingEstimate(long organisationId, long resourcingEstimateId, int splitId, decimal percentToSplitOff, DateTime startDate, DateTime endDate, List<ValidationResult<ResourcingEstimate>> messages);

        /// <summary>
        /// This overload finds the estimate by Id, while the next one takes an already-loaded
        /// ResourcingEstimate and no organisationId.
        /// </summary>
        ResourcingEstimate UpdateResourcingEstimateDates(long organisationId, long Id, DateTime startDate, DateTime endDate, List<ValidationResult<ResourcingEstimate>> messages);

        ResourcingEstimate UpdateResourcingEstimateDates(ResourcingEstimate estimate, DateTime startDate, DateTime endDate, List<ValidationResult<ResourcingEstimate>> messages);

        /// <summary>
        /// Unlike the update methods, these validators return their results as a new list instead
        /// of filling one that is passed in.
        /// </summary>
        List<ValidationResult<ResourcingEstimate>> ValidateResourcingEstimateNotOutsideStage(long organisationId, ResourcingEstimate estimate);

        List<ValidationResult<ResourcingEstimate>> ValidateResourcingEstimateNotOverlappingSiblings(long organisationId, ResourcingEstimate estimate);

        ResourcingEstimateByRate UpdateResourceEstimate(long organisationId, ResourcingEstimate source, List<ValidationResult<ResourcingEstimate>> messages);

        void RemoveRole(long organisationId, long stageResourcingSummaryId, decimal hoursToDeallocate);

        List<ResourcingEstimateWeeklyData> GetStageResourceSummaryWeeklyHoursByStageId(long organisationId, long stageId);

        /// <summary>
        /// The week is given as weekNo plus year, and the change as originalHours and newHours,
        /// across every id in resourcingEstimateIds.
        /// </summary>
        ResourcingEstimate UpdateWeeklyHours(long organisationId, int weekNo, int year, decimal originalHours, decimal newHours, List<long> resourcingEstimateIds, bool isSplit, int splitId, decimal splitPercent);
    }
}
