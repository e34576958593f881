/*
 * Describes a country by culture, time zone id, region code and currency. It also holds the card
 * surcharge and tax rate as decimals, and a flag for whether the surcharge already includes tax.
 */
namespace Bralario.Infrastructure.Models
{
    public class Country
    {
        public long Id { get; set; }

        public string Name { get; set; }

        public string Culture { get; set; }

        public string TimezoneId { get; set; }

        public string TwoLetterISORegionName { get; set; }

        public string Currency { get; set; }

        public decimal CreditCardSurCharge { get; set; }

        public decimal TaxRatePercentage { get; set; }

        public bool SurchargeIncludesTax { get; set; }
    }
}
