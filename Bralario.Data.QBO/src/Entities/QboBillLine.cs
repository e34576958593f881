using Bralario.Models.Abstract;

namespace Bralario.Data.QBO.Entities {
  /// <summary>
  /// A single bill line, the bill's counterpart of StdConnectInvoiceLineItem. TotalAmount is ex tax
  /// and TotalAmountIncTax inc tax; neither is derived from UnitPrice times Qty.
  /// </summary>
  public class QboBillLine : IConnectBillLine<StdConnectItem, QboValidationError> {
    public StdConnectItem LineItem { get; set; }

    /// <summary>
    /// A description-only line carries text and no item or amount.
    /// </summary>
    public bool DescriptionOnly { get; set; }

    public string Description { get; set; }
    public decimal UnitPrice { get; set; }
    public decimal Qty { get; set; }
    public decimal TotalAmount { get; set; }
    public decimal TotalAmountIncTax { get; set; }
    public bool IsTaxInclusive { get; set; }

    public long ExpenseTypeId { get; set; }
    public long SynergyProjectId { get; set; }
    public long? CostCentreId { get; set; }
    public long? DisciplineId { get; set; }

    public string TaxRule { get; set; }
    public string QboTaxCodeId { get; set; }
    public string QboTaxCode { get; set; }
    public string AccountCode { get; set; }
    public string AccountCodeDescription { get; set; }
    public string ClassId { get; set; }
    public string ClassName { get; set; }

    public override string ToString() {
      return "description " + Description + " UnitPrice " + UnitPrice + " quantity " + Qty;
    }
  }
}
