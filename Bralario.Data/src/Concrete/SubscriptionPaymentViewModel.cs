/*
 * Carries a subscription payment and billing details for display, and formats its dates into the
 * time zone named by TimezoneId. Both formatted properties use the pattern "MMM dd yyyy", which
 * gives an abbreviated month name from the current culture, a two-digit day and a four-digit year.
 */
using System;
using Bralario.Models;
using Bralario.Infrastructure;

namespace Bralario.Data.Concrete
{
    public class SubscriptionPaymentViewModel
    {
        public SubscriptionPaymentHeader SubscriptionPayment { get; set; }
        public string TimezoneId { get; set; }

        /// <summary>
        /// SubscriptionPayment must be set before this is read, or it throws. A payment with no
        /// PaymentDate gives an empty string instead of a date.
        /// </summary>
        public string PaymentDateLocalTime
        {
            get
            {
                if (!SubscriptionPayment.PaymentDate.HasValue)
                {
                    return string.Empty;
                }

                return SubscriptionPayment.PaymentDate.Value.AsLocalTime(this.TimezoneId).ToString("MMM dd yyyy");
            }
        }

        public long PreviousStaff { get; set; }
        public long PreviousStorage { get; set; }
        public CreditCardModel CreditCard { get; set; }
        public string EmailUsed { get; set; }
        public long FreeStoragePerUser { get; set; }
        public DateTime NextInvoiceDate { get; set; }
        /// <summary>
        /// NextInvoiceDate is a plain DateTime, so unlike the payment date there is no empty case.
        /// </summary>
        public string NextInvoiceDateLocalTime
        {
            get
            {
                return this.NextInvoiceDate.AsLocalTime(this.TimezoneId).ToString("MMM dd yyyy");
            }
        }

        public string BillingCurrency { get; set; }
        public string VATNumber { get; set; }
        public Decimal BillingTaxRatePercentage { get; set; }
    }
}
