/*
 * Describes an invoice's base and foreign currencies by name, code and symbol, the exchange rate
 * between them, and whether the foreign one applies.
 */
namespace Bralario.Models.Invoices
{
    public class InvoiceCurrency
    {
        public string BaseCurrency { get; set; }

        public string BaseCurrencyCode { get; set; }

        public string BaseCurrencySymbol { get; set; }

        public string ForeignCurrency { get; set; }

        public string ForeignCurrencyCode { get; set; }

        public string ForeignCurrencySymbol { get; set; }

        public decimal ExchangeRate { get; set; }

        public bool IsForeignCurrencyInUse { get; set; }

    }
}
