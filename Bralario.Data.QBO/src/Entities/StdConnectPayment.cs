/*
 * Payment record linking a Synergy invoice and project to a Qbo customer, invoice and payment,
 * with amounts, currency details and QboPaymentLineItem rows. PaymentId exposes QboId through
 * IConnectPayment, and errors come from the StdConnectValidationErrors base. There is no
 * constructor, so LineItems, QboCustomer and PaymentMethod stay null until set.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Bralario.Models.Abstract;

namespace Bralario.Data.QBO.Entities {
  public class StdConnectPayment : StdConnectValidationErrors<QboValidationError>, IConnectPayment<QboPaymentLineItem, QboValidationError> {
    public long SynergyInvoiceId { get; set; }

    public string PaymentId { get { return QboId; } }

    public long SynergyProjectId { get; set; }

    public string SynergyPaymentTypeName { get; set; }

    public long SynergyPaymentTypeId { get; set; }

    public string AccountId { get; set; }

    public string AccountName { get; set; }

    public string QboCustId { get; set; }

    public string QboInvoiceId { get; set; }

    public long InvoicePaymentId { get; set; }

    public string QboId { get; set; }

    public string DocNumber { get; set; }

    public string InvoiceNumber { get; set; }
    public DateTime InvoiceDate { get; set; }
    public string Note { get; set; }

    public long SynergyContactId { get; set; }

    public StdConnectContact QboCustomer { get; set; }

    public decimal ExchangeRate { get; set; }
    public DateTime TxnDate { get; set; }

    public QboPaymentType PaymentType { get; set; }

    public StdConnectPaymentMethod PaymentMethod { get; set; }

    public string PaymentMethodName { get; set; }

    /// <summary>
    /// TotalAmt and UnAppliedAmt are stored separately; nothing here derives one from the other or
    /// from LineItems.
    /// </summary>
    public decimal TotalAmt { get; set; }
    public decimal UnAppliedAmt { get; set; }

    public string Source { get; set; }
    public string SourceReference { get; set; }

    public decimal SourceAmountIncTax { get; set; }

    public List<QboPaymentLineItem> LineItems { get; set; }

    public string PaymentReference { get; set; }

    public bool IsForeignCurrency { get; set; }
    /// <summary>
    /// Nullable, so a payment with no recorded Qbo amount holds null rather than 0.
    /// </summary>
    public decimal? OriginalQboAmount { get; set; }
    public string ForeignCurrencySymbol { get; set; }
    public string ForeignCurrencyCode { get; set; }

    /// <summary>
    /// Prints id, invoice number and total only; a null QboId or InvoiceNumber prints as empty
    /// text.
    /// </summary>
    public override string ToString() {
      return "QbboPayment " + QboId + " invoice " + InvoiceNumber + " total " + TotalAmt;
    }
  }

    /// <summary>
    /// Payment line whose ItemId reads QboItemId. LinkedInvoiceIds is null until set, so callers
    /// must create the list before adding ids.
    /// </summary>
    public class QboPaymentLineItem: IConnectPaymentLine {
    public string ItemId { get 
      { 
        return QboItemId; 
      } 
    }

    public List<string> LinkedInvoiceIds { get; set; }
    public string QboItemId { get; set; }
    public decimal Amount { get; set; }
    public string Description { get; set; }
  }

}
