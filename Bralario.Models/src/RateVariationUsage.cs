using System;
using System.Collections.Generic;

namespace Bralario.Models
{
    /// <summary>
    /// Where a rate variation is used, counted before it is changed or removed: WIP transactions,
    /// invoices and budgets, with the latest date of each.
    /// </summary>
    public class RateVariationUsage
    {
        public DateTime BudgetDate { get; set; }
        public int Budgets { get; set; }
        public string Display { get; set; }
        public DateTime InvoiceDate { get; set; }
        public int Invoices { get; set; }
        public string Range { get; set; }
        public string Rate { get; set; }
        public DateTime WIPDate { get; set; }
        public int WipTransactions { get; set; }
    }
}
