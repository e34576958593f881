/*
 * Serves project resourcing summaries by delegating to the ProjectResourcingSummaries repository
 * of the shared unit of work. One call passes a single project's calculation straight through. The
 * other fetches summary rows for several projects, reshapes them into one ordered list per project
 * and times the work with MeasureDuration.
 */
using Bralario.Business.Practice.Abstract;
using Bralario.Data.Abstract;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Bralario.Business.Practice.Concrete
{
    public class ProjectResourcingSummaryCalcService : IProjectResourcingSummaryCalcService
    {
        private readonly IDatabaseUnitOfWork unitOfWork;

        public ProjectResourcingSummaryCalcService(IDatabaseUnitOfWork unitOfWork)
        {
            this.unitOfWork = unitOfWork;
        }

        /// <summary>
        /// Returns the repository's result unchanged, with no grouping or sorting.
        /// </summary>
        public List<ProjectResourcingSummary> CalculateResourcingSummaryForProject(long organisationId, long projectId)
        {
            return this.unitOfWork.ProjectResourcingSummaries.CalculateResourcingSummaryForProject(organisationId, projectId);
        }

        /// <summary>
        ///     Method to find the resourcing summary for the target projects.
        /// </summary>
        /// <param name="organisationId">Organisation the projects sit inside</param>
        /// <param name="projectIds">The Ids of the Project being targeted</param>
        /// <returns></returns>
        public List<Tuple<long, List<ProjectResourcingSummaryView>>> GetForProjectIds(long organisationId, List<long> projectIds)
        {
            var debugMeasure = new MeasureDuration("GetProjectResourceSummary", true);

            // A null or empty id list yields null rather than an empty list, so callers must check
            // for null.
            if (projectIds == null || projectIds.Count == 0) return null;

            // Rows are grouped by ProjectId, and each group is sorted by RateValue and then
            // PercentUtilisation, both descending. For rows (120, 50), (90, 80) and (120, 100) the
            // order becomes (120, 100), (120, 50), (90, 80).
            var resourcingSummary = this.unitOfWork.ProjectResourcingSummaries.GetForProjectIds(organisationId, projectIds)
                                                                               .GroupBy(eachLine => eachLine.ProjectId)
                                                                               .Select(eachLine => new Tuple<long, List<ProjectResourcingSummaryView>>(eachLine.Key, eachLine.OrderByDescending(r => r.RateValue).ThenByDescending(r => r.PercentUtilisation).ToList()))
                                                                               .ToList();

            debugMeasure.Progress("Done");
            debugMeasure.Stop();

            return resourcingSummary;
        }
    }
}
