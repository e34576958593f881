/*
 * Holds a tax rule in JSON form and copies one from the TaxRule model.
 */
namespace Bralario.Models.Api.v2
{
    public class TaxRuleJson
    {
        #region Properties

        public long Id { get; set; }
        public long OrganisationId { get; set; }
        public string Description { get; set; }
        public string Code { get; set; }
        public bool IsActive { get; set; }

        public bool IsDefault { get; set; }


        #endregion

        #region Static Methods

        /// <summary>
        /// Copies the six fields one for one. A null argument throws NullReferenceException.
        /// </summary>
        public static TaxRuleJson copyToJson(TaxRule from)
        {
            return new TaxRuleJson
            {
                Id = from.Id,
                OrganisationId = from.OrganisationId,
                Description = from.Description,
                Code = from.Code,
                IsActive = from.IsActive,
                IsDefault = from.IsDefault,
            };
        }

        #endregion
    }
}
