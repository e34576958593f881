/*
 * Two settable strings, a name and a link, with no logic; both start null.
 */
namespace Bralario.Resources.EmailTemplates
{
    public class ApplicationApproved
    {
        public string ApplicationName { get; set; }
        public string ApplicationUrl { get; set; }
    }
}
