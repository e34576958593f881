/*
 * Exposes an organisation's email sending-domain settings and the subscription owner's email,
 * copying them from an Organisation in ConvertToJson.
 */
namespace Bralario.Models.Api.v3.Configuration
{
    public class EmailConfigurationJson
    {
        public long OrganisationId { get; set; }

        public string EmailDomain { get; set; }

        public bool IsEnableEmailSendingDomain { get; set; }

        /// <summary>
        /// Copied unchanged; this converter neither creates nor checks the token.
        /// </summary>
        public string EmailSendingDomainValidationToken { get; set; }

        public string EmailSendingDomainNominatedValidationEmail { get; set; }

        public bool IsEmailSendingDomainValidated { get; set; }

        public string OwnerEmail { get; set; }

        /// <summary>
        /// The domain fields are copied as they are. organisation itself must be non-null, but
        /// Subscription may be missing, in which case OwnerEmail stays null.
        /// </summary>
        public static EmailConfigurationJson ConvertToJson(Organisation organisation)
        {
            EmailConfigurationJson jsonModel = new EmailConfigurationJson
            {
                OrganisationId = organisation.Id,
                EmailDomain = organisation.EmailDomain,
                IsEnableEmailSendingDomain = organisation.IsEnableEmailSendingDomain,
                EmailSendingDomainValidationToken = organisation.EmailSendingDomainValidationToken,
                EmailSendingDomainNominatedValidationEmail = organisation.EmailSendingDomainNominatedValidationEmail,
                IsEmailSendingDomainValidated = organisation.IsEmailSendingDomainValidated
            };

            if (organisation.Subscription != null)
            {
                jsonModel.OwnerEmail = organisation.Subscription.OwnerEmail;
            }
            return jsonModel;
        }
    }
}
