/*
 * Entity Framework repository for Forecast rows, scoped to one organisation in every query. Reads,
 * creates, updates and deletes work on the shared IPracticeDbContext and no method here calls
 * SaveChanges, so the caller commits the changes. Two blob methods keep a single forecast report
 * per organisation: saving clears the set before uploading, and downloading clears it afterwards.
 * The migration method derives stage and project dates from existing forecasts, through the Stages
 * and Projects repositories of the unit of work.
 */
using Bralario.Data.Abstract;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Entity;
using Bralario.L10n;
using System.Data.Entity.SqlServer;
using Bralario.Infrastructure.Abstract;
using System.IO;
using System.ComponentModel.DataAnnotations;

namespace Bralario.Data.Concrete
{
    public class ForecastRepository : EfRepository<IPracticeDbContext, Forecast>, IForecastRepository
    {
        /// <summary>
        /// Used only by the migration method, to reach the Stages and Projects repositories.
        /// </summary>
        private IDatabaseUnitOfWork databaseUnitOfWork;
        /// <summary>
        /// Supplies the per-organisation blob set that holds exported forecast reports.
        /// </summary>
        private IPracticeBlobContext blobContext;

        public ForecastRepository(IPracticeDbContext context, IDatabaseUnitOfWork databaseUnitOfWork, IPracticeBlobContext blobContext) : base(context)
        {
            this.databaseUnitOfWork = databaseUnitOfWork;
            this.blobContext = blobContext;
        }

        /// <summary>
        /// Also filters on organisation, so an id that belongs to another organisation returns
        /// null.
        /// </summary>
        public Forecast GetById(long organisationId, long id)
        {
            Forecast forecast = this.Context.Forecasts.Where(item =>
                item.Id == id &&
                item.OrganisationId == organisationId).FirstOrDefault();

            return forecast;
        }

        /// <summary>
        /// Ordered by stage, then by date, so each stage's forecasts sit together in date order.
        /// </summary>
        public IList<Forecast> GetByProjectId(long organisationId, long projectId)
        {
            IList<Forecast> forecasts = this.Context.Forecasts.Where(item =>
                item.ProjectId == projectId &&
                item.OrganisationId == organisationId).OrderBy(p => p.StageId).ThenBy(p => p.Date).ToList();

            return forecasts;
        }

        public IList<Forecast> GetByStageId(long organisationId, long stageId)
        {
            IList<Forecast> forecasts = this.Context.Forecasts.Where(item =>
                item.StageId == stageId &&
                item.OrganisationId == organisationId).OrderBy(s => s.Date).ToList();

            return forecasts;
        }

        /// <summary>
        /// Date is compared for exact equality, time of day included, so a stored value with a
        /// different time does not match.
        /// </summary>
        public Forecast GetByStageIdAndDate(long organisationId, long stageId, DateTime forecastDate)
        {
            Forecast forecast = this.Context.Forecasts.Where(item =>
                item.StageId == stageId &&
                item.OrganisationId == organisationId &&
                item.Date == forecastDate).FirstOrDefault();

            return forecast;
        }

        /// <summary>
        /// Both bounds are inclusive; an end date at midnight leaves out later times on that day.
        /// </summary>
        public IList<Forecast> GetByStageIdAndDateRange(long organisationId, long stageId, DateTime forecastStartDate, DateTime forecastEndDate)
        {
            IList<Forecast> forecasts = this.Context.Forecasts.Where(item =>
                item.StageId == stageId &&
                item.OrganisationId == organisationId
                && item.Date >= forecastStartDate
                && item.Date <= forecastEndDate).OrderBy(line => line.Date).ToList();

            return forecasts;
        }

        public IList<Forecast> GetByProjectIdAndDateRange(long organisationId, long projectId, DateTime forecastStartDate, DateTime forecastEndDate)
        {
            IList<Forecast> forecasts = this.Context.Forecasts.Where(item =>
                item.ProjectId == projectId &&
                item.OrganisationId == organisationId && 
                item.Date >= forecastStartDate 
                && item.Date <= forecastEndDate).OrderBy(line => line.StageId).ThenBy(line => line.Date).ToList();

            return forecasts;
        }

        /// <summary>
        /// No ordering is applied, so rows come back in the database's order.
        /// </summary>
        public IList<Forecast> GetByDateRange(long organisationId, DateTime forecastStartDate, DateTime forecastEndDate)
        {
            IList<Forecast> forecasts = this.Context.Forecasts.Where(item =>
                item.OrganisationId == organisationId
                && item.Date >= forecastStartDate
                && item.Date <= forecastEndDate).ToList();

            return forecasts;
        }

        /// <summary>
        /// The callback runs before Add, so it sees OrganisationId already set and its values are
        /// in place when the entity becomes tracked.
        /// </summary>
        public Forecast Create(long organisationId, Action<Forecast> onCreated)
        {
            Forecast forecast = new Forecast { OrganisationId = organisationId };
            onCreated(forecast);
            this.Context.Forecasts.Add(forecast);
            return forecast;
        }

        /// <summary>
        /// SingleOrDefault throws if more than one row matches; a missing id, or one owned by
        /// another organisation, raises KeyNotFoundException. The callback changes the tracked
        /// entity directly.
        /// </summary>
        public Forecast Update(long organisationId, long id, Action<Forecast> onUpdated)
        {
            Forecast forecast = this.Context.Forecasts.Where(item => item.OrganisationId == organisationId).SingleOrDefault(item => item.Id == id);
            if (forecast == null)
                throw new KeyNotFoundException(Strings.RecordNotFound);

            onUpdated(forecast);
            return forecast;
        }

        /// <summary>
        /// Only Amount, Date, ProjectId and StageId are copied from the passed object; any other
        /// values it carries are ignored.
        /// </summary>
        public Forecast Update(long organisationId, Forecast forecast)
        {
            Forecast currentForecast = this.Context.Forecasts.Where(item => item.OrganisationId == organisationId).SingleOrDefault(item => item.Id == forecast.Id);
            if (currentForecast == null)
                throw new KeyNotFoundException(Strings.RecordNotFound);
            currentForecast.Amount = forecast.Amount;
            currentForecast.Date = forecast.Date;
            currentForecast.ProjectId = forecast.ProjectId;
            currentForecast.StageId = forecast.StageId;
            return currentForecast;
        }

        /// <summary>
        /// A missing id is ignored silently rather than raising an error.
        /// </summary>
        public void Delete(long organisationId, long id)
        {
            Forecast forecast = this.Context.Forecasts.Where(item => item.OrganisationId == organisationId).SingleOrDefault(item => item.Id == id);
            if (forecast != null)
                this.Context.Forecasts.Remove(forecast);
        }

        /// <summary>
        /// Sums expected amounts per calendar month from fromDate onward, skipping forecasts whose
        /// stage is Complete or Lost. Each amount is weighted by the stage's SuccessFactor, e.g.
        /// 1000 at 0.5 counts as 500.
        /// </summary>
        public List<ForecastMonthTotal> GetForecastTotalsFromDateGroupedByMonth(long organisationId, DateTime fromDate)
        {
            var monthNameAsc = this.Context.Forecasts
                .Where(item => item.OrganisationId == organisationId
                            && item.Date >= fromDate
                            && item.Stage.StatusTypeId != (long)WellKnownConstants.StatusType.Complete
                            && item.Stage.StatusTypeId != (long)WellKnownConstants.StatusType.Lost)
                .Include(f => f.Stage)
                .Select(line => new { line.Date, Amount = line.Amount * line.Stage.SuccessFactor })
                .GroupBy(line => new { Date = SqlFunctions.DateAdd("month", SqlFunctions.DateDiff("month", DateTime.MinValue, line.Date), DateTime.MinValue) })
                .Select(grp => new { Month = grp.Key.Date, Total = grp.Sum(f => f.Amount) })
                .ToList()
                .Select(f => 
                           new ForecastMonthTotal()
                           {
                               Date = (DateTime) f.Month,
                               Total = f.Total
                           }).ToList();

            return monthNameAsc;
        }

        /// <summary>
        /// Every blob already in the organisation's set is deleted before the upload, so the set
        /// holds only the latest report. The returned name depends only on organisationId.
        /// </summary>
        public string SaveForecastReportToBlob(long organisationId, byte[] forecastReport)
        {
            string reportExportContainerName = string.Format(Strings.ForecastReportBlobContainerName, organisationId);
            var filename = string.Format(Strings.ForecastReportBlobFileName, organisationId);
            IBlobSet blobSet = blobContext.ForecastReportSet(organisationId);

            //Delete previous content from container
            foreach (string blobName in blobSet.GetContents())
                blobSet.Delete(blobName);

            blobSet.UploadFromBytes(filename, filename, forecastReport, null);

            return filename;
        }

        /// <summary>
        /// Copies the blob into memory and returns its bytes, then empties the organisation's set,
        /// so after a download nothing is left until the next save.
        /// </summary>
        public byte[] DownloadForecastReportFromBlob(long organisationId, string fileName)
        {
            IBlobSet blobSet = blobContext.ForecastReportSet(organisationId);
            List<byte> result = new List<byte>();
            using (MemoryStream stream = new MemoryStream())
            {
                blobSet.DownloadToStream(fileName, stream);
                // Rewinds so reading starts at the first byte, whatever position the download
                // left.
                stream.Position = 0;

                // Reads in 250-byte chunks and stops after the first short read: 600 bytes read as
                // 250, 250 and 100. When the length is an exact multiple, one extra read returns 0
                // and adds nothing.
                byte[] buffer = new byte[250];
                int read;
                do
                {
                    read = stream.Read(buffer, 0, buffer.Length);
                    if (read > 0)
                        result.AddRange(buffer.Take(read));
                } while (read >= buffer.Length);
            }

            //After downloading a file, delete it
            foreach (string blobName in blobSet.GetContents())
                blobSet.Delete(blobName);
            
            return result.ToArray();
        }

        /// <summary>
        /// For a migrated project, marks stages that have forecasts as Custom with dates spanning
        /// those forecasts, marks stages without forecasts as RepeatTotalAmount, and widens the
        /// project to cover the stage dates.
        /// </summary>
        public void UpdateProjectAndStageForMigration(long organisationId, long projectId)
        {
            // Groups the project's forecasts by stage; forecasts whose stage is not among the
            // migration stages are skipped below.
            IEnumerable<IGrouping<long, Forecast>> forecasts = GetByProjectId(organisationId, projectId).GroupBy(f => f.StageId);
            // Keyed by stage id; each stage handled in the loop is removed, so whatever remains
            // afterwards has no forecasts.
            Dictionary<long, Stage> needDatesUpdate = databaseUnitOfWork.Stages.GetByProjectForMigration(organisationId, projectId).ToDictionary(s => s.Id, s => s);

            // With no forecasts at all, every stage falls back to RepeatTotalAmount and no dates
            // are changed.
            if (!forecasts.Any())
            {
                foreach (var stage in needDatesUpdate.Values)
                {
                    stage.ForecastDistributionTypeId = (long)ForecastDistributionType.RepeatTotalAmount;
                }
            }
            else
            {
                // DateTime.MinValue serves as the not-yet-set marker for both project bounds.
                DateTime minProjectDate = DateTime.MinValue;
                DateTime maxProjectDate = DateTime.MinValue;

                List<Stage> updatedStages = new List<Stage>();

                foreach (var group in forecasts)
                {
                    if (needDatesUpdate.ContainsKey(group.Key))
                    {
                        Stage stage = needDatesUpdate[group.Key];
                        stage.ForecastDistributionTypeId = (long)ForecastDistributionType.Custom;

                        // A group always has at least one forecast, so First and Last both return
                        // a value.
                        List<Forecast> stageForecasts = group.OrderBy(f => f.Date).ToList();
                        stage.StartDate = stageForecasts.FirstOrDefault().Date;
                        stage.EndDate = stageForecasts.LastOrDefault().Date;

                        // One forecast, or several on the same date, gives a zero-length stage;
                        // the end moves one month on, e.g. 1 May to 1 June.
                        if (stage.StartDate == stage.EndDate)
                        {
                            stage.EndDate = stage.EndDate.Value.AddMonths(1);
                        }

                        if (minProjectDate == DateTime.MinValue || minProjectDate > stage.StartDate)
                            minProjectDate = stage.StartDate.Value;

                        if (maxProjectDate == DateTime.MinValue || maxProjectDate < stage.EndDate)
                            maxProjectDate = stage.EndDate.Value;

                        updatedStages.Add(stage);
                        // Removing the handled stage means the fallback below touches only stages
                        // without forecasts.
                        needDatesUpdate.Remove(stage.Id);
                    }
                }

                //In case that there are stages with no forecasts
                if (needDatesUpdate.Values.Any())
                {
                    foreach (var stage in needDatesUpdate.Values)
                    {
                        stage.ForecastDistributionTypeId = (long)ForecastDistributionType.RepeatTotalAmount;
                    }
                }

                // If no group matched a migrated stage, both bounds stay DateTime.MinValue and the
                // project dates are left as they are.
                if (updatedStages.Any())
                {
                    // Looked up by projectId alone, without organisationId.
                    Project project = databaseUnitOfWork.Projects.GetById(projectId);

                    // Overwrites the project span with the earliest stage start and latest stage
                    // end found above.
                    project.StartDate = minProjectDate ;
                    project.EndDate = maxProjectDate;
                }
            }
        }

    }
}
