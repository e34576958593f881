/*
 * Credit record with the header, line and currency fields of StdConnectInvoice, plus the id,
 * number and date of the Synergy parent invoice. Like the invoice, its totals are summed from
 * InvoiceLines whenever read, and InvoiceReference returns DocNumber. It stores QboTaxCodeId where
 * the invoice has TaxCodeId, and has no ConnectInvoiceId or AmountDue.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bralario.Models.Abstract;

namespace Bralario.Data.QBO.Entities {
  public class StdConnectCredit : StdConnectValidationErrors<QboValidationError>, IConnectCredit<StdConnectContact, StdConnectInvoiceLineItem, StdConnectItem, QboValidationError> {
    /// <summary>
    /// Empty addresses and an empty line list let InvoiceTotal return 0 on a new credit; setting
    /// InvoiceLines to null makes both totals throw.
    /// </summary>
    public StdConnectCredit() {
      BillingAddress = new StdConnectPhysicalAddress();
      ShipToAddress = new StdConnectPhysicalAddress();
      InvoiceLines = new List<StdConnectInvoiceLineItem>();
    }

    public long SynergyInvoiceId { get; set; }

    /// <summary>
    /// Reads DocNumber, not InvoiceNumber or SynergyParentInvoiceNumber.
    /// </summary>
    public string InvoiceReference { get { return DocNumber; } }

    public string QboId { get; set; }

    public string DocNumber { get; set; }

    public DateTime TxnDate { get; set; }

    public string AccountId { get; set; }

    public long SynergyTermId { get; set; }

    public string QboSalesTermRefValue { get; set; }

    public string QboCustId { get; set; }
    public  StdConnectContact Contact { get; set; }
    public string QboTaxRateId { get; set; }

    public string QboTaxCodeId { get; set; }

    public string InvoiceNumber { get; set; }
    public DateTime InvoiceDate { get; set; }

    public string ProjectName { get; set; }
    public long ProjectId { get; set; }

    public string Title { get; set; }

    public string ContactName { get; set; }

    public string TermName { get; set; }

    public string Text { get; set; }

    public List<StdConnectInvoiceLineItem> InvoiceLines { get; set; }

    /// <summary>
    /// The parent invoice fields are stored values; nothing here links them to a StdConnectInvoice
    /// object.
    /// </summary>
    public long SynergyParentInvoiceId { get; set; }
    public string SynergyParentInvoiceNumber { get; set; }
    public DateTime SynergyParentInvoiceDate { get; set; }


    public string StatementMemo { get; set; }

    public StdConnectPhysicalAddress BillingAddress { get; set; }
    public StdConnectPhysicalAddress ShipToAddress { get; set; }
    public string QboCountry { get; set; }

    public string BillToEmail { get; set; }

    /// <summary>
    /// Sums line amounts as stored, with no sign change, so lines of 40 and 10 give 50.
    /// </summary>
    public decimal InvoiceTotal { get { return InvoiceLines.Sum(a => a.TotalAmount); } }
    public decimal InvoiceBaseCurrencyTotal { 
      get {
        // Foreign credits sum BaseTotalAmount and others sum TotalAmount; ExchangeRate is not
        // applied here.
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
  }
}
