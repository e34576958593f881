/*
 * Holds the figures for a subscription payment statement and turns its decimal and date values
 * into display strings. SubscriptionPaymentDetails stores header, address, tax, credit and
 * surcharge values plus a list of SubscriptionPaymentLine items, and each line carries its own
 * Symbol and Currency. Every money view formats the stored decimal with the custom pattern #0.00,
 * giving two decimals, at least one integer digit and no grouping separators, and optionally
 * prefixes the Currency code or the Symbol followed by a space. Nothing is computed between
 * fields: totals, tax and surcharge are read as stored, never derived from the lines.
 */
using System;
using System.Collections.Generic;

namespace Bralario.Resources.EmailTemplates
{
    public class SubscriptionPaymentDetails
    {
        public SubscriptionPaymentDetails()
        {
            // The list starts empty so lines can be added directly; every other reference property
            // starts null and each decimal starts at 0.
            SubscriptionPaymentLines = new List<SubscriptionPaymentLine>();
        }
        public string URL { get; set; }
        public string AdvertURL { get; set; }

        public string ContactNameOnly { get; set; }
        public string ContactFullName { get; set; }
        public string SubscriptionName { get; set; }
        /// <summary>
        /// Not nullable, so an unset expiry is DateTime.MinValue, and NextInvoiceDate then prints
        /// that value rather than failing.
        /// </summary>
        public DateTime SubscriptionExpiry { get; set; }
        public string EmailUsed { get; set; }
        public string InvoiceNumber { get; set; }
        public DateTime DueDate { get; set; }
        public decimal SubTotal { get; set; }
        public decimal TaxPercentage { get; set; }
        public decimal TaxAmount { get; set; }
        public decimal CreditApplied { get; set; }
        public decimal CreditRemaining { get; set; }
        public decimal CreditRemainingAfter { get; set; }
        public decimal Total { get; set; }
        public decimal CreditCardSurchargePercentage { get; set; }
        public decimal CreditCardSurchargeAmount { get; set; }
        public decimal TotalForCreditCard { get; set; }
        public string CardNumber { get; set; }
        public string PaymentError { get; set; }
        /// <summary>
        /// Nullable, unlike DueDate and SubscriptionExpiry; no display property here reads it, and
        /// PaymentDateLocalTime holds separate text.
        /// </summary>
        public DateTime? PaymentDate { get; set; }
        public string PaymentDateLocalTime { get; set; }

        public bool IsDownGrade { get; set; }
        public string ProductName { get; set; }
        public long Staff { get; set; }
        public long Storage { get; set; }
        public long PreviousStaff { get; set; }
        public long PreviousStorage { get; set; }

        public string Address { get; set; }
        public string Suburb { get; set; }
        public string State { get; set; }
        public string PostCode { get; set; }
        public string Country { get; set; }

        public decimal PaidDailyAmount { get; set; }
        public decimal RequiredDailyAmount { get; set; }
        public long PriceLineId { get; set; }
        public long FreeStoragePerUser { get; set; }

        public long BillingCurrencyId { get; set; }
        public List<SubscriptionPaymentLine> SubscriptionPaymentLines { get; set; }
        public string Currency { get; set; }
        public string Symbol { get; set; }
        public string BillingCurrency { get; set; }
        public string VATNumber { get; set; }
        public decimal BillingTaxRatePercentage { get; set; }

        /// <summary>
        /// Example: Currency "AUD" and SubTotal 1234.5 give "AUD 1234.50"; a null Currency leaves a
        /// leading space, because string.Format prints null as empty.
        /// </summary>
        public string SubTotalWithCurrency
        {
            get
            {
                return string.Format("{0} {1}", Currency, SubTotal.ToString("#0.00"));
            }
        }
        /// <summary>
        /// Same two-decimal text as SubTotalWithCurrency without a prefix; 0.456 rounds to 0.46,
        /// and the decimal separator follows the current culture.
        /// </summary>
        public string SubTotalNoCurrency
        {
            get
            {
                return SubTotal.ToString("#0.00");
            }
        }
        /// <summary>
        /// Symbol-prefixed variant: Symbol "$" and SubTotal 5 give "$ 5.00", with a space after the
        /// symbol.
        /// </summary>
        public string SubTotalWithSymbol
        {
            get
            {
                return string.Format("{0} {1}", Symbol, SubTotal.ToString("#0.00"));
            }
        }
        /// <summary>
        /// The tax, total and surcharge views below repeat the same patterns of currency code, bare
        /// number and symbol, each reading its own stored decimal.
        /// </summary>
        public string TaxAmountWithCurrency
        {
            get
            {
                return string.Format("{0} {1}", Currency, TaxAmount.ToString("#0.00"));
            }
        }
        public string TaxAmountNoCurrency
        {
            get
            {
                return TaxAmount.ToString("#0.00");
            }
        }
        public string TaxAmountWithSymbol
        {
            get
            {
                return string.Format("{0} {1}", Symbol, TaxAmount.ToString("#0.00"));
            }
        }
        public string TotalWithCurrency
        {
            get
            {
                return string.Format("{0} {1}", Currency, Total.ToString("#0.00"));
            }
        }
        public string TotalNoCurrency
        {
            get
            {
                return Total.ToString("#0.00");
            }
        }
        public string TotalWithSymbol
        {
            get
            {
                return string.Format("{0} {1}", Symbol, Total.ToString("#0.00"));
            }
        }
        public string CreditCardSurchargeAmountWithCurrency
        {
            get
            {
                return string.Format("{0} {1}", Currency, CreditCardSurchargeAmount.ToString("#0.00"));
            }
        }
        public string CreditCardSurchargeAmountWithSymbol
        {
            get
            {
                return string.Format("{0} {1}", Symbol, CreditCardSurchargeAmount.ToString("#0.00"));
            }
        }
        public string TotalForCreditCardWithCurrency
        {
            get
            {
                return string.Format("{0} {1}", Currency, TotalForCreditCard.ToString("#0.00"));
            }
        }
        public string TotalForCreditCardWithSymbol
        {
            get
            {
                return string.Format("{0} {1}", Symbol, TotalForCreditCard.ToString("#0.00"));
            }
        }

        /// <summary>
        /// Wraps the amount in parentheses to mark it as a deduction: CreditApplied 12.5 gives
        /// "(12.50)", and a negative value would show as "(-12.50)".
        /// </summary>
        public string CreditAppliedNoCurrency
        {
            get
            {
                return string.Format("({0})",CreditApplied.ToString("#0.00"));
            }
        }
        /// <summary>
        /// The string.Format wrapper adds nothing, so the result equals CreditRemaining formatted
        /// with #0.00, for example 40 gives "40.00"; the same holds for
        /// CreditRemainingAfterNoCurrency.
        /// </summary>
        public string CreditRemainingNoCurrency
        {
            get
            {
                return string.Format("{0}",CreditRemaining.ToString("#0.00"));
            }
        }
        public string CreditRemainingAfterNoCurrency
        {
            get
            {
                return string.Format("{0}",CreditRemainingAfter.ToString("#0.00"));
            }
        }

        /// <summary>
        /// Derived from SubscriptionExpiry, not DueDate: abbreviated month name, zero-padded
        /// two-digit day and four-digit year separated by spaces, with month names from the current
        /// culture.
        /// </summary>
        public string NextInvoiceDate
        {
            get
            {
                return SubscriptionExpiry.ToString("MMM dd yyyy");
            }
        }
        /// <summary>
        /// Stored text set by the caller, not computed from SubscriptionExpiry.
        /// </summary>
        public string NextInvoiceDateLocalTime { get; set; }

        /// <summary>
        /// Same pattern as NextInvoiceDate, but applied to DueDate.
        /// </summary>
        public string DueDateFormat
        {
            get
            {
                return DueDate.ToString("MMM dd yyyy");
            }
        }

    }

    /// <summary>
    /// One charge line; its display views use the line's own Symbol and Currency, which are
    /// independent of the parent's, and Amount is stored rather than computed from UnitPrice and
    /// Units.
    /// </summary>
    public class SubscriptionPaymentLine
    {
        public long Id { get; set; }
        public long SubscriptionPaymentId { get; set; }
        public long OrganisationId { get; set; }
        public string UnitDescription { get; set; }
        public decimal UnitPrice { get; set; }
        public long Units { get; set; }
        public decimal Amount { get; set; }
        /// <summary>
        /// Nullable; no display property of the line reads it or AmountChangeMonthly.
        /// </summary>
        public decimal? AmountProrata { get; set; }
        public decimal AmountChangeMonthly { get; set; }
        public string Symbol { get; set; }
        public string Currency { get; set; }
        /// <summary>
        /// Example: Symbol "$" and UnitPrice 9.9 give "$ 9.90"; the currency and bare variants
        /// follow the same pattern, as do the Amount views.
        /// </summary>
        public string UnitPriceWithSymbol
        {
            get
            {
                return string.Format("{0} {1}", Symbol, UnitPrice.ToString("#0.00"));
            }
        }
        public string UnitPriceWithCurrency
        {
            get
            {
                return string.Format("{0} {1}", Currency, UnitPrice.ToString("#0.00"));
            }
        }
        public string UnitPriceNoCurrency
        {
            get
            {
                return UnitPrice.ToString("#0.00");
            }
        }
        public string AmountWithSymbol
        {
            get
            {
                return string.Format("{0} {1}", Symbol, Amount.ToString("#0.00"));
            }
        }
        public string AmountWithCurrency
        {
            get
            {
                return string.Format("{0} {1}", Currency, Amount.ToString("#0.00"));
            }
        }
        public string AmountNoCurrency
        {
            get
            {
                return Amount.ToString("#0.00");
            }
        }
    }
}
