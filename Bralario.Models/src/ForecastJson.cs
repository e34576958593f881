/*
 * Plain data shapes for project forecasting, nested as a tree: a ForecastWorkBreakdown holds
 * phases, each ForecastPhase holds stages, and each ForecastStage carries its own month totals,
 * invoice month totals, weekly hours, resourcing summaries, tasks and dependencies. Amounts are
 * split three ways (internal, external and expenses), each as a budget figure paired with a net
 * invoice figure excluding tax, plus a gross net invoice figure. The header, month total, stage
 * and NetInvoiceBreakdown types all repeat that split. The types hold no logic; constructors only
 * create empty lists so callers can add to collections straight away.
 */
namespace Bralario.Models
{
    using System;
    using System.Collections.Generic;
    using Bralario.Models.Api.v3;

    /// <summary>
    /// Per-date figures with Amount beside the internal, external and expenses amounts and their
    /// net invoice values ex tax, plus the stage fee type and status type ids; nothing in the type
    /// ties Amount to the three split amounts, so any sum between them is left to the code that
    /// fills it.
    /// </summary>
    public class ForecastHeader
    {
        public long Id { get; set; }
        public DateTime Date { get; set; }

        public decimal Amount { get; set; }

        public decimal InternalAmount { get; set; }
        public decimal InternalNetInvoiceAmountExTax { get; set; }

        public decimal ExternalAmount { get; set; }
        public decimal ExternalNetInvoiceAmountExTax { get; set; }

        public decimal ExpensesAmount { get; set; }
        public decimal ExpensesNetInvoiceAmountExTax { get; set; }

        public decimal GrossNetInvoiceAmountExTax { get; set; }
        public long StageFeeTypeId { get; set; }
        public long StageStatusTypeId { get; set; }
    }

    /// <summary>
    /// Months is created empty by the constructor, so it is not null on a fresh instance; the date
    /// and day-count fields are plain values with no check that they agree with Months or with each
    /// other.
    /// </summary>
    public class ForecastMonthData
    {
        public ForecastMonthData()
        {
            Months = new List<ForecastMonthJson>();
        }

        public List<ForecastMonthJson> Months { get; set; }

        public DateTime FirstDate { get; set; }

        public DateTime LastDate { get; set; }

        public DateTime Today { get; set; }

        public int TotalDays { get; set; }

        public int DaysFromFirstDate { get; set; }
    }

    /// <summary>
    /// One month's figures, with the same internal, external and expenses split as ForecastHeader
    /// but named as budget and net invoice totals; lists of these hang off both ForecastPhase and
    /// ForecastStage.
    /// </summary>
    public class ForecastMonthTotal
    {
        public long Id { get; set; }
        public DateTime Date { get; set; }

        public decimal Total { get; set; }

        public decimal InternalBudgetTotal { get; set; }
        public decimal InternalNetInvoiceTotalExTax { get; set; }

        public decimal ExternalBudgetTotal { get; set; }
        public decimal ExternalNetInvoiceTotalExTax { get; set; }

        public decimal ExpensesBudgetTotal { get; set; }
        public decimal ExpensesNetInvoiceTotalExTax { get; set; }

        public decimal GrossNetInvoiceTotalExTax { get; set; }
    }

    public class ForecastPhase
    {
        /// <summary>
        /// All three lists start empty so a phase can be built up by adding to them without null
        /// checks.
        /// </summary>
        public ForecastPhase()
        {
            Stages = new List<ForecastStage>();
            ForecastMonthTotals = new List<ForecastMonthTotal>();
            WeeklyHoursSummary = new List<ResourcingWeeklyHours>();
        }

        public long Id { get; set; }
        public string Name { get; set; }
        public decimal ForecastFee { get; set; }

        public List<ForecastStage> Stages { get; set; }
        public List<ForecastMonthTotal> ForecastMonthTotals { get; set; }
        public List<ResourcingWeeklyHours> WeeklyHoursSummary { get; set; }
    }

    /// <summary>
    /// Flat row of resourcing figures keyed by estimate, rate, project, phase and stage ids, with
    /// rate, budget, transaction and forecast values and the staff member's hours and date range.
    /// </summary>
    public class ForecastResourcingDataDTO
    {
        public long ResourceEstimateId { get; set; }
        public long RateId { get; set; }

        // Project details
        public long ProjectId { get; set; }

        // Phase details
        public long PhaseId { get; set; }

        // Stage details
        public long StageId { get; set; }
        public long StageRateGroupId { get; set; }
        public long StatusTypeId { get; set; }

        // Resourcing details
        public string RateName { get; set; }
        public decimal RateValue { get; set; }
        public decimal BudgetValue { get; set; }
        public decimal TransactionValue { get; set; }
        public decimal ForecastValue { get; set; }
        public int DayCount { get; set; }
        public decimal Hours { get; set; }
        public decimal StaffHoursPerDay { get; set; }
        public long StaffId { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }

        /// <summary>
        /// Subgroup nests rows of the same type, giving a tree of any depth; no constructor creates
        /// it, so it is null until assigned and readers must check before walking it.
        /// </summary>
        public List<ForecastResourcingDataDTO> Subgroup { get; set; }
    }

    public class ForecastStage
    {
        /// <summary>
        /// Five of the stage's lists start empty here, but Tasks is not among them and stays null
        /// until set.
        /// </summary>
        public ForecastStage()
        {
            ResourcingSummaries = new List<StageResourceSummaryDTO>();
            ForecastMonthTotals = new List<ForecastMonthTotal>();
            InvoiceMonthTotals = new List<InvoiceMonthTotal>();
            WeeklyHoursSummary = new List<ResourcingWeeklyHours>();
            Dependencies = new List<Dependency>();
        }

        /// <summary>
        /// The stage's invoiced amounts by month.
        /// </summary>
        public List<InvoiceMonthTotal> InvoiceMonthTotals { get; set; }
        public long Id { get; set; }
        public string Name { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        /// <summary>
        /// StartDate and EndDate cannot be null, so these flags are the only way this type records
        /// that a date is absent; readers should check them before using the dates.
        /// </summary>
        public bool NoStartDate { get; set; }
        public bool NoEndDate { get; set; }
        public decimal SuccessFactor { get; set; }
        public long FeeTypeId { get; set; }
        public decimal ForecastFee { get; set; }
        public decimal MinimumFee { get; set; }
        public decimal MaximumFee { get; set; }
        public bool NonBillable { get; set; }
        public long StatusId { get; set; }
        public string Status { get; set; }
        public long StatusTypeId { get; set; }
        public string StatusType { get; set; }
        public bool HasContractFee { get; set; }
        public long ForecastDistributionTypeId { get; set; }
        public bool IsBudgetAutoGenerated { get; set; }
        public int WorkingDaysInStage { get; set; }
        public decimal StaffAllocationPercentage { get; set; }
        public long StaffAllocationId { get; set; }
        public bool CustomForecastWarning { get; set; }
        public bool InternalCustomForecastWarning { get; set; }
        public bool ExternalCustomForecastWarning { get; set; }
        public bool ExpensesCustomForecastWarning { get; set; }
        public decimal InternalBudgetTotal { get; set; }
        public decimal InternalNetInvoiceTotalExTax { get; set; }

        public decimal ExternalBudgetTotal { get; set; }
        public decimal ExternalNetInvoiceTotalExTax { get; set; }

        public decimal ExpensesBudgetTotal { get; set; }
        public decimal ExpensesNetInvoiceTotalExTax { get; set; }

        public decimal GrossNetInvoiceTotalExTax { get; set; }
        public decimal NetInvoiceTotalExTax { get; set; }

        public List<StageResourceSummaryDTO> ResourcingSummaries { get; set; }
        public List<ForecastMonthTotal> ForecastMonthTotals { get; set; }
        public List<ResourcingWeeklyHours> WeeklyHoursSummary { get; set; }
        public List<ForecastTask> Tasks { get; set; }
        public int InternalStageOrder { get; set; }
        public List<Dependency> Dependencies { get; set; }
        public int ExternalRevenueForecastDistributionTypeId { get; set; }
        public int ExpensesRevenueForecastDistributionTypeId { get; set; }

        public int InternalRevenueForecastDistributionTypeId { get; set; }

        /// <summary>
        /// These four values are nullable, so null can mark a figure that was not worked out,
        /// distinct from zero.
        /// </summary>
        public decimal? CPI { get; set; }
        public decimal? SPI { get; set; }
        public bool HasStageStarted { get; set; }
        public decimal? EstimatedValuePercentage { get; set; }

        public decimal? EstimatedProgress { get; set; }
    }

    /// <summary>
    /// Root of the forecast tree. MinStartDate and MaxEndDate are plain settable values, not
    /// derived from Phases, so whoever fills the phases must set them to match; the predecessor and
    /// successor id lists start empty.
    /// </summary>
    public class ForecastWorkBreakdown
    {
        public ForecastWorkBreakdown()
        {
            Phases = new List<ForecastPhase>();
            StagePredecessorIds = new List<long>();
            StageSuccessorIds = new List<long>();
        }

        public List<ForecastPhase> Phases { get; set; }
        public DateTime MinStartDate { get; set; }
        public DateTime MaxEndDate { get; set; }
        public List<long> StagePredecessorIds { get; set; }
        public List<long> StageSuccessorIds { get; set; }
    }

    public class ForecastTask
    {
        public long Id { get; set; }
        public long StageId { get; set; }
        public string Name { get; set; }
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        public int Type { get; set; }
        public decimal CompletePercent { get; set; }

        public DateTime? CompletedDate { get; set; }
        public int CompletedTodoCount { get; set; }
        public int TotalTodoCount { get; set; }
    }

    /// <summary>
    /// One invoice amount ex tax with its rate category as free text, keyed by organisation,
    /// project, stage and invoice date.
    /// </summary>
    public class TransactionWithRateCategory
    {
        public long OrganisationId { get; set; }
        public long ProjectId { get; set; }
        public long StageId { get; set; }
        public DateTime InvoiceDate { get; set; }

        public decimal NetInvoiceTotalExTax { get; set; }
        public string RateCategory { get; set; }
    }

    /// <summary>
    /// Per stage and date, the gross net invoice total alongside the internal, external and
    /// expenses parts; no rule here forces the parts to add up to the gross.
    /// </summary>
    public class NetInvoiceBreakdown
    {
        public DateTime Date { get; set; }
        public long StageId { get; set; }
        public decimal GrossNetInvoiceTotalExTax { get; set; }
        public decimal InternalNetInvoiceTotalExTax { get; set; }
        public decimal ExternalNetInvoiceTotalExTax { get; set; }
        public decimal ExpensesNetInvoiceTotalExTax { get; set; }
    }
}
