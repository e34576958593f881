/*
 * Plain shapes for showing office expenses, with no persistence attributes. OfficeExpense is one
 * entry: each project, phase, stage, task and rate appears as an id plus display text, alongside
 * the amounts, the invoice and flags that say whether it may be changed or deleted.
 * OfficeExpenseSummary totals units for one rate, and OfficeGroupHeader counts tasks for a named,
 * keyed group.
 */
using Bralario.Infrastructure;
using System;

namespace Bralario.Models
{
    public class OfficeExpense
    {
        public long Id { get; set; }
        public DateTime Date { get; set; }
        public long ProjectId { get; set; }
        public string Project { get; set; }
        public string ProjectNumber { get; set; }
        public string ProjectName { get; set; }
        public long PhaseId { get; set; }
        public string Phase { get; set; }
        public long StageId { get; set; }
        public string Stage { get; set; }
        public long TaskId { get; set; }
        public string Task { get; set; }
        public long RateId { get; set; }
        public string Rate { get; set; }
        public string RateDisplay { get; set; }
        public long RateVariationId { get; set; }
        /// <summary>
        /// Three separate amounts are stored; nothing here computes TotalValue from Units and
        /// Value.
        /// </summary>
        public decimal Units { get; set; }
        public decimal Value { get; set; }
        public decimal TotalValue { get; set; }
        public long InvoiceId { get; set; }
        public string InvoiceNumber { get; set; }
        public string Notes { get; set; }
        public bool CanDelete { get; set; }
        public bool CanChange { get; set; }
        /// <summary>
        /// Text kept next to CanChange, which tells whether the entry may be changed.
        /// </summary>
        public string CanChangeMessage { get; set; }
        /// <summary>
        /// Stored as a plain int code.
        /// </summary>
        public int SourceApplication { get; set; }

    }

    public class OfficeExpenseSummary
    {
        public string Rate { get; set; }
        public decimal TotalUnits { get; set; }
    }

    public class OfficeGroupHeader
    {
        public long RelationId { get; set; }
        public string Name { get; set; }
        public bool IsActive { get; set; }
        public long TotalTasks { get; set; }
    }
}
