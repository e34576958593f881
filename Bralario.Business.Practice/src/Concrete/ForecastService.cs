/*
 * Keeps revenue forecasts, monthly per-rate resourcing configurations and the stage, phase, task
 * and project dates and fees they depend on in step for one organisation at a time. Most edit
 * methods change records inside an explicit database transaction, append an audit line through
 * _table, queue stage forecast and resourcing recalculation on _db, and return a
 * ProjectForecastHeader rebuilt by GetForecastProjectHeader. The batch path RecalculateForecasts →
 * RecalculateForecast first rebuilds resourcing configurations with
 * CalculateResourceConfiguration. It then runs RecalculateProjectResourcing, which recalculates
 * each project's resourcing, forecast (CalculateForecastSlow → CalculateForecastForStage) and
 * resourcing summary. The graph methods turn invoices, forecasts and configurations into per-day
 * chart points. Every method shares the one _db unit of work, whose SuppressAPITasks flag and
 * Reset calls are toggled around saves.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Linq;
using System.IO;
using System.ComponentModel.DataAnnotations;
using System.Xml.Serialization;
using Bralario.Business.Practice.Abstract;
using Bralario.Data.Abstract;
using Bralario.Infrastructure;
using Bralario.L10n;
using Bralario.Models;
using Bralario.Data.Concrete;
using Bralario.Business.Practice.Models;
using Bralario.Identity.Abstract;

namespace Bralario.Business.Practice.Concrete
{
    /// <summary>
    /// Plan-specific branches read SecurityMatrix(organisationId).ProductTypeId, which comes from
    /// the base class built from the injected ISecurityService: 450 and 400 take the Professional
    /// branches, and 550 and 500 take the Premium branches. Any other product type falls through
    /// those branches unchanged.
    /// </summary>
    public class ForecastService : BaseSecurityService, IForecastService
    {
        /// <summary>
        /// _db carries every entity read, write, transaction, queue call and Reset in this class.
        /// _table is used only to add ProjectAudits entries, through a separate unit of work from
        /// _db.
        /// </summary>
        private readonly IDatabaseUnitOfWork _db;
        private readonly ITableUnitOfWork _table;
        private IProjectsService projectsService;
        private IStageService stageService;
        private ITaskService taskService;
        private IOrganisationsService organisationService;
        private IWorkBreakdownService workBreakdownService;
        private IPhaseService phaseService;
        private IResourcingEstimateService resourcingEstimateService;
        private IResourcingService resourcingService;
        private IProjectStatusService projectStatusService;
        private IProjectResourcingSummaryCalcService projectResourcingSummaryCalcService;
        private IUserIdentityService userIdentityService;
        private IElasticService elasticService;

        // average working days per month: 365 days * 5 / 7 / 12
        private const decimal AverageWorkingDaysPerMonth = 21.726190476190476190476190476M;

        /// <summary>
        /// The constructor only stores the injected services and hands the security service to the
        /// base class. Nothing is loaded here, so each method fetches its own organisation,
        /// project, stage or task by id.
        /// </summary>
        public ForecastService(
            IDatabaseUnitOfWork db,
            ITableUnitOfWork table,
            ISecurityService security,
            IProjectsService projectsService,
            IStageService stageService,
            ITaskService taskService,
            IOrganisationsService organisationService,
            IWorkBreakdownService workBreakdownService,
            IPhaseService phaseService,
            IResourcingEstimateService resourcingEstimateService,
            IProjectStatusService projectStatusService,
            IProjectResourcingSummaryCalcService projectResourcingSummaryCalcService,
            IResourcingService resourcingService,
            IUserIdentityService userIdentityService,
            IElasticService elasticService)
            : base(security)
        {
            _db = db;
            _table = table;
            this.projectsService = projectsService;
            this.stageService = stageService;
            this.taskService = taskService;
            this.organisationService = organisationService;
            this.workBreakdownService = workBreakdownService;
            this.phaseService = phaseService;
            this.resourcingEstimateService = resourcingEstimateService;
            this.projectStatusService = projectStatusService;
            this.projectResourcingSummaryCalcService = projectResourcingSummaryCalcService;
            this.resourcingService = resourcingService;
            this.userIdentityService = userIdentityService;
            this.elasticService = elasticService;
        }

        /// <summary>
        /// Returns forecast rows dated from the first day of the current month, measured in the
        /// organisation's own time zone, up to DateTime.MaxValue, so months before the current
        /// local month are excluded.
        /// </summary>
        public List<Forecast> GetForecasts(long organisationId)
        {
            var org = _db.Organisations.GetById(organisationId);
            return _db.Forecasts.GetByDateRange(organisationId, DateTime.UtcNow.AsLocalTime(org.TimeZoneId).FirstDayOfMonth(), DateTime.MaxValue).ToList();
        }

        public List<Forecast> GetByStageIdAndDateRange(long organisationId, long stageId, DateTime forecastStartDate,
            DateTime forecastEndDate)
        {
            // Passes the range straight to the repository and materialises it into a list.
            // UpdateStageForecast uses it for the rows of one month, and CalculateForecastForStage
            // uses it for the rows from the current month onwards.
            return _db.Forecasts.GetByStageIdAndDateRange(organisationId, stageId, forecastStartDate,
                forecastEndDate).ToList();
        }

        /// <summary>
        /// The project-level form of the stage query above: all forecast rows of the project within
        /// the range, copied into a list.
        /// </summary>
        public List<Forecast> GetByProjectIdAndDateRange(long organisationId, long projectId, DateTime forecastStartDate, DateTime forecastEndDate)
        {
            return _db.Forecasts.GetByProjectIdAndDateRange(organisationId, projectId, forecastStartDate,
                forecastEndDate).ToList();
        }

        /// <summary>
        /// Returns every forecast row of the stage with no date filter, copied into a list.
        /// </summary>
        public List<Forecast> GetByStageId(long organisationId, long stageId)
        {
            return _db.Forecasts.GetByStageId(organisationId, stageId).ToList();
        }
 
        /// <summary>
        /// Builds one point per day from startDate up to but not including endDate: a start on the
        /// 1st and an end on the 31st of the same month give (end − start).Days = 30 points. Each
        /// point carries the staff count configured for the rate in that day's month. It also
        /// carries the sum of Percent × Stage.SuccessFactor over the estimates whose range covers
        /// the day.
        /// </summary>
        public List<ResourcingGraph> GetResourceGraphData(long organisationId, DateTime startDate, DateTime endDate, long rateId)
        {
            var result = new List<ResourcingGraph>();
            // Estimates for the whole range are read once and then filtered in memory for each
            // day, so the day loop runs no further estimate queries.
            var resourceEstimates = _db.ResourcingEstimates.GetByRateIdForDates(organisationId, startDate, endDate, rateId);

            int numberOfDates = (endDate - startDate).Days;
            // lastmonth starts at DateTime.MinValue, so the first day always differs from it and
            // triggers a baseline lookup. After that the baseline is read again only when the loop
            // crosses into a new month, so a range touching three months does three lookups.
            DateTime lastmonth = DateTime.MinValue;
            int staffBaseLine = 0;
            for (int i = 0; i < numberOfDates; i++)
            {
                DateTime resourceDate = startDate.AddDays(i);
                if (lastmonth != resourceDate.FirstDayOfMonth())
                {
                    lastmonth = resourceDate.FirstDayOfMonth();
                    staffBaseLine = this.GetStaffBaselineForDate(organisationId, rateId, lastmonth);
                }
                
                // StartDate.Value and EndDate.Value require every returned estimate to carry both
                // dates; a missing date throws InvalidOperationException here.
                var resourceEstimatesForDate = resourceEstimates.Where(x => resourceDate.IsBetween(x.StartDate.Value, x.EndDate.Value)).ToList();
                decimal numResource = 0;
                if (resourceEstimatesForDate != null)
                {
                    // Two estimates covering the day, one with Percent 100 on a stage with
                    // SuccessFactor 0.5 and one with Percent 50 on a stage with SuccessFactor 1,
                    // give 100 × 0.5 + 50 × 1 = 100 for that day.
                    numResource = resourceEstimatesForDate.Select(x => x.Percent * x.Stage.SuccessFactor).Sum();
                }

                result.Add(new ResourcingGraph()
                {
                    StaffBaseLine = staffBaseLine,
                    Date = resourceDate,
                    Resources = numResource
                });
            }

            return result;
        }

        /// <summary>
        /// Returns the StaffCount of the configuration the repository finds for the rate at
        /// currentMonth, or 0 when there is none, so months without a configuration plot a zero
        /// baseline.
        /// </summary>
        private int GetStaffBaselineForDate(long organisationId, long rateId, DateTime currentMonth)
        {
            int staffBaseLine = 0;
            
            var resourceConfiguration = _db.ResourcingConfigurations.GetForRateByDate(organisationId, rateId, currentMonth);
            if (resourceConfiguration != null)
            {
                staffBaseLine = resourceConfiguration.StaffCount;
            }

            return staffBaseLine;
        }

        /// <summary>
        /// Produces a per-day revenue and cost series for every calendar month from startDate's
        /// month through endDate's month. Months before the organisation's current local month take
        /// revenue from invoice totals, while the current and later months take it from forecast
        /// totals. The cost comes from that month's resourcing configurations.
        /// </summary>
        public List<ForecastGraph> GetForecastGraphData(long organisationId, DateTime startDate, DateTime endDate)
        {
            var result = new List<ForecastGraph>();
            var organisation = _db.Organisations.GetById(organisationId);
            // Invoice totals start at startDate while forecast totals start at the current local
            // month, matching the past and future split made inside the loop.
            var invoiceTotals = _db.Invoices.GetInvoiceTotalsFromDateGroupedByMonth(organisationId, startDate);
            var forecastTotals = _db.Forecasts.GetForecastTotalsFromDateGroupedByMonth(organisationId, DateTime.UtcNow.AsLocalTime(organisation.TimeZoneId).FirstDayOfMonth());

            // Months are counted inclusively: a start in October and an end in February of the
            // following year give (1 × 12) + 2 − 10 + 1 = 5 months.
            var monthsDiff = ((endDate.Year - startDate.Year) * 12) + endDate.Month - startDate.Month + 1;

            DateTime currentMonthInTimeZone = DateTime.UtcNow.AsLocalTime(organisation.TimeZoneId).FirstDayOfMonth();
            
            for (int i = 0; i < monthsDiff; i++)
            {
                // AddMonths keeps startDate's day and time, clamping to the month's last day where
                // needed, so loopMonth is a first-of-month date only when startDate is one. This
                // value is also the RevenueDate of every point emitted for the month.
                var loopMonth = startDate.AddMonths(i);

                // find any total invoices for this month
                decimal monthRevenue = decimal.Zero;

                // Only a month strictly before the current local month counts as past; the current
                // month itself takes the forecast branch below.
                if (loopMonth < currentMonthInTimeZone)
                {
                    // this month is in the past - use invoices as the total revenue
                    var invoiceTotal = invoiceTotals.Where(inv => inv.Date.Month == loopMonth.Month && inv.Date.Year == loopMonth.Year).FirstOrDefault();
                    if (invoiceTotal != null)
                    {
                        monthRevenue = invoiceTotal.NetInvoiceTotalExTax + 0;
                    }
                }
                else
                {
                    // this month is in the future - use the forecast as the total revenue
                    if (forecastTotals != null)
                    {
                        // Totals are matched on month and year only, and the first match is used
                        // if several share a month.
                        var forecastTotal = forecastTotals.Where(line => line.Date.Month == loopMonth.Month && line.Date.Year == loopMonth.Year).FirstOrDefault();
                        if (forecastTotal != null)
                        {
                            monthRevenue = forecastTotal.Total + 0;
                        }
                    }
                }
                
                // get resource data for loopMonth.Year and loopMonth.Month
                var resourceConfigs = _db.ResourcingConfigurations.GetByDate(organisationId, loopMonth);
                // A month with no resourcing configuration is still emitted, but with revenue and
                // cost both set to zero, even when invoices or forecasts exist for it.
                if (resourceConfigs == null || resourceConfigs.Count == 0)
                {
                    // fill in data for each day of month
                    FillinRevenuleDataForGraph(result, loopMonth, 0, 0);
                }
                else
                {
                    // The per-day cost with utilisation is summed over every rate configuration
                    // and scaled to a month by the working-day constant. Math.Round then applies
                    // its default round-half-to-even rule: a daily total of 1000 gives 21726.19
                    // and is stored as 21726.
                    decimal practiceCost = resourceConfigs.Sum(rc => rc.ActualCostWithUtilisation) * AverageWorkingDaysPerMonth;
                    practiceCost = Math.Round(practiceCost);

                    // fill in data for each day of month
                    FillinRevenuleDataForGraph(result, loopMonth, monthRevenue, practiceCost);
                }
            }

            return result;
        }

        /// <summary>
        /// Appends one ForecastGraph per calendar day of the month, so a 30-day month adds 30
        /// entries. Every entry carries the same RevenueDate (loopMonth, not the individual day),
        /// the same month label and the whole month's figures. Revenue is floored to a whole
        /// number, so 1234.99 plots as 1234.
        /// </summary>
        void FillinRevenuleDataForGraph(List<ForecastGraph> result, DateTime loopMonth, decimal monthRevenue, decimal practiceCost)
        {
            var numDays = DateTime.DaysInMonth(loopMonth.Year, loopMonth.Month);
            for (int dayIndex = 0; dayIndex < numDays; dayIndex++)
            {
                result.Add(new ForecastGraph()
                {
                    RevenueDate = loopMonth,
                    Month = loopMonth.ToString("MMMM yyyy"),
                    Revenue = Math.Floor(monthRevenue),
                    PracticeCost = practiceCost
                });
            }
        }

        /// <summary>
        /// Rebuilds the per-rate resourcing configuration for the month containing configDate, and
        /// does nothing when the organisation has no current FinancialControl, whose TargetProfit
        /// and per-day rules the current-staff step needs. The full configDate is kept as
        /// initialDate for the staff employment checks. configDate itself is cut to the first of
        /// the month for configuration start and end values.
        /// </summary>
        public void CalculateResourceConfiguration(long organisationId, DateTime configDate)
        {
            var currentFinancialControls = _db.FinancialControls.Current(organisationId);
            if (currentFinancialControls == null)
            {
                return;
            }
            DateTime initialDate = configDate;
            configDate = configDate.FirstDayOfMonth();
            // The cache entry is keyed by organisation id and the yyyy-MM-dd first day of the
            // month, and is cleared before any configuration for that month is written.
            ApplicationDataCache.Clear($"ResourcingConfiguration_GetByDate_Organisation_{organisationId}_date_" +
                                       $"{configDate.FirstDayOfMonth().ToString("yyyy-MM-dd")}");
            // Non-current staff are handled first, so the configurations they make obsolete are
            // deleted and saved before the current-staff step looks up prior configurations. That
            // step then creates or updates rows for the rates that still have staff.
            CalculateResourceConfigurationForNonCurrentStaff(organisationId, initialDate, configDate);
            CalculateResourceConfigurationForCurrentStaff(organisationId, initialDate, configDate, currentFinancialControls);
        }

        /// <summary>
        /// Groups the staff who are current on staffStartDate by primary rate. For each group it
        /// writes the monthly and per-working-day hours, revenue and cost totals into a
        /// ResourcingConfiguration starting at configDate. It then deletes configurations for
        /// configDate whose rate had no current staff, and saves once.
        /// </summary>
        void CalculateResourceConfigurationForCurrentStaff(long organisationId, DateTime staffStartDate, DateTime configDate, FinancialControl currentFinancialControls)
        {
            // TargetProfit is a percentage, so 25 becomes 0.25 and the standard costs below are
            // divided by 1.25: 160 hours at a rate value of 100 give 16000 / 1.25 = 12800.
            decimal effectiveProduction = currentFinancialControls.TargetProfit / 100;

            // Get staff based on their initial selection of staff start date. If contact resource configuration data
            // exists, it needs to be used.

            var q = _db.Staff.GetStaffByOrganisationIdWithCalendars(organisationId)
                .Where(x => x.IsActive && x.PrimaryRateId != 0 
                && staffStartDate.Date >= (x.DateEmployment ?? DateTime.MinValue).Date 
                && (x.DateTermination == null || (x.DateTermination.Value.Date >= staffStartDate.Date)))
                .GroupBy(x => x.PrimaryRateId);

            // staffWithRateIds collects each rate that has current staff in this run, and drives
            // the deletion step after the loop.
            var staffWithRateIds = new List<long>();
            // q keeps only active staff with a non-zero PrimaryRateId who were employed on or
            // before staffStartDate's date, where a missing employment date counts as employed.
            // They must also not be terminated before that date, so someone whose termination date
            // equals staffStartDate is still counted. Inactive staff are left out here and are not
            // counted by the non-current step either.
            foreach (var rate in q)
            {
                var rateId = rate.Key;
                var numStaff = rate.Count();
                // The rate value is read from the group's first staff member. The revenue and
                // standard cost totals below multiply the group's summed hours by this one value.
                var rateValue = rate.First().PrimaryRateValue;
                var totalHoursPerMonth = rate.Sum(s => s.ChargableHours);
                // Averages divide the group total by its head count: three staff with 100, 120 and
                // 140 chargeable hours give a total of 360 and an average of 120.
                var averageHours = rate.Sum(s => s.ChargableHours) / rate.Count();
                var totalRevenuePerMonth = rate.Sum(s => s.ChargableHours) * rate.First().PrimaryRateValue;
                var totalActualCostPerMonth = rate.Sum(s => s.ActualCostsPerMonth);
                var totalStandardCostPerMonth = rate.Sum(s => s.HoursPerMonth) * rate.First().PrimaryRateValue / (1 + effectiveProduction);
                // The per-working-day figures pass currentFinancialControls to each staff member's
                // own calculation, and are then summed or averaged the same way as the monthly
                // figures above.
                var averageHoursPerWorkingDay = rate.Sum(s => s.ChargableHoursPerDay(currentFinancialControls))
                    / rate.Count();
                var totalRevenuePerWorkingDay = rate.Sum(s => s.ChargableHoursPerDay(currentFinancialControls))
                    * rate.First().PrimaryRateValue;
                var totalActualCostPerWorkingDay = rate.Sum(s => s.ActualCostPerDay(currentFinancialControls));
                var totalStandardCostPerWorkingDay = rate.Sum(s => s.HoursPerDay(currentFinancialControls))
                    * rate.First().PrimaryRateValue / (1 + effectiveProduction);
                var totalActualCostWithUtilisationPerWorkingDay = rate.Sum(s => s.ActualCostPerDayWithUtilisation(currentFinancialControls));
                var totalStandardCostWithUtilisationPerWorkingDay = rate.Sum(s => s.StandardCostPerDayWithUtilisation(currentFinancialControls));

                // A single assignment closure is shared by the create and update paths, so the
                // stored totals are written identically whichever branch applies. Start and End
                // are set separately by each path.
                Action<ResourcingConfiguration> AssignValuesAction = res =>
                {
                    res.PrimaryRateId = (int)rateId;
                    res.StaffCount = numStaff;
                    res.TotalChargableHours = totalHoursPerMonth;
                    res.AverageHours = averageHours;
                    res.RateValue = rateValue;
                    res.TotalPerMonth = totalRevenuePerMonth;
                    res.ActualCosts = totalActualCostPerMonth;
                    res.StandardCosts = totalStandardCostPerMonth;
                    res.AverageHoursPerDay = averageHoursPerWorkingDay;
                    res.TotalChargePerDay = totalRevenuePerWorkingDay;
                    res.ActualCostPerDay = totalActualCostPerWorkingDay;
                    res.StandardCostPerDay = totalStandardCostPerWorkingDay;
                    res.ActualCostWithUtilisation = totalActualCostWithUtilisationPerWorkingDay;
                    res.StandardCostWithUtilisationPerDay = totalStandardCostWithUtilisationPerWorkingDay;
                };
                
                staffWithRateIds.Add(rate.Key);
                // Three cases follow. With no configuration found for the rate at configDate, an
                // open-ended row is created. When the found row already starts this month it is
                // overwritten. Otherwise the earlier row is ended the day before configDate and a
                // new one is opened.
                var priorConfig = _db.ResourcingConfigurations.GetForRateByDate(organisationId, rate.Key, configDate);
                if (priorConfig == null)
                {
                    // no config for this date
                    _db.ResourcingConfigurations.Create(organisationId, created =>
                    {
                        AssignValuesAction(created);
                        // DateToInt converts the first day of the month into the integer form
                        // stored in Start. End is set to 99999999 so the row stays open until a
                        // later month's run ends it through the third branch.
                        created.Start = configDate.DateToInt();
                        created.End = 99999999;
                    });
                }
                else if (priorConfig.Start == configDate.DateToInt())
                {
                    // exact same date, just update existing one
                    _db.ResourcingConfigurations.Update(organisationId, priorConfig.Id, updatedConfig =>
                    {
                        AssignValuesAction(updatedConfig);
                    });
                }
                else
                {
                    // there is config prior to this date, need to close it first
                    _db.ResourcingConfigurations.Update(organisationId, priorConfig.Id, updatedConfig =>
                    {
                        // For a configDate on the first of a month, AddDays(-1) ends the earlier
                        // row on the last day of the previous month, so the old and new rows do
                        // not overlap.
                        updatedConfig.End = configDate.AddDays(-1).DateToInt();
                    });
                    _db.ResourcingConfigurations.Create(organisationId, newConfig =>
                    {
                        AssignValuesAction(newConfig);
                        newConfig.Start = configDate.DateToInt();
                        newConfig.End = 99999999;
                    });
                }
            }

            // Remediation of 12308. Remove any staff no longer on the team.
            var oldStaffOnTheTeam = _db.ResourcingConfigurations.GetByDateExcludingRateIds(organisationId, configDate, staffWithRateIds);
            // The rates listed in staffWithRateIds are excluded from the query, so only
            // configurations for this date whose rate had no current staff in this run are
            // deleted. With no current staff at all, the list is empty and nothing is excluded.
            foreach (var staff in oldStaffOnTheTeam)
            {
                _db.ResourcingConfigurations.Delete(organisationId, staff.Id);
            }

            // One save commits every create, update and delete for the month together.
            _db.SaveChanges();
        }

        /// <summary>
        /// Counts, per primary rate, the staff not yet employed on staffStartDate or terminated on
        /// or before it. Where that count reaches or exceeds the StaffCount of the configuration
        /// found for the rate at configDate, the configuration is deleted. For example, a
        /// configuration with StaffCount 2 is removed when two of its rate's staff are no longer
        /// current, and kept when only one is.
        /// </summary>
        void CalculateResourceConfigurationForNonCurrentStaff(long organisationId, DateTime staffStartDate, DateTime configDate)
        {
            var q = _db.Staff.GetStaffByOrganisationIdWithCalendars(organisationId)
                .Where(x => x.PrimaryRateId != 0
                && ((x.DateEmployment ?? DateTime.MinValue).Date > staffStartDate.Date
                || (x.DateTermination != null && staffStartDate.Date >= x.DateTermination.Value.Date)))
                .GroupBy(x => x.PrimaryRateId)
                .Select(x=> new { PrimaryRateId = x.Key, NumStaff = x.Count() })
                .ToList();   

            foreach (var rate in q)
            {
                // The lookup uses the first-of-month configDate, matching the date used for the
                // rows the current-staff step creates and updates.
                var priorConfig = _db.ResourcingConfigurations.GetForRateByDate(organisationId, rate.PrimaryRateId, configDate);
                if (priorConfig != null && rate.NumStaff >= priorConfig.StaffCount)
                {
                    _db.ResourcingConfigurations.Delete(organisationId, priorConfig.Id);
                }
            }

            // The deletions are saved here, before CalculateResourceConfigurationForCurrentStaff
            // starts its own lookups for the same month.
            _db.SaveChanges();
        }

        /// <summary>
        /// Recalculate forecasts for all organisations that have not yet re-calculated this month
        /// </summary>
        public void RecalculateForecasts(bool forceRecalculate)
        {
            // Organisations are processed one after another. RecalculateForecast catches and logs
            // its own exceptions, so a failure in one organisation does not stop the others.
            foreach (var organisation in _db.Organisations.All())
            {
                this.RecalculateForecast(organisation.Id, forceRecalculate);
            }
        }

        /// <summary>
        /// Skips organisations that have a LegacyId or an id below 3, are inactive, have an
        /// inactive or expired subscription, or have a Version below 3 unless forced. Otherwise it
        /// runs at most once per local calendar month unless forceRecalculate is set. Any exception
        /// is logged and swallowed.
        /// </summary>
        public void RecalculateForecast(long organisationId, bool forceRecalculate)
        {
            var organisation = _db.Organisations.GetById(organisationId);
            try
            {
                if (organisation.Subscription.LegacyId > 0 || organisation.Id < 3)
                {
                    return;
                }

                if (organisation.IsActive == false
                    || organisation.Subscription.IsActive == false
                    || organisation.Subscription.Expired
                    || (organisation.Version < 3 && !forceRecalculate))
                {
                    return;
                }

                // get the month for this organisation only if they already had a recalculation that month
                var currentOrgMonth = DateTime.UtcNow.AsLocalTime(organisation.TimeZoneId);
                // Without a previous run, the last run is treated as one year ago, so a first run
                // always passes the month check below.
                var orgLastCalc = organisation.RecalculateForecastingLastRunTimeStamp == null
                    ? DateTime.UtcNow.AddYears(-1).AsLocalTime(organisation.TimeZoneId)
                    : organisation.RecalculateForecastingLastRunTimeStamp.Value.AsLocalTime(organisation.TimeZoneId);

                // Months are compared as yyyyMM integers in the organisation's time zone. A last
                // run in December ends in 12, and a run in the following January gives a value one
                // year higher ending in 01, which is larger, so a new month is detected across a
                // year boundary too.
                int orgCurrentMonth = int.Parse(currentOrgMonth.ToString("yyyyMM"));
                int orgLastCalcMonth = int.Parse(orgLastCalc.ToString("yyyyMM"));

                // The single | evaluates both operands but gives the same result as ||: the block
                // runs when a new month has begun or when a recalculation is forced.
                if (orgCurrentMonth > orgLastCalcMonth | forceRecalculate)
                {
                    TraceLogger.LogTrace("Start -> Recalculating forecast for org -> " + organisation.Name + "/" + organisation.Slug);
                    // The full local date is passed on; CalculateResourceConfiguration cuts it to
                    // the first of the month and uses the full value for the staff employment
                    // checks.
                    CalculateResourceConfiguration(organisation.Id, currentOrgMonth);

                    // Project resourcing, forecast and summary are recalculated only after the
                    // configurations they read have been rebuilt for the month. Only projects
                    // picked by GetForResourceRecalculation for the current month are included.
                    this.RecalculateProjectResourcing(organisationId, includeNoDates: false, source: WellKnownConstants.ResourcingRecalculationSource.Forecasting, includeForecastRecalc: true);

                    //Update the organisations current month as re-calculated
                    this._db.Organisations.GetById(organisationId).RecalculateForecastingLastRunTimeStamp = 
                        DateTime.UtcNow;

                    //Save the changes
                    _db.SaveChanges();
                    //reset the connection for the next organisation
                    _db.Reset();
                    TraceLogger.LogTrace("Done -> Recalculating forecast for org -> " + organisation.Name + "/" + organisation.Slug);
                }
            }
            catch (Exception ex)
            {
                // This catch also receives exceptions escaping CalculateResourceConfiguration or
                // RecalculateProjectResourcing. In that case the SaveChanges for
                // RecalculateForecastingLastRunTimeStamp is skipped.
                TraceLogger.LogError("Error -> Recalculating forecast for org -> " + organisation.Name + "/" + organisation.Slug + "/ [Exception:" + ex.Message + "][StackTrace:" + ex.StackTrace + "]");
                TraceLogger.LogException(ex);
            }
        }

        /// <summary>
        /// Call resource cal for all projects, needed to update resource configuration on the project resourcing summary
        /// </summary>
        public void RecalculateProjectResourcing(long organisationId, bool includeNoDates = false, WellKnownConstants.ResourcingRecalculationSource source = WellKnownConstants.ResourcingRecalculationSource.Forecasting, bool includeForecastRecalc = false)
        {
            //We are going to clear the EF cache after an x number of projects to remediate issus identified in 12159
            int reinitFrequency = 5;
            // After every fifth project that saves successfully, _db.Reset is called and the
            // counter restarts at 0. Failed attempts do not advance the counter.
            int resetProjectCount = 0;
            var currentOrganisation = _db.Organisations.GetById(organisationId);
            var currentOrganisationMonth = DateTime.UtcNow.AsLocalTime(currentOrganisation.TimeZoneId).FirstDayOfMonth();
            var projectsToCalculateResourcing = new List<ProjectHeader>();
            // includeNoDates chooses between the projects returned for the current local month and
            // those returned by GetForResourceRecalculationNoDates. The list is materialised
            // before the loop, so resets inside the loop do not change it.
            if (!includeNoDates)
            {
                projectsToCalculateResourcing = _db.Projects.GetForResourceRecalculation(organisationId, currentOrganisationMonth).ToList();
            }
            else
            {
                projectsToCalculateResourcing = _db.Projects.GetForResourceRecalculationNoDates(organisationId).ToList();
            }
            // SuppressAPITasks stays on for the whole loop and is switched off again in finally,
            // including after an unexpected error.
            _db.SuppressAPITasks = true;
            var currentProjectInLoop = string.Empty;
            
            try
            {
                foreach (var eachProject in projectsToCalculateResourcing)
                {
                    int maxRetryCount = 5;
                    int retryCount = 1;
                    // Each project gets up to four attempts. retryCount starts at 1 and is raised
                    // before each try, so the tries run with 2, 3, 4 and 5, and the loop stops
                    // once 5 > retryCount is false. A successful try breaks out, and after four
                    // failures the loop moves on to the next project.
                    while (maxRetryCount > retryCount)
                    {
                        retryCount++;
                        try
                        {
                            currentProjectInLoop = $"{organisationId}/{eachProject.Name}/{eachProject.Number}/{eachProject.Id}";
                            TraceLogger.LogTrace($"Start -> Recalculating forecast for project {retryCount} -> {currentProjectInLoop}");
                            // Resourcing is recalculated first. The forecast step runs only when
                            // includeForecastRecalc is set, which RecalculateForecast passes and
                            // the default arguments do not.
                            resourcingService.CalculateResourcingSlow(organisationId, eachProject.Id, source: source);
                            if (includeForecastRecalc)
                            {
                                this.CalculateForecastSlow(organisationId, eachProject.Id);
                            }
                            //Recalculate the resourcing, it replies on the resource configuraiton so this should only be triggered in the last step
                            //to avoid instability.
                            projectResourcingSummaryCalcService.CalculateResourcingSummaryForProject(organisationId, eachProject.Id);
                            // One save per project commits its resourcing, forecast and summary
                            // changes together before the reset counter advances.
                            _db.SaveChanges();
                            resetProjectCount++;
                            if (resetProjectCount == reinitFrequency)
                            {
                                // SuppressAPITasks is set again straight after every Reset, here
                                // and in the catch below, so the flag stays on for the remaining
                                // projects.
                                _db.Reset();
                                _db.SuppressAPITasks = true;
                                resetProjectCount = 0;
                                TraceLogger.LogTrace($"DB Reset -> Recalculating forecast for project {retryCount} -> {currentProjectInLoop}");
                            }
                            TraceLogger.LogTrace($"Done -> Recalculating forecast for project {retryCount} -> {currentProjectInLoop}");
                            break;
                        }
                        catch(Exception ex)
                        {
                            // A failed attempt is logged with the organisation id, project name,
                            // number and id held in currentProjectInLoop, and the context is reset
                            // before the next attempt.
                            TraceLogger.LogException(ex);
                            TraceLogger.LogError("Error -> Recalculating forecast for project -> " + currentProjectInLoop
                                + ".[Exception -> " + ex.Message + "][Stack trace -> " + ex.StackTrace + "]");
                            //reset the conneciton
                            _db.Reset();
                            _db.SuppressAPITasks = true;
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                // The outer catch only sees errors that escape the per-project handling. It logs
                // the last project reached and ends the loop early.
                TraceLogger.LogException(ex);
                TraceLogger.LogError("Error -> Recalculating forecast for project -> " + currentProjectInLoop
                    + ".[Exception -> " + ex.Message + "][Stack trace -> " + ex.StackTrace + "]");
            }
            finally
            {
                _db.SuppressAPITasks = false;
            }
        }

        /// <summary>
        /// Changes a project's date range and then the stage dates that follow from it, inside one
        /// transaction. It queues forecast and resourcing recalculation for every stage whose dates
        /// moved, and returns the rebuilt header without monthly totals. A failure rolls back the
        /// transaction and rethrows.
        /// </summary>
        public ProjectForecastHeader UpdateProjectDates(long organisationId, long projectId, DateTime startDate, DateTime endDate, bool includeWorkBreakdown, ProjectCriteria projectCriteria = null)
        {
            using (new DisableAzureExecutionStrategy())
            {
                using (var transaction = _db.Database.BeginTransaction())
                {
                    // The security matrix is read once, before the try, and its ProductTypeId
                    // selects which stage-date rule applies.
                    var securityMatrix = this.SecurityMatrix(organisationId);
                    try
                    {
                        var originalProject = this.projectsService.GetByIdWithTags(organisationId, projectId);
                        StageDates updatedStageDates = null;
                        
                        // Professional plan types move the stage dates only. Premium plan types
                        // compute new stage dates from the old and new project ranges.
                        if(securityMatrix.ProductTypeId == 450
                            || securityMatrix.ProductTypeId == 400)
                        {
                            //Professional plan specific
                            //We need to update the stage dates instead of the project dates.
                            updatedStageDates = this.stageService.UpdateProjectStageDates(organisationId, projectId, startDate, endDate);
                        }
                        else if(securityMatrix.ProductTypeId == 550
                            || securityMatrix.ProductTypeId == 500)
                        {
                            //Premium plan specific
                            //We need to update the stage dates and the project dates.
                            var timezone = this.organisationService.GetById(organisationId);
                            // A project without a start date is treated as starting today, and one
                            // without an end date as ending one month from today. These original
                            // dates are passed alongside the requested ones to
                            // UpdateStageDatesBasedUponProject.
                            var _today = DateTime.UtcNow.AsLocalTime(timezone.TimeZoneId).Date;
                            DateTime _projectStartDate = originalProject.StartDate.GetValueOrDefault(_today);
                            DateTime _projectEndDate = originalProject.EndDate.GetValueOrDefault(_today.AddMonths(1));
                            updatedStageDates =
                                this.stageService.UpdateStageDatesBasedUponProject(organisationId, projectId, startDate,
                                    endDate, _today, _projectStartDate, _projectEndDate);
                        }

                        // For any other product type, updatedStageDates stays null. The project
                        // dates are then left unchanged, and only a save and the rebuilt header
                        // follow.
                        if(updatedStageDates != null)
                        {
                            //Update the project date
                            this.projectsService.UpdateProjectDate(organisationId, originalProject.Id, updatedStageDates.StartDate.Value, updatedStageDates.EndDate.Value);
                        }
                        // The flag is on only for this save and is turned off again before the
                        // recalculations are queued.
                        _db.SuppressAPITasks = true;
                        _db.SaveChanges();
                        _db.SuppressAPITasks = false;

                        // Recalculation is queued only for the stages reported as changed, and
                        // without project financials recalculation.
                        if(updatedStageDates != null && updatedStageDates.StageIds.Count > 0)
                        {
                            _db.QueueStageForecastRecalculation(
                                organisationId, 
                                updatedStageDates.StageIds, 
                                includeProjectFinancialsRecalc: false);

                            _db.QueueStageResourcingRecalculation(
                                organisationId, 
                                updatedStageDates.StageIds, 
                                includeProjectFinancialsRecalc: false, 
                                source: WellKnownConstants.ResourcingRecalculationSource.ForecastingDateUpdate);

                            _db.SaveChanges();
                        }

                        // The queued recalculations were saved before this commit, inside the same
                        // transaction as the date changes, so a rollback discards both.
                        transaction.Commit();
                    }
                    catch(Exception ex)
                    {
                        // On any failure the transaction is rolled back and the exception
                        // rethrown, so the header below is only built after a committed change.
                        transaction.Rollback();
                        throw ex;
                    }
                    
                    // The header is built after the transaction commits, using the caller's work
                    // breakdown setting and criteria.
                    return GetForecastProjectHeader(organisationId, projectId, includeWorkBreakdown, getMonthlyTotals: false, projectCriteria: projectCriteria);
                }
            }
        }

        /// <summary>
        /// Moves a phase's stages to a new range inside one transaction, refreshes the project
        /// dates from its stages, and queues stage forecast, stage resourcing and project
        /// financials recalculation. It returns the header with the work breakdown included.
        /// </summary>
        public ProjectForecastHeader UpdatePhaseDates(long organisationId, long phaseId, DateTime startDate, DateTime endDate, ProjectCriteria projectCriteria = null)
        {
            using (new DisableAzureExecutionStrategy())
            {
                using (var transaction = _db.Database.BeginTransaction())
                {
                    var phase = this.phaseService.GetById(organisationId, phaseId);
                    
                    try
                    {
                        //Premium plan specific
                        //We need to update the stage dates and the project dates.
                        var timezone = this.organisationService.GetById(organisationId);
                        var _today = DateTime.UtcNow.AsLocalTime(timezone.TimeZoneId).Date;
                        // The earliest stage start in the phase becomes the reference start.
                        // Stages without a start date count as today, and a phase with no stages
                        // yields today through DefaultIfEmpty's single null element. Stages
                        // starting on the 10th and the 3rd, plus one undated stage, give the 3rd
                        // unless today is earlier.
                        DateTime _projectStartDate = phase.Stages.DefaultIfEmpty().Min(s => s == null? _today : s.StartDate.GetValueOrDefault(_today));
                        var updatedStageDates =
                            this.stageService.UpdateStageDatesBasedUponPhase(organisationId, phaseId, startDate,
                                endDate, _today, _projectStartDate);


                        // The project's own dates are recalculated from its stages after the
                        // phase's stages have moved.
                        this.projectsService.UpdateProjectDatesBasedUponStages(organisationId, phase.ProjectId);
                        _db.SuppressAPITasks = true;
                        _db.SaveChanges();    
                        _db.SuppressAPITasks = false;

                        if (updatedStageDates.StageIds.Count > 0)
                        {
                            _db.QueueStageForecastRecalculation(
                                organisationId,
                                updatedStageDates.StageIds,
                                includeProjectFinancialsRecalc: false);

                            _db.QueueStageResourcingRecalculation(
                                organisationId,
                                updatedStageDates.StageIds,
                                includeProjectFinancialsRecalc: false,
                                source: WellKnownConstants.ResourcingRecalculationSource.ForecastingDateUpdate);

                            // Unlike UpdateProjectDates, this method also queues a project
                            // financials recalculation for the phase's project.
                            _db.QueueProjectFinancialsReCalculation(organisationId, phase.ProjectId);

                            _db.SaveChanges();
                        }

                        transaction.Commit();
                    }
                    catch (Exception ex)
                    {
                        transaction.Rollback();
                        throw ex;
                    }

                    // The header is built after commit and always includes the work breakdown.
                    return GetForecastProjectHeader(organisationId, phase.ProjectId, includeWorkBreakdown: true, getMonthlyTotals: false, projectCriteria: projectCriteria);
                }
            }
        }

        /// <summary>
        /// Moves a single stage to a new range inside one transaction, refreshes the project dates
        /// from its stages, queues recalculation for that stage, and returns the header with the
        /// work breakdown included.
        /// </summary>
        public ProjectForecastHeader UpdateStageDates(long organisationId, long stageId, DateTime startDate, DateTime endDate, ProjectCriteria projectCriteria = null)
        {
            using (new DisableAzureExecutionStrategy())
            {
                using (var transaction = _db.Database.BeginTransaction())
                {
                    var stage = stageService.GetById(organisationId, stageId);
                    try
                    {
                        // For Custom distribution, the stored monthly forecast is adjusted to the
                        // new range before UpdateStageDate writes the dates. AdjustCustomForecast
                        // therefore receives the stage as loaded, with its old dates.
                        if (stage.ForecastDistributionTypeId == (long)ForecastDistributionType.Custom)
                        {
                            stageService.AdjustCustomForecast(organisationId, stage, startDate, endDate);
                        }

                        stageService.UpdateStageDate(organisationId, stage.Id, startDate, endDate, false);
                        this.projectsService.UpdateProjectDatesBasedUponStages(organisationId, stage.ProjectId);
                        _db.SuppressAPITasks = true;
                        _db.SaveChanges();
                        _db.SuppressAPITasks = false;

                        // Recalculation for this stage is queued on every call, even when the
                        // dates did not actually change.
                        _db.QueueStageForecastRecalculation(
                            organisationId,
                            stageIds: new List<long>() { stage.Id },
                            includeProjectFinancialsRecalc: false);

                        _db.QueueStageResourcingRecalculation(
                            organisationId,
                            stageIds: new List<long>() { stage.Id },
                            includeProjectFinancialsRecalc: false,
                            source: WellKnownConstants.ResourcingRecalculationSource.ForecastingDateUpdate);

                        _db.SaveChanges();
                        transaction.Commit();
                    }
                    catch (Exception ex)
                    {
                        transaction.Rollback();
                        throw ex;
                    }

                    return GetForecastProjectHeader(organisationId, stage.ProjectId, includeWorkBreakdown: true, getMonthlyTotals: false, projectCriteria: projectCriteria);
                }
            }
        }

        /// <summary>
        /// Turns IsBudgetAutoGenerated off for every stage of a project whose StatusTypeId is 10,
        /// and saves only when at least one stage changed. For any other status type, nothing is
        /// written.
        /// </summary>
        public void SetProjectToDeliveryMode(long organisationId, long projectId)
        {
            if (this.UpdateForecastAndResourcingFlags(organisationId, projectId, false) == true)
            {
                _db.SaveChanges();
            }
        }

        /// <summary>
        /// Applies a full stage edit (mode, name, status, dates, fee, distribution type) inside one
        /// transaction. It can optionally add resourcing for a rate, queues forecast and resourcing
        /// recalculation with project financials, and returns the header with the work breakdown
        /// included.
        /// </summary>
        public ProjectForecastHeader UpdateStage(long organisationId, Stage updatedStage, long? rateIdToBeAdded, ProjectCriteria projectCriteria = null)
        {
            // The caller's SuppressAPITasks value is remembered so it can be restored afterwards,
            // while the flag is forced on for the writes inside the transaction.
            bool suppressAPITask = false;
            
            if(_db.SuppressAPITasks)
            {  
                suppressAPITask = _db.SuppressAPITasks;
            }
            _db.SuppressAPITasks = true;

            using (new DisableAzureExecutionStrategy())
            {
                using (var transaction = _db.Database.BeginTransaction())
                {
                    var stage = stageService.GetById(organisationId, updatedStage.Id);
                    
                    //Stage start dates are updated to the resource of the stage to the update.
                    var recalculationSource = WellKnownConstants.ResourcingRecalculationSource.ForecastingCreateFirstStage;
                    // The source becomes ForecastingStageDateUpdate only when the start date
                    // changes; a change to the end date alone is reported as
                    // ForecastingCreateFirstStage.
                    if (stage.StartDate != updatedStage.StartDate)
                    {
                        recalculationSource = WellKnownConstants.ResourcingRecalculationSource.ForecastingStageDateUpdate;
                    }

                    try
                    {
                        // A change of mode updates the flag on every stage of the project, but
                        // only when the project's StatusTypeId is 10.
                        if(stage.IsBudgetAutoGenerated != updatedStage.IsBudgetAutoGenerated)
                        {   //Update the forecast and resourcing flags appropriately against the phase
                            this.UpdateForecastAndResourcingFlags(organisationId, stage.ProjectId, updatedStage.IsBudgetAutoGenerated);
                        }
                        this.UpdateStageDetails(organisationId, stage, updatedStage);
                        this.projectsService.UpdateProjectDatesBasedUponStages(organisationId, stage.ProjectId);
                        // The resourcing estimates receive both the stage's old and new ranges.
                        // updatedStage.StartDate and EndDate must be set, because .Value throws on
                        // null.
                        resourcingEstimateService.UpdateResourcingEstimateDate(organisationId, !stage.IsBudgetAutoGenerated, stage.Id, stage.StartDate, stage.EndDate, updatedStage.StartDate.Value, updatedStage.EndDate.Value);
                        // A supplied rate is added to the stage's resourcing at 100 percent.
                        if (rateIdToBeAdded != null)
                        {
                            resourcingService.UpdateStageResourcingFromRate(organisationId, stage.Id, rateIdToBeAdded.Value, 100.0M);
                        }

                        _db.SaveChanges();
                        transaction.Commit();
                        // The caller's flag is restored right after commit, so the queue calls
                        // below run with the caller's setting. The finally block restores it again
                        // on the error path.
                        _db.SuppressAPITasks = suppressAPITask;

                        // These recalculations are queued and saved after the transaction has
                        // committed, so they are not part of it.
                        _db.QueueStageForecastRecalculation(
                            organisationId,
                            stageIds: new List<long>() { stage.Id },
                            includeProjectFinancialsRecalc: true);

                        _db.QueueStageResourcingRecalculation(
                            organisationId,
                            stageIds: new List<long>() { stage.Id },
                            includeProjectFinancialsRecalc: true,
                            source: recalculationSource);

                        _db.SaveChanges();
                    }
                    catch(Exception ex)
                    {
                        transaction.Rollback();
                        throw ex;
                    }
                    finally
                    {
                        _db.SuppressAPITasks = suppressAPITask;
                    }

                    return GetForecastProjectHeader(organisationId, stage.ProjectId, includeWorkBreakdown: true, getMonthlyTotals: false, projectCriteria: projectCriteria);
                }
            }
        }

        /// <summary>
        /// Switches a stage between Flat (id 1) and Custom forecast distribution inside a
        /// transaction. It records an audit line when the type actually changes, and returns the
        /// header with monthly totals and the work breakdown.
        /// </summary>
        public ProjectForecastHeader UpdateStageForecastDistributionOption(long organisationId, long stageId, long forecastDistributionOptionId)
        {
            using (new DisableAzureExecutionStrategy())
            {
                using (var transaction = _db.Database.BeginTransaction())
                {
                    var audit = new ObjectAuditer();
                    //ForecastDistributionTypes
                    var forecastTypeDescription = new { Automatic = "Flat", Custom = "Custom" };

                    var stage = stageService.GetById(organisationId, stageId);
                    var currentDistributionType = stage.ForecastDistributionTypeId;
                    try
                    {
                        stage.ForecastDistributionTypeId = forecastDistributionOptionId;
                        // Switching to option 1 also clears the stage's CustomForecastWarning.
                        if (forecastDistributionOptionId == 1)
                        {
                            stage.CustomForecastWarning = false;
                        }
                        // UpdateFast returns the stage used for the rest of the method, including
                        // its name and ProjectId.
                        stage = stageService.UpdateFast(stage);
                        if (currentDistributionType != forecastDistributionOptionId)
                        {
                            // In the audit text only id 1 is described as Flat, and any other id
                            // is described as Custom.
                            audit.AddText(string.Format("Stage '" + stage.Name + "': " + Strings.XYZChangeFromABCToDEF, "Forecast distribution type", currentDistributionType == 1 ? forecastTypeDescription.Automatic : forecastTypeDescription.Custom, forecastDistributionOptionId == 1 ? forecastTypeDescription.Automatic : forecastTypeDescription.Custom));
                        }
                        // The audit row is written only when a line was added above, which happens
                        // when the distribution type really changed.
                        if(!string.IsNullOrEmpty(audit.ToString()))
                        {
                            _table.ProjectAudits.Add(organisationId, 
                            stage.ProjectId, 
                            _db.CurrentUser.UserName,
                            this.userIdentityService.GetUserFullName(_db.CurrentUser.UserName), 
                            audit.ToString());
                        }

                        transaction.Commit();
                    }
                    catch (Exception ex)
                    {
                        transaction.Rollback();
                        throw ex;
                    }

                    // The header is rebuilt with monthly totals from the current local month and
                    // default criteria.
                    return GetForecastProjectHeader(organisationId, stage.ProjectId, includeWorkBreakdown: true, getMonthlyTotals: true, projectCriteria: null);
                }
            }
        }

        /// <summary>
        /// Sets one month of a stage's forecast without an explicit transaction. forecastId 0
        /// creates a row dated the first of date's month. Otherwise the existing row's Amount is
        /// replaced, keeping its own date, so the date argument is used only when creating. The
        /// other rows of the same stage in that month are then deleted.
        /// </summary>
        public ProjectForecastHeader UpdateStageForecast(long organisationId, long stageId, long forecastId, DateTime date, decimal amount)
        {
            long projectId = 0L;
            Stage stage = stageService.GetById(organisationId, stageId);
            // The warning is cleared on the loaded stage before the single SaveChanges below.
            stage.CustomForecastWarning = false;

            if (forecastId == 0)
            {
                _db.Forecasts.Create(organisationId, created =>
                {
                    created.Date = date.FirstDayOfMonth();
                    created.Amount = amount;
                    // The new row copies the stage's IsActive value, its ProjectId and the given
                    // stage id.
                    created.IsActive = stage.IsActive;
                    created.ProjectId = stage.ProjectId;
                    created.StageId = stageId;
                });
                projectId = stage.ProjectId;
            }
            else
            {
                var originalForecast = _db.Forecasts.GetById(organisationId, forecastId);
                originalForecast.Amount = amount;
                _db.Forecasts.Update(organisationId, originalForecast);

                // clean up duplicate forecasts - these need to be for the same month as the forecast just updated!
                foreach (var line in GetByStageIdAndDateRange(organisationId, stage.Id, originalForecast.Date.FirstDayOfMonth(), originalForecast.Date.LastDayOfMonth()).ToList())
                {
                    // If a month holds rows 7 and 9 for the stage and row 7 is the one edited, row
                    // 9 is deleted, leaving a single value for the month.
                    if (line.Id != originalForecast.Id)
                    {
                        _db.Forecasts.Delete(organisationId, line.Id);
                    }
                }
                projectId = originalForecast.ProjectId;
            }

            // One save commits the create, or the update and the duplicate deletions, together
            // with the cleared warning.
            _db.SaveChanges();

            // get the updated forecast header
            return GetForecastProjectHeader(organisationId, projectId, includeWorkBreakdown: true, getMonthlyTotals: true, projectCriteria: null);
        }

        /// <summary>
        /// Creates a project with a default work breakdown, or updates an existing project's name,
        /// dates and type, and then its stages according to the plan. Work runs inside one
        /// transaction, then a resourcing summary is computed for a new project. The header is
        /// built, and the collected audit lines are written as one entry.
        /// </summary>
        public ProjectForecastHeader UpdateForecast(long organisationId, long? projectId, bool isNewProject, string projectName, long statusId, decimal forecastFee, bool includeWorkBreakdown, DateTime startDate, DateTime endDate, long projectTypeId, bool getMonthlyTotals, ProjectCriteria projectCriteria = null)
        {
            // The default office is read before the transaction. When there is none, OfficeId is
            // left null through the ?. operator.
            var office = _db.Offices.GetDefaultOffice(organisationId);

            using (new DisableAzureExecutionStrategy())
            {
                using (var transaction = _db.Database.BeginTransaction())
                {
                    var audit = new ObjectAuditer();
                    Project project;

                    try
                    {
                        // A new project is created with exchange rate 1, then given a default work
                        // breakdown. The work breakdown has one stage named "Professional
                        // services" carrying forecastFee; the other numeric arguments are passed
                        // as given.
                        if (isNewProject)
                        {
                            project = new Project
                            {
                                OrganisationId = organisationId,
                                Name = projectName,
                                StartDate = startDate,
                                EndDate = endDate,
                                ProjectTypeId = projectTypeId,
                                StatusId = statusId,
                                OfficeId = office?.Id,
                                ExchangeRateType = 10,
                                ExchangeRate = 1M
                            };
                            // The Address is filled in only when the new Project object does not
                            // already carry one.
                            if (project.Address == null)
                            {
                                project.Address = new Address();
                            }

                            project = projectsService.Create(project, false);
                            projectsService.CreateDefaultWorkBreakdown(organisationId, project, 50, 0, 0, 0, forecastFee, "Professional services");
                            // The fee is formatted with the current culture's currency format, and
                            // the dates as day, short month name and year.
                            audit.AddText(string.Format("Project: " + Strings.XYZWasSetAsABC, "Fee", forecastFee.ToString("C")));
                            audit.AddText(string.Format("Project: " + Strings.XYZWasSetAsABC, "Status", project.StatusDisplay));
                            audit.AddText(string.Format("Project: " + Strings.XYZWasSetAsABC, "Start date", startDate.ToString("d MMM yyyy")));
                            audit.AddText(string.Format("Project: " + Strings.XYZWasSetAsABC, "End date", endDate.ToString("d MMM yyyy")));
                            audit.AddText(string.Format("Default stage: " + Strings.XYZWasCreated, "Professional services"));
                        }
                        else
                        {
                            project = projectsService.GetByIdWithTags(organisationId, projectId.Value);
                            var securityMatrix = this.SecurityMatrix(organisationId);

                            var allStageNotBudgetAutoGenerated = project.Stages.All(s => s.IsBudgetAutoGenerated == false);

                            // update project page fields (N.B. even for Premium just update the first - should only be one anyway)
                            project.Name = projectName;
                            project.StartDate = startDate;
                            project.EndDate = endDate;
                            project.ProjectTypeId = projectTypeId;
                            // Project.Update is called with the project's existing manager and
                            // tags, so only the fields set just above change.
                            projectsService.Update(project, project.ManagerContactId, project.Tags);

                            // update stage fields
                            if (securityMatrix.ProductTypeId == 450 ||
                                securityMatrix.ProductTypeId == 400)
                            {
                                // A single Professional stage takes the project's new dates,
                                // status and fee through UpdateStageDetails. With several stages,
                                // only the dates are copied to all of them.
                                if (project.Stages.Count == 1)
                                {
                                    var stage = project.Stages.FirstOrDefault();
                                    var updatedStage = new Stage
                                    {
                                        StartDate = startDate,
                                        EndDate = endDate,
                                        StatusId = statusId,
                                        RevenueForecast = forecastFee,
                                        IsBudgetAutoGenerated = stage.IsBudgetAutoGenerated,
                                        ForecastDistributionTypeId = stage.ForecastDistributionTypeId,
                                    };
                                    this.UpdateStageDetails(organisationId, stage, updatedStage);

                                    // Both cached values for the project are dropped after its
                                    // stage changed, so later reads pick up the new mode and work
                                    // breakdown state.
                                    ApplicationDataCache.Clear($"ProjectsRepository_IsAutoBudget_Organisation_{organisationId}_projectId_{projectId}");
                                    ApplicationDataCache.Clear($"WorkbreakdownStatus_organisationId_{organisationId}_projectId_{projectId}");
                                }
                                else
                                {
                                    // user changed the start/end dates for the project (see ForecastController.cs Edit method)
                                    // but we don't allow the user to change the individual stage dates for Professional Plan - just update all stages from project
                                    stageService.UpdateProjectStageDates(organisationId, projectId.Value, startDate, endDate);
                                }
                            }
                            else if(allStageNotBudgetAutoGenerated == false)
                            {
                                // Premium scaling spreads the requested fee over the stages.
                                // Stages with StatusTypeId 50 or 60 keep their forecast, and the
                                // rest are scaled in proportion to their current forecast.
                                if (securityMatrix.ProductTypeId == 550 ||
                                    securityMatrix.ProductTypeId == 500)
                                {

                                    decimal stageToBeScaledTotalAmount = 0.0M;
                                    decimal totalAmountForStatusOtherThanOpenAndActive = 0.0M;
                                    int countOtherStatus = 0;
                                    int totalStage = project.Stages.Count;

                                    // Every stage falls into exactly one of the two totals, and
                                    // countOtherStatus counts the stages whose forecast stays
                                    // fixed.
                                    foreach (var stage in project.Stages)
                                    {
                                        if (stage.StatusTypeId == 50
                                            || stage.StatusTypeId == 60)
                                        {
                                            totalAmountForStatusOtherThanOpenAndActive += stage.RevenueForecast;
                                            countOtherStatus++;
                                        }
                                        else
                                        {
                                            stageToBeScaledTotalAmount += stage.RevenueForecast;
                                        }
                                    }

                                    // When every scalable stage is at zero, there is nothing to
                                    // scale by, and the amount is split evenly instead further
                                    // down.
                                    var scalingFactorTotalZero = stageToBeScaledTotalAmount == 0;

                                    // The fee cannot fall below the fixed total: with 200 fixed, a
                                    // requested fee of 100 is raised to 200, which then leaves 0
                                    // for the scalable stages.
                                    if (totalAmountForStatusOtherThanOpenAndActive > Decimal.Zero && forecastFee < totalAmountForStatusOtherThanOpenAndActive)
                                    {
                                        forecastFee = totalAmountForStatusOtherThanOpenAndActive;
                                    }

                                    //A better way to calculate the scaling in an equal fashion
                                    //should be based upon the percentage type value. A rescaling is only 
                                    //required if the total is different and as part of this we are going to 
                                    //get a distribution of the difference through the stage percentage calculation.
                                    //which will then be round off for the stage based upon the resource mode used.

                                    var scalingFactorToBeUsed = forecastFee != 0 && scalingFactorTotalZero == false
                                        ? (forecastFee - totalAmountForStatusOtherThanOpenAndActive) / stageToBeScaledTotalAmount
                                        : 0M;

                                    // Stages A 600 and B 400 are scalable and C 200 is fixed, so a
                                    // fee of 1400 gives a factor of (1400 − 200) / 1000 = 1.2. A
                                    // becomes 720 and B 480. When the current total already equals
                                    // the fee, no difference is required and the multi-stage
                                    // update below is skipped.
                                    var scalingDifferenceRequired = (stageToBeScaledTotalAmount + totalAmountForStatusOtherThanOpenAndActive) != forecastFee;

                                    // A single scalable stage also takes the new dates and status.
                                    // A single stage with StatusTypeId 50 or 60 is left unchanged.
                                    if (totalStage == 1)
                                    {
                                        var stage = project.Stages.FirstOrDefault();
                                        if (stage.StatusTypeId != 50
                                            && stage.StatusTypeId != 60)
                                        {
                                            var _stageUpdatedForecast = 0.0M;
                                            //If the user clears the fee to zero then handle it appropriately.
                                            if (scalingFactorTotalZero)
                                            {
                                                // A stage currently at zero simply takes the whole
                                                // fee, for example 0 becomes 500.
                                                _stageUpdatedForecast = forecastFee;
                                            }
                                            else
                                            {
                                                // A stage at 500 with a requested fee of 800 gives a
                                                // factor of 800 / 500 = 1.6, and 500 × 1.6 = 800.00.
                                                var _stageUpdatedForecastUnrounded = scalingDifferenceRequired
                                                    ? Math.Round(stage.RevenueForecast * (scalingFactorToBeUsed), 2)
                                                    : stage.RevenueForecast;

                                                _stageUpdatedForecast = _stageUpdatedForecastUnrounded;
                                            }

                                            var updatedStage = new Stage
                                            {
                                                StartDate = startDate,
                                                EndDate = endDate,
                                                StatusId = statusId,
                                                RevenueForecast = _stageUpdatedForecast,
                                                IsBudgetAutoGenerated = stage.IsBudgetAutoGenerated,
                                                ForecastDistributionTypeId = stage.ForecastDistributionTypeId
                                            };
                                            this.UpdateStageDetails(organisationId, stage, updatedStage);

                                            ApplicationDataCache.Clear($"ProjectsRepository_IsAutoBudget_Organisation_{organisationId}_projectId_{projectId}");
                                            ApplicationDataCache.Clear($"WorkbreakdownStatus_organisationId_{organisationId}_projectId_{projectId}");
                                        }
                                    }
                                    else if (scalingDifferenceRequired && totalStage > 0)
                                    {
                                        // The number of scalable stages, for example five stages
                                        // of which two are fixed give 3.
                                        var orgAdjustmentFactorForStageOtherThanOpenNActivePhase = totalStage - countOtherStatus;

                                        // This is used only when every scalable stage is at zero.
                                        // The amount left after the fixed stages is split evenly
                                        // and rounded to 2 decimals, so 1000 over 3 stages gives
                                        // 333.33 each.
                                        var totalForEachStage = scalingFactorTotalZero && orgAdjustmentFactorForStageOtherThanOpenNActivePhase > 0
                                            ? Math.Round((forecastFee - totalAmountForStatusOtherThanOpenAndActive) / orgAdjustmentFactorForStageOtherThanOpenNActivePhase, 2) : 0.00M;

                                        // Scalable stages keep their own dates and status, and
                                        // only their forecast changes. Each stage is rounded to 2
                                        // decimals on its own, so the stage sum can differ from
                                        // the fee by a few cents.
                                        foreach (var stage in project.Stages.Where(stage => stage.StatusTypeId != 50
                                            && stage.StatusTypeId != 60))
                                        {
                                            var _stageUpdatedForecast = 0.0M;
                                            //Instead of setting the zero forecast we may need to set this value with a small
                                            //durational amount equically distributed amongst stages that are considered 'active'
                                            //or 'open' so that we do not encounter a divide by zero exception.
                                            //retain if the scaling factor based upon the round off made it a zero adjustment only!
                                            if (scalingFactorTotalZero)
                                            {
                                                _stageUpdatedForecast = totalForEachStage;
                                            }
                                            else
                                            {
                                                var _stageUpdatedForecastUnrounded = scalingDifferenceRequired
                                                    ? Math.Round(stage.RevenueForecast * (scalingFactorToBeUsed), 2)
                                                    : stage.RevenueForecast;
                                                _stageUpdatedForecast = _stageUpdatedForecastUnrounded;
                                            }

                                            var updatedStage = new Stage
                                            {
                                                StartDate = stage.StartDate,
                                                EndDate = stage.EndDate,
                                                StatusId = stage.StatusId,
                                                RevenueForecast = _stageUpdatedForecast,
                                                IsBudgetAutoGenerated = stage.IsBudgetAutoGenerated,
                                                ForecastDistributionTypeId = stage.ForecastDistributionTypeId
                                            };
                                            this.UpdateStageDetails(organisationId, stage, updatedStage);

                                            ApplicationDataCache.Clear($"ProjectsRepository_IsAutoBudget_Organisation_{organisationId}_projectId_{projectId}");
                                            ApplicationDataCache.Clear($"WorkbreakdownStatus_organisationId_{organisationId}_projectId_{projectId}");
                                        }
                                    }
                                }
                            }

                        }

                        // Committed before the resourcing summary and header are built, so those
                        // read the saved project and stages.
                        transaction.Commit();
                    }
                    catch (Exception ex)
                    {
                        transaction.Rollback();
                        throw ex;
                    }

                    // Only a newly created project gets its resourcing summary calculated and
                    // saved here, outside the committed transaction.
                    if (isNewProject)
                    {
                        _db.ProjectResourcingSummaries.CalculateResourcingSummaryForProject(organisationId, project.Id);
                        _db.SaveChanges();
                    }

                    // get the updated forecast header
                    var model = GetForecastProjectHeader(organisationId, project.Id, includeWorkBreakdown, getMonthlyTotals: getMonthlyTotals, projectCriteria: projectCriteria);

                    // write all audits to audit table with a single record to avoid locking the table
                    if (!string.IsNullOrEmpty(audit.ToString()))
                    {
                        _table.ProjectAudits.Add(
                            organisationId, project.Id, _db.CurrentUser.UserName,
                            this.userIdentityService.GetUserFullName(_db.CurrentUser.UserName),
                            audit.ToString());
                    }

                    return model;
                }
            }
        }

        /// <summary>
        /// Applies a requested stage change field by field and writes a single audit entry listing
        /// what changed, doing nothing when stage is null. updatedStage.StartDate and EndDate must
        /// both be set, because UpdateStageDate reads their Value. A duplicate name throws
        /// ValidationException before the name or any later field changes.
        /// </summary>
        private void UpdateStageDetails(long organisationId, Stage stage, Stage updatedStage)
        {
            if (stage != null)
            {
                var audit = new ObjectAuditer();
                // The original values are captured before any change, so the audit lines below
                // compare the old state against the request.
                var originalName = stage.Name;
                var originalStartDate = stage.StartDate;
                var originalEndDate = stage.EndDate;
                decimal originalForecastValue = 0.0M;
                var originalStatus = stage.Status;
                var originalForecastDistributionTypeId = stage.ForecastDistributionTypeId;
                var originalIsBudgetAutoGenerated = stage.IsBudgetAutoGenerated;

                // For Custom distribution, the stored monthly forecast is adjusted to the
                // requested range while the stage still holds its old dates.
                if (updatedStage.ForecastDistributionTypeId == (long)ForecastDistributionType.Custom
                    && updatedStage.StartDate != null && updatedStage.EndDate != null)
                {
                    this.stageService.AdjustCustomForecast(organisationId, stage, updatedStage.StartDate.Value, updatedStage.EndDate.Value);
                }

                //for prem plan only, stage specific
                if (!string.IsNullOrWhiteSpace(updatedStage.Name) && stage.Name != updatedStage.Name)
                {
                    // The new name is checked against every stage of the project, and a clash
                    // stops the update with ValidationException.
                    if (stage.Project.Stages.Where(s => s.Name == updatedStage.Name).Count() > 0)
                    {
                        throw new ValidationException(Strings.ForecastingStageNameAlreadyExists);
                    }
                    stage.Name = updatedStage.Name;
                    audit.AddText(string.Format("Stage '" + originalName + "': " + Strings.XYZChangeFromABCToDEF, "Name", originalName, updatedStage.Name));
                }
                //for prem plan only, stage specific
                if (stage.StatusId != updatedStage.StatusId)
                {
                    // The status change lists only this stage's id, and takes today's date on the
                    // server's local clock in short date format as its write-off date.
                    var statusChangeValues = new ProjectStatusChangeValues()
                    {
                        NewStatusId = updatedStage.StatusId,
                        StageIds = stage.Project.Stages.Where(s => s.Id == stage.Id).Select(item => item.Id).ToList(),
                        WriteOffDateString = DateTime.Now.ToShortDateString()
                    };

                    var securityMatrix = this.SecurityMatrix(organisationId);
                    var projectStatus = projectStatusService.Get(organisationId, updatedStage.StatusId);

                    // The project id is added to the change values for Professional plan types, or
                    // when the new status has StatusTypeId 20, so ChangeProjectStatus receives the
                    // project as well as the stage.
                    if (securityMatrix.ProductTypeId == 450
                        || securityMatrix.ProductTypeId == 400
                        || (projectStatus != null && projectStatus.StatusTypeId == 20))
                    {
                        statusChangeValues.ProjectId = stage.ProjectId;
                    }
                    projectsService.ChangeProjectStatus(organisationId, stage.ProjectId, statusChangeValues);
                    // The audit line shows both statuses as their status type followed by their
                    // name.
                    audit.AddText(string.Format("Stage '" + updatedStage.Name + "': " + Strings.XYZChangeFromABCToDEF, "Status", originalStatus.StatusType + " - " + originalStatus.Name, projectStatus.StatusType + " - " + projectStatus.Name));
                }

                // The requested dates are written through the stage service, and .Value requires
                // both of them.
                stageService.UpdateStageDate(organisationId, stage.Id, updatedStage.StartDate.Value, updatedStage.EndDate.Value, false);

                // The requested fee goes to a different field depending on FeeTypeId. Any fee type
                // not listed changes no amount and leaves originalForecastValue at 0 for the fee
                // audit below.
                switch (stage.FeeTypeId)
                {
                    //for prem plan only, stage specific
                    case 10:
                        // Fee type 10 stores the amount in Fee. ContractPercent is reset to 0 when
                        // either the contract amount or the percent is zero.
                        originalForecastValue = stage.Fee;
                        stage.Fee = updatedStage.RevenueForecast;
                        if (stage.ContractAmount == decimal.Zero || stage.ContractPercent == 0)
                        {
                            stage.ContractPercent = 0;
                        }
                        else
                        {
                            // The contract amount is worked out back from the fee, for example a
                            // fee of 500 at 50 percent gives 1000. A ContractPercent of 0 is
                            // handled above.
                            stage.ContractAmount = stage.Fee * 100 / stage.ContractPercent;
                        }
                        break;
                    case 40:
                        // Fee type 40 stores the requested amount as the cap value.
                        originalForecastValue = stage.CapValue;
                        stage.CapValue = updatedStage.RevenueForecast;
                        break;
                    case 20:
                    case 30:
                    // For fee types 20 and 30, only a stage in auto-budget mode takes the new
                    // RevenueForecast; otherwise the stored forecast stays as it is.
                    if (stage.IsBudgetAutoGenerated)
                    {
                        originalForecastValue = stage.RevenueForecast;
                        stage.RevenueForecast = updatedStage.RevenueForecast;
                    }
                    else
                    {
                        originalForecastValue = stage.RevenueForecast;
                    }
                    break;
                    // Fee type 50 stores the requested amount in Fee, without the contract
                    // recalculation that fee type 10 performs.
                    case 50:
                        originalForecastValue = stage.Fee;
                        stage.Fee = updatedStage.RevenueForecast;
                        break;
                }
                // The distribution type is always copied, and RepeatTotalAmount also clears the
                // custom forecast warning.
                stage.ForecastDistributionTypeId = updatedStage.ForecastDistributionTypeId;
                if (updatedStage.ForecastDistributionTypeId == (long)ForecastDistributionType.RepeatTotalAmount)
                {
                    stage.CustomForecastWarning = false;
                }
                // The Planning or Delivery mode can be changed only while the project's
                // StatusTypeId is 10, and the cached values for the project are then dropped.
                if (stage.Project.StatusTypeId == 10)
                {
                    stage.IsBudgetAutoGenerated = updatedStage.IsBudgetAutoGenerated;
                    ApplicationDataCache.Clear($"ProjectsRepository_IsAutoBudget_Organisation_{organisationId}_projectId_{stage.ProjectId}");
                    ApplicationDataCache.Clear($"WorkbreakdownStatus_organisationId_{organisationId}_projectId_{stage.ProjectId}");
                }
                // The stage is written before the audit lines are assembled, so a failure in
                // auditing happens after the update.
                stageService.UpdateFast(stage);

                if (originalStartDate != updatedStage.StartDate)
                {
                    audit.AddText(string.Format("Stage '" + updatedStage.Name + "': " + Strings.XYZChangeFromABCToDEF, "Start date", originalStartDate == null ? "" : originalStartDate.Value.ToString("d MMM yyyy"), updatedStage.StartDate == null ? "" : updatedStage.StartDate.Value.ToString("d MMM yyyy")));
                }
                if (originalEndDate != updatedStage.EndDate)
                {
                    audit.AddText(string.Format("Stage '" + updatedStage.Name + "': " + Strings.XYZChangeFromABCToDEF, "End date", originalEndDate == null ? "" : originalEndDate.Value.ToString("d MMM yyyy"), updatedStage.EndDate == null ? "" : updatedStage.EndDate.Value.ToString("d MMM yyyy")));
                }
                // The fee is compared against the field chosen by FeeTypeId above, using the
                // current culture's currency format.
                if (originalForecastValue != updatedStage.RevenueForecast)
                {
                    audit.AddText(string.Format("Stage '" + updatedStage.Name + "': " + Strings.XYZChangeFromABCToDEF, "Fee", originalForecastValue.ToString("C"), updatedStage.RevenueForecast.ToString("C")));
                }
                if (originalForecastDistributionTypeId != updatedStage.ForecastDistributionTypeId)
                {
                    // Only id 1 is labelled Flat; every other id is labelled Custom.
                    audit.AddText(string.Format("Stage '" + updatedStage.Name + "': " + Strings.XYZChangeFromABCToDEF, "Forecast distribution type", originalForecastDistributionTypeId == 1 ? "Flat" : "Custom", updatedStage.ForecastDistributionTypeId == 1 ? "Flat" : "Custom"));
                }
                if (originalIsBudgetAutoGenerated != updatedStage.IsBudgetAutoGenerated)
                {
                    // true is shown as Planning and false as Delivery.
                    audit.AddText(string.Format("Stage '" + updatedStage.Name + "': " + Strings.XYZChangeFromABCToDEF, "Forecast/Resourcing mode", originalIsBudgetAutoGenerated ? "Planning" : "Delivery", updatedStage.IsBudgetAutoGenerated ? "Planning" : "Delivery"));
                }

                if (!string.IsNullOrEmpty(audit.ToString()))
                {
                    _table.ProjectAudits.Add(
                        organisationId, stage.ProjectId, _db.CurrentUser.UserName,
                        this.userIdentityService.GetUserFullName(_db.CurrentUser.UserName),
                        audit.ToString());
                }
            }
        }

        /// <summary>
        /// Builds the header returned by the edit methods. With monthly totals, both the header and
        /// the optional work breakdown are read with forecasts from the current local month.
        /// Without them, the plain header and, on request, the work breakdown are read using the
        /// criteria.
        /// </summary>
        private ProjectForecastHeader GetForecastProjectHeader(long organisationId, long projectId, bool includeWorkBreakdown, bool getMonthlyTotals, ProjectCriteria projectCriteria = null)
        {
            var model = new ProjectForecastHeader();
            // Monthly totals start at the first day of the organisation's current local month.
            if (getMonthlyTotals)
            {
                var org = this.organisationService.GetById(organisationId);
                var startMonth = DateTime.UtcNow.AsLocalTime(org.TimeZoneId).FirstDayOfMonth();
                model = projectsService.GetForecastProjectHeaderWithMonthlyForecast(organisationId, projectId, startMonth);

                if (includeWorkBreakdown)
                {
                    model.ForecastWorkBreakdown = workBreakdownService.GetForecastWorkBreakdownWithMonthlyForecastByProjectId(organisationId, projectId, startMonth);
                }
            }
            else
            {
                model = this.projectsService.GetForecastProjectHeader(organisationId, projectId);
                if (includeWorkBreakdown)
                {
                    // Missing criteria are replaced by a default object. A supplied object is
                    // modified in place, because IncludeTemplates is overwritten with the
                    // project's IsTemplate value.
                    if (projectCriteria == null)
                    {
                        projectCriteria = new ProjectCriteria();
                    }

                    //We need to update this value to reflect the correct information based upon the product plan.
                    projectCriteria.IncludeTemplates = model.IsTemplate;
                    model.ForecastWorkBreakdown = this.workBreakdownService.GetForecastWorkBreakdownByProjectId(organisationId, projectId, projectCriteria);
                }
            }
            return model;
        }

        /// <summary>
        /// Passes the report bytes to the forecast repository and returns the name it stores them
        /// under.
        /// </summary>
        public string SaveForecastReportToBlob(long organisationId, byte[] forecastReport)
        {
            return _db.Forecasts.SaveForecastReportToBlob(organisationId, forecastReport);
        }

        /// <summary>
        /// Returns the bytes the forecast repository holds for the given file name.
        /// </summary>
        public byte[] DownloadForecastReportFromBlob(long organisationId, string fileName)
        {
            return _db.Forecasts.DownloadForecastReportFromBlob(organisationId, fileName);
        }

        /// <summary>
        /// Used after adding a task to the work breakdown via the autobudget auto-added stage. The Forecasting page expects 
        /// a live model with audits, so we need to re-create that header_
        /// </summary>
        public ProjectForecastHeader GetUpdatedProjectHeader(long organisationId, long projectId, bool includeWorkBreakdown, ProjectCriteria projectCriteria = null)
        {
            // Always builds the header without monthly totals.
            return GetForecastProjectHeader(organisationId, projectId, includeWorkBreakdown, getMonthlyTotals:false, projectCriteria:projectCriteria);
        }

        /// <summary>
        /// this is to repair some customer data:
        /// if the historical data is zero, it is restored using the same system as ResourcingConfigurationValueCalculator.
        /// </summary>
        public void CopyCurrentPerDayValueToPastMonths(long organisationId)
        {
            // The current month comes from the signed-in user's time zone rather than the
            // organisation's, and is not cut to the first day before the lookup.
            var currentMonth = DateTime.UtcNow.AsLocalTime(_db.CurrentUser.TimezoneId);
            var currentMonthRates = _db.ResourcingConfigurations.GetByDate(organisationId, currentMonth);
            // historicalIndex runs from 1 to 3, covering the three months before the current one,
            // each taken at its first day.
            for (int historicalIndex = 1; historicalIndex < 4; historicalIndex++)
            {
                var historicalMonth = currentMonth.AddMonths(-historicalIndex).FirstDayOfMonth();
                var oldConfigs = _db.ResourcingConfigurations.GetByDate(organisationId, historicalMonth);
                foreach(var eachOldConfig in oldConfigs)
                {
                    var newConfig = currentMonthRates.Where(rc => rc.PrimaryRateId == eachOldConfig.PrimaryRateId).FirstOrDefault();
                    if (newConfig != null)
                    {
                        // A past configuration is overwritten only when all six per-day values are
                        // zero or below and the current month has a configuration for the same
                        // rate. Monthly totals such as StaffCount and TotalPerMonth are left
                        // unchanged.
                        if(eachOldConfig.TotalChargePerDay <= 0 
                            && eachOldConfig.AverageHoursPerDay <= 0 
                            && eachOldConfig.ActualCostWithUtilisation <= 0
                            && eachOldConfig.StandardCostWithUtilisationPerDay <= 0
                            && eachOldConfig.ActualCostPerDay <=0
                            && eachOldConfig.StandardCostPerDay <= 0)
                        {
                            eachOldConfig.TotalChargePerDay = newConfig.TotalChargePerDay;
                            eachOldConfig.AverageHoursPerDay = newConfig.AverageHoursPerDay;
                            eachOldConfig.ActualCostWithUtilisation = newConfig.ActualCostWithUtilisation;
                            eachOldConfig.StandardCostWithUtilisationPerDay = newConfig.StandardCostWithUtilisationPerDay;
                            eachOldConfig.ActualCostPerDay = newConfig.ActualCostPerDay;
                            eachOldConfig.StandardCostPerDay = newConfig.StandardCostPerDay;
                        }
                    }
                }
                // Each historical month is saved on its own.
                _db.SaveChanges();
            }
        }

        /// <summary>
        /// Clears the auto-budget flag in bulk for the organisation's projects through the
        /// repository, then resets _db.
        /// </summary>
        public void SetAutoBudgetFalseForNonProposalProjects(long organisationId)
        {
            this._db.Projects.UpdateAutoBudgetFlagForNonProposalProjects(organisationId);
            // The reset follows the bulk update.
            this._db.Reset();
        }

        /// <summary>
        /// Sets IsBudgetAutoGenerated on each stage of a project whose StatusTypeId is 10, and
        /// records a single audit line plus cache invalidation when anything changed. Nothing is
        /// saved here, and it returns whether any stage changed so callers such as
        /// SetProjectToDeliveryMode can save only then.
        /// </summary>
        private bool UpdateForecastAndResourcingFlags(long organisationId, long projectId, bool isBudgetAutoCalculated)
        {
            var project = this.projectsService.GetById(organisationId, projectId);
            bool updated = false;
            var originalMode = false;
            var updatedMode = false;
            // A missing project, or any other status type, returns false without touching a stage.
            if (project != null 
                && project.StatusTypeId == 10)
            {
                foreach (var stage in project.Stages)
                {
                    if (stage.IsBudgetAutoGenerated != isBudgetAutoCalculated)
                    {
                        // Every changed stage flips from the opposite value, so originalMode ends
                        // up as !isBudgetAutoCalculated and one audit line covers all the stages.
                        originalMode = stage.IsBudgetAutoGenerated;
                        updatedMode = isBudgetAutoCalculated;
                        stage.IsBudgetAutoGenerated = isBudgetAutoCalculated;
                        updated = true;
                    }
                }
                if (updated == true)
                {
                    //Audit the action of changing the automatic resource/forecast mode.
                    var audit = new ObjectAuditer();
                    audit.AddText(string.Format(Strings.XYZChangeFromABCToDEF, "Forecast/Resourcing mode", originalMode ? "Planning" : "Delivery", updatedMode ? "Planning" : "Delivery"));
                    _table.ProjectAudits.Add(
                            organisationId, projectId, _db.CurrentUser.UserName,
                            this.userIdentityService.GetUserFullName(_db.CurrentUser.UserName),
                            audit.ToString());

                    //Remove the auto budget cache value
                    ApplicationDataCache.Clear($"ProjectsRepository_IsAutoBudget_Organisation_{organisationId}_projectId_{projectId}");
                    // Both cached values for the project are dropped so later reads see the new
                    // mode.
                    ApplicationDataCache.Clear($"WorkbreakdownStatus_organisationId_{organisationId}_projectId_{projectId}");
                }
            }
            return updated;
        }
        
        /// <summary>
        /// Recalculates the forecast rows of every stage of one project, using one shared
        /// ProjectFinancialsCalculator and the organisation's time zone. Changes stay pending on
        /// _db; RecalculateProjectResourcing saves them after its summary step. An unknown project
        /// returns an empty list without doing anything.
        /// </summary>
        public List<Forecast> CalculateForecastSlow(long organisationId, long projectId)
        {
            var elapsedTime = new MeasureDuration(scopeName: "ForecastRepository.CalculateForecast()", log: true);
            var result = new List<Forecast>();

            var project = this._db.Projects.GetByIdFast(organisationId, projectId);
            if (project == null)
            {
                return result;
            }

            //Other than for the boundaries of the published forecast view, there is no other place where the 
            //forecast calculation depends upon the organisation timezone. So fetching the details once per 
            //forecast calculation 
            var org = this._db.Organisations.GetByIdOptimised(organisationId);

            if (project.Stages != null)
            {
                // A single calculator instance serves every stage of the project in this pass.
                var stageFinancialCalculator = new ProjectFinancialsCalculator();
                // The stages are copied into a list, so the iteration runs over a fixed set even
                // though each stage is updated along the way.
                var distinctStagesInSingleContextPass = project.Stages.ToList();

                distinctStagesInSingleContextPass.ForEach(stage =>
                {
                    //ADO 126715 - Forecasting does not handle the changed model for the meaOverall, meaInvoice, meaWriteOff. 
                    //Either via a specified value of via calculation at the stage level. 
                    //Instead we need to use the calculation flags that have been introduced to the model.
                    //and then perform the appropraite calculation as we move across the front end.
                    this.CalculateForecastForStage(organisationId, stage, stageFinancialCalculator, org.TimeZoneId);
                });
            }
            return result;
        }

        /// <summary>
        /// Works out which forecast rows a stage should hold from the current local month onwards,
        /// then reconciles them with the stored rows. Matching rows are updated, rows no longer
        /// needed are deleted, and missing ones are created. Custom stages keep their stored rows.
        /// Other stages spread the revenue not yet invoiced over the remaining months, with
        /// invoiced months taken into account. Nothing is saved here.
        /// </summary>
        public void CalculateForecastForStage(long organisationId, Stage stage, ProjectFinancialsCalculator projectFinancialsCalculator, string organisationTimeZoneId)
        {
            var newForecastData = new List<Forecast>();
            //Hold the id's of the data doesn't exist temporarily so that the udpate can be made without
            //risking columns that have no id's or the same ids.
            long tempId = -1;

            // For Custom stages the new list is the stored rows themselves, so during
            // reconciliation each stored row is matched to itself and kept.
            if (stage.ForecastDistributionTypeId == (long)ForecastDistributionType.Custom)
            {
                //all done by the User forecast screen
                newForecastData.AddRange(
                    this.GetByStageIdAndDateRange(organisationId, stage.Id, DateTime.UtcNow.AsLocalTime(organisationTimeZoneId).FirstDayOfMonth(), DateTime.MaxValue).ToList());
            }
            else
            {
                //Critical step for ADO 126715 to ensure that the projectFinancialsCalculator does not pick up any prepopulated data
                //that may exist against the stage calculating the value.
                //Unnecessary calculation flows will use excessive clock time.
                //Note that the forecasting distribution tool tip utilises the stage data for the user interface.
                //The apply to stage on loss will also use the stage value if available
                projectFinancialsCalculator.SetStageTotal(stage);

                // The revenue worked out by the calculator is written back onto the stage, and
                // everything below uses this value.
                var revenueForecast = projectFinancialsCalculator.GetStageRevenueForecast(stage);
                stage.RevenueForecast = revenueForecast;
                // A stage with no positive revenue or a missing date gets no new rows, so its
                // stored rows from this month on are deleted by the reconciliation below.
                if (stage.RevenueForecast > 0 && stage.StartDate.HasValue && stage.EndDate.HasValue)
                {
                    var currentMonthInTimeZone = DateTime.UtcNow.AsLocalTime(organisationTimeZoneId).FirstDayOfMonth();
                    // A stage that ended before the current local month also gets no new rows.
                    if ((stage.EndDate.Value.FirstDayOfMonth()) >= currentMonthInTimeZone)
                    {
                        // The window runs from the later of the current month and the stage's
                        // start month to the stage's end month. With a current month of March and
                        // a stage from January to June, the window is March to June.
                        var monthsStartDate = DateTime.UtcNow.AsLocalTime(organisationTimeZoneId).FirstDayOfMonth();
                        var monthsEndDate = DateTime.UtcNow.AsLocalTime(organisationTimeZoneId).FirstDayOfMonth().AddMonths(1);
                        if (stage.StartDate.HasValue)
                        {
                            if (stage.StartDate.Value.FirstDayOfMonth() > monthsStartDate)
                            {
                                monthsStartDate = stage.StartDate.Value.FirstDayOfMonth();
                            }
                        }
                        if (stage.EndDate.HasValue)
                        {
                            monthsEndDate = stage.EndDate.Value.FirstDayOfMonth();
                        }
                        // If the start month ends up after the end month, the window is widened to
                        // end one month after the start.
                        if (monthsEndDate < monthsStartDate) monthsEndDate = monthsStartDate.AddMonths(1);
                        //Instead of defauting the months to split against one month if not calculated, we are going to rely upon
                        //the duration of the month that was captured via the calcualtion.
                        var monthsToSplit = 0;
                        //ADO 126715 - Forecasting does not handle the changed model for the meaOverall, meaInvoice, meaWriteOff. 
                        //Either via a specified value of via calculation at the stage level. 
                        //Instead we need to use the calculation flags that have been introduced to the model.
                        //and then perform the appropraite calculation as we move across the front end.
                        //This solution works perfectly with the resourcing solution and continues to be consistent between the products.
                        if (stage.StatusTypeId != 50
                            //If we move onto the target model then we also need to not worry about the fixed fees
                            && stage.StatusTypeId != 60
                            && stage.FeeTypeId != 30)
                        {
                            //We need to update the duration against the stage so that the publish forecast view can be built
                            //with information for all stages / phases that possess a duration at the stage level.
                            //The only exception to this being the fixed fee/projects that have a cap value.
                            monthsToSplit = ((monthsEndDate.Year - monthsStartDate.Year) * 12) + monthsEndDate.Month - monthsStartDate.Month + 1;
                        }
                        // ForecastDuration is written even when it is 0, which happens for
                        // StatusTypeId 50 or 60 and for FeeTypeId 30. Such stages get no forecast
                        // rows.
                        this._db.Stages.Update(organisationId, stage.Id, update =>
                        {
                            update.ForecastDuration = monthsToSplit;
                        });
                        
                        //changed the revenue forecast to the remaining revenue for distribution since we need to dynamically take into account
                        //the mea and invoice value for the stage when calculating the forecast if the calculation flags represent the appropraite value.
                        //revenue not consider for Closed and Lost stages and for the Fixed cap type stages since those are not dynamic
                        //in nature and don't require any calculation at the front end.

                        //ADO 134165 - Editing a 'Closed' stage wipes out the forecast
                        if (monthsToSplit > 0)
                        {
                            //B131027 - D
                            //Updated the start month to take the remaining months to be accurate since the structure was not taking into account
                            //the invoice value that may exist against the stage.
                            var totalAmountForInvoice = this._db.InvoiceStages.GetNetInvoiceTotalByDate(
                                    organisationId, stage.Id, DateTime.MinValue, monthsStartDate.AddDays(-1));

                            // Only invoices dated before the window are subtracted: 12000 revenue
                            // with 3000 invoiced earlier leaves 9000, which over 4 months gives a
                            // monthly fee of 2250.
                            var remainingAmountForDistribution = stage.RevenueForecast - totalAmountForInvoice;

                            if (remainingAmountForDistribution > 0)
                            {
                                // The fee is rounded to 2 decimals, and any rounding difference is
                                // absorbed by the last month below.
                                var monthlyFee = Math.Round(remainingAmountForDistribution / monthsToSplit, 2);
                                //This step is primarily required to handle B134075 by taking into account the fees that have been invoiced.
                                var totalInvoiceMonths = this._db.Invoices.GetInvoiceStageTotalsFromDateGroupedByMonth(
                                    organisationId, stage.Id, monthsStartDate.FirstDayOfMonth());

                                // Months whose invoice already exceeds the regular fee keep that
                                // invoiced amount, and the rest is spread over the other months.
                                // With 1000 over 4 months the fee is 250; one month invoiced at
                                // 400 leaves (1000 − 400) / 3 = 200 for the others.
                                int totalForecastMonth = totalInvoiceMonths.Count(i => i.NetInvoiceTotalExTax > monthlyFee);
                                if (totalForecastMonth > 0)
                                {
                                    //We are for now only utilising the existing invoice fees and then balancing the remainder, evenly.
                                    //We are going to need to reset the round off calculation with the remaining amount and the remaining months evenly split.
                                    var totalInvoicedByMonth = totalInvoiceMonths.Where(i => i.NetInvoiceTotalExTax > monthlyFee).Sum(i => i.NetInvoiceTotalExTax);
                                    var remainingTimeToBeDistributed = monthsToSplit - totalForecastMonth;

                                    if (remainingTimeToBeDistributed > 0)
                                    {
                                        monthlyFee = Math.Round((remainingAmountForDistribution - totalInvoicedByMonth) / remainingTimeToBeDistributed, 2);
                                    }
                                    else
                                    {
                                        // When every month already has a larger invoice, the
                                        // regular fee drops to 0, and months are filled only from
                                        // invoices and the last-month remainder.
                                        monthlyFee = 0;
                                    }
                                }

                                decimal totalSplit = 0;
                                // Each month in the window gets the regular fee, or its larger
                                // invoice amount. The last month always gets whatever is left,
                                // which makes the total add up.
                                for (var splitIndex = 0; splitIndex < monthsToSplit; splitIndex++)
                                {
                                    var numberToUse = monthlyFee;
                                    var monthDate = monthsStartDate.AddMonths(splitIndex);
                                    // Each month is normalised to its first day at midnight,
                                    // matching the dates of the stored forecast rows compared
                                    // below.
                                    monthDate = new DateTime(monthDate.Year, monthDate.Month, 1);
                                    var monthInvoice = totalInvoiceMonths.Where(
                                        i => i.Date.FirstDayOfMonth() == monthDate).FirstOrDefault();

                                    //B131027 - A
                                    //Reviewed the issue and found that the correct application of the invoices against the stage was not being taken into account.
                                    //updated the above query to include the appropriate code to ensure that the forecasted results are consistent with the invoice.
                                    if (monthInvoice != null && monthInvoice.NetInvoiceTotalExTax > numberToUse)
                                    {
                                        // An invoice larger than the regular fee replaces it for
                                        // that month.
                                        numberToUse = monthInvoice.NetInvoiceTotalExTax;
                                    }
                                    if (splitIndex == (monthsToSplit - 1))
                                    {
                                        // With 1000 over 3 months at 333.33, the first two months
                                        // add up to 666.66, and the last month gets 1000 − 666.66
                                        // = 333.34.
                                        numberToUse = remainingAmountForDistribution - totalSplit;
                                    }
                                    // A negative remainder, possible when earlier months took
                                    // larger invoice values, is clamped to zero.
                                    if (numberToUse < decimal.Zero) numberToUse = 0; //14315

                                    if (numberToUse > decimal.Zero) // Do not add zero values which break the UI from being rendered (7146)
                                    {
                                        var forecast = new Forecast
                                        {
                                            Amount = numberToUse,
                                            Date = monthDate,
                                            IsActive = true
                                        };
                                        forecast.OrganisationId = organisationId;
                                        forecast.ProjectId = stage.ProjectId;
                                        forecast.StageId = stage.Id;
                                        // Each new entry gets its own negative id, counting down
                                        // from −1, so entries can be told apart in updatedList
                                        // before they are ever stored.
                                        forecast.Id = tempId; //read the tempId note above.
                                        tempId = tempId - 1;

                                        newForecastData.Add(forecast);
                                        totalSplit += numberToUse;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            //14335 - Fixed the forecast delete and insert method as this was creating duplicate issues besides
            //it also deleted records that already existed to ensure that the forecast is consistent we are going to use the below
            //call to determine if the record exisst before creating or deleting a new record from the data set.
            var updatedList = new List<long>();
            // Reconciliation compares the new entries with the stored rows from the current local
            // month onwards, matching on organisation, project, stage and date.
            var deletedList = new List<long>();
            var oldForecastData = this.GetByStageIdAndDateRange(organisationId, stage.Id,
            DateTime.UtcNow.AsLocalTime(organisationTimeZoneId).FirstDayOfMonth(),
            DateTime.MaxValue).ToList();

            //Clean up the old existing data if there is any available.
            if (oldForecastData != null)
            {
                //Keep a track of which of the old ids are deleted
                oldForecastData.ForEach(oldForecast =>
                {
                    // Each new entry can match only one stored row, because matched ids go into
                    // updatedList. A month with two stored rows and one new entry therefore keeps
                    // one row and deletes the other.
                    var recordIdToUpdate = newForecastData.Where(line =>
                        line.OrganisationId == oldForecast.OrganisationId &&
                        line.ProjectId == oldForecast.ProjectId &&
                        line.StageId == oldForecast.StageId &&
                        line.Date == oldForecast.Date && !updatedList.Contains(line.Id)
                    ).FirstOrDefault();

                    // A stored row with no matching new entry is deleted and remembered in
                    // deletedList.
                    if (recordIdToUpdate == null)
                    {
                        deletedList.Add(oldForecast.Id);
                        this._db.Forecasts.Delete(organisationId, oldForecast.Id);
                    }
                    else
                    {
                        // A matched stored row is updated in place rather than deleted and
                        // recreated.
                        oldForecast.Amount = recordIdToUpdate.Amount;
                        oldForecast.Date = recordIdToUpdate.Date;
                        oldForecast.ProjectId = recordIdToUpdate.ProjectId;
                        oldForecast.StageId = recordIdToUpdate.StageId;
                        updatedList.Add(recordIdToUpdate.Id);
                    }
                });
            }
            //Ensure that any untouched records are also added by checking the list of processed items.
            //Also ensure that any items that we are deleting are ignored so that we don't end up with duplicated records
            newForecastData.ForEach(newForecast =>
            {
                // A new entry is created only when no stored row that survived the first pass has
                // the same keys. Entries matched in the first pass therefore do not produce a
                // second row.
                var updatedRecord = oldForecastData.Where(line =>
                        line.OrganisationId == newForecast.OrganisationId &&
                        line.ProjectId == newForecast.ProjectId &&
                        line.StageId == newForecast.StageId &&
                        line.Date == newForecast.Date && !deletedList.Contains(line.Id)
                    ).FirstOrDefault();

                //Create a new forecast record if there are no old records to update.
                if (updatedRecord == null)
                {
                    // The created row takes its values from the new entry, but not the entry's
                    // temporary negative id.
                    this._db.Forecasts.Create(organisationId, created =>
                    {
                        created.Amount = newForecast.Amount;
                        created.Date = newForecast.Date;
                        created.IsActive = newForecast.IsActive;
                        created.ProjectId = newForecast.ProjectId;
                        created.StageId = newForecast.StageId;
                    });
                }
            });
        }

        /// <summary>
        /// Update an existing task in the Work breakdown list for an existing stage.
        /// </summary>
        public ProjectForecastHeader UpdateTask(long organisationId, Task updatedTask, ProjectCriteria projectCriteria)
        {
            // The caller's SuppressAPITasks value is remembered and restored later, while the flag
            // is forced on for the writes inside the transaction.
            bool suppressAPITask = false;
            if(_db.SuppressAPITasks == true)
            {
                suppressAPITask = true;
            }
            _db.SuppressAPITasks = true;
            
            using (new DisableAzureExecutionStrategy())
            {
                using (var transaction = _db.Database.BeginTransaction())
                {
                    var originalTask = taskService.GetById(organisationId, updatedTask.Id);
                    // Whether the stage dates must follow the task is decided from the requested
                    // task before any task field changes.
                    var requireStageDateUpdate =
                        this.stageService.RequireUpdateStageDatesBasedUponTask(organisationId, originalTask.StageId, updatedTask);
                    var stage = stageService.GetById(organisationId, originalTask.StageId);
                    var recalculationSource = WellKnownConstants.ResourcingRecalculationSource.ForecastingCreateFirstStage;
                    // The source is ForecastingStageDateUpdate only when the stage dates have to
                    // follow the task.
                    if (requireStageDateUpdate == true)
                    {
                        //Stage start dates are updated to the resource of the stage to the update.
                        recalculationSource = WellKnownConstants.ResourcingRecalculationSource.ForecastingStageDateUpdate;
                    }

                    try
                    {
                        this.UpdateTaskDetails(organisationId, originalTask, updatedTask);
                        if (requireStageDateUpdate == true)
                        {
                            // The stage's new range is derived from its tasks. A Custom forecast
                            // is then adjusted to that range while the loaded stage still holds
                            // its old dates.
                            var updatedStageDates = this.stageService.UpdateStageDatesBasedUponTask(organisationId, originalTask.StageId);
                            if (stage.ForecastDistributionTypeId == (long)ForecastDistributionType.Custom)
                            {
                                stageService.AdjustCustomForecast(organisationId, stage, updatedStageDates.StartDate.Value, updatedStageDates.EndDate.Value);
                            }
                            this.projectsService.UpdateProjectDatesBasedUponStages(organisationId, stage.ProjectId);
                            // The resourcing estimates receive the stage's old and new ranges. The
                            // new dates must both be set, because .Value throws on null.
                            resourcingEstimateService.UpdateResourcingEstimateDate(organisationId, !stage.IsBudgetAutoGenerated, stage.Id, stage.StartDate, stage.EndDate, updatedStageDates.StartDate.Value, updatedStageDates.EndDate.Value);
                        }
                        _db.SaveChanges();
                        transaction.Commit();
                        // Recalculation is queued only when the stage dates moved, and only after
                        // the commit. A change to the task name alone triggers no recalculation.
                        if(requireStageDateUpdate == true)
                        {
                            _db.SuppressAPITasks = suppressAPITask;
                            //We need to do a replenish and a recalculate for the particular stage to ensure that the allocations are built correctly.                    
                            _db.QueueStageForecastRecalculation(
                            organisationId,
                            stageIds: new List<long>() { stage.Id },
                            includeProjectFinancialsRecalc: true);

                            _db.QueueStageResourcingRecalculation(
                                organisationId,
                                stageIds: new List<long>() { stage.Id },
                                includeProjectFinancialsRecalc: true,
                                source: recalculationSource);

                            _db.SaveChanges();
                        }
                    }
                    catch (Exception ex)
                    {
                        transaction.Rollback();
                        throw ex;
                    }
                    finally
                    {
                        _db.SuppressAPITasks = suppressAPITask;
                    }

                    // The header is built after commit, with the work breakdown and the caller's
                    // criteria.
                    return GetForecastProjectHeader(organisationId, originalTask.ProjectId, includeWorkBreakdown: true, getMonthlyTotals: false, projectCriteria: projectCriteria);
                }
            }
        }

        /// <summary>
        /// Copies the requested name (when non-blank and different) and both dates onto the stored
        /// task, writes it through the task service, and records a single audit entry for the
        /// changes. A null original task makes it a no-op.
        /// </summary>
        private void UpdateTaskDetails(long organisationId, Task originalTask, Task updatedTask)
        {
            if (originalTask != null)
            {
                bool isTaskDateModified = true;
                var stage = stageService.GetById(organisationId, originalTask.StageId);
                stageService.IsBudgetAutoGenerated(organisationId, stage.ProjectId, stage.Project);

                var audit = new ObjectAuditer();
                var originalName = originalTask.Name;
                var originalStartDate = originalTask.StartDate;
                var originalEndDate = originalTask.EndDate;

                if (!string.IsNullOrWhiteSpace(updatedTask.Name)
                    && originalTask.Name != updatedTask.Name)
                {
                    originalTask.Name = updatedTask.Name;
                    audit.AddText(string.Format("Task '" + originalName + "': " + Strings.XYZChangeFromABCToDEF, "Name", originalName, updatedTask.Name));
                }

                if (isTaskDateModified)
                {
                    // StartDate and EndDate are overwritten from updatedTask, nulls included. Date
                    // audit lines are added only for values that actually differ.
                    originalTask.StartDate = updatedTask.StartDate;
                    originalTask.EndDate = updatedTask.EndDate;
                }
                // The task is written before the audit entry, so the audit records changes already
                // passed to the task service.
                taskService.Update(originalTask);

                if (isTaskDateModified)
                {
                    if (originalStartDate != updatedTask.StartDate)
                    {
                        audit.AddText(string.Format("Task '" + updatedTask.Name + "': " + Strings.XYZChangeFromABCToDEF, "Start date", originalStartDate == null ? "" : originalStartDate.Value.ToString("d MMM yyyy"), updatedTask.StartDate == null ? "" : updatedTask.StartDate.Value.ToString("d MMM yyyy")));
                    }
                    if (originalEndDate != updatedTask.EndDate)
                    {
                        audit.AddText(string.Format("Task '" + updatedTask.Name + "': " + Strings.XYZChangeFromABCToDEF, "End date", originalEndDate == null ? "" : originalEndDate.Value.ToString("d MMM yyyy"), updatedTask.EndDate == null ? "" : updatedTask.EndDate.Value.ToString("d MMM yyyy")));
                    }
                }

                // The audit entry is written only when at least one line was added above.
                if (!string.IsNullOrEmpty(audit.ToString()))
                {
                    _table.ProjectAudits.Add(
                        organisationId, originalTask.ProjectId, _db.CurrentUser.UserName,
                        this.userIdentityService.GetUserFullName(_db.CurrentUser.UserName),
                        audit.ToString());
                }
            }
        }
        
    }
}
