/*
 * Eight settable strings for title, user, direction, sub-direction, links, message and first name;
 * only AdvertURL starts as empty, so the rest are null until assigned.
 */
namespace Bralario.Resources.EmailTemplates
{
    public class RequestToCheckInDocument
    {
        public RequestToCheckInDocument()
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
        public string FirstName { get; set; }
    }
}
