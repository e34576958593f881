/*
 * Holds the request shapes for weekly resource planning (creating, updating and bulk updating
 * weekly entries, and refreshing a planning view) and the forecast budget tree. ConvertToJson
 * copies a forecast DTO, computes its variance and a three-way budget status, and recurses into
 * subgroups to build the same tree.
 */
using Bralario.Infrastructure;
using System.Collections.Generic;
using System.Linq;

namespace Bralario.Models.Api.v2
{
    /// <summary>
    /// Wraps several weekly updates in one request.
    /// </summary>
    public class BulkUpdateResourcingWeeklyDataJson
    {
        public List<UpdateResourcingWeeklyDataJson> UpdateResourcingWeeklyDataJson { get; set; }
    }

    public class CreateResourcingWeeklyDataJson
    {
        public int WeekNo { get; set; }
        public int Year { get; set; }
        public int StartDateAsInt { get; set; }
        public int EndDateAsInt { get; set; }
        public long StageId { get; set; }
        public int StageStartDateAsInt { get; set; }
        public int StageEndDateAsInt { get; set; }
        public long StageResourcingSummaryId { get; set; }
        public long RateId { get; set; }
        public long? StaffId { get; set; }
        public bool IsSplit { get; set; }
        public int SplitId { get; set; }
    }

    public class ForecastBudgetDataJson
    {
        public long ProjectId { get; set; }
        public long PhaseId { get; set; }
        public long StageId { get; set; }
        public long StatusTypeId { get; set; }
        public decimal BudgetValue { get; set; }
        public decimal TransactionValue { get; set; }
        public decimal ForecastValue { get; set; }
        public int BudgetStatus { get; set; }
        public decimal VarianceValue { get; set; }
        public ForecastBudgetDataJson[] SubGroup { get; set; }

        public static ForecastBudgetDataJson ConvertToJson(ForecastResourcingDataDTO model)
        {
            var response = model.CopyToNew<ForecastBudgetDataJson>();
            // Status types 50 and 60 measure variance against transactions only and zero the
            // forecast; every other type also subtracts the forecast.
            switch (response.StatusTypeId)
            {
                case 50:
                case 60:
                    response.VarianceValue = response.BudgetValue - response.TransactionValue;
                    response.ForecastValue = decimal.Zero;
                    break;
                default:
                    response.VarianceValue = response.BudgetValue - response.TransactionValue - response.ForecastValue;
                    break;
            }

            // Status is -1 when the overspend exceeds 1 percent of budget, 1 when the remaining
            // budget exceeds 5 percent, and 0 otherwise. Example: budget 1000, transactions 900
            // and forecast 150 give variance -50, an overspend of 5 percent, and status -1.
            if (response.VarianceValue < 0)
            {
                // With no positive budget, any overspend counts as 100 percent, which also avoids
                // dividing by zero.
                var variancePercentage = response.BudgetValue > decimal.Zero ? -1 * (response.VarianceValue / response.BudgetValue * 100) : decimal.Multiply(decimal.One, 100);

                if (variancePercentage > decimal.One)
                {
                    response.BudgetStatus = -1;
                }
                else
                {
                    response.BudgetStatus = 0;
                }
            }
            else if (response.BudgetValue > decimal.Zero && response.VarianceValue / response.BudgetValue * 100 > decimal.Multiply(decimal.One, 5))
            {
                response.BudgetStatus = 1;
            }
            else
            {
                response.BudgetStatus = 0;
            }

            // Each child is converted by the same rules; when Subgroup is null, this method does
            // not set SubGroup.
            if (model.Subgroup != null)
                response.SubGroup = model.Subgroup.Select(item => ForecastBudgetDataJson.ConvertToJson(item)).ToArray();

            return response;
        }
        
    }

    public class ResourcePlanningRefreshRequest
    {
        public long EditingStaffId { get; set; }
        public long EditingRateId { get; set; }
        public List<long> AllStaffIds { get; set; }
        public long ProjectId { get; set; }
        public List<long> ProjectIds { get; set; }
        public bool IncludeUnassigned { get; set; }
    }

    public class UpdateResourcingWeeklyDataJson
    {
        public int WeekNo { get; set; }
        public int Year { get; set; }
        public decimal OriginalHours { get; set; }
        public decimal NewHours { get; set; }
        public IList<long> ResourceEstimateIds { get; set; }
        public bool IsSplit { get; set; }
        public int SplitId { get; set; }
        public decimal Percent { get; set; }
        public string ViewName { get; set; }
        public long StageResourcingSummaryId { get; set; }
        public long StageId { get; set; }
        public long ProjectId { get; set; }

    }

}
