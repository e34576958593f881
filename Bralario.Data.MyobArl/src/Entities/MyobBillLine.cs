/*
 * Holds one bill line. JobID, JobNumber and the Job object are set separately, and Job may be null
 * while JobID is set.
 */
using System;

namespace Bralario.Data.MyobArl.Entities
{
  public class MyobBillLine
  {
    public string Description { get; set; }
    public decimal Total { get; set; }
    public decimal TotalAmountIncTax { get; set; }
    public Guid AccountID { get; set; }
    public string AccountName { get; set; }
    public string AccountDisplayID { get; set; }
    public Guid JobID { get; set; }
    public MyobJob Job { get; set; }
    public string JobNumber { get; set; }
    public Guid TaxCodeID { get; set; }
    public string TaxCode { get; set; }
    public bool DescriptionOnly { get; set; }
    public bool IsTaxInclusive { get; set; }
    public string TaxRule { get; set; }
    public long ExpenseTypeId { get; set; }
    public long SynergyProjectId { get; set; }
  }
}
