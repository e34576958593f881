/*
 * Reads resourcing estimates for one organisation from the practice context in three ways: summed
 * per rate for one project, fetched for a set of projects, or filtered by rate and an overlapping
 * date range. Every query filters on the organisation id as well as its other keys.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using Bralario.Data.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;

namespace Bralario.Data.Concrete
{
    public partial class ResourcingEstimatesRepository : EfRepository<IPracticeDbContext, ResourcingEstimate>, IResourcingEstimatesRepository
    {
        public IList<ResourcingEstimateByRate> GetByProjectIdGroupedByRate(long organisationId, long projectId)
        {
            // Rate is included because the ordering and the rate name below both read from it.
            var resourceEstimates = Context.ResourcingEstimates
            .Where(item => item.ProjectId == projectId && item.OrganisationId == organisationId).Include(Item=>Item.Rate);
            // Sorting happens in memory after ToList, with non-custom rows first and then higher
            // rate values. GroupBy keeps the order in which each RateId first appears, so the
            // groups follow that order.
            var result = (from item in resourceEstimates
                         select new
                         {
                             ProjectId = item.ProjectId,
                             StageId = item.StageId,
                             RateId=item.RateId,
                             RateName = item.Rate.Name,
                             Percent = item.Percent,
                             Hours=item.Hours,
                             Rate = item.Rate,
                             IsCustom = item.IsCustom
                         }).ToList().OrderBy(x=>x.IsCustom).ThenByDescending(x=>x.Rate.RateValue).GroupBy(item=>item.RateId).ToList()
                            .Select(item=>
                            {
                                // All rows of one rate across stages collapse into one entry. For
                                // example, 3 and 4 hours on rate 5 give a single entry with 7
                                // hours. StageId and ProjectId take the largest value, and
                                // IsCustom is true if any row is custom.
                                return new ResourcingEstimateByRate
                                {
                                    ProjectId =item.Max(g=>g.ProjectId),
                                    StageId=item.Max(g=>g.StageId),
                                    RateId=item.Key,
                                    RateName=item.Max(g=>g.RateName),
                                    Percent=item.Sum(g=>g.Percent),
                                    Hours=item.Sum(g=>g.Hours),
                                    IsCustom=item.Max(g=>g.IsCustom),
                                };
                            }).ToList();
            return result;
        }

        public IList<ResourcingEstimate> GetByProjectIds(long organisationId, List<long> projectIds)
        {
            // Contains becomes a list match in the query, so an empty list returns no estimates.
            return Context.ResourcingEstimates
            .Where(item => projectIds.Contains(item.ProjectId) && item.OrganisationId == organisationId).ToList();
        }

        public IList<ResourcingEstimate> GetByRateIdForDates(long organisationId, DateTime startDate, DateTime endDate, long rateId)
        {
            // Both date bounds are inclusive. An estimate matches when its start or its end
            // falls inside the range, or when it spans the whole range. Estimates in template stages are excluded.
            return Context.ResourcingEstimates.Where(x => x.OrganisationId == organisationId && x.RateId == rateId && x.Stage.IsTemplate == false && ((x.StartDate >= startDate && x.StartDate <= endDate) || (x.EndDate >= startDate && x.EndDate <= endDate) || (x.StartDate <= startDate && x.EndDate >= endDate))).ToList();
        }
    }
}
