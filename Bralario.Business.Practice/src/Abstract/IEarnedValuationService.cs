/*
 * Declares earned value queries at project, work breakdown and stage-and-project level. Each takes
 * its reference date as a DateTime argument, and only the project-level query returns a paged
 * list.
 */
using System;
using Bralario.Models;
using Bralario.Infrastructure.Abstract;

namespace Bralario.Business.Practice.Abstract
{
    public interface IEarnedValuationService
    {
        IPagingList<ProjectEarnedValuation> GetProjectEVM(EarnedValuationCriteria criteria, long organisationId, DateTime currentDate);
        WBDEarnedValuation GetWorkbreakdownEVM(long organisationId, long projectId, DateTime currentDate);
        ProjectEarnedValuation GetUpadtedProjectEVM(long organisationId, long stageId, long projectId, DateTime currentDate);
    }
}
