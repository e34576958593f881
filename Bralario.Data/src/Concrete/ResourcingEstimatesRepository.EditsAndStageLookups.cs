/*
 * Reads and edits resourcing estimate rows, and every lookup is limited to one organisation id.
 * GetTotalHoursInSpan cross-joins estimates with the date dimension table, spreads each estimate's
 * daily hours over weekdays, and sums them per staff member. Create and Update give the entity to
 * a caller-supplied callback to fill in. Create, Update and Delete only change the tracked context
 * and never save it here. The DTO lookups build each row, including its rate's default value,
 * inside one query.
 */
namespace Bralario.Data.Concrete
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Data.Entity;
    using Bralario.Data.Abstract;
    using Bralario.Infrastructure.Concrete;
    using Bralario.Models;
    using Bralario.L10n;

    public partial class ResourcingEstimatesRepository : EfRepository<IPracticeDbContext, ResourcingEstimate>, IResourcingEstimatesRepository
    {
        /// <summary>
        /// Returns one (staff id, total hours) pair for each requested staff member who has
        /// matching weekdays. Staff with none are left out rather than returned with zero.
        /// </summary>
        public List<Tuple<long, decimal>> GetTotalHoursInSpan(long organisationId, List<long> staffIds, DateTime startDate, DateTime endDate)
        {
            // Each estimate is paired with every date row inside both its own start/end range and
            // the requested span. Estimates without a staff member or daily hours are dropped, as
            // are stages that are Complete or Unsuccessful. Weekday parts 1 and 7 are excluded,
            // which under SQL Server's default DATEFIRST are Sunday and Saturday. Hours are
            // weighted by the stage success factor unless the project number is "Internal". For
            // example, 7.5 hours a day at a factor of 0.6 gives 4.5 per day.
            var dailyEstimatedHoursResult = Context.ResourcingEstimates.SelectMany(eachLine => Context.DateDimensions, (eachLine, eachDate) => new { eachLine = eachLine, eachDate = eachDate }).Where(pair => pair.eachLine.OrganisationId == organisationId && staffIds.Contains((System.Int64)pair.eachLine.StaffId) == true && pair.eachLine.StaffHoursPerDay != null && pair.eachLine.StaffId != null && pair.eachDate.Date >= pair.eachLine.StartDate && pair.eachDate.Date <= pair.eachLine.EndDate && pair.eachLine.Stage.StatusTypeId != (long)Infrastructure.WellKnownConstants.StatusType.Complete && pair.eachLine.Stage.StatusTypeId != (long)Infrastructure.WellKnownConstants.StatusType.Unsuccessful && pair.eachDate.Date >= startDate && pair.eachDate.Date <= endDate && System.Data.Entity.SqlServer.SqlFunctions.DatePart("weekday", pair.eachDate.Date) != 1 && System.Data.Entity.SqlServer.SqlFunctions.DatePart("weekday", pair.eachDate.Date) != 7).Select(eachResult => new { StaffId = eachResult.eachLine.StaffId.Value, Date = eachResult.eachDate.Date, ActualHours = eachResult.eachLine.StaffHoursPerDay.Value * (eachResult.eachLine.Project.Number == "Internal" ? 1M : eachResult.eachLine.Stage.SuccessFactor) });

            // Overlapping estimates for the same person on the same date are added together here.
            var dateGroup = dailyEstimatedHoursResult.GroupBy(eachResult => new { StaffId = eachResult.StaffId, Date = eachResult.Date }).Select(eachGrouped => new { StaffId = eachGrouped.Key.StaffId, Date = eachGrouped.Key.Date, HoursPerDay = eachGrouped.Sum(s => s.ActualHours) });

            // The daily totals are then summed per staff member. With the example above, five
            // weekdays of 4.5 hours give 22.5.
            var staffGroup = dateGroup.GroupBy(eachResult => new { StaffId = eachResult.StaffId }).Select(eachGrouped => new { StaffId = eachGrouped.Key.StaffId, TotalHours = eachGrouped.Sum(s => s.HoursPerDay) });

            var list = new List<Tuple<long, decimal>>();

            if (staffGroup != null)
            {

                // The query only runs against the database when this loop enumerates it.
                foreach (var item in staffGroup)
                {
                    list.Add(new Tuple<long, decimal>(item.StaffId, item.TotalHours));
                }
            }


            return list;
        }

        /// <summary>
        /// The organisation id is set before the callback runs, so the callback sees it and could
        /// overwrite it. The entity is added to the context only after the callback returns.
        /// </summary>
        public ResourcingEstimate Create(long organisationId, Action<ResourcingEstimate> onCreated)
        {
            var newItem = new ResourcingEstimate { OrganisationId = organisationId };
            onCreated(newItem);
            Context.ResourcingEstimates.Add(newItem);
            return newItem;
        }

        /// <summary>
        /// A row belonging to another organisation is treated the same as a missing one. Both throw
        /// KeyNotFoundException. Changes made in the callback go to the tracked entity and are not
        /// saved here.
        /// </summary>
        public ResourcingEstimate Update(long organisationId, long id, Action<ResourcingEstimate> onUpdated)
        {
            var updatedItem = Context.ResourcingEstimates.FirstOrDefault(item => item.OrganisationId == organisationId && item.Id == id);
            if (updatedItem == null) throw new KeyNotFoundException(Strings.RecordNotFound);
            onUpdated(updatedItem);
            return updatedItem;
        }

        /// <summary>
        /// An id that is missing or belongs to another organisation is ignored silently.
        /// </summary>
        public void Delete(long organisationId, long id)
        {
            var deletedItem = Context.ResourcingEstimates.FirstOrDefault(item => item.OrganisationId == organisationId && item.Id == id);
            if (deletedItem != null)
                Context.ResourcingEstimates.Remove(deletedItem);
        }

        /// <summary>
        /// Rate is eager-loaded so callers can read it after the query without a further lookup.
        /// </summary>
        public IList<ResourcingEstimate> GetByProjectId(long organisationId, long projectId)
        {
            return Context.ResourcingEstimates.Where(item => item.ProjectId == projectId && item.OrganisationId == organisationId).Include(Item => Item.Rate).ToList();
        }

        public IList<ResourcingEstimate> GetByStageId(long organisationId, long stageId)
        {
            return Context.ResourcingEstimates.Where(item => item.StageId == stageId && item.OrganisationId == organisationId).Include(Item => Item.Rate).ToList();
        }

        public IList<ResourcingEstimate> GetByStageIdNoIncludes(long organisationId, long stageId)
        {
            // The first ToList runs the database query. The second filter then drops rows this
            // context has already marked Deleted, for example through Delete, but not yet saved.
            return Context.ResourcingEstimates.Where(item => item.StageId == stageId && item.OrganisationId == organisationId).ToList().Where(item => this.Context.Entry(item).State != EntityState.Deleted).ToList();
        }

        /// <summary>
        /// Builds the DTO inside the query. A null StageResourcingSummaryId becomes 0. RateValue
        /// comes from the rate variation with every scoping id at zero and not deleted, taking the
        /// one with the latest End.
        /// </summary>
        public IList<ResourcingEstimateByRate> GetDTOByStageId(long organisationId, long stageId)
        {
            return Context.ResourcingEstimates.Where(item => item.StageId == stageId && item.OrganisationId == organisationId)
                       .Select(est => new ResourcingEstimateByRate
                       {
                           ResourcingEstimateLineId = est.Id,
                           StageResourcingSummaryId = est.StageResourcingSummaryId ?? 0,
                           RateId = est.RateId,
                           RateName = est.Rate.Name,
                           Percent = est.Percent,
                           Hours = est.Hours,
                           IsCustom = est.IsCustom,
                           RateValue = est.Rate.Variations.Where(var => var.ProjectId == 0 && var.StageId == 0 && var.ContactId == 0 && var.DisciplineId == 0 && var.CostCenterId == 0 && var.RateGroupId == 0 && var.StaffId == 0 && var.IsDeleted == false).OrderByDescending(var => var.End).FirstOrDefault().Value,
                           StaffId = est.StaffId,
                           StaffName = est.Staff.Name,
                           StaffEmail = est.Staff.Email,
                           StaffPercent = est.StaffPercent,
                           StartDate = est.StartDate,
                           EndDate = est.EndDate,
                           ProjectId = est.ProjectId,
                           StageId = est.StageId
                       }).ToList();
        }

        /// <summary>
        /// Uses the same projection as GetDTOByStageId, but selects rows by stage resourcing
        /// summary instead of by stage.
        /// </summary>
        public IList<ResourcingEstimateByRate> GetDTOByStageResourcingSummaryId(long organisationId, long stageResourcingSummaryId)
        {
            return Context.ResourcingEstimates.Where(item => item.StageResourcingSummaryId == stageResourcingSummaryId && item.OrganisationId == organisationId)
                       .Select(est => new ResourcingEstimateByRate
                       {
                           ResourcingEstimateLineId = est.Id,
                           StageResourcingSummaryId = est.StageResourcingSummaryId ?? 0,
                           RateId = est.RateId,
                           RateName = est.Rate.Name,
                           Percent = est.Percent,
                           Hours = est.Hours,
                           IsCustom = est.IsCustom,
                           RateValue = est.Rate.Variations.Where(var => var.ProjectId == 0 && var.StageId == 0 && var.ContactId == 0 && var.DisciplineId == 0 && var.CostCenterId == 0 && var.RateGroupId == 0 && var.StaffId == 0 && var.IsDeleted == false).OrderByDescending(var => var.End).FirstOrDefault().Value,
                           StaffId = est.StaffId,
                           StaffName = est.Staff.Name,
                           StaffEmail = est.Staff.Email,
                           StaffPercent = est.StaffPercent,
                           StartDate = est.StartDate,
                           EndDate = est.EndDate,
                           ProjectId = est.ProjectId,
                           StageId = est.StageId
                       }).ToList();
        }
    }
}
