/*
 * Five settable strings for an organisation setup message; the constructor starts four of them
 * empty rather than null, while GettingStartedUrl stays null until assigned.
 */
namespace Bralario.Resources.EmailTemplates
{
    public class NewOrganisationSetup
    {
        public NewOrganisationSetup()
        {
            RecipientName = string.Empty;
            OrganisationName = string.Empty;
            Url = string.Empty;
            AdvertURL = string.Empty;
        }

        public string RecipientName { get; set; }
        public string OrganisationName { get; set; }
        public string Url { get; set; }
        public string AdvertURL { get; set; }
        public string GettingStartedUrl { get; set; }
    }
}
