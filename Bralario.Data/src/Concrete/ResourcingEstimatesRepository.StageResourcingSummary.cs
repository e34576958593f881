using Bralario.Data.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;
using System.Collections.Generic;
using System.Linq;

namespace Bralario.Data.Concrete
{
    /// <summary>
    /// Implements the IResourcingEstimatesRepository interface for the data layer.
    /// </summary>
    public partial class ResourcingEstimatesRepository : EfRepository<IPracticeDbContext, ResourcingEstimate>, IResourcingEstimatesRepository
    {
        /// <summary>
        /// Gets the StageId list from ResourcingEstimates.
        /// </summary>
        /// <param name="organisationId">The Organisation Id.</param>
        /// <returns>The list of StageIds.</returns>
        public List<long> GetStageIdListFromEstimates(long organisationId)
        {
            // Projects are excluded only when their Number is exactly "Internal". Distinct returns
            // each stage once, however many estimates it has. An organisation with no matching
            // estimates gets an empty list.
            return Context.ResourcingEstimates.Where(re => re.OrganisationId == organisationId && re.Project.Number != "Internal")
                .Select(re => re.StageId).Distinct().ToList();
        }

        /// <summary>
        /// Updates the SummaryId value with the specified StageResourcingSummary value.
        /// </summary>
        /// <param name="organisationId">The Organisation Id.</param>
        /// <param name="stageResoucingSummary">The StageResourcingSummary value to replace with the existing Id value.</param>
        /// <param name="projectId">The Project Id.</param>
        /// <param name="stageId">The Stage Id.</param>
        /// <param name="staffId">The Staff Id.</param>
        /// <param name="rateId">The Rate Id.</param>
        public void UpdateSummaryIdValue(long organisationId, StageResourcingSummary stageResoucingSummary, long projectId, long stageId, long? staffId, long rateId)
        {
            // staffId is nullable. Under Entity Framework's default null semantics, a null staffId
            // matches only estimates that have no staff, not every estimate. All five keys must
            // match, and the result is always limited to one organisation.
            var resourcingEstimates = Context.ResourcingEstimates.Where(re => re.OrganisationId == organisationId
                && re.ProjectId == projectId
                    && re.StageId == stageId && re.StaffId == staffId && re.RateId == rateId).ToList();

            // If no estimates match, the loop does nothing and no error is raised.
            foreach (ResourcingEstimate resourcingEstimate in resourcingEstimates)
            {
                // Setting the navigation property rather than the id means the summary can still
                // be unsaved. Entity Framework fills in StageResourcingSummaryId when the context
                // is saved. Nothing is saved here, so the caller must save the context for these
                // links to persist.
                resourcingEstimate.StageResourcingSummary = stageResoucingSummary;
            }
        }

        /// <summary>
        /// Gets the Estimate Count by StageResourcingSummaryId.
        /// </summary>
        /// <param name="organisationId">The Organisation Id to filter by.</param>
        /// <param name="stageResourcingSummaryId">The StageResourcingSummaryId to filter by.</param>
        /// <returns>A ReourcingEstimates count.</returns>
        public int GetCountByStageResourcingSummaryId(long organisationId, long stageResourcingSummaryId) =>
            Context.ResourcingEstimates.Where(re => re.OrganisationId == organisationId &&
                        re.StageResourcingSummaryId == stageResourcingSummaryId).Count();

        /// <summary>
        /// Gets the ResourcingEstimates by StageResourcingSummaryId.
        /// </summary>
        /// <param name="organisationId">The Organisation Id to filter by.</param>
        /// <param name="stageResourcingSummaryId">The StageResourcingSummaryId to filter by.</param>
        /// <returns>A list of ResourcingEstimates.</returns>
        public List<ResourcingEstimate> GetByStageResourcingSummaryId(long organisationId, long stageResourcingSummaryId) =>
            Context.ResourcingEstimates.Where(re => re.OrganisationId == organisationId && re.StageResourcingSummaryId == stageResourcingSummaryId).ToList();
    }
}
