/*
 * Converts resourcing estimates between hours and fractions of available working time. It counts
 * business days in the date range and fetches daily hours from the repository by organisation,
 * rate and/or staff member. Allocate splits an unallocated estimate into a staff-assigned part
 * capped at a given number of hours, plus an optional unallocated residual; residuals under the
 * variance threshold are dropped. The public Calculate methods choose an allocated or unallocated
 * recalculation by whether StaffId is set, and these mutate the estimate passed by ref.
 * GetStaffUtilisationAfterAllocation reports utilisation and whether a staff member would go past
 * 105 percent of available hours.
 */
using Bralario.Data.Abstract;
using Bralario.Infrastructure;
using Bralario.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Bralario.Data.Concrete
{
    public class ResourcingEstimateCalcs
    {
        /// <summary>
        /// The only external source of daily hours. Every calculation asks it for hours by
        /// organisation plus a rate id, a staff id, or both.
        /// </summary>
        private IResourcingEstimatesRepository resourcingEstimatesRepository;
        private const int NumberOfWorkingDaysPerWeek = 5;

        private const int DaysPerMonth = 60;
        static readonly decimal DefaultUtilisation = .85M;
        static readonly decimal DefaultAvailability = .82M;
        /// <summary>
        /// Expressed in percent units, so callers multiply fractional percentages by 100 before
        /// comparing.
        /// </summary>
        static readonly decimal AllowedResidualVariancePercentage = 5M;

        public ResourcingEstimateCalcs(IResourcingEstimatesRepository resourcingEstimatesRepository)
        {
            this.resourcingEstimatesRepository = resourcingEstimatesRepository;
        }

        /// <summary>
        /// Spreads hoursToAllocate evenly over the business days, then states that daily figure as
        /// a fraction of the staff member's daily hours for the rate. For example, 40 hours over 10
        /// days gives 4 hours per day, and with 8 daily hours StaffPercent is 0.5.
        /// </summary>
        public void UpdateStaffAllocation(Contact staff, DateTime startDate, DateTime endDate, decimal hoursToAllocate, ref ResourcingEstimate estimate)
        {
            var daystart = startDate.DateToInt();
            var dayEnd = endDate.DateToInt();

            var numberOfWorkingDays = GetNumberOfWorkingDays(startDate, endDate);
            var dailyHoursFromRate = this.resourcingEstimatesRepository.GetHoursPerDayForToday(estimate.OrganisationId, estimate.RateId, staff.Id);
            estimate.StaffHoursPerDay = Math.Round((hoursToAllocate / numberOfWorkingDays), 4);
            estimate.StaffPercent = Math.Round((estimate.StaffHoursPerDay.Value / dailyHoursFromRate), 4);
        }

        /// <summary>
        /// Returns a list whose first element is the same unallocated object, mutated to carry the
        /// staff allocation. A second, new unallocated estimate is added for any significant
        /// leftover hours. For example, 100 hours with a cap of 60 leaves a residual of 40 hours.
        /// </summary>
        public List<ResourcingEstimate> Allocate(ResourcingEstimate unallocated, Contact staff, decimal maxHoursToAllocate, decimal currentMaxAllocationPerDay, DateTime startDate, DateTime endDate, DateTime resourceConfigDate)
        {
            if (unallocated.Hours <= 0)
                return new List<ResourcingEstimate> { unallocated };

            var daystart = startDate.Date.DateToInt();
            var dayEnd = endDate.Date.DateToInt();

            // Allocate based upon staff max
            var dailyHoursForStaff = this.resourcingEstimatesRepository.GetHoursPerDayForToday(staff.OrganisationId, unallocated.RateId, staff.Id);
            // The staff-specific figure is the denominator for StaffPercent. This rate-only figure
            // is the denominator for Percent and for the residual's percentage, so the two
            // percentages can differ.
            var dailyHoursFromRate = this.resourcingEstimatesRepository.GetHoursPerDayForToday(staff.OrganisationId, unallocated.RateId);
            var numberOfWorkingDays = startDate.BusinessDaysUntil(endDate);
            var remainingPercentToAllocate = unallocated.Percent;
            var remainingHoursToAllocate = unallocated.Hours;
            // If maxHoursToAllocate is larger than Hours, residual is negative and no residual
            // estimate is made, but Hours is still set to maxHoursToAllocate.
            var residual = unallocated.Hours - maxHoursToAllocate;
            unallocated.Hours = maxHoursToAllocate;
            unallocated.StaffId = staff.Id;
            unallocated.StaffHoursPerDay = maxHoursToAllocate / numberOfWorkingDays;
            // StaffPercent is taken from the unrounded daily hours. StaffHoursPerDay is rounded
            // only afterwards, and Percent is then computed from the rounded value.
            unallocated.StaffPercent = Math.Round(unallocated.StaffHoursPerDay.Value / dailyHoursForStaff, 4);
            unallocated.StaffHoursPerDay = Math.Round(unallocated.StaffHoursPerDay.Value, 4);
            unallocated.Percent = Math.Round(unallocated.StaffHoursPerDay.Value / dailyHoursFromRate, 4);
            List<ResourcingEstimate> estimates = new List<ResourcingEstimate>();
            estimates.Add(unallocated);
            if (residual > 0)
            {
                // Total rate hours across the period. For example, 8 hours per day over 20 days
                // gives 160.
                var totalHoursForStaff = dailyHoursFromRate * numberOfWorkingDays;
                // StaffId is not copied, so the residual stays unallocated and keeps the original
                // project, stage, dates and rate.
                var residualEstimate = new ResourcingEstimate
                {
                    OrganisationId = unallocated.OrganisationId,
                    ProjectId = unallocated.ProjectId,
                    StageId = unallocated.StageId,
                    StartDate = unallocated.StartDate,
                    EndDate = unallocated.EndDate,
                    RateId = unallocated.RateId,
                    IsCustom = unallocated.IsCustom,
                    Hours = residual,
                    Percent = Math.Round((residual / totalHoursForStaff), 4)
                };
                // Percent is a fraction and is scaled to percent units here. For example, 6 of 160
                // hours is 0.0375, which becomes 3.75 and is below 5, so the residual is dropped.
                if (!ShouldIgnoreResidual(residualEstimate.Percent * 100))
                {
                    estimates.Add(residualEstimate);
                }
            }
            return estimates;
        }

        /// <summary>
        /// Strictly less than, so a residual of exactly 5 percent is kept.
        /// </summary>
        public bool ShouldIgnoreResidual(decimal residualPercent)
        {
            return residualPercent < AllowedResidualVariancePercentage;
        }

        /// <summary>
        /// isAllocated includes the new hours, but the reported utilisation counts only
        /// totalHoursAllocated. For example, 10 days at 8 hours gives 80 available and a limit of
        /// 84. With 30 new hours and 60 already allocated, 90 &gt; 84 gives true, and utilisation
        /// is 75.
        /// </summary>
        public StaffUtilisationAfterAllocation GetStaffUtilisationAfterAllocation(Contact staff, decimal hoursToAllocate, decimal totalHoursAllocated, DateTime startDate, DateTime endDate)
        {
            var daystart = startDate.DateToInt();
            var dayEnd = endDate.DateToInt();

            var numberOfWorkingDays = GetNumberOfWorkingDays(startDate, endDate);
            // Passing no rate id gets the staff member's own daily hours.
            var dailyHoursFromRate = this.resourcingEstimatesRepository.GetHoursPerDayForToday(staff.OrganisationId, null, staff.Id);
            var maxAvailableHours = numberOfWorkingDays * dailyHoursFromRate;

            bool isAllocated = ((hoursToAllocate + totalHoursAllocated) > (maxAvailableHours * 1.05M));
            decimal staffUtilisation = 0;
            if (maxAvailableHours > 0)
            {
                staffUtilisation = (totalHoursAllocated / maxAvailableHours) * 100;
            }
            return new StaffUtilisationAfterAllocation(staff.Id,isAllocated, staffUtilisation, totalHoursAllocated);
        }

        /// <summary>
        /// Uses the first StaffCosts entry whose Start to End range contains the integer date. Its
        /// stored percentages are divided by 100; with no such entry, the default fractions are
        /// returned.
        /// </summary>
        private Tuple<decimal, decimal> GetUtilisationAndAvailabilityAtDate(Contact staff, int date)
        {
            decimal utilisation = DefaultUtilisation;
            decimal availability = DefaultAvailability;
            if (staff.StaffCosts != null && staff.StaffCosts.Count > 0)
            {
                var staffCost = staff.StaffCosts.Where(x => date.IsBetween(x.Start, x.End)).FirstOrDefault();
                if (staffCost != null)
                {
                    utilisation = staffCost.Utilisation / 100;
                    availability = staffCost.Availability / 100;
                }
            }
            return new Tuple<decimal, decimal>(utilisation, availability);
        }

        /// <summary>
        /// Multiplies weekly hours by the utilisation factor, divides by five days, then multiplies
        /// by the business days. For example, 40 hours per week at a factor of 75 gives 6 hours per
        /// day, or 60 hours over 10 days.
        /// </summary>
        public decimal CalculateHoursForNonPrimaryRate(FinancialControl financialControls, DateTime startDate, DateTime endDate)
        {
            int numberOfWorkingDaysPerWeek = 5;
            var utilisation = (financialControls.UtilisationFactor / 100);
            var averageDailyHours = (financialControls.HoursPerWeek * utilisation) / (decimal)numberOfWorkingDaysPerWeek;
            var numberOfWorkingDays = GetNumberOfWorkingDays(startDate, endDate);
            return averageDailyHours * numberOfWorkingDays;
        }

        private decimal GetNumberOfWorkingDays(DateTime startDate, DateTime endDate)
        {
            return startDate.BusinessDaysUntil(endDate);
        }

        /// <summary>
        /// For example, 40 weekly hours with the default fractions gives 40 / 5 × 0.85 × 0.82 =
        /// 5.576 hours.
        /// </summary>
        private decimal AverageDailyHours(ContactCalendar calendar, decimal utilisation, decimal availabilityFactor)
        {
            return (decimal)calendar.HoursPerWeek / NumberOfWorkingDaysPerWeek * utilisation * availabilityFactor;
        }

        /// <summary>
        /// Zeroes a residual that is at most 5 percent of the actual unallocated hours. For
        /// example, 4 of 100 hours is 4 percent and returns 0. The comparison is inclusive, unlike
        /// ShouldIgnoreResidual.
        /// </summary>
        decimal AdjustResidualBasedOnAllowedVariance(decimal actualUnallocatedHours, decimal residual)
        {
            if (((residual / actualUnallocatedHours) * 100) <= AllowedResidualVariancePercentage)
                return 0.0M;
            return residual;
        }

        /// <summary>
        /// Adjust hours based on percent
        /// </summary>
        /// <param name="estimate"></param>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        public void CalculateResourceHoursBasedUponPercentage(ref ResourcingEstimate estimate, DateTime startDate, DateTime endDate)
        {
            // An estimate with a staff member keeps both StaffPercent and Percent. An unallocated
            // one has only Percent against the rate.
            if (estimate.StaffId.HasValue)
            {
                RecalculateAllocatedHoursFromPercent(ref estimate, startDate, endDate);
            }
            else
                RecalculateUnAllocatedHoursFromPercent(ref estimate, startDate, endDate);
        }

        /// <summary>
        /// Adjust percent based on hours
        /// </summary>
        /// <param name="estimate"></param>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        public void CalculateResourcePercentageBasedUponHours(ref ResourcingEstimate estimate, DateTime startDate, DateTime endDate)
        {
            if (estimate.StaffId.HasValue)
            {
                RecalculateAllocatedPercentFromHours(ref estimate, startDate, endDate);
            }
            else
                RecalculateUnAllocatedPercentFromHours(ref estimate, startDate, endDate);
        }

        /// <summary>
        /// Adjust hours based on percent - Unallocated
        /// </summary>
        /// <param name="resourceEstimate"></param>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        private void RecalculateUnAllocatedHoursFromPercent(ref ResourcingEstimate resourceEstimate, DateTime startDate, DateTime endDate)
        {
            // Does nothing for an estimate that has a staff member, so calling it directly on an
            // allocated estimate leaves it unchanged.
            if (resourceEstimate.StaffId != null) return;
            var hoursPerDay = this.resourcingEstimatesRepository.GetHoursPerDayForToday(resourceEstimate.OrganisationId, resourceEstimate.RateId);
            var numberOfDays = startDate.BusinessDaysUntil(endDate);
            // For example, 8 rate hours per day over 20 days at a Percent of 0.5 gives 80 hours.
            // The result is not rounded.
            var totalAvailableHours = hoursPerDay * numberOfDays * resourceEstimate.Percent;
            resourceEstimate.Hours = totalAvailableHours;
        }

        /// <summary>
        /// Adjust hours based on percent - Staff Allocation
        /// </summary>
        /// <param name="resourceEstimate"></param>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        private void RecalculateAllocatedHoursFromPercent(ref ResourcingEstimate resourceEstimate, DateTime startDate, DateTime endDate)
        {
            if (resourceEstimate.StaffId == null) return;
            var staffHoursPerDay = this.resourcingEstimatesRepository.GetHoursPerDayForToday(resourceEstimate.OrganisationId, null, resourceEstimate.StaffId);
            var numberOfDays = startDate.BusinessDaysUntil(endDate);
            // StaffPercent must have a value here, or reading Value throws.
            var totalAvailableHours = staffHoursPerDay * numberOfDays * resourceEstimate.StaffPercent.Value;
            // Reduces to the staff member's daily hours multiplied by StaffPercent.
            var staffHoursPerDayAllocated = totalAvailableHours / numberOfDays;

            var rateHoursPerDayAllocated = this.resourcingEstimatesRepository.GetHoursPerDayForToday(resourceEstimate.OrganisationId, resourceEstimate.RateId) * numberOfDays;
            // Re-expresses the same hours against rate hours. For example, 7.5 staff hours per day
            // over 20 days at 0.5 gives 75 hours; against 8 × 20 = 160 rate hours, Percent is
            // 0.46875.
            var rateHoursPercentAllocated = totalAvailableHours / rateHoursPerDayAllocated;

            resourceEstimate.Hours = totalAvailableHours;
            resourceEstimate.Percent = rateHoursPercentAllocated;
            resourceEstimate.StaffHoursPerDay = staffHoursPerDayAllocated;
        }

        /// <summary>
        /// Adjust percent based on hours - Allocated
        /// </summary>
        /// <param name="resourceEstimate"></param>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        private void RecalculateAllocatedPercentFromHours(ref ResourcingEstimate resourceEstimate, DateTime startDate, DateTime endDate)
        {
            if (resourceEstimate.StaffId == null) return;
            var hoursPerDay = this.resourcingEstimatesRepository.GetHoursPerDayForToday(resourceEstimate.OrganisationId, null, resourceEstimate.StaffId);
            var numberOfDays = startDate.BusinessDaysUntil(endDate);
            var totalAvailableHours = hoursPerDay * numberOfDays;
            // The day counts cancel, so StaffPercent comes from StaffHoursPerDay divided by the
            // staff member's daily hours, not from Hours. Hours and StaffHoursPerDay must already
            // agree for the two percentages to match.
            var totalAvailableHoursGivenPercent = resourceEstimate.StaffHoursPerDay.Value * numberOfDays / totalAvailableHours;

            var rateDailyHours = this.resourcingEstimatesRepository.GetHoursPerDayForToday(resourceEstimate.OrganisationId, resourceEstimate.RateId)* numberOfDays;
            var percent = 0M;
            // Zero rate hours, such as a range with no business days, leaves Percent at 0 instead
            // of dividing by zero.
            if (rateDailyHours > 0)
            {
                percent = (resourceEstimate.Hours / rateDailyHours);
            }
            resourceEstimate.Percent = percent;
            resourceEstimate.StaffPercent = totalAvailableHoursGivenPercent;
        }

        /// <summary>
        /// Recalculate percent - Unallocated
        /// </summary>
        /// <param name="resourceEstimate"></param>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        private void RecalculateUnAllocatedPercentFromHours(ref ResourcingEstimate resourceEstimate, DateTime startDate, DateTime endDate)
        {
            if (resourceEstimate.StaffId != null) return;
            var numberOfDays = startDate.BusinessDaysUntil(endDate);
            // Despite its name, this holds the total rate hours across the whole period.
            var hoursPerDay = this.resourcingEstimatesRepository.GetHoursPerDayForToday(resourceEstimate.OrganisationId, resourceEstimate.RateId) * numberOfDays;
            decimal percent = 0;
            if (hoursPerDay > 0)
            {
                // For example, 80 hours against 160 period hours gives 0.5.
                percent = resourceEstimate.Hours / hoursPerDay;
            }
            resourceEstimate.Percent = percent;
        }
    }

}
