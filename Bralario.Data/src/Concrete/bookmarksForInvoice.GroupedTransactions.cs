/*
 * Collapses a list of invoice transactions into summary rows for a Word table. Each row is a new
 * Transaction whose unit and money fields are summed across its group. Its rate and expense type
 * carry only a name taken from the group. The grouping option chooses the key, and any option
 * other than the two handled cases yields an empty list.
 */
using System.Collections.Generic;
using System.Linq;
using Bralario.Models;

namespace Bralario.Data.Concrete
{
    public partial class bookmarksForInvoice : bookmarksBase
    {
        /// <summary>
        /// Returns new objects rather than the input ones. An empty input produces no groups and so
        /// an empty list.
        /// </summary>
        private List<Transaction> GetGroupedTransactions(List<Transaction> trans, WordTableTransactionGrouping groupingOption)
        {
            switch(groupingOption)
            {
                // Even with this option, rows are merged when they share rate id, invoice rate
                // value and draft rate value. Each row's rate values therefore come straight from
                // the key.
                case WordTableTransactionGrouping.None:
                    return trans.GroupBy(t => new { RateId = t.InvoiceRateId, InvoiceRateValue = t.InvoiceRateValue, DraftInvoiceRateValue = t.DraftInvoiceRateValue })
                        .Select(t => new Transaction {
                            InvoiceRate = new Rate { Name = t.Max(x => x.InvoiceRate?.Name) },
                            InvoiceRateValue = t.Key.InvoiceRateValue,
                            InvoiceUnits = t.Sum(x => x.InvoiceUnits),
                            InvoiceTotalExTax = t.Sum(x => x.InvoiceTotalExTax),
                            InvoiceTotalTax = t.Sum(x => x.InvoiceTotalTax),
                            InvoiceTotalIncTax = t.Sum(x => x.InvoiceTotalIncTax),
                            InvoiceOriginalValueTotal = t.Sum(x => x.InvoiceOriginalValueTotal),
                            InvoiceOriginalValueTotalTax = t.Sum(x => x.InvoiceOriginalValueTotalTax),
                            InvoiceOriginalValueTotalIncTax = t.Sum(x => x.InvoiceOriginalValueTotalIncTax),
                            ExpenseType = new ExpenseType { Name = t.Max(x => x.ExpenseType?.Name) },
                            DraftInvoiceRateValue = t.Key.DraftInvoiceRateValue,
                            DraftInvoiceUnits = t.Sum(x => x.DraftInvoiceUnits),
                            DraftInvoiceTotalExTax = t.Sum(x => x.DraftInvoiceTotalExTax),
                            DraftInvoiceTotalTax = t.Sum(x => x.DraftInvoiceTotalTax),
                            DraftInvoiceTotalIncTax = t.Sum(x => x.DraftInvoiceTotalIncTax)
                        }).ToList();
                // Groups on rate id alone, so members may carry different rate values. Both rate
                // values are set to 0 instead of picking one. For example, rate 5 at 100 for 2
                // units and rate 5 at 120 for 3 units become one row of 5 units at rate value 0.
                case WordTableTransactionGrouping.ByRate:
                    return trans.GroupBy(t => new { RateId = t.InvoiceRateId })
                        .Select(t => new Transaction {
                            InvoiceRate = new Rate { Name = t.Max(x => x.InvoiceRate?.Name) },
                            InvoiceRateValue = 0,
                            InvoiceUnits = t.Sum(x => x.InvoiceUnits),
                            InvoiceTotalExTax = t.Sum(x => x.InvoiceTotalExTax),
                            InvoiceTotalTax = t.Sum(x => x.InvoiceTotalTax),
                            InvoiceTotalIncTax = t.Sum(x => x.InvoiceTotalIncTax),
                            InvoiceOriginalValueTotal = t.Sum(x => x.InvoiceOriginalValueTotal),
                            InvoiceOriginalValueTotalTax = t.Sum(x => x.InvoiceOriginalValueTotalTax),
                            InvoiceOriginalValueTotalIncTax = t.Sum(x => x.InvoiceOriginalValueTotalIncTax),
                            ExpenseType = new ExpenseType { Name = t.Max(x => x.ExpenseType?.Name) },
                            DraftInvoiceRateValue = 0,
                            DraftInvoiceUnits = t.Sum(x => x.DraftInvoiceUnits),
                            DraftInvoiceTotalExTax = t.Sum(x => x.DraftInvoiceTotalExTax),
                            DraftInvoiceTotalTax = t.Sum(x => x.DraftInvoiceTotalTax),
                            DraftInvoiceTotalIncTax = t.Sum(x => x.DraftInvoiceTotalIncTax),
                        }).ToList();
                // Unhandled options drop every transaction rather than passing the input through.
                default:
                    return new List<Transaction>();
            }
        }
    }
}
