using System;
using System.Collections.Generic;

namespace Bralario.Models.Legacy
{
    /// <summary>
    /// One salary period of a legacy employee: pay, on-costs, cost rate and factors, from FromDate
    /// to ToDate.
    /// </summary>
    public class EmployeeCost : BaseLegacyModel
    {
        public long PayTypeId { get; set; }
        public long CalculateBy { get; set; }
        public DateTime? FromDate { get; set; }
        public decimal Salary { get; set; }
        public decimal SalaryPlus { get; set; }
        public decimal Super { get; set; }
        public decimal SuperValue { get; set; }
        public decimal Package { get; set; }
        public string PayNotes { get; set; }
        public decimal Rate { get; set; }
        public decimal OHAdj { get; set; }
        public decimal Cost { get; set; }
        public decimal Hours { get; set; }
        public decimal AVFact { get; set; }
        public decimal UTFact { get; set; }
        public DateTime ToDate { get; set; }
    }
}
