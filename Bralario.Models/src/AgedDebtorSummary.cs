using System;
using System.Collections.Generic;

namespace Bralario.Models
{
    /// <summary>
    /// An unpaid invoice as counted for an aged debtor summary: how much is owing and since when.
    /// </summary>
    public class AgedDebtorSummary
    {
        public DateTime Date { get; set; }
        public DateTime DueDate { get; set; }
        public long Id { get; set; }
        public long OrganisationId { get; set; }
        public decimal OwingIncTax { get; set; }
        public string Status { get; set; }
    }
}
