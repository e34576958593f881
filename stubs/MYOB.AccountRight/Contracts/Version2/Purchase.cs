// Stand-in for the MYOB AccountRight SDK (not served here): service bills, with the fields
// Bralario.Data.MyobArl reads and writes.
using System;
using System.Collections.Generic;
using MYOB.AccountRight.SDK.Contracts.Version2.Sale;

namespace MYOB.AccountRight.SDK.Contracts.Version2.Purchase
{
    public enum PurchaseStatus
    {
        Open,
        Closed,
        Debit
    }

    /// <summary>
    /// Holds fewer fields than the SDK's ServiceBill, which also carries, among others, a journal
    /// memo and a category.
    /// </summary>
    public class ServiceBill : BaseEntity
    {
        public string Number { get; set; }
        public DateTime Date { get; set; }
        public DateTime? PromisedDate { get; set; }
        public string SupplierInvoiceNumber { get; set; }
        public SupplierLink Supplier { get; set; }
        public string ShipToAddress { get; set; }
        public InvoiceTerms Terms { get; set; }
        public bool IsTaxInclusive { get; set; }
        public IEnumerable<ServiceBillLine> Lines { get; set; }
        public string Comment { get; set; }
        public TaxCodeLink FreightTaxCode { get; set; }
        public decimal TotalTax { get; set; }
        public decimal TotalAmount { get; set; }
        public decimal BalanceDueAmount { get; set; }
        public PurchaseStatus Status { get; set; }
    }

    public class ServiceBillLine
    {
        public InvoiceLineType Type { get; set; }
        public string Description { get; set; }
        public decimal Total { get; set; }
        public AccountLink Account { get; set; }
        public JobLink Job { get; set; }
        public TaxCodeLink TaxCode { get; set; }
    }
}
