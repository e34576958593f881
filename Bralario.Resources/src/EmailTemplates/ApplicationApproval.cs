/*
 * Plain data holder of five settable strings with no logic; every value stays null until a caller
 * assigns it.
 */
namespace Bralario.Resources.EmailTemplates
{

    public class ApplicationApproval
    {
        public string CompanyName { get; set; }
        public string OwnerEmail { get; set; }
        public string ApplicationName { get; set; }
        public string AdminUrl { get; set; }
        public string ApplicationUrl { get; set; }
    }
}
