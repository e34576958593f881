/*
 * Lists the distinct project ids for which one staff member has resourcing estimates on open,
 * non-template, non-Internal stages overlapping a date window, by joining every estimate line with
 * every date dimension row.
 */
using Bralario.Data.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Bralario.Data.Concrete
{
  public partial class ResourcingEstimatesRepository : EfRepository<IPracticeDbContext, ResourcingEstimate>, IResourcingEstimatesRepository
  {
    /// <summary>
    /// Both ranges are inclusive and only need to overlap, on a date present in DateDimensions: a
    /// line running 3rd–10th matches a window of 8th–20th through the 8th–10th. Lines without
    /// StaffHoursPerDay are skipped.
    /// </summary>
    public List<Int64> GetProjectIdListByResource(long organisationId, DateTime startDate, DateTime endDate, long staffId)
    {
      // The cross join yields one row per line per day, so the GroupBy collapses these repeats to
      // a single id per project; the result order is unspecified.
      return Context
        .ResourcingEstimates
        .SelectMany(eachLine => Context.DateDimensions, (eachLine, eachDate) => new { eachLine, eachDate })
        .Where(q =>
          q.eachLine.OrganisationId == organisationId &&
          q.eachLine.Project.Number != "Internal" &&
          q.eachLine.Stage.IsTemplate == false &&
          q.eachLine.StaffId == staffId &&
          q.eachLine.StaffHoursPerDay != null &&
          q.eachLine.StaffId != null &&
          q.eachDate.Date >= q.eachLine.StartDate && q.eachDate.Date <= q.eachLine.EndDate &&
          q.eachLine.Stage.StatusTypeId != (long)Infrastructure.WellKnownConstants.StatusType.Complete && q.eachLine.Stage.StatusTypeId != (long)Infrastructure.WellKnownConstants.StatusType.Unsuccessful &&
          q.eachDate.Date >= startDate && q.eachDate.Date <= endDate)
        .Select(eachLine => new { eachLine.eachLine.Stage.ProjectId })
        .GroupBy(eachGrouped => eachGrouped.ProjectId)
        .Select(eachGrouped => eachGrouped.Key)
        .ToList();
    }
  }
}
