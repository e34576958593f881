/*
 * Holds one sales invoice with its lines, customer contact and category. The constructor creates
 * Lines and ValidationErrors, so both start empty rather than null. Contact and Category stay null
 * until they are assigned. CustomerID and CategoryID are kept apart from those objects and are not
 * checked against them. The totals, including TotalIncTaxDisplay and BaseTotalIncTax, are stored
 * as given and are not derived from Lines. Values not set default to zero, Guid.Empty or
 * DateTime.MinValue, as with SynergyParentInvoiceDate.
 */
using System;
using System.Collections.Generic;
using MYOB.AccountRight.SDK.Contracts;
using MYOB.AccountRight.SDK.Contracts.Version2;

namespace Bralario.Data.MyobArl.Entities
{
  public class MyobInvoice
  {
    public MyobInvoice()
    {
      Lines = new List<MyobInvoiceLine>();
      ValidationErrors = new List<string>();
    }

    public Guid InvoiceID { get; set; }
    public string InvoiceNumber { get; set; }
    public DateTime Date { get; set; }
    public Guid CustomerID { get; set; }
    public string CustomerName { get; set; }
    public string Status { get; set; }
    public string ShipToAddress { get; set; }
    public int BalanceDueDays { get; set; }
    public bool IsTaxInclusive { get; set; }
    public decimal TotalTax { get; set; }
    public decimal TotalAmount { get; set; }
    public decimal TotalOwingIncTax { get; set; }
    public string Header { get; set; }
    public string Comment { get; set; }
    public string Memo { get; set; }
    public MyobContact Contact { get; set; }
    public List<MyobInvoiceLine> Lines { get; set; }
    public long SynergyInvoiceId { get; set; }    
    public long SynergyOfficeId { get; set; }   
    public long SynergyParentInvoiceId { get; set; }
    public string SynergyParentInvoiceNumber { get; set; }
    public DateTime SynergyParentInvoiceDate { get; set; }
    public string Title { get; set; }
    public string ProjectName { get; set; }
    public string ProjectNumber { get; set; }
    public long ProjectId { get; set; }
    public string TermName { get; set; }
    public Guid SalespersonId { get; set; }
    public List<string> ValidationErrors { get; set; }
    public decimal TotalIncTaxDisplay { get; set; }
    public decimal BaseTotalIncTax { get; set; }
    public Guid CategoryID { get; set; }
    public MyobCategory Category { get; set; }

  }
}
