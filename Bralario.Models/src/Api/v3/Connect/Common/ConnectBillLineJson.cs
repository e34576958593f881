/*
 * Describes one bill line: expense type, account, tracking values, local and provider tax codes,
 * descriptions, and each amount as a decimal paired with display text.
 */
namespace Bralario.Models.Api.v3.Connect.Common
{
    public class ConnectBillLineJson
    {
        public string ExpenseTypeName { get; set; }
        public string Account { get; set; }
        public string TrackingCategory1 { get; set; }
        public string TrackingCategory2 { get; set; }
        public string TotalIncTaxDisplay { get; set; }
        public decimal TotalIncTax { get; set; }
        public string ProviderDescription { get; set; }
        public string SynergyTaxRate { get; set; }
        public string ProviderTaxCode { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// UnitValue, Units and TotalIncTax are stored separately, and nothing here computes one
        /// from the others.
        /// </summary>
        public decimal UnitValue { get; set; }
        public string UnitValueDisplay { get; set; }
        public decimal Units { get; set; }
    }
}
