/*
 * Shape of a response body with type, title, status, detail and instance strings.
 */
namespace Bralario.Data.MailChimp.Entities
{
    public class ContentResponse
    {
        public string type { get; set; }
        public string title { get; set; }
        public string status { get; set; }
        public string detail { get; set; }
        public string instance { get; set; }
    }
}
