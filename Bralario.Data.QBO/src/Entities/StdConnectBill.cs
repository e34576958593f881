/*
 * Bill record tied to a Synergy expense or bill, with supplier details, amounts and an owned list
 * of QboBillLine rows. Unlike the invoice, its totals are stored fields rather than sums over the
 * lines. ConnectBillId exposes QboId, and validation errors come from the
 * StdConnectValidationErrors base.
 */
using System;
using System.Collections.Generic;
using Bralario.Models.Abstract;

namespace Bralario.Data.QBO.Entities {
  public class StdConnectBill : StdConnectValidationErrors<QboValidationError>, IConnectBill<QboBillLine, StdConnectItem, StdConnectSupplier, QboValidationError> {
    /// <summary>
    /// Starts with empty addresses and an empty line list so callers can add lines and set address
    /// parts straight away.
    /// </summary>
    public StdConnectBill() {
      BillingAddress = new StdConnectPhysicalAddress();
      ShipToAddress = new StdConnectPhysicalAddress();
      BillLines = new List<QboBillLine>();
    }

    /// <summary>
    /// Reads QboId, so it is null until the bill has a Qbo id.
    /// </summary>
    public string ConnectBillId { get { return QboId; } }

    public string QboId { get; set; }
    public string SynergyBillNumber { get; set; }

    public DateTime TxnDate { get; set; }
    public DateTime DueDate { get; set; }

    public string QboVendorId { get; set; }
    public string QboVendorName { get; set; }

    public string BillToEmail { get; set; }

    public long? DisciplineId { get; set; }
    public long? CostCentreId { get; set; }

    public bool IsTaxInclusive { get; set; }

    /// <summary>
    /// TotalTax, TotalIncTax, TotalExTax and TotalOwingIncTax are set independently. Nothing here
    /// checks that ex-tax plus tax equals inc-tax, or that they match BillLines.
    /// </summary>
    public decimal TotalTax { get; set; }
    public decimal TotalIncTax { get; set; }
    public decimal TotalExTax { get; set; }
    public decimal TotalOwingIncTax { get; set; }

    public string QboTaxRateId { get; set; }
    public long ExternalID { get; set; }
    public Guid BillID { get; set; }
    public string Number { get; set; }

    public int BalanceDueDays { get; set; }
    public Guid SupplierID { get; set; }
    public string SupplierName { get; set; }
    public string Status { get; set; }

    public StdConnectPhysicalAddress BillingAddress { get; set; }
    public StdConnectPhysicalAddress ShipToAddress { get; set; }

    public string Comment { get; set; }
    public string Header { get; set; }

    public List<QboBillLine> BillLines { get; set; }

    public long SynergyExpenseId { get; set; }
    public long SynergyBillId { get; set; }

    public StdConnectSupplier Supplier { get; set; }

    public string SynergyExpenseType { get; set; }

    public string ProjectName { get; set; }
  }
}
