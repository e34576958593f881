/*
 * Five settable strings; the constructor starts AdvertURL empty and leaves Name, Url, newEmail and
 * Alignt null until assigned.
 */
namespace Bralario.Resources.EmailTemplates
{
    public class NewLinkEmail
    {
        public NewLinkEmail()
        {
            AdvertURL = string.Empty;
        }

        public string Name { get; set; }
        public string Url { get; set; }
        public string AdvertURL { get; set; }
        public string newEmail { get; set; }
        public string Alignt { get; set; }

    }
}
