/*
 * Declares read access to ResourcingEstimate records by stage, by stage resourcing summary or by
 * id, plus a way to move estimate dates within a stage. The nullable date pair returned by the
 * min/max query has the same shape as the origStart and origEnd arguments of the update.
 */
using Bralario.Models;
using System;
using System.Collections.Generic;

namespace Bralario.Business.Practice.Abstract
{
    public interface IResourcingEstimateService
    {
        IList<ResourcingEstimate> GetByStageId(long organisationId, long stageId);

        IList<ResourcingEstimateByRate> GetDTOByStageId(long organisationId, long stageId);

        IList<ResourcingEstimateByRate> GetDTOByStageResourcingSummaryId(long organisationId, long stageResourcingSummaryId);

        ResourcingEstimate GetById(long organisationId, long resourcingEstimateId);

        /// <summary>
        /// Both tuple items are DateTime?, so either bound may come back as null.
        /// </summary>
        Tuple<DateTime?, DateTime?> GetMinMaxDateResourcingEstimateDatesBasedUponStage(long organisationId, long stageId);
        
        /// <summary>
        /// origStart and origEnd are nullable while newStart and newEnd are required, so the new
        /// range must always be supplied.
        /// </summary>
        void UpdateResourcingEstimateDate(long organisationId, bool deliveryMode, long stageId, DateTime? origStart, DateTime? origEnd, DateTime newStart, DateTime newEnd);
    }
}
