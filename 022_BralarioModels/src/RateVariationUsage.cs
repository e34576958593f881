using System;
using System.Collections.Generic;

namespace Bralario.Models
{
    /// <summary>
    /// TODO
    /// </summary>
    public class RateVariationUsage
    {
        public DateTime BudgetDate { get; set; }
        public int Budgets { get; set; }
        public string Display { get; set; }
        public DateTime InvoiceDate { get; set; }
        public int Invoices { get; set; }
        public string Range { get; set; }
        public decimal Rate { get; set; }
        public DateTime WIPDate { get; set; }
        public int WipTransactions { get; set; }
    }
}
