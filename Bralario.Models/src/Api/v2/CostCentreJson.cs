/*
 * Converts cost centres in both directions between the entity and its API shape, renaming Active
 * to IsActive. The two methods mirror each other and copy the same eight fields.
 */
namespace Bralario.Models.Api.v2
{
    public class CostCentreJson
    {
        public long Id { get; set; }
        public long? OrganisationId { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public bool IsActive { get; set; }
        public bool IsDefault { get; set; }
        public string AccountCode { get; set; }
        public string LiabilityAccountCode { get; set; }

        public static CostCentreJson CopyFromCostCentre(CostCentre model)
        {
            return new CostCentreJson
            {
                Id = model.Id,
                OrganisationId = model.OrganisationId,
                Name = model.Name,
                Code = model.Code,
                IsActive = model.Active,
                IsDefault = model.IsDefault,
                AccountCode = model.AccountCode,
                LiabilityAccountCode = model.LiabilityAccountCode
            };
        }

        /// <summary>
        /// OrganisationId is read with .Value, so a payload without an organisation throws
        /// InvalidOperationException rather than producing a cost centre. Callers must fill it
        /// before converting, because no default organisation is supplied here.
        /// </summary>
        public static CostCentre CopyToCostCentre(CostCentreJson json)
        {
            return new CostCentre
            {
                Id = json.Id,
                OrganisationId = json.OrganisationId.Value,
                Name = json.Name,
                Code = json.Code,
                Active = json.IsActive,
                IsDefault = json.IsDefault,
                AccountCode = json.AccountCode,
                LiabilityAccountCode = json.LiabilityAccountCode
            };
        }
    }
}
