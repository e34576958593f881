/*
 * Represents one work-breakdown node in a tree, where each WbsItem holds its child WbsItems in
 * Items. Beside the children it carries fee, budget, cost, charge, invoice, WIP and contract
 * figures, optional dates, and rate and staff ids. The two date accessors render the optional
 * dates as ISO strings through the ToISODate extension.
 */
using Bralario.Infrastructure;
using System;
using System.Collections.Generic;

namespace Bralario.Models
{
    public class WbsItem : BaseWbsItem
    {
        /// <summary>
        /// Items starts as an empty list, so code walking the tree can enumerate the children of a
        /// new node without a null check.
        /// </summary>
        public WbsItem()
        {
            Items = new List<WbsItem>();
        }

        public string Note { get; set; }
        public long? ParentRelationId { get; set; }
        public IEnumerable<WbsItem> Items { get; set; }
        public long? StatusId { get; set; }
        public long? CostCentreId { get; set; }
        public long? DisciplineId { get; set; }
        public decimal CompletePercent { get; set; }
        public long? FeeTypeId { get; set; }
        public decimal Fee { get; set; }
        public long? BudgetRateId { get; set; }
        public string BudgetRateName { get; set; }
        public decimal BudgetUnits { get; set; }
        public decimal BudgetAmount { get; set; }
        public decimal ActualsAmount { get; set; }
        public decimal CostAmount { get; set; }
        public decimal ChargeAmount { get; set; }
        public decimal ResidualAmount { get; set; }
        public decimal PlAmount { get; set; }
        public decimal InvoiceAmount { get; set; }
        public decimal InvoiceWrittenOff { get; set; }
        public decimal AgreedFeeAmount { get; set; }
        public decimal ExcludeWipProfitAmount { get; set; }
        public decimal ExcludeWipProfitPercent { get; set; }
        public decimal WipCostProfitAmount { get; set; }
        public decimal WipCostProfitPercent { get; set; }
        public decimal IncludesWipProfitAmount { get; set; }
        public decimal IncludesWipPercent { get; set; }
        public decimal ContractAmount { get; set; }
        public decimal ContractPercent { get; set; }
        public decimal CapValue { get; set; }
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        /// <summary>
        /// Returns an empty string, not null, when StartDate has no value. Otherwise it formats the
        /// date with ToISODate; EndDateFormat below does the same for EndDate.
        /// </summary>
        public string StartDateFormat { get { return StartDate.HasValue ? StartDate.Value.ToISODate() : string.Empty; } }
        public string EndDateFormat { get { return EndDate.HasValue ? EndDate.Value.ToISODate() : string.Empty; } }
        public long? RateId { get; set; }
        public long? RateVariationId { get; set; }
        /// <summary>
        /// Unlike Items, the constructor does not initialise StaffIds, so it is null until it is
        /// set.
        /// </summary>
        public IList<long> StaffIds { get; set; }
        public bool BlockAllDays { get; set; }

        /// <summary>
        /// Here TotalTransactions is a plain settable count, not computed from any collection.
        /// </summary>
        public long TotalTransactions { get; set; }
    }
}
