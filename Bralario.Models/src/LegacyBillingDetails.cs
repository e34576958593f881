/*
 * Plain billing snapshot keyed by LegacyId and Slug: balance, expiry, an active flag, a payment
 * id, the month cycle, the last invoice amounts with and without tax, the invoice date, and paid
 * status.
 */
using System;

namespace Bralario.Models
{
    public class LegacyBillingDetails
    {
        public Int64 LegacyId { get; set; }
        public String Slug { get; set; }
        public Decimal Balance { get; set; }
        public DateTime Expires { get; set; }
        public Boolean IsActive { get; set; }
        public String PaymentID { get; set; }
        public Int32 MonthCycle { get; set; }
        public Decimal LastInvoiceExTax { get; set; }
        public Decimal LastInvoiceIncTax { get; set; }
        public DateTime LastInvoiceDate { get; set; }
        public Boolean PaidStatus { get; set; }

    }
}
