/*
 * Describes one line of a subscription payment with units, unit price, amount, optional unit
 * change and prorata amount, a monthly change amount and an audit text of the calculation. Its
 * read-only strings format UnitPrice and Amount with the pattern #0.00, either alone or after
 * Symbol or Currency and a space.
 */
using System;

namespace Bralario.Models
{
  public class SubscriptionPaymentLineDetails
  {
    public long Id { get; set; }
    public string InvoiceNumber { get; set; }
    public long Units { get; set; }
    public string UnitDescrition { get; set; }
    public Decimal UnitPrice { get; set; }
    public Decimal Amount { get; set; }
    public long? UnitChange { get; set; }
    public Decimal? AmountProrata { get; set; }
    public Decimal AmountChangeMonthly { get; set; }

    public string Currency { get; set; }
    public string Symbol { get; set; }

    public long? SubscriptionAddonTypeId { get; set; }

    /// <summary>
    /// Symbol "$" with UnitPrice 9.5 gives "$ 9.50"; no format provider is passed, so the decimal
    /// separator follows the current culture.
    /// </summary>
    public string UnitPriceWithSymbol { get { return string.Format("{0} {1}", Symbol, UnitPrice.ToString("#0.00")); } }
    public string UnitPriceWithCurrency { get { return string.Format("{0} {1}", Currency, UnitPrice.ToString("#0.00")); } }
    public string UnitPriceNoCurrency { get { return UnitPrice.ToString("#0.00"); } }
    public string AmountWithSymbol { get { return string.Format("{0} {1}", Symbol, Amount.ToString("#0.00")); } }
    public string AmountWithCurrency { get { return string.Format("{0} {1}", Currency, Amount.ToString("#0.00")); } }
    public string AmountNoCurrency { get { return Amount.ToString("#0.00"); } }

    public string CalculationAudit { get; set; }
  }
}
