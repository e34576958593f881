/*
 * Seven settable strings for title, user, direction fields, links and message; the constructor
 * only starts AdvertURL empty, and the others stay null.
 */
namespace Bralario.Resources.EmailTemplates
{
    public class ProjectContactInvitation
    {
        public ProjectContactInvitation()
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
    }
}
