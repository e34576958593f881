/*
 * Holds one bill with its lines and supplier. The constructor creates Lines and ValidationErrors,
 * so both start empty rather than null, but Supplier stays null until it is assigned. The MYOB
 * Guid ids, such as BillID and SupplierID, sit beside long Synergy-prefixed ids and labels.
 * Nothing in this class keeps the two sets of ids consistent. The totals are stored as given and
 * are not recomputed from Lines.
 */
using System;
using System.Collections.Generic;

namespace Bralario.Data.MyobArl.Entities
{
  public class MyobBill
  {
    public MyobBill()
    {
      Lines = new List<MyobBillLine>();
      ValidationErrors = new List<string>();
    }

    public long ExternalID { get; set; }
    public Guid BillID { get; set; }
    public string Number { get; set; }
    public int BalanceDueDays { get; set; }
    public DateTime Date { get; set; }
    public DateTime DueDate { get; set; }
    public Guid SupplierID { get; set; }
    public string SupplierName { get; set; }
    public string Status { get; set; }
    public string ShipToAddress { get; set; }
    public bool IsTaxInclusive { get; set; }
    public decimal TotalTax { get; set; }
    public decimal TotalIncTax { get; set; }
    public decimal TotalExTax { get; set; }
    public decimal TotalOwingIncTax { get; set; }
    public string Comment { get; set; }
    public string Header { get; set; }
    public List<MyobBillLine> Lines { get; set; }
   
    public long SynergyExpenseId { get; set; }
    public long SynergyBillId { get; set; }
    public string SynergyBillNumber { get; set; }
    public List<string> ValidationErrors { get; set; }
    public MyobSupplier Supplier { get; set; }
    public long DisciplineId { get; set; }
    public long CostCentreId { get; set; }
    public string CostCentreName { get; set; }
    public string DisciplineName { get; set; }
    public string SynergyExpenseType { get; set; }
    public string ProjectName { get; set; }
    public string ProjectNumber { get; set; }
    public long SynergyProjectId { get; set; }  
  }
}
