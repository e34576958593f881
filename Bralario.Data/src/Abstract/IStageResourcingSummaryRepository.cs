/*
 * Declares stage resourcing summaries, whose ids IResourcingEstimatesRepository uses to look up
 * estimates.
 */
using Bralario.Models;
using System.Collections.Generic;
using System;

namespace Bralario.Data.Abstract
{
   public interface IStageResourcingSummaryRepository
    {
        StageResourcingSummary GetById(long organisationId, long id);
        StageResourcingSummary Create(long organisationId, Action<StageResourcingSummary> onCreated);
        List<StageResourcingSummary> CreateSummaryFromResourceEstimates(long organisationId, long stageId);
        /// <summary>
        /// Returns StageResourceSummaryDTO items rather than StageResourcingSummary entities, and
        /// takes a bool flag as its third argument.
        /// </summary>
        List<StageResourceSummaryDTO> GetByStageId(long organisationId, long stageId, bool includeResouringEstimatates);
        /// <summary>
        /// Has the same arguments and return type as CreateSummaryFromResourceEstimates; only the
        /// name differs here.
        /// </summary>
        List<StageResourcingSummary> CalculateResourcingSummaryForStage(long organisationId, long stageId);
    }
}
