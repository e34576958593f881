/*
 * Carries one page of a project's work breakdown: the criteria used, the Phase items on this page,
 * fee, invoiced and WIP totals, and paging counts. Each Phase holds its own matching amounts and
 * its Stages.
 */
using System.Collections.Generic;
using Bralario.Models.Projects.Workbreakdown;

namespace Bralario.Models.Api.v3.WorkBreakdown
{
    public class PagedProjectWorkBreakdownDTO
    {
        public ProjectWorkBreakdownCriteria Criteria { get; set; }
        public List<Phase> Items { get; set; }
        public decimal TotalFeeAndCap { get; set; }
        public decimal TotalNetInvoiceTotalExTax { get; set; }
        public decimal TotalTransactionWipValue { get; set; }
        public int TotalItems { get; set; }
        public int CurrentPage { get; set; }
        public int PageSize { get; set; }
        public int TotalPages { get; set; }
        public bool HasNext { get; set; }
    }

    /// <summary>
    /// One phase on the page, with a Position value, its fee, net invoiced and WIP amounts, and its
    /// list of stages.
    /// </summary>
    public class Phase
    {
        public long Id { get; set; }
        public int Position { get; set; }
        public string Name { get; set; }
        public decimal FeeAndCap { get; set; }
        public decimal NetInvoiceTotalExTax { get; set; }
        public decimal TransactionWipValue { get; set; }
        public List<Stage> Stages { get; set; }
    }
}
