// Stand-in for the MYOB AccountRight SDK (not served here): service invoices and customer
// payments, with the fields Bralario.Data.MyobArl reads and writes.
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace MYOB.AccountRight.SDK.Contracts.Version2.Sale
{
    public enum InvoiceLineType
    {
        Transaction,
        Header,
        Subtotal
    }

    public enum InvoiceStatus
    {
        Open,
        Closed,
        Credit
    }

    public enum TermsPaymentType
    {
        CashOnDelivery,
        PrePaid,
        InAGivenNumberOfDays,
        OnADayOfTheMonth,
        NumberOfDaysAfterEOM,
        DayOfMonthAfterEOM
    }

    /// <summary>
    /// Keeps only the due rule and its two day counts; the SDK's InvoiceTerms also carries the
    /// early-payment discount and the monthly charge for late payment.
    /// </summary>
    public class InvoiceTerms
    {
        public TermsPaymentType PaymentIsDue { get; set; }
        public int DiscountDate { get; set; }
        /// <summary>
        /// With InAGivenNumberOfDays, the number of days until the balance is due.
        /// </summary>
        public int BalanceDueDate { get; set; }
    }

    /// <summary>
    /// Lacks fields the SDK's ServiceInvoice carries, such as Subtotal and the last payment date.
    /// </summary>
    public class ServiceInvoice : BaseEntity
    {
        public string Number { get; set; }
        public DateTime Date { get; set; }
        public DateTime? PromisedDate { get; set; }
        public CardLink Customer { get; set; }
        public CardLink Salesperson { get; set; }
        public string ShipToAddress { get; set; }
        public InvoiceTerms Terms { get; set; }
        public bool IsTaxInclusive { get; set; }
        public IEnumerable<ServiceInvoiceLine> Lines { get; set; }
        public CategoryLink Category { get; set; }
        public string Comment { get; set; }
        public string JournalMemo { get; set; }
        public decimal TotalTax { get; set; }
        public decimal TotalAmount { get; set; }
        public decimal BalanceDueAmount { get; set; }
        public InvoiceStatus Status { get; set; }
    }

    public class ServiceInvoiceLine
    {
        public InvoiceLineType Type { get; set; }
        public string Description { get; set; }
        public decimal Total { get; set; }
        public AccountLink Account { get; set; }
        public JobLink Job { get; set; }
        public TaxCodeLink TaxCode { get; set; }
    }

    public enum DepositTo
    {
        Account,
        UndepositedFunds
    }

    public enum CustomerPaymentLineType
    {
        [EnumMember(Value = "Invoice")]
        AppliedAgainstAnInvoice,
        [EnumMember(Value = "Order")]
        AppliedAgainstAnOrder
    }

    public class CustomerPayment : BaseEntity
    {
        public DepositTo DepositTo { get; set; }
        public AccountLink Account { get; set; }
        public CardLink Customer { get; set; }
        public string ReceiptNumber { get; set; }
        public DateTime Date { get; set; }
        public decimal AmountReceived { get; set; }
        public string PaymentMethod { get; set; }
        public string Memo { get; set; }
        public IEnumerable<CustomerPaymentLine> Invoices { get; set; }
    }

    public class CustomerPaymentLine
    {
        public Guid UID { get; set; }
        public string Number { get; set; }
        public CustomerPaymentLineType Type { get; set; }
        public decimal AmountApplied { get; set; }
    }
}
