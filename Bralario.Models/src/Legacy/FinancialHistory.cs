/*
 * Holds one dated set of a legacy practice's financial settings: several decimal factors, working
 * hours, leave allowances, and the resulting week counts and cost totals. FromDate marks where the
 * set starts, so several rows form a history that can be ordered by that date.
 */
using System;
using System.Collections.Generic;

namespace Bralario.Models.Legacy
{
    /// <summary>
    /// The practice's financial settings (factors, hours, leave weeks, practice cost) from one date
    /// in the legacy account.
    /// </summary>
    public class FinancialHistory : BaseLegacyModel
    {
        public DateTime FromDate { get; set; }
        public decimal SuperFact { get; set; }
        public decimal OHFact { get; set; }
        public decimal COFact { get; set; }
        public decimal AVFact { get; set; }
        public decimal UTFact { get; set; }
        public string Unit { get; set; }
        public decimal Hours { get; set; }
        public decimal Holiday { get; set; }
        public decimal Loading { get; set; }
        public decimal Public { get; set; }
        public decimal Sick { get; set; }
        public decimal Service { get; set; }
        public decimal TotalWeeks { get; set; }
        /// <summary>
        /// NonWorkingWeeks and WorkingWeeks are stored as given; nothing in this class derives them
        /// from TotalWeeks or checks them against it.
        /// </summary>
        public decimal NonWorkingWeeks { get; set; }
        public decimal WorkingWeeks { get; set; }
        public decimal TotalPracticeCost { get; set; }
        public decimal TotalChargeSalaries { get; set; }
        public decimal TotalPTAllowance { get; set; }
    }
}
