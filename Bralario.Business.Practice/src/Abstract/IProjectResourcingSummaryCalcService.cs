/*
 * Declares calculating resourcing summaries for one project and reading them for many. The
 * many-project read returns tuples that pair a long key with a list of summary views.
 */
using System;
using System.Collections.Generic;
using Bralario.Models;

namespace Bralario.Business.Practice.Abstract
{
    /// <summary>
    /// Resourcing summaries of projects.
    /// </summary>
    public interface IProjectResourcingSummaryCalcService
    {
        List<ProjectResourcingSummary> CalculateResourcingSummaryForProject(long organisationId, long projectId);
        List<Tuple<long, List<ProjectResourcingSummaryView>>> GetForProjectIds(long organisationId, List<long> projectIds);
    }
}
