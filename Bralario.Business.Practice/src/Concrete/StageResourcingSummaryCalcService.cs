/*
 * Passes a stage resourcing summary request for the given organisation and stage straight to the
 * StageResourcingSummaries repository of the database unit of work and returns its list unchanged,
 * doing no calculation itself.
 */
using System.Collections.Generic;
using Bralario.Business.Practice.Abstract;
using Bralario.Data.Abstract;
using Bralario.Models;

namespace Bralario.Business.Practice.Concrete
{
    public class StageResourcingSummaryCalcService : IStageResourcingSummaryCalcService
    {
        private readonly IDatabaseUnitOfWork unitOfWork;

        public StageResourcingSummaryCalcService(IDatabaseUnitOfWork unitOfWork)
        {
            this.unitOfWork = unitOfWork;
        }

        public List<StageResourcingSummary> CalculateResourcingSummaryForStage(long organisationId, long stageId)
        {
            return unitOfWork.StageResourcingSummaries.CalculateResourcingSummaryForStage(organisationId, stageId);

        }

    }
}
