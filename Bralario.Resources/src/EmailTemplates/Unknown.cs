/*
 * Defines an invoice record with address, tax and surcharge figures and a list of InvoiceLine
 * items, each line formatting its own unit price and amount. Figures are stored as given, and no
 * total is computed from the lines. Display strings put Symbol and a space before a number
 * formatted with ##0.00, which shows two decimals and at least one integer digit, the same output
 * as #0.00.
 */
using System;
using System.Collections.Generic;

namespace Bralario.Resources.EmailTemplates
{
    public class Invoice
    {
        public Invoice()
        {

        }
        public string Id { get; set; }
        public string AdvertURL { get; set; }
        public string InvoiceNumber { get; set; }
        public DateTime DueDate { get; set; }
        /// <summary>
        /// Not nullable, so PaidOn holds DateTime.MinValue unless set; IsPaid is a separate flag
        /// and is not derived from it.
        /// </summary>
        public DateTime PaidOn { get; set; }
        public bool IsActive { get; set; }
        public bool IsPaid { get; set; }
        public bool IsPaidWithCreditCard { get; set; }
        public string OrganisationName { get; set; }
        public string Address { get; set; }
        public string Suburb { get; set; }
        public string State { get; set; }
        public string Country { get; set; }
        public string PostCode { get; set; }
        public string Phone { get; set; }
        public string Currency { get; set; }
        public string Symbol { get; set; }
        public decimal SubTotal { get; set; }
        public decimal TaxPercentage { get; set; }
        public decimal TaxAmount { get; set; }
        public decimal Total { get; set; }
        public decimal CreditCardSurchargePercentage { get; set; }
        public decimal CreditCardSurchargeAmount { get; set; }
        public decimal TotalForCreditCard { get; set; }
        /// <summary>
        /// Reads TotalForCreditCard rather than Total: Symbol "$" and 110.5 give "$ 110.50".
        /// </summary>
        public string TotalAmountDisplay
        {
            get
            {
                return string.Format("{0} {1}", Symbol, TotalForCreditCard.ToString("##0.00"));
            }
        }
        public bool SubscriptionModified { get; set; }
        public long ProductId { get; set; }
        public string ProductName { get; set; }
        public long Staff { get; set; }
        public long Storage { get; set; }
        public List<InvoiceLine> InvoiceLines
        {
            get { return _invoiceLines; } set { _invoiceLines = value; }
        }
        /// <summary>
        /// Initialised inline, so InvoiceLines is an empty list on a new instance; the setter still
        /// accepts null.
        /// </summary>
        private List<InvoiceLine> _invoiceLines = new List<InvoiceLine>();
    }

    public class InvoiceLine
    {
        /// <summary>
        /// Units is an int here, whereas SubscriptionPaymentLine uses long; each line formats with
        /// its own Symbol, not the invoice's.
        /// </summary>
        public int Units { get; set; }
        public string Symbol { get; set; }
        public string UnitDescrition { get; set; }
        public decimal UnitPrice { get; set; }
        public string UnitPriceDisplay
        {
            get
            {
                return string.Format("{0} {1}", Symbol, UnitPrice.ToString("##0.00"));
            }
        }
        public decimal Amount { get; set; }
        public string AmountDisplay
        {
            get
            {
                return string.Format("{0} {1}", Symbol, Amount.ToString("##0.00"));
            }
        }
    }
}
