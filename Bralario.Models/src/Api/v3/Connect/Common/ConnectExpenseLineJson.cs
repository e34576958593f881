/*
 * One expense line: stage and rate names, expense type, account, tracking values, tax codes,
 * descriptions, and the total as a decimal plus display text.
 */
namespace Bralario.Models.Api.v3.Connect.Common
{
    public class ConnectExpenseLineJson
    {
        public string StageName { get; set; }
        public string RateName { get; set; }
        public string ExpenseTypeName { get; set; }
        public string Account { get; set; }
        public string TrackingCategory1 { get; set; }
        public string TrackingCategory2 { get; set; }
        public string TotalIncTaxDisplay { get; set; }
        public decimal TotalIncTax { get; set; }
        public string ProviderDescription { get; set; }
        /// <summary>
        /// Local tax rate name, kept beside the provider's tax code for the same line.
        /// </summary>
        public string SynergyTaxRate { get; set; }
        public string ProviderTaxCode { get; set; }
        public string Description { get; set; }
    }
}
