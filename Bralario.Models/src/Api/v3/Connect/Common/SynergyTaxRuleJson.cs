/*
 * Reduces a TaxRule to its id and description for the API through ConvertToJson; all other tax
 * rule fields are dropped.
 */
namespace Bralario.Models.Api.v3.Connect.Common
{
    using Bralario.Infrastructure;

    public class SynergyTaxRuleJson
    {
        public long Id { get; set; }

        public string Description { get; set; }

        public static SynergyTaxRuleJson ConvertToJson(TaxRule model)
        {
            return new SynergyTaxRuleJson
            {
                Id = model.Id,
                Description = model.Description
            };
        }
    }
}
