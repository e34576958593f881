/*
 * Converts disciplines in both directions between the entity and its API shape, renaming Active to
 * IsActive and copying the same eight fields each way.
 */
namespace Bralario.Models.Api.v2
{
    public class DisciplineJson
    {
        public long Id { get; set; }
        public long OrganisationId { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public bool IsActive { get; set; }
        public bool IsDefault { get; set; }
        public string AccountCode { get; set; }
        public string LiabilityAccountCode { get; set; }

        /// <summary>
        /// Codes and account codes are copied as given. No value is defaulted or checked, so a null
        /// Name or Code stays null in the output.
        /// </summary>
        public static DisciplineJson CopyFromDiscipline(Discipline model)
        {
            return new DisciplineJson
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
        /// OrganisationId is a plain long here, so a payload that omits it converts with
        /// organisation 0 instead of failing.
        /// </summary>
        public static Discipline CopyToDiscipline(DisciplineJson json)
        {
            return new Discipline
            {
                Id = json.Id,
                OrganisationId = json.OrganisationId,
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
