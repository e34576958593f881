/*
 * Reads, creates and recalculates per-stage resourcing summaries built from resourcing estimates,
 * with Entity Framework working over the practice context. GetById and GetByStageId only read;
 * GetByStageId projects each summary to a DTO carrying the default rate value and, if asked, its
 * estimate lines. CreateSummaryFromResourceEstimates makes one new summary for each estimate not
 * yet linked to one. CalculateResourcingSummaryForStage groups a stage's estimates by summary and
 * rate, works out utilisation against business-day capacity, then hands the lines to the private
 * Update, which copies the figures onto the summaries already stored. No method here saves
 * changes: additions, removals and edits stay tracked on the context until the caller saves.
 */
using System.Data.Entity;
using Bralario.Data.Abstract;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Bralario.Data.Concrete
{
    /// <summary>
    /// Extends the generic EF repository and adds organisation-scoped summary queries and the
    /// recalculation from estimates.
    /// </summary>
    public class StageResourcingSummaryRepository : EfRepository<IPracticeDbContext, StageResourcingSummary>, IStageResourcingSummaryRepository
    {
        /// <summary>
        /// Holds the same context given to the base constructor; GetById goes through the base
        /// Context property, the other methods through this field.
        /// </summary>
        private IPracticeDbContext context;
        /// <summary>
        /// Gives access to the stage and resourcing estimate repositories that the recalculation
        /// needs.
        /// </summary>
        private IDatabaseUnitOfWork unitOfWork;

        public StageResourcingSummaryRepository(IPracticeDbContext context, IDatabaseUnitOfWork unitOfWork) : base(context)
        {
            this.context = context;
            this.unitOfWork = unitOfWork;
        }

        /// <summary>
        /// Returns the summary with its stage, project and staff loaded, or null when no row
        /// matches both the id and the organisation.
        /// </summary>
        public StageResourcingSummary GetById(long organisationId, long id)
        {
            // The template filters are switched off so summaries belonging to template projects or
            // stages can still be found by id, and turned back on after the query for the later
            // queries on the shared context.
            Context.DisableGlobalFilter("HideTemplateProjects");
            Context.DisableGlobalFilter("HideTemplateStages");
            var summary = Context.StageResourcingSummaries
                .Where(eachLine =>
                    eachLine.Id == id
                    && eachLine.OrganisationId == organisationId)
                .Include(eachLine => eachLine.Stage)
                .Include(eachLine => eachLine.Project)
                .Include(eachLine => eachLine.Staff)
                .FirstOrDefault();
            Context.EnableGlobalFilter("HideTemplateProjects");
            Context.EnableGlobalFilter("HideTemplateStages");
            return summary;
        }

        /// <summary>
        /// The callback runs before the entity is added, so any values it sets, including a changed
        /// OrganisationId, are in place when the context starts tracking it.
        /// </summary>
        public StageResourcingSummary Create(long organisationId, Action<StageResourcingSummary> onCreated)
        {
            var newOne = new StageResourcingSummary { OrganisationId = organisationId };
            onCreated(newOne);
            context.StageResourcingSummaries.Add(newOne);
            return newOne;
        }

        /// <summary>
        /// Turns each unlinked estimate of the stage into its own new summary and returns the
        /// summaries now tracked by the context.
        /// </summary>
        public List<StageResourcingSummary> CreateSummaryFromResourceEstimates(
            long organisationId, long stageId)
        {
            var list = new List<StageResourcingSummary>();
            // Only estimates with no summary yet are taken, so estimates already linked are
            // skipped.
            var resourceEstimates= context.ResourcingEstimates
                .Where(re=>re.OrganisationId==organisationId
                    && re.StageId==stageId
                    && re.StageResourcingSummaryId==null)
                .ToList();
            foreach(var resourceEstimate in resourceEstimates)
            {
                var summaryLine = new StageResourcingSummary();
                // The property copy brings across the shared fields; the two lines below map the
                // fields whose names differ.
                resourceEstimate.CopyPropertiesTo(summaryLine);
                summaryLine.AllocatedHours = resourceEstimate.Hours;
                summaryLine.PercentUtilisation = resourceEstimate.Percent;
                // Adds the value returned by Add, the entity as the context now tracks it.
                list.Add(context.StageResourcingSummaries.Add(summaryLine));
                // Setting the navigation links the estimate to its new summary, so the foreign key
                // is filled in when the context saves.
                resourceEstimate.StageResourcingSummary = summaryLine;
            }
            return list;
        }

        /// <summary>
        /// RateValue is the rate's default variation, one with every scope id at zero and not
        /// deleted, taking the latest End. When the flag is false the estimate filter is false for
        /// every row, so each DTO gets an empty estimate list while DetailsCount still counts all
        /// its estimates. Results sort by rate value, then utilisation, highest first.
        /// </summary>
        public List<StageResourceSummaryDTO> GetByStageId(long organisationId, long stageId, bool includeResouringEstimatates)
        {
            return context.StageResourcingSummaries
                .Where(summary => summary.OrganisationId == organisationId && summary.StageId == stageId)
                .Select(srs => new StageResourceSummaryDTO
                {
                    Id = srs.Id,
                    RateId = srs.RateId,
                    RateName = srs.Rate.Name,
                    RateValue = srs.Rate.Variations
                        .Where(var => var.ProjectId == 0
                        && var.StageId == 0
                        && var.ContactId == 0
                        && var.DisciplineId == 0
                        && var.CostCenterId == 0
                        && var.RateGroupId == 0
                        && var.StaffId == 0
                        && var.IsDeleted == false)
                        .OrderByDescending(var => var.End)
                        .FirstOrDefault().Value,
                    PercentUtilisation = srs.PercentUtilisation,
                    AllocatedHours = srs.AllocatedHours,
                    StaffId = srs.StaffId,
                    StaffEmail = srs.Staff.Email,
                    StaffName = srs.Staff.Name,
                    OrganisationId = srs.OrganisationId,
                    ProjectId = srs.ProjectId,
                    StageId = srs.StageId,
                    DetailsCount = srs.ResourcingEstimates.Count(),
                    ResourcingEstimates = srs.ResourcingEstimates.Where(re=>includeResouringEstimatates==true).Select(re => new ResourcingEstimateByRate
                    {
                        ResourcingEstimateLineId = re.Id,
                        StageResourcingSummaryId = re.StageResourcingSummaryId ?? 0,
                        RateId = re.RateId,
                        RateName = re.Rate.Name,
                        Percent = re.Percent,
                        Hours = re.Hours,
                        IsCustom = re.IsCustom,
                        RateValue = re.Rate.Variations
                        .Where(var => var.ProjectId == 0
                        && var.StageId == 0
                        && var.ContactId == 0
                        && var.DisciplineId == 0
                        && var.CostCenterId == 0
                        && var.RateGroupId == 0
                        && var.StaffId == 0
                        && var.IsDeleted == false)
                        .OrderByDescending(var => var.End)
                        .FirstOrDefault().Value,
                        StaffId=re.StaffId,
                        StaffName=re.Staff.Name,
                        StaffEmail=re.Staff.Email,
                        StaffPercent=re.StaffPercent,
                        StartDate=re.StartDate,
                        EndDate=re.EndDate,
                        ProjectId =re.ProjectId,
                        StageId=re.StageId
                    }).ToList()
                })
                .OrderByDescending(srs => srs.RateValue)
                .ThenByDescending(srs => srs.PercentUtilisation)
                .ToList();
        }

        /// <summary>
        /// Returns an empty list when the stage is missing, lacks either date or has a start after
        /// its end.
        /// </summary>
        public List<StageResourcingSummary> CalculateResourcingSummaryForStage(long organisationId, long stageId)
        {
            var list = new List<StageResourcingSummary>();

            // Only the stage dates are read, so no related data is loaded.
            var stage = this.unitOfWork.Stages.GetByIdNoIncludes(organisationId, stageId);

            // missing start or date
            if (stage?.StartDate == null || stage?.EndDate == null) { return list; }

            // dates in wrong way
            if (stage.StartDate.Value > stage.EndDate.Value) { return list; }

            //remove old summing if any
            foreach (var summaryLine in
                context.StageResourcingSummaries.Where(
                    srs => srs.OrganisationId == organisationId &&
                    srs.StageId == stageId &&
                    srs.ResourcingEstimates.Any() == false).ToList())
            {
                // Summaries left with no estimates are removed before the new figures are worked
                // out.
                context.StageResourcingSummaries.Remove(summaryLine);
            }

            // Estimates on Complete or Lost stages are left out, so such a stage yields no lines.
            // Unlinked estimates share Id 0 within each rate, and each group takes the highest
            // StaffId and the total hours.
            var stageResourcingEstimates = context.ResourcingEstimates
                .Where(rs =>
                    rs.OrganisationId == organisationId &&
                    rs.StageId == stageId &&
                    rs.Stage.StatusTypeId != (long)WellKnownConstants.StatusType.Complete &&
                    rs.Stage.StatusTypeId != (long)WellKnownConstants.StatusType.Lost)
                .GroupBy(rs => new { rs.StageResourcingSummaryId, rs.RateId })
                .Select(g => new
                {
                    Id = g.Key.StageResourcingSummaryId ?? 0,
                    StageId = stageId,
                    RateId = g.Key.RateId,
                    StaffId = g.Max(x => x.StaffId),
                    AllocatedHours = g.Sum(x => x.Hours)
                })
                .ToList();

            // Capacity counts business days only, from the stage start to its end.
            var businessDays = stage.StartDate.Value.BusinessDaysUntil(stage.EndDate.Value);
            foreach (var srs in stageResourcingEstimates)
            {
                // Capacity is today's hours per day for the rate and staff times business days; at
                // 7.5 hours over 20 days it is 150.
                var maxPossibleHours = unitOfWork.ResourcingEstimates.GetHoursPerDayForToday(organisationId, srs.RateId, srs.StaffId) * businessDays;

                var summaryLine = new StageResourcingSummary();
                summaryLine.Id = srs.Id;
                summaryLine.StageId = stageId;
                summaryLine.RateId = srs.RateId;
                // With capacity 150 and 75 hours allocated this gives 0.5000. For 50 out of 150 it
                // gives 0.3333. Zero capacity is reported as 1.0 and not divided by.
                summaryLine.PercentUtilisation = maxPossibleHours == 0 ? 1.0M : Math.Round(srs.AllocatedHours / maxPossibleHours, 4);
                summaryLine.AllocatedHours = srs.AllocatedHours;
                summaryLine.StaffId = srs.StaffId;

                list.Add(summaryLine);
            }
            //Update the StageResourcingSummary table                
            return this.Update(organisationId, stageId, list);
        }

        /// <summary>
        /// Matches each calculated line by Id against the summaries stored for the stage; a line
        /// that matches none, such as a group of unlinked estimates with Id 0, is dropped and not
        /// returned.
        /// </summary>
        private List<StageResourcingSummary> Update(long organisationId, long stageId, List<StageResourcingSummary> summaryLines)
        {
            // Loads the stage's summaries once so that each line is matched in memory, not with
            // one query per line.
            var sourcingSummaries =
                context.StageResourcingSummaries
                    .Where(s => s.OrganisationId == organisationId && s.StageId == stageId)
                    .ToList();

            var list = new List<StageResourcingSummary>();
            foreach (var summaryLine in summaryLines)
            {
                var eachLine = sourcingSummaries.Where(s => s.Id == summaryLine.Id).FirstOrDefault();
                if (eachLine != null)
                {
                    eachLine.PercentUtilisation = summaryLine.PercentUtilisation;
                    eachLine.AllocatedHours = summaryLine.AllocatedHours;
                    eachLine.StaffId = summaryLine.StaffId;
                    // The returned items are the tracked entities, so their edits are saved with
                    // the context.
                    list.Add(eachLine);
                }
            }
            return list;
        }
    }
}
