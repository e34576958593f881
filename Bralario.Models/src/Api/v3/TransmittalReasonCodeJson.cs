/*
 * Maps a TransmittalReason to and from its API form, a flat record of id, organisation id, code,
 * description and active flag. CopyFromModel and CopyToModel copy the same five fields in opposite
 * directions, so a round trip keeps those five values unchanged. Both build a new object each
 * call, and a null argument throws NullReferenceException.
 */
namespace Bralario.Models.Api.v3
{
    public class TransmittalReasonCodeJson
    {
        public long Id { get; set; }

        public long OrganisationId { get; set; }

        public string Code { get; set; }

        public string Description { get; set; }

        public bool IsActive { get; set; }

        public static TransmittalReasonCodeJson CopyFromModel(TransmittalReason model)
        {
            return new TransmittalReasonCodeJson()
            {
                Id = model.Id,
                OrganisationId = model.OrganisationId,
                Code = model.Code,
                Description = model.Description,
                IsActive = model.IsActive
            };
        }

        public static TransmittalReason CopyToModel(TransmittalReasonCodeJson json)
        {
            return new TransmittalReason()
            {
                Id = json.Id,
                OrganisationId = json.OrganisationId,
                Code = json.Code,
                Description = json.Description,
                IsActive = json.IsActive
            };
        }
    }
}
