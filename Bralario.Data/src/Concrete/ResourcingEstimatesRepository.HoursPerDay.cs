/*
 * Works out how many chargeable hours a day a staff member or rate is worth, and queries
 * resourcing estimates for distinct unallocated rates, assigned staff, live manually budgeted
 * estimates and internal-project estimates in a date window. GetHoursPerDayForToday turns the
 * current UTC time into the organisation's local date and hands it to GetHoursPerDay, optionally
 * through a cache. GetHoursPerDay prefers the staff member's own calendar, then the rate's
 * resourcing configuration, then a financial control estimate. Every query filters by organisation
 * on the shared Context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bralario.Data.Abstract;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Concrete;
using Bralario.L10n;
using Bralario.Models;

namespace Bralario.Data.Concrete
{
    public partial class ResourcingEstimatesRepository : EfRepository<IPracticeDbContext, ResourcingEstimate>, IResourcingEstimatesRepository
    {
        #region Public Methods

        /// <summary>
        /// Gets the chargeable hours per day for today in the organisation's time zone.
        /// </summary>
        /// <returns>Hours per day.</returns>
        public decimal GetHoursPerDayForToday(long organisationId, long? rateId, long? staffId = null)
        {
            var organisation = databaseUnitOfWork.Organisations.GetById(organisationId);
            
            // The organisation's local date is used rather than the UTC date, because around
            // midnight the two can differ by a day.
            var todayInOrganisation = DateTime.UtcNow.AsLocalTime(organisation.TimeZoneId);

                decimal result = 0;
                                
                if (CacheHoursPerDayValue)
                {
                    // Missing ids become 0 through GetValueOrDefault, so a null id and an id of 0
                    // share one cache entry.
                    var cacheKey = $"GetHoursPerDayForToday_Organisation_{organisationId}_rate_{rateId.GetValueOrDefault()}_staff_{staffId.GetValueOrDefault()}";

                    result = ApplicationDataCache.GetOrAddMinutes<HoursPerDayCacheResult>(cacheKey, 300, () =>
                    {
                        // The value is wrapped in HoursPerDayCacheResult for the cache and
                        // unwrapped again through HoursPerDay below.
                        var value = GetHoursPerDay(organisationId, rateId, staffId, todayInOrganisation.Date);
                        
                        return new HoursPerDayCacheResult
                        {
                            HoursPerDay = value
                        };
                    }).HoursPerDay;
                }
                else
                {
                    result = GetHoursPerDay(organisationId, rateId, staffId, todayInOrganisation.Date);
                }

                return result;
        }

        /// <summary>
        /// Gets the chargeable hours per day for a staff member or rate at the given date.
        /// </summary>
        /// <returns>Hours per day.</returns>
        public decimal GetHoursPerDay(long organisationId, long? rateId, long? staffId, DateTime date)
        {
            // The financial control is loaded up front because both the staff path and the rate
            // fallback need it.
            var financialControl = databaseUnitOfWork.FinancialControls.GetByDateCached(organisationId, date.Date);
            
            // When both ids are given, the staff id wins and the rate is ignored.
            if (staffId != null)
            {
                var staff = databaseUnitOfWork.Contacts.GetContactByIdWithCalAndCost(organisationId, staffId.Value);

                return staff.ChargableHoursAtDate(date.DateToInt(), financialControl);
            }

            // With no configuration for the rate, the fallback divides weekly hours over five days
            // and scales by a percentage; for example, HoursPerWeek 40 and UtilisationFactor 80
            // give 40 / 5 * 80 / 100 = 6.4.
            if (rateId != null)
            {
                var resourcingConfiguration = databaseUnitOfWork.ResourcingConfigurations.GetForRateByDate(organisationId, rateId.Value, date.Date);

                if (resourcingConfiguration != null)
                {
                    return resourcingConfiguration.AverageHoursPerDay;
                }

                //  fall-back to calc using the FIN control
                return (financialControl.HoursPerWeek / 5 * financialControl.UtilisationFactor) / 100;
            }

            // With neither a staff id nor a rate id, the result is zero.
            return decimal.Zero;
        }

        public List<long> GetUnAllocatedRates(long organisationId, long projectId)
        {
            // Returns each rate id once for project estimates that have no staff yet, leaving out
            // stages marked lost or rejected.
            return Context.ResourcingEstimates.Where(r => r.OrganisationId == organisationId &&
                              r.StaffId == null &&
                              r.ProjectId == projectId &&
                                r.Stage.StatusTypeId != ProjectStatusType.Lost && 
                                r.Stage.StatusTypeId != ProjectStatusType.Rejected)
                        .Select(r => r.RateId).Distinct().ToList();
        }

        public List<long> GetAssignedStaff(long organisationId, long projectId)
        {
            // StaffId.Value cannot fail here because the filter keeps only estimates with a staff
            // id.
            return Context.ResourcingEstimates.Where(r => r.OrganisationId == organisationId &&
                               r.StaffId != null &&
                               r.ProjectId == projectId &&
                                 r.Stage.StatusTypeId != ProjectStatusType.Lost &&
                                 r.Stage.StatusTypeId != ProjectStatusType.Rejected)
                        .Select(r => r.StaffId.Value).Distinct().ToList();
        }

        public List<ResourcingEstimate> GetAllWithManualResourcingStage(long organisationId)
        {
            // This is the full UTC timestamp, so an estimate ending earlier today counts as past.
            var today = DateTime.UtcNow;

            return Context.ResourcingEstimates
                .Where(est =>
                    est.OrganisationId == organisationId &&
                    !est.Stage.IsBudgetAutoGenerated &&

                    //  exclude lost and rejected
                    est.Stage.StatusTypeId != ProjectStatusType.Rejected &&
                    est.Stage.StatusTypeId != ProjectStatusType.Lost &&

                    //  include if has start date and end date
                    est.StartDate.HasValue &&
                    est.EndDate.HasValue &&

                    //  exclude if end date is in the past
                    est.EndDate >= today
                )
                .ToList();
        }

        public List<ResourcingEstimate> GetLeaveResourcingEstimate(long organisationId, DateTime startDate, DateTime endDate, List<long> staffIds)
        {
            // An estimate matches only if its whole span lies inside the window, its project
            // number equals Strings.Internal, and its staff id is in staffIds; an empty staffIds
            // matches nothing.
            return Context.ResourcingEstimates
                .Where(x => x.OrganisationId == organisationId &&
                    x.Project.Number == Strings.Internal &&
                    x.StartDate != null &&
                    x.EndDate != null &&
                    x.StartDate >= startDate &&
                    x.EndDate <= endDate &&
                    x.StaffId != null &&
                    staffIds.Contains(x.StaffId.Value)).ToList();
        }
        #endregion
    }
}
