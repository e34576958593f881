using System;

namespace Bralario.Models.Abstract
{
    /// <summary>
    /// The figures of one transaction that the project financials are summed from: units times
    /// the standard and actual cost per unit give budget and actual cost, and ValueTotal is the
    /// charge.
    /// </summary>
    public interface ITransactionCostValue
    {
        long StageId { get; }
        long StatusId { get; }
        DateTime Date { get; }
        decimal Units { get; }
        decimal StandardCost { get; }
        decimal ActualCost { get; }
        decimal ValueTotal { get; }
        decimal RevenueMarkupExTax { get; }
    }
}
