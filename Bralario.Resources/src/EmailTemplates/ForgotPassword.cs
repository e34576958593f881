/*
 * Four settable strings with no logic; the constructor starts only AdvertURL as empty, leaving
 * Url, Name and Align null.
 */
namespace Bralario.Resources.EmailTemplates
{
    public class ForgotPassword
    {
        public ForgotPassword()
        {
            AdvertURL = string.Empty;
        }

        public string Url { get; set; }
        public string AdvertURL { get; set; }
        public string Name { get; set; }
        public string Align { get; set; }
    }
}
