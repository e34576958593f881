/*
 * Invoice record holding header fields, an owned list of StdConnectInvoiceLineItem rows and
 * currency details. The two totals are not stored; they are summed from InvoiceLines each time
 * they are read, so editing a line changes them at once. AmountDue, ExchangeRate and the tax ids
 * are plain stored values that nothing here checks against the lines.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Bralario.Models.Abstract;

namespace Bralario.Data.QBO.Entities {
  public class StdConnectInvoice : StdConnectValidationErrors<QboValidationError>, IConnectInvoice<StdConnectContact, StdConnectInvoiceLineItem, StdConnectItem, QboValidationError> {

    /// <summary>
    /// Creates the address objects and an empty line list so InvoiceTotal and ToString work on a
    /// new invoice; if InvoiceLines is later set to null, both throw.
    /// </summary>
    public StdConnectInvoice() {
      BillingAddress = new StdConnectPhysicalAddress();
      ShipToAddress = new StdConnectPhysicalAddress();
      InvoiceLines = new List<StdConnectInvoiceLineItem>();
    }

    /// <summary>
    /// InvoiceReference is DocNumber, not InvoiceNumber; the two are separate stored fields and
    /// nothing here copies one into the other.
    /// </summary>
    public string InvoiceReference { get { return DocNumber; } }

    /// <summary>
    /// Reads QboId, so it stays null until the invoice has been given a Qbo id.
    /// </summary>
    public string ConnectInvoiceId { get { return QboId; } }

    public long SynergyInvoiceId { get; set; }

    public string QboId { get; set; }

    public string DocNumber { get; set; }

    public DateTime TxnDate { get; set; }

    public string AccountId { get; set; }

    public long SynergyTermId { get; set; }

    public string QboSalesTermRefValue { get; set; }

    public string QboCustId { get; set; }

    public StdConnectContact Contact { get; set; }

    public string QboTaxRateId { get; set; }

    public string TaxCodeId { get; set; }

    public string InvoiceNumber { get; set; }
    public DateTime InvoiceDate { get; set; }

    public DateTime InvoiceDueDate { get; set; }

    public string ProjectName { get; set; }
    public long ProjectId { get; set; }

    public string Title { get; set; }

    public string ContactName { get; set; }

    public string TermName { get; set; }

    public string Text { get; set; }

    public List<StdConnectInvoiceLineItem> InvoiceLines { get; set; }

    public StdConnectPhysicalAddress BillingAddress { get; set; }
    public StdConnectPhysicalAddress ShipToAddress { get; set; }
    public string QboCountry { get; set; }

    public string BillToEmail { get; set; }

    public string StatementMemo { get; set; }
    public decimal AmountDue {get; set; }

    /// <summary>
    /// Adds TotalAmount over every line: an empty list gives 0, and lines of 110.00 and 55.00 give
    /// 165.00.
    /// </summary>
    public decimal InvoiceTotal { get { return InvoiceLines.Sum(a => a.TotalAmount); } }
    public decimal InvoiceBaseCurrencyTotal {
      get {
        // With IsForeignCurrency set, this sums each line's BaseTotalAmount, otherwise
        // TotalAmount, and ExchangeRate is not applied here. For lines with TotalAmount 100 and 50
        // and BaseTotalAmount 65 and 32.50, a foreign invoice reports 97.50 and a base-currency
        // one reports 150.
        return IsForeignCurrency ? InvoiceLines.Sum(a => a.BaseTotalAmount) : InvoiceLines.Sum(a => a.TotalAmount);
      }
    }
    public bool IsForeignCurrency { get; set; }
    public string ForeignCurrencyCode { get; set; }
    public string ForeignCurrencyName { get; set; }
    public string ForeignCurrencySymbol { get; set; }
    public decimal ExchangeRate { get; set; }
    public string BaseCurrencyCode { get; set; }
    public string BaseCurrencyName { get; set; }


    public override string ToString() {
      // Contact?.QboId leaves the contact part empty when Contact is null instead of throwing;
      // each line then adds its own name, unit price and quantity, joined by commas.
      var output = "QboInvoice: QBOId " + QboId + " contact " + Contact?.QboId + " lineItems: " +
                     string.Join(",", InvoiceLines.Select(line => line.ToString()));
      return output;
    }
  }

  /// <summary>
  /// One invoice or credit line with quantity, price, stored amounts, tax and account codes, and an
  /// optional StdConnectItem.
  /// </summary>
  public class StdConnectInvoiceLineItem : IConnectInvoiceLine<StdConnectItem, QboValidationError> {
    public string Name { get; set; }
    /// <summary>
    /// UnitPrice, Qty, NetAmount and TotalAmount are independent stored values: nothing here
    /// multiplies price by quantity or adds tax. The owning totals read only TotalAmount and
    /// BaseTotalAmount.
    /// </summary>
    public decimal UnitPrice { get; set; }

    /// <summary>
    /// Number of hours etc
    /// </summary>
    public decimal Qty { get; set; }

    /// <summary>
    /// The Net amount of this record
    /// </summary>
    public decimal NetAmount { get; set; }
    /// <summary>
    /// the total amount (inc tax if entering tax inclusive)
    /// </summary>
    public decimal TotalAmount { get; set; }

    public DateTime ServiceDate { get; set; }

    public bool DescriptionOnly { get; set; }

    public long? DisciplineId { get; set; }

    public long? CostCentreId { get; set; }

    public long TaxRuleId { get; set; }
    public string TaxRule { get; set; }
    public decimal SynergyTaxAmount { get; set; }

    public string QboTaxCodeId { get; set; }
    public string QboTaxCode { get; set; }
    public string QboTaxName { get; set; }

    public string StageName { get; set; }
    public string ProviderLineName { get; set; }
    public string AccountCode { get; set; }
    public string AccountCodeDescription { get; set; }
    public string ClassId { get; set; }
    public string ClassName { get; set; }
    public StdConnectItem LineItem { get; set; }
    public long ProjectId { get; set; }
    /// <summary>
    /// The Foreign currency amount of transaction multiplied out by the rate in Synergy so it can match QBO Calcs: only used if person bill is a different currency to base
    /// </summary>
    public decimal BaseTotalAmount { get; set; }

    /// <summary>
    /// Prints name, unit price and quantity only; amounts and tax fields are left out.
    /// </summary>
    public override string ToString() {
      return "name " + Name + " UnitPrice " + UnitPrice + " quantity " + Qty;
    }
  }
}
