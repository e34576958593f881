/*
 * Settable strings for a document-sharing message; the constructor only starts AdvertURL as an
 * empty string, so every other value stays null until assigned.
 */
namespace Bralario.Resources.EmailTemplates
{
    public class DocSharing
    {
        public DocSharing()
        {
            AdvertURL = string.Empty;
        }

        public string Title { get; set; }
        public string UserName { get; set; }
        public string Direction { get; set; }
        public string SubDirection { get; set; }
        public string Url { get; set; }
        public string AdvertURL { get; set; }
        public string Message { get; set; }
        public string SenderName { get; set; }
    }
}
