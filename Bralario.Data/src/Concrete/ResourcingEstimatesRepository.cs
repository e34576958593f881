/*
 * Reads resourcing estimates from the practice context, filtered by organisation, and works out
 * each staff member's peak daily load over a date span. The lookups by id return a single row or
 * null, or a list. GetMaxAllocationInSpan expands each estimate into weekdays through the date
 * dimension table. It then sums weighted hours per staff member and day, and keeps each person's
 * highest daily total.
 */
using Bralario.Data.Abstract;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.SqlServer;
using System.Linq;

namespace Bralario.Data.Concrete
{
    public partial class ResourcingEstimatesRepository : EfRepository<IPracticeDbContext, ResourcingEstimate>, IResourcingEstimatesRepository
    {
        private readonly IDatabaseUnitOfWork databaseUnitOfWork;
        public bool CacheHoursPerDayValue { get; set; }

        public ResourcingEstimatesRepository(IPracticeDbContext context, IDatabaseUnitOfWork databaseUnitOfWork)
            : base(context)
        {
            this.databaseUnitOfWork = databaseUnitOfWork;
        }

        /// <summary>
        /// These numbers follow SQL Server's DATEPART weekday numbering with Sunday as the first
        /// day, the default DATEFIRST 7. Under another DATEFIRST setting, the weekend filter below
        /// would drop different days.
        /// </summary>
        const int Sunday = 1;
        const int Saturday = 7;
        const int Monday = 2;
        const int Tuesday = 3;
        const int Wednesday = 4;
        const int Thursday = 5;
        const int Friday = 6;

        /// <summary>
        /// Returns null when no row matches both the id and the organisation; otherwise the stage,
        /// project and staff navigation properties are loaded with the estimate.
        /// </summary>
        public ResourcingEstimate GetById(long organisationId, long id)
        {
            // The two named global filters are disabled on the context before querying, unlike
            // GetByIdNoInclude and GetAllForProject, which query with the context as it stands.
            Context.DisableGlobalFilter("HideTemplateProjects");
            Context.DisableGlobalFilter("HideTemplateStages");

            return Context.ResourcingEstimates.Where(eachLine => eachLine.Id == id && eachLine.OrganisationId == organisationId).Include(eachLine => eachLine.Stage).Include(eachLine => eachLine.Project).Include(eachLine => eachLine.Staff).FirstOrDefault();
        }

        public IList<ResourcingEstimate> GetByMultipleIds(long organisationId, List<Int64> ids)
        {
            Context.DisableGlobalFilter("HideTemplateProjects");
            Context.DisableGlobalFilter("HideTemplateStages");

            // The id list is translated into an IN clause; an empty list yields an empty result.
            return Context.ResourcingEstimates.Where(eachLine => ids.Contains(eachLine.Id) && eachLine.OrganisationId == organisationId).ToList();
        }
        
        public ResourcingEstimate GetByIdNoInclude(long organisationId, long id)
        {
            return Context.ResourcingEstimates.Where(e => e.OrganisationId == organisationId && e.Id == id).FirstOrDefault();
        }

        public List<ResourcingEstimate> GetAllForProject(long organisationId, long projectId)
        {
            // Matches on the project of the estimate's stage, so estimates are found through their
            // stage rather than a direct project link.
            return Context.ResourcingEstimates.Where(e => e.OrganisationId == organisationId && e.Stage.ProjectId == projectId).ToList();
        }

        public List<Tuple<long, decimal>> GetMaxAllocationInSpan(long organisationId, List<long> staffIds, DateTime startDate, DateTime endDate)
        {
            // Cross joins every estimate with every date row and keeps dates inside both the
            // estimate's range and the requested span. Saturdays and Sundays are skipped, as are
            // estimates on completed or archived stages. Hours are scaled by the stage success
            // factor unless the project number is "Internal".
            var actualHours = Context.ResourcingEstimates.SelectMany(eachLine => Context.DateDimensions,
                (eachLine, eachDate) => new { eachLine, eachDate }).Where(eachLine =>
                   eachLine.eachLine.OrganisationId == organisationId &&
                   staffIds.Contains(eachLine.eachLine.StaffId.Value) == true &&
                   eachLine.eachLine.StaffHoursPerDay != null &&
                   eachLine.eachLine.StaffId.HasValue &&
                   eachLine.eachDate.Date >= eachLine.eachLine.StartDate && eachLine.eachDate.Date <= eachLine.eachLine.EndDate &&
                   eachLine.eachLine.Stage.StatusTypeId != (Int64)WellKnownConstants.StatusType.Completed &&
                   eachLine.eachLine.Stage.StatusTypeId != (Int64)WellKnownConstants.StatusType.Archived &&
                   eachLine.eachDate.Date >= startDate && eachLine.eachDate.Date <= endDate &&
                   SqlFunctions.DatePart("weekday", eachLine.eachDate.Date) != Sunday &&
                   SqlFunctions.DatePart("weekday", eachLine.eachDate.Date) != Saturday)
               .Select(eachLine => new
               {
                   StaffId = eachLine.eachLine.StaffId.Value,
                   Date = eachLine.eachDate.Date,
                   ActualHours = eachLine.eachLine.StaffHoursPerDay.Value * (eachLine.eachLine.Project.Number == "Internal" ? 1 : eachLine.eachLine.Stage.SuccessFactor)
               });

            // Adds up the weighted hours of overlapping estimates for the same person and day. For
            // example, 4 hours at factor 0.5 plus 6 internal hours on one Tuesday give 8.
            var actualHoursGroupByStaffAndDate = actualHours.GroupBy(eachResult => new { eachResult.StaffId, eachResult.Date }).Select(eachGrouped =>
                new
                {
                    StaffId = eachGrouped.Key.StaffId,
                    Date = eachGrouped.Key.Date,
                    HoursPerDay = eachGrouped.Sum(s => s.ActualHours)
                });

            // Keeps each person's highest daily total. Days at 8 and 5 hours give 8, and staff
            // with no matching weekday are absent from the result.
            var result = actualHoursGroupByStaffAndDate.GroupBy(eachResult => new { eachResult.StaffId }).Select(eachGrouped =>
                new
                {
                    StaffId = eachGrouped.Key.StaffId,
                    MaxHours = eachGrouped.Max(s => s.HoursPerDay),
                });


            var returnValues = new List<Tuple<long, decimal>>();

            if (result != null)
            {
                // The composed query runs against the database only here, when it is enumerated.
                foreach (var eachResult in result)
                {
                    returnValues.Add(new Tuple<long, decimal>(eachResult.StaffId, eachResult.MaxHours));
                }
            }

            return returnValues;
        }
    }
}
