/*
 * Builds the phase-level forecast view from a phase and its stages. ConvertToJson converts each
 * stage, takes the phase span from the earliest stage start to the latest stage end, sums the
 * invoice totals and ORs the warning flags. It then totals the budgets and writes each stage's
 * share of those totals back onto the converted stage objects. ConvertBasicToJson gives only the
 * id, the name and a week-by-week hours series across the span, with missing weeks filled in as
 * zero. The list overloads apply these conversions phase by phase, in input order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bralario.L10n;
using Bralario.Models.Api.v2;
using Bralario.Infrastructure.Models;
using Bralario.Infrastructure;
using Bralario.Models.Api.v3;

namespace Bralario.Models.Api.v3
{
    public class ForecastPhaseJson : BaseForecastJson
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public DateTime StartDate { get; set; }
        public int StartDateAsInt { get; set; }
        public DateTime ActualStartDate { get; set; }
        public DateTime EndDate { get; set; }
        public int EndDateAsInt { get; set; }
        public DateTime ActualEndDate { get; set; }
        /// <summary>
        /// True when any stage lacks a start date or an end date, even if other stages have both.
        /// </summary>
        public bool NoDates { get; set; }
        // For stage spread data
        public decimal ForecastFee { get; set; }
        public decimal InternalBudgetTotal { get; set; }
        public decimal InternalNetInvoiceTotalExTax { get; set; }
        public decimal ExternalBudgetTotal { get; set; }
        public decimal ExternalNetInvoiceTotalExTax { get; set; }
        public decimal ExpensesBudgetTotal { get; set; }
        public decimal ExpensesNetInvoiceTotalExTax { get; set; }
        public decimal GrossNetInvoiceTotalExTax { get; set; }
        public bool CustomForecastWarning { get; set; }
        public bool InternalCustomForecastWarning { get; set; }
        public bool ExternalCustomForecastWarning { get; set; }
        public bool ExpensesCustomForecastWarning { get; set; }
        public bool Expand { get; set; }
        public bool ShowCompleted { get; set; }
        public List<ForecastStageJson> Stages { get; set; }
        public List<ForecastMonthlyTotalJson> MonthlyTotals { get; set; }
        public List<ResourcingWeeklyHoursJson> WeeklyHoursSummary { get; set; }
        public ForecastBudgetDataJson ForecastBudgetData { get; set; }
        /// <summary>
        /// The constructor creates the collections and budget data so that callers can add to them
        /// without null checks. Stages is not created here, so results from ConvertBasicToJson
        /// carry a null stage list.
        /// </summary>
        public ForecastPhaseJson()
        {
            MonthlyTotals = new List<ForecastMonthlyTotalJson>();
            WeeklyHoursSummary = new List<ResourcingWeeklyHoursJson>();
            ForecastBudgetData = new ForecastBudgetDataJson();
        }

        /// <summary>
        /// isRevenueForecasting affects only which stages count toward the three budget totals;
        /// every stage is still converted and listed.
        /// </summary>
        public static ForecastPhaseJson ConvertToJson(ForecastPhase model, Bralario.Models.Configuration configuration, string timezoneId, bool isRevenueForecasting = false)
        {
            // With no stages, Min and Max would throw on the empty sequence, so the span falls
            // back to now through one month later on the server's local clock.
            DateTime startDate = model.Stages.Count == 0 ? DateTime.Now : model.Stages.Min(s => s.StartDate);
            DateTime endDate = model.Stages.Count == 0 ? DateTime.Now.AddMonths(1) : model.Stages.Max(s => s.EndDate);

            ForecastPhaseJson result = new ForecastPhaseJson
            {
                Id = model.Id,
                Name = model.Name,
                StartDate = startDate,
                StartDateAsInt = startDate.DateToInt(),
                EndDate = endDate,
                ActualStartDate = startDate,
                ActualEndDate = endDate,
                EndDateAsInt = endDate.DateToInt(),
                Stages = model.Stages.Select(s => ForecastStageJson.ConvertToJson(s, configuration, timezoneId)).ToList(),
                NoDates = model.Stages.Any(s => s.NoStartDate || s.NoEndDate),
                ForecastFee = model.ForecastFee,
                InternalNetInvoiceTotalExTax = model.Stages.Count == 0 ? 0 : model.Stages.Sum(s => s.InternalNetInvoiceTotalExTax),
                ExternalNetInvoiceTotalExTax = model.Stages.Count == 0 ? 0 : model.Stages.Sum(s => s.ExternalNetInvoiceTotalExTax),
                ExpensesNetInvoiceTotalExTax = model.Stages.Count == 0 ? 0 : model.Stages.Sum(s => s.ExpensesNetInvoiceTotalExTax),
                GrossNetInvoiceTotalExTax = model.Stages.Count == 0 ? 0 : model.Stages.Sum(s => s.GrossNetInvoiceTotalExTax),
                CustomForecastWarning = model.Stages.Any(s => s.CustomForecastWarning),
                InternalCustomForecastWarning = model.Stages.Any(s => s.InternalCustomForecastWarning),
                ExternalCustomForecastWarning = model.Stages.Any(s => s.ExternalCustomForecastWarning),
                ExpensesCustomForecastWarning = model.Stages.Any(s => s.ExpensesCustomForecastWarning),
            };

            // Revenue - don't include exception or excluded stages so they're not shown in totals in phases
            if (result.Stages.Count > 0 & isRevenueForecasting)
            {
                // In revenue mode, stages whose fee type is OnStage, or whose status is Exception
                // or Excluded, stay out of each budget total. They remain in Stages and still
                // receive percentages against the reduced total, so the shares can add up to more
                // than 1.
                result.InternalBudgetTotal = result.Stages.Where(stage => stage.FeeTypeId != FeeType.OnStage && stage.StatusTypeId != (long)RevenueForecastStatusType.Exception && stage.StatusTypeId != (long)RevenueForecastStatusType.Excluded).Sum(s => s.InternalBudgetTotal);
                result.ExternalBudgetTotal = result.Stages.Where(stage => stage.FeeTypeId != FeeType.OnStage && stage.StatusTypeId != (long)RevenueForecastStatusType.Exception && stage.StatusTypeId != (long)RevenueForecastStatusType.Excluded).Sum(s => s.ExternalBudgetTotal);
                result.ExpensesBudgetTotal = result.Stages.Where(stage => stage.FeeTypeId != FeeType.OnStage && stage.StatusTypeId != (long)RevenueForecastStatusType.Exception && stage.StatusTypeId != (long)RevenueForecastStatusType.Excluded).Sum(s => s.ExpensesBudgetTotal);
            }
            else
            {
                // Outside revenue mode every stage counts; with no stages each sum is 0.
                result.InternalBudgetTotal = result.Stages.Sum(s => s.InternalBudgetTotal);
                result.ExternalBudgetTotal = result.Stages.Sum(s => s.ExternalBudgetTotal);
                result.ExpensesBudgetTotal = result.Stages.Sum(s => s.ExpensesBudgetTotal);
            }

            // Each share is the stage amount divided by the phase amount: internal 2500 of 10000
            // gives 0.25. Each share is guarded by its total being above 0, so a zero or negative
            // total leaves that percentage as the stage conversion set it. FeePercentage divides
            // by the phase's own ForecastFee, not by a sum of stage fees, so the fee shares need
            // not add up to 1.
            foreach (ForecastStageJson stage in result.Stages)
            {
                if (result.ForecastFee > 0)
                {
                    stage.FeePercentage = stage.ForecastFee / result.ForecastFee;
                }
                if (result.InternalBudgetTotal > 0)
                {
                    stage.InternalPercentage = stage.InternalBudgetTotal / result.InternalBudgetTotal;
                }
                if (result.ExternalBudgetTotal > 0)
                {
                    stage.ExternalPercentage = stage.ExternalBudgetTotal / result.ExternalBudgetTotal;
                }
                if (result.ExpensesBudgetTotal > 0)
                {
                    stage.ExpensesPercentage = stage.ExpensesBudgetTotal / result.ExpensesBudgetTotal;
                }
            }

            return result;
        }

        /// <summary>
        /// Produces a light phase with only id, name and weekly hours; no stages, totals, warnings
        /// or monthly data are filled.
        /// </summary>
        public static ForecastPhaseJson ConvertBasicToJson(ForecastPhase model)
        {
            // Same span rules as ConvertToJson; here the span only sizes the weekly series.
            DateTime startDate = model.Stages.Count == 0 ? DateTime.Now : model.Stages.Min(s => s.StartDate);
            DateTime endDate = model.Stages.Count == 0 ? DateTime.Now.AddMonths(1) : model.Stages.Max(s => s.EndDate);

            ForecastPhaseJson result = new ForecastPhaseJson
            {
                Id = model.Id,
                Name = model.Name
            };

            // Add resilience to prevent check failing due to no weeks
            if (model.WeeklyHoursSummary != null && model.WeeklyHoursSummary.Count > 0)
            {
                // Get the project's weeks
                int numWeeks = ((endDate.Date.LastDayOfWeek() - startDate.Date.FirstDayOfWeek()).Days + 1) / 7;
                // numWeeks is the day count from the start of the first week to the end of the
                // last week, plus one, divided by 7. When both fall in the same week they are six
                // days apart, giving (6 + 1) / 7 = 1 iteration.
                for (int i = 0; i < numWeeks; i++)
                {
                    // Each step moves one week forward from the first week start and keys that
                    // week by ISO 8601 week number and ISO year. The year matters around new year,
                    // when a week can belong to the neighbouring year.
                    ISO8601Week currentWeek = startDate.Date.FirstDayOfWeek().AddDays(7 * i).GetISO8601Week();
                    // Lines must match both week number and year; if several lines match, only the
                    // first is used.
                    ResourcingWeeklyHours currentWeeklyHours = (from line in model.WeeklyHoursSummary
                            where line.WeekNo == currentWeek.WeekNo && line.Year == currentWeek.Year select line)
                        .FirstOrDefault();

                    // Hours are rounded to two decimals, and every entry in this series is
                    // read-only.
                    if (currentWeeklyHours != null)
                    {
                        result.WeeklyHoursSummary.Add(new ResourcingWeeklyHoursJson
                        {
                            WeekNo = currentWeeklyHours.WeekNo,
                            Year = currentWeeklyHours.Year,
                            Hours = Math.Round(currentWeeklyHours.Hours, 2),
                            CanEdit = false
                        });
                    }
                    else
                    {
                        // A week with no line still gets an entry of zero hours, so the series has
                        // one entry per week with no gaps.
                        result.WeeklyHoursSummary.Add(new ResourcingWeeklyHoursJson
                        {
                            WeekNo = currentWeek.WeekNo,
                            Year = currentWeek.Year,
                            Hours = 0,
                            CanEdit = false
                        });
                    }
                }
            }

            return result;
        }

        public static List<ForecastPhaseJson> ConvertToJson(List<ForecastPhase> model, Bralario.Models.Configuration configuration, string timezoneId, bool isRevenueForecasting = false)
        {
            List<ForecastPhaseJson> result = new List<ForecastPhaseJson>();
            
            // Converts each phase independently, in input order; an empty list yields an empty
            // result.
            model.ForEach(delegate(ForecastPhase phaseModel)
            {
                result.Add(ConvertToJson(phaseModel, configuration, timezoneId, isRevenueForecasting));
            });    

            return result;
        }

        public static List<ForecastPhaseJson> ConvertBasicToJson(List<ForecastPhase> model)
        {
            List<ForecastPhaseJson> result = new List<ForecastPhaseJson>();
            
            // Same per-phase pattern as the full overload, using the basic conversion.
            model.ForEach(delegate(ForecastPhase phaseModel)
            {
                result.Add(ConvertBasicToJson(phaseModel));
            });    

            return result;
        }
    }
}
