/*
 * Holds shared string values as public static fields, so code reads them through the class name
 * without creating an instance.
 */
namespace SynergyBrokerDTOs
{
    public class Constants
    {
        public Constants()
        {
        }

        public static string ACCESS_TOKEN = "access-token";
        public static string REQUEST_TOKEN = "<REQUEST_TOKEN>";
        public static string RESPONSE_TOKEN = "<RESPONSE_TOKEN>";
    }
}
