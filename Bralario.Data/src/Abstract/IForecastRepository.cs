using System;
using System.Collections.Generic;
using Bralario.Models;

namespace Bralario.Data.Abstract
{
    public interface IForecastRepository
    {
        /// <summary>
        /// Create takes no Forecast, only a callback that receives the new Forecast to fill in. The
        /// second Update overload works the same way for an existing id.
        /// </summary>
        Forecast Create(long organisationId, Action<Forecast> onCreated);
        Forecast Update(long organisationId, Forecast forecast);
        Forecast Update(long organisationId, long id, Action<Forecast> onUpdated);
        void Delete(long organisationId, long id);
        /// <summary>
        /// This takes a projectId and, according to its name, updates project and stage data as
        /// part of a migration.
        /// </summary>
        void UpdateProjectAndStageForMigration(long organisationId, long projectId);

        /// <summary>
        /// Forecasts can be read by id, project or stage, alone or within a date range.
        /// GetByStageIdAndDate returns a single Forecast for one date.
        /// </summary>
        Forecast GetById(long organisationId, long id);
        IList<Forecast> GetByProjectId(long organisationId, long projectId);
        IList<Forecast> GetByStageId(long organisationId, long stageId);
        Forecast GetByStageIdAndDate(long organisationId, long stageId, DateTime forecastDate);
        IList<Forecast> GetByStageIdAndDateRange(long organisationId, long stageId, DateTime forecastStartDate, DateTime forecastEndDate);
        IList<Forecast> GetByProjectIdAndDateRange(long organisationId, long projectId, DateTime forecastStartDate, DateTime forecastEndDate);

        IList<Forecast> GetByDateRange(long organisationId, DateTime forecastStartDate, DateTime forecastEndDate);

        /// <summary>
        /// The totals start at fromDate and are grouped into one ForecastMonthTotal per month.
        /// </summary>
        List<ForecastMonthTotal> GetForecastTotalsFromDateGroupedByMonth(long organisationId, DateTime fromDate);

        /// <summary>
        /// The save call returns a string, and the download call takes a fileName string plus
        /// organisationId to fetch the report bytes back.
        /// </summary>
        string SaveForecastReportToBlob(long organisationId, byte[] forecastReport);
        byte[] DownloadForecastReportFromBlob(long organisationId, string fileName);

    }
}
