/*
 * Reads resourcing estimates for stages and keeps their dates in step when a stage's dates change.
 * The read methods pass straight through to the resourcing estimate repository, and the min/max
 * method reduces a stage's estimates to their earliest start and latest end.
 * UpdateResourcingEstimateDate builds one date-shift request through the elastic service and lets
 * it recompute each estimate's dates. Estimates whose recomputed dates are invalid are deleted,
 * and the method does not call SaveChanges itself.
 */
using Bralario.Business.Practice.Abstract;
using Bralario.Business.Practice.Models;
using Bralario.Data.Abstract;
using Bralario.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Bralario.Business.Practice.Concrete.Projects
{
    public class ResourcingEstimateService : IResourcingEstimateService
    {
        private readonly IElasticService _elasticService;

        private readonly IDatabaseUnitOfWork _unitOfWork;

        public ResourcingEstimateService(IDatabaseUnitOfWork unitOfWork, IElasticService elasticService)
        {
            _unitOfWork = unitOfWork;
            _elasticService = elasticService;
        }

        public IList<ResourcingEstimate> GetByStageId(long organisationId, long stageId)
        {
            return _unitOfWork.ResourcingEstimates.GetByStageIdNoIncludes(organisationId, stageId);
        }

        public IList<ResourcingEstimateByRate> GetDTOByStageId(long organisationId, long stageId)
        {
            return _unitOfWork.ResourcingEstimates.GetDTOByStageId(organisationId, stageId);
        }

        public IList<ResourcingEstimateByRate> GetDTOByStageResourcingSummaryId(long organisationId, long stageResourcingSummaryId)
        {
            return _unitOfWork.ResourcingEstimates.GetDTOByStageResourcingSummaryId(organisationId, stageResourcingSummaryId);
        }

        public ResourcingEstimate GetById(long organisationId, long resourcingEstimateId)
        {
            return _unitOfWork.ResourcingEstimates.GetById(organisationId, resourcingEstimateId);
        }

        public Tuple<DateTime?, DateTime?> GetMinMaxDateResourcingEstimateDatesBasedUponStage(long organisationId, long stageId)
        {
            var resourcingEstimates = _unitOfWork.ResourcingEstimates.GetByStageIdNoIncludes(organisationId, stageId);

            // Min and Max over nullable dates skip null values and return null for a stage with no
            // estimates, so either tuple item can be null.
            DateTime? min = resourcingEstimates.Min(re => re.StartDate);
            DateTime? max = resourcingEstimates.Max(re => re.EndDate);

            return new Tuple<DateTime?, DateTime?>(min, max);
        }

        /// <summary>
        /// origStart and origEnd are the stage's previous dates, and newStart and newEnd its new
        /// ones. All four, with deliveryMode, go to the elastic service, which computes each
        /// estimate's new dates.
        /// </summary>
        public void UpdateResourcingEstimateDate(long organisationId, bool deliveryMode, long stageId, DateTime? origStart, DateTime? origEnd, DateTime newStart, DateTime newEnd)
        {
            // Get stage
            var stage = _unitOfWork.Stages.GetById(organisationId, stageId);

            // Bail out early if no resoucing estis for the stage
            if (stage.ResourcingEstimates == null)
            {
                return;
            }

            // Remove all children with dates outside the new parent dates
            List<ResourcingEstimate> itemsToRemove = new List<ResourcingEstimate>();

            // Built once for the stage and reused for every estimate, so all estimates are shifted
            // against the same old and new range.
            var request = _elasticService.BuildRequest(organisationId, stage.ProjectId, newStart, newEnd, origStart, origEnd, deliveryMode);

            // Invalid estimates are only collected here and removed after the loop, because
            // removing them from stage.ResourcingEstimates while enumerating it would throw.
            foreach (var re in stage.ResourcingEstimates)
            {
                var result = _elasticService.CalculateChildDates(request, re);
                if (result.InvalidDates)
                {
                    itemsToRemove.Add(re);
                }
                else
                {
                    re.StartDate = result.NewStartDate;
                    re.EndDate = result.NewEndDate;
                }
            }

            // Delete resourcing estis with dates invalid vs parent
            if (itemsToRemove.Any())
            {
                // Removed from the stage's collection as well as deleted through the repository,
                // so the loaded stage no longer holds them.
                stage.ResourcingEstimates = stage.ResourcingEstimates.Except(itemsToRemove).ToList();
                foreach (var item in itemsToRemove)
                {
                    _unitOfWork.ResourcingEstimates.Delete(item.OrganisationId, item.Id);
                }
            }

            return;
        }
    }
}
