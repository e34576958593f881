/*
 * Maps a payment type between the domain model and this API shape. Both directions copy the same
 * five fields.
 */
namespace Bralario.Models.Api.v3.PaymentType
{
    public class PaymentTypesJson
    {
        public long Id { get; set; }
        public long OrganisationId { get; set; }
        public string Description { get; set; }
        public bool IsActive { get; set; }
        public bool IsDefault { get; set; }      

        /// <summary>
        /// The parameter type is written as Bralario.Models.PaymentType because, inside this
        /// namespace, the bare name PaymentType resolves to the namespace rather than the class.
        /// </summary>
        public static PaymentTypesJson CopyFromPaymentType(Bralario.Models.PaymentType paymentType)
        {
            return new PaymentTypesJson()
            {
                Id = paymentType.Id,
                OrganisationId = paymentType.OrganisationId,
                Description = paymentType.Description,
                IsActive = paymentType.IsActive,
                IsDefault = paymentType.IsDefault
            };
        }

        /// <summary>
        /// The reverse copy of CopyFromPaymentType over the same five fields, so a round trip keeps
        /// every value.
        /// </summary>
        public static Bralario.Models.PaymentType CopyToPaymentType(PaymentTypesJson paymentTypesJson)
        {
            return new Bralario.Models.PaymentType()
            {
                Id = paymentTypesJson.Id,
                OrganisationId = paymentTypesJson.OrganisationId,
                Description = paymentTypesJson.Description,
                IsActive = paymentTypesJson.IsActive,
                IsDefault = paymentTypesJson.IsDefault
            };
        }
    }
}
