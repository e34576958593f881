/*
 * Builds a day-by-day list of one staff member's estimated work in one organisation over a date
 * range. Estimate lines are paired with each calendar date from a date table, then rows are
 * grouped per staff, rate, date, project and stage with their hours and percentages summed. The
 * query is only composed until the final ToList, and the results are ordered newest date first.
 */
namespace Bralario.Data.Concrete
{
    using Abstract;
    using Infrastructure.Concrete;
    using Models;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public partial class ResourcingEstimatesRepository : EfRepository<IPracticeDbContext
        , ResourcingEstimate>, IResourcingEstimatesRepository
    {
        /// <summary>
        /// Both dates are inclusive and compared at the grain stored in the date table; if endDate
        /// is before startDate, no date passes the filter and an empty list is returned.
        /// </summary>
        public List<StaffAllocation> GetDayWise(
            long organisationId
            , long staffId
            , DateTime startDate
            , DateTime endDate
            )
        {
            // Each estimate line is joined to every calendar date it spans, clipped to the
            // requested range. Lost and Closed stages, template stages, lines with no hours per day
            // and weekend days (DATEPART weekday 1 and 7) are left out.
            var details = from eachLine in Context.ResourcingEstimates
                          from eachDate in Context.DateDimensions
                          where
                           eachLine.OrganisationId == organisationId
                           && eachLine.StaffId == staffId
                           && eachDate.Date >= eachLine.StartDate
                           && eachDate.Date <= eachLine.EndDate
                           && eachDate.Date >= startDate
                           && eachDate.Date <= endDate
                           && eachLine.Stage.StatusTypeId != (long)Infrastructure.WellKnownConstants.StatusType.Lost
                           && eachLine.Stage.StatusTypeId != (long)Infrastructure.WellKnownConstants.StatusType.Closed
                           && eachLine.Stage.IsTemplate == false
                           && eachLine.StaffHoursPerDay != null
                           && System.Data.Entity.SqlServer.SqlFunctions.DatePart("weekday", eachDate.Date) != 1
                           && System.Data.Entity.SqlServer.SqlFunctions.DatePart("weekday", eachDate.Date) != 7
                          select new
                          {
                              // StaffId comes from the parameter, which matches each line's own
                              // StaffId because of the filter; projects numbered "Internal" get a
                              // success factor of 1 instead of the stage's value.
                              StaffId = staffId,
                              StageId = eachLine.Stage.Id,
                              StageName = eachLine.Stage.Name,
                              SuccessFactor = eachLine.Project.Number == "Internal" ? 1 : eachLine.Stage.SuccessFactor,
                              RateId = eachLine.Rate.Id,
                              RateName = eachLine.Rate.Name,
                              ProjectId = eachLine.Project.Id,
                              ProjectName = eachLine.Project.Name,
                              Date = eachDate.Date,
                              HoursPerDay = eachLine.StaffHoursPerDay,
                              Percentage = eachLine.StaffPercent,
                              StandardHours = eachLine.Hours,
                              StandardPercentage = eachLine.StaffPercent,
                          };

            // Several estimate lines for the same stage and rate on one date merge into one row,
            // e.g. lines of 4 and 3 hours per day give StaffTotalHours 7; a null StaffPercent
            // counts as 0 in StaffPercentage, and name fields take the first value in the group.
            var myDetails = details.GroupBy(g => new
            { g.StaffId, g.RateId, g.Date, g.ProjectId, g.StageId }).Select(
                g => new StaffAllocation()
                {
                    StaffId = staffId,
                    StageId = g.Key.StageId,
                    StageName = g.Select(r => r.StageName).FirstOrDefault(),
                    SuccessFactor = g.Select(r => r.SuccessFactor).FirstOrDefault(),
                    RateId = g.Key.RateId,
                    RateName = g.Select(r => r.RateName).FirstOrDefault(),
                    ProjectId = g.Key.ProjectId,
                    ProjectName = g.Select(r => r.ProjectName).FirstOrDefault(),
                    Date = g.Key.Date,
                    StandardHours = g.Sum(r => r.StandardHours),
                    StandardPecent = g.Sum(r => r.StandardPercentage.Value),
                    StaffTotalHours = g.Sum(r => r.HoursPerDay.Value),
                    StaffPercentage = g.Sum(r => r.Percentage.HasValue ? r.Percentage.Value : 0)
                }).OrderByDescending(r => r.Date);

            // The query runs here; rows that share a date have no set order among themselves.
            return myDetails.ToList();
        }
    }
}
