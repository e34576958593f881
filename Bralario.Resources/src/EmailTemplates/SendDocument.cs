/*
 * Five settable strings with no logic or defaults, so each starts null.
 */
namespace Bralario.Resources.EmailTemplates
{
    public class SendDocument
    {
        public string logoURL { get; set; }
        public string SenderName { get; set; }
        public string SenderOrganisationName { get; set; }
        public string Message { get; set; }
        public string RelatedTo { get; set; }
    }
}
