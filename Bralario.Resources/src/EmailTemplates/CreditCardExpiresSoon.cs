/*
 * Data holder of settable strings for an expiry message, with no logic beyond its constructor.
 */
namespace Bralario.Resources.EmailTemplates
{
    public class CreditCardExpiresSoon
    {
        /// <summary>
        /// Starts five of the eight strings as empty rather than null; SenderOrganisation,
        /// ExpiryDateMessage and SubscriptionExpiryDate stay null until assigned.
        /// </summary>
        public CreditCardExpiresSoon()
        {
            Name = string.Empty;
            SenderName = string.Empty;
            OrganisationName = string.Empty;
            Url = string.Empty;
            AdvertURL = string.Empty;
        }

        public string Name { get; set; }
        public string SenderName { get; set; }
        public string OrganisationName { get; set; }
        public string SenderOrganisation { get; set; }
        public string Url { get; set; }
        public string AdvertURL { get; set; }
        public string ExpiryDateMessage { get; set; }
        public string SubscriptionExpiryDate { get; set; }
    }
}
