/*
 * Describes a Xero tax rate: its type key, name and an optional effective rate.
 */
namespace Bralario.Models.Api.v3.Connect.Xero
{
    public class XeroTaxRateJson
    {
        public string TaxType { get; set; }
        public string Name { get; set; }
        public decimal? EffectiveRate { get; set; }
    }
}
