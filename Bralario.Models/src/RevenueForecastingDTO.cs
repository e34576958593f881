/*
 * Extends PlanningBoardBaseDTO with revenue-forecast figures split three ways, into internal,
 * external and expenses. Each split has a budget total and a net invoice total ex tax. Two groups
 * follow, Forecast* fields and Invoice* fields, all nullable, so one instance can carry a
 * forecast, an invoice figure, both or neither. Unset warning flags read false and
 * ForecastDistributionTypeId reads 0.
 */
using System;

namespace Bralario.Models
{
    public class RevenueForecastingDTO : PlanningBoardBaseDTO
    {
        public decimal? InternalBudgetTotal { get; set; }

        public decimal? InternalNetInvoiceTotalExTax { get; set; }

        public decimal? ExternalBudgetTotal { get; set; }

        public decimal? ExternalNetInvoiceTotalExTax { get; set; }

        public decimal? ExpensesBudgetTotal { get; set; }

        public decimal? ExpensesNetInvoiceTotalExTax { get; set; }

        public string ManagerName { get; set; }

        /// <summary>
        /// One overall warning flag plus one per split. None is derived from the others here, so
        /// each must be set on its own.
        /// </summary>
        public bool CustomForecastWarning { get; set; }

        public bool InternalCustomForecastWarning { get; set; }
        public bool ExternalCustomForecastWarning { get; set; }
        public bool ExpensesCustomForecastWarning { get; set; }

        public int ForecastDistributionTypeId { get; set; }

        /// <summary>
        /// Stage-level budget totals, kept apart from InternalBudgetTotal, ExternalBudgetTotal and
        /// ExpensesBudgetTotal above.
        /// </summary>
        public decimal? StageExternalBudgetTotal { get; set; }
        public decimal? StageInternalBudgetTotal { get; set; }
        public decimal? StageExpensesBudgetTotal { get; set; }

        public long? ForecastId { get; set; }
        public DateTime? ForecastDate { get; set; }

        public decimal? ForecastAmount { get; set; }
        public decimal? ForecastInternalAmount { get; set; }
        public decimal? ForecastInternalNetInvoiceAmountExTax { get; set; }
        public decimal? ForecastExternalAmount { get; set; }
        public decimal? ForecastExternalNetInvoiceAmountExTax { get; set; }
        public decimal? ForecastExpensesAmount { get; set; }
        public decimal? ForecastExpensesNetInvoiceAmountExTax { get; set; }
        /// <summary>
        /// A gross figure beside the three per-split net amounts. Nothing here sums them, so it is
        /// set on its own.
        /// </summary>
        public decimal? ForecastGrossNetInvoiceAmountExTax { get; set; }
        public long? ForecastStageFeeTypeId { get; set; }
        public long? ForecastStageStatusTypeId { get; set; }

        /// <summary>
        /// The Invoice* fields pair a stage id and date with amounts, a fee type and a status type,
        /// much like the Forecast* group.
        /// </summary>
        public long? InvoiceStageId { get; set; }
        public DateTime? InvoiceDate { get; set; }

        public decimal? InvoiceAdjustedAmountExTax { get; set; }
        public decimal? InvoiceNetInvoiceTotalExTax { get; set; }

        public long? InvoiceStageFeeTypeId { get; set; }
        public long? InvoiceStageStatusTypeId { get; set; }

    }
}
