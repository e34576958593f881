/*
 * Holds one row of a MYOB payment. The constructor creates ValidationErrors as an empty list.
 * Several rows can share a PaymentID, so UniqueID joins it with RowID to tell them apart. Contact
 * stays null until it is assigned.
 */
using System;
using System.Collections.Generic;

namespace Bralario.Data.MyobArl.Entities
{
  public class MyobPayment
  {
    public MyobPayment()
    {
      ValidationErrors = new List<string>();
    }
    /// <summary>
    /// Uses the Guid's default hyphenated text, then an underscore, then RowID, so row 2 of a
    /// payment ends in "_2".
    /// </summary>
    public string UniqueID { get { return string.Format("{0}_{1}", PaymentID.ToString(), RowID); } }

    public Guid PaymentID { get; set; }
    public int RowID { get; set; }
    public DateTime Date { get; set; }
    public string PaymentMethod { get; set; }
    public Guid CustomerID { get; set; }   
    public string Customer { get; set; }
    public MyobContact Contact { get; set; }
    public Guid AccountID { get; set; }
    public string AccountCode { get; set; }
    public string RecieptNumber { get; set; }
    public string Memo { get; set; }
    public Guid InvoiceID { get; set; }
    public decimal Amount { get; set; }
    public long SynergyPaymentID { get; set; }
    public string SynergyPaymentTypeName { get; set; }
    public string InvoiceNumber { get; set; }
    public DateTime InvoiceDate { get; set; }
    public string Source { get; set; }
    public string SourceReference { get; set; }
    public decimal SourceAmountIncTax { get; set; }
    public long SynergyContactId { get; set; }
    public long SynergyInvoiceId { get; set; }
    public long SynergyProjectId { get; set; }
    public long SynergyPaymentTypeId { get; set; }
    public List<string> ValidationErrors { get; set; }
  }
}
