/*
 * Declares one calculation that returns the stage resourcing summaries for a stage in an
 * organisation.
 */
using System.Collections.Generic;
using Bralario.Models;

namespace Bralario.Business.Practice.Abstract
{
    public interface IStageResourcingSummaryCalcService
    {
        List<StageResourcingSummary> CalculateResourcingSummaryForStage(long organisationId, long stageId);
    }
}
