/*
 * Declares the forecasting contract: reading forecasts and graph data, recalculating forecasts and
 * resourcing, and changing project, phase, stage or task dates and values. Almost every member
 * takes the organisation id first. The update members return a ProjectForecastHeader, and several
 * take an optional ProjectCriteria that defaults to null. A forecast report can also be stored as
 * bytes with SaveForecastReportToBlob, which returns a string, and read back by
 * DownloadForecastReportFromBlob, which takes a file name string.
 */
using System;
using System.Collections.Generic;
using Bralario.Business.Practice.Models;
using Bralario.Data;
using Bralario.Data.Concrete;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Models;
using Bralario.Models;

namespace Bralario.Business.Practice.Abstract
{
    public interface IForecastService
    {
        List<Forecast> GetForecasts(long organisationId);
        /// <summary>
        /// The resourcing graph also filters by a rate id, while the forecast graph below takes
        /// only the organisation and date range.
        /// </summary>
        List<ResourcingGraph> GetResourceGraphData(long organisationId, DateTime startDate, DateTime endDate, long rateId);
        List<ForecastGraph> GetForecastGraphData(long organisationId, DateTime startdate, DateTime endDate);
        List<Forecast> GetByStageIdAndDateRange(long organisationId, long stageId, DateTime forecastStartDate, DateTime forecastEndDate);
        List<Forecast> GetByStageId(long organisationId, long stageId);
        List<Forecast> GetByProjectIdAndDateRange(long organisationId, long projectId, DateTime forecastStartDate, DateTime forecastEndDate);
        void CalculateResourceConfiguration(long organisationId, DateTime configDate);
        /// <summary>
        /// This overload takes no organisation id, unlike RecalculateForecast on the next line.
        /// </summary>
        void RecalculateForecasts(bool forceRecalculate);
        void RecalculateForecast(long organisationId, bool forceRecalculate);
        /// <summary>
        /// Three parameters are optional. includeNoDates defaults to false, source defaults to
        /// RecalculateResourcingJob, and includeForecastRecalc defaults to false, so a call with
        /// only the organisation id uses those values.
        /// </summary>
        void RecalculateProjectResourcing(long organisationId, bool includeNoDates = false, WellKnownConstants.ResourcingRecalculationSource source = WellKnownConstants.ResourcingRecalculationSource.RecalculateResourcingJob, bool includeForecastRecalc = false);
        /// <summary>
        /// Of the date-update members, only this project-level one takes includeWorkBreakdown.
        /// </summary>
        ProjectForecastHeader UpdateProjectDates(long organisationId, long projectId, DateTime startDate, DateTime endDate, bool includeWorkBreakdown, ProjectCriteria projectCriteria=null);
        ProjectForecastHeader UpdatePhaseDates(long organisationId, long phaseId, DateTime startDate, DateTime endDate, ProjectCriteria projectCriteria = null);
        ProjectForecastHeader UpdateStageDates(long organisationId, long stageId, DateTime startDate, DateTime endDate, ProjectCriteria projectCriteria = null);
        /// <summary>
        /// rateIdToBeAdded is nullable, so a caller may pass null when there is no rate to add.
        /// </summary>
        ProjectForecastHeader UpdateStage(long organisationId, Stage updatedStage, long? rateIdToBeAdded, ProjectCriteria projectCriteria = null);
        ProjectForecastHeader UpdateStageForecast(long organisationId, long stageId, long forecastId, DateTime date, decimal amount);
        /// <summary>
        /// projectId is nullable and sits alongside an isNewProject flag and a project name.
        /// </summary>
        ProjectForecastHeader UpdateForecast(long organisationId, long? projectId, bool isNewProject, string projectName, long statusId, decimal forecastFee, bool includeWorkBreakdown, DateTime startDate, DateTime endDate, long projectTypeId, bool getMonthlyTotals, ProjectCriteria projectCriteria = null);
        ProjectForecastHeader UpdateStageForecastDistributionOption(long organisationId, long stageId, long forecastDistributionOptionId);
        ProjectForecastHeader GetUpdatedProjectHeader(long organisationId, long projectId, bool includeWorkBreakdown, ProjectCriteria projectCriteria = null);
        string SaveForecastReportToBlob(long organisationId, byte[] forecastReport);
        byte[] DownloadForecastReportFromBlob(long organisationId, string fileName);
        void CopyCurrentPerDayValueToPastMonths(long organisationId);
        void SetAutoBudgetFalseForNonProposalProjects(long organisationId);
        List<Forecast> CalculateForecastSlow(long organisationId, long projectId);
        /// <summary>
        /// Unlike the members around it, this one returns nothing. The caller supplies the Stage, a
        /// ProjectFinancialsCalculator and the organisation's time zone id string.
        /// </summary>
        void CalculateForecastForStage(long organisationId, Stage stage, ProjectFinancialsCalculator projectFinancialsCalculator, string organisationTimeZoneId);
        void SetProjectToDeliveryMode(long organisationId, long projectId);
        ProjectForecastHeader UpdateTask(long organisationId, Bralario.Models.Task updatedTask, ProjectCriteria projectCriteria);
    }
}
