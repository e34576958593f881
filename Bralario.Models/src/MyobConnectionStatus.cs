/*
 * Plain status object: connected and logged-in flags plus the company file's name and identifier.
 */
namespace Bralario.Models
{
    public class MyobConnectionStatus
    {
        public bool IsConnected { get; set; }
        public bool IsLoggedIn { get; set; }

        public string CompanyFileName { get; set; }
        public string RemoteCompanyIdentifier { get; set; }
    }
}
