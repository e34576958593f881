/*
 * Defines three plain data shapes with no methods: weekly time rows, weekly cash rows and an email
 * message. TimeSummary and CashSummary share one layout of project, stage, rate, note, seven
 * per-day decimal amounts, a lock flag and an approval status. Time rows add a task and overtime,
 * while cash rows add an expense type and tax rule. Each row derives its Total from its seven day
 * values instead of storing it.
 */
using System.ComponentModel.DataAnnotations;
using System.Data.Entity;
using Bralario.Infrastructure;
using Newtonsoft.Json;

namespace Bralario.Models
{
    public class TimeSummary
    {
        public string GroupId { get; set; }

        public long ProjectId { get; set; }

        public string Project { get; set; }

        public string ProjectNumber { get; set; }

        public long StageId { get; set; }

        public string Stage { get; set; }

        public long TaskId { get; set; }

        public string Task { get; set; }

        public long RateId { get; set; }

        public string Rate { get; set; }

        public long OvertimeId { get; set; }

        public string Overtime { get; set; }

        public string Note { get; set; }

        public decimal Mon { get; set; }

        public decimal Tue { get; set; }

        public decimal Wed { get; set; }

        public decimal Thu { get; set; }

        public decimal Fri { get; set; }

        public decimal Sat { get; set; }

        public decimal Sun { get; set; }

        /// <summary>
        /// Total has no setter and is recomputed on every read, so it always matches the day
        /// values; for example, Mon 7.5 and Tue 8 with the other days at 0 gives 15.5. Decimal
        /// addition keeps fractional amounts exact.
        /// </summary>
        public decimal Total { get { return Mon + Tue + Wed + Thu + Fri + Sat + Sun; } }

        public bool Locked { get; set; }

        public long StatusId { get; set; }

        public string Status { get; set; }

        public string ApprovalNote { get; set; }
    }

    public class CashSummary
    {
        public string GroupId { get; set; }

        public long ProjectId { get; set; }

        public string Project { get; set; }

        public string ProjectNumber { get; set; }

        public long StageId { get; set; }

        public string Stage { get; set; }

        public long ExpenseTypeId { get; set; }

        public string ExpenseType { get; set; }

        public long RateId { get; set; }

        public string Rate { get; set; }

        public long TaxRuleId { get; set; }

        public string TaxRule { get; set; }
        
        public string Note { get; set; }

        public decimal Mon { get; set; }

        public decimal Tue { get; set; }

        public decimal Wed { get; set; }

        public decimal Thu { get; set; }

        public decimal Fri { get; set; }

        public decimal Sat { get; set; }

        public decimal Sun { get; set; }

        /// <summary>
        /// This is the same read-only seven-day sum as TimeSummary.Total, so it cannot be assigned
        /// directly and changes only through the day properties.
        /// </summary>
        public decimal Total { get { return Mon + Tue + Wed + Thu + Fri + Sat + Sun; } }

        public bool Locked { get; set; }
        
        public long StatusId { get; set; }

        public string Status { get; set; }

        public string ApprovalNote { get; set; }
    }

    public class EmailSend
    {
        public string Email { get; set; }

        public string Title { get; set; }

        public string Content { get; set; }
    }
}
