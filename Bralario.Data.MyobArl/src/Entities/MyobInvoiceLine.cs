/*
 * Holds one invoice line. JobID, JobNumber and Job are separate fields, as are TaxCodeID and
 * TaxCode, and TaxRuleId and TaxRule. None of these pairs is kept in step with the other, and the
 * amounts are stored as given.
 */
using System;

namespace Bralario.Data.MyobArl.Entities
{
  public class MyobInvoiceLine
  {
    public string Description { get; set; }
    public decimal Total { get; set; }
    public Guid AccountID { get; set; }
    public string AccountName { get; set; }
    public string AccountDisplayID { get; set; }
    public Guid JobID { get; set; }
    public string JobNumber { get; set; }
    public Guid TaxCodeID { get; set; }
    public string TaxCode { get; set; }
    public MyobJob Job { get; set; }
    public long TaxRuleId { get; set; }
    public string TaxRule { get; set; }
    public bool DescriptionOnly { get; set; }
    public long DisciplineId { get; set; }
    public long CostCentreId { get; set; }
    public decimal SynergyTaxAmount { get; set; }
    public string StageName { get; set; }
    public bool IsTaxInclusive { get; set; }
    public decimal BaseTotalIncTax { get; set; }
    public decimal TotalIncTaxDisplay { get; set; }   
  }
}
