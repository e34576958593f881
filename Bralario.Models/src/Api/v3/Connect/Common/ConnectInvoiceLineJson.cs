/*
 * One invoice line: the local and provider stage names, account, tracking values, tax codes, the
 * total as a decimal with display text, and a display string for the foreign-currency total.
 */
namespace Bralario.Models.Api.v3.Connect.Common
{
    public class ConnectInvoiceLineJson
    {
        public string StageName { get; set; }
        public string ProviderStageName { get; set; }
        public string Account { get; set; }
        public string TrackingCategory1 { get; set; }
        public string TrackingCategory2 { get; set; }
        public string TotalIncTaxDisplay { get; set; }
        public decimal TotalIncTax { get; set; }
        public string ProviderDescription { get; set; }
        public string SynergyTaxRate { get; set; }
        public string ProviderTaxCode { get; set; }
        /// <summary>
        /// Display text only. The line has no decimal counterpart for this foreign amount.
        /// </summary>
        public string ForeignCurrencyTotalIncTaxDisplay { get; set; }
    }
}
