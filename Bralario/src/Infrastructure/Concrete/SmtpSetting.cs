using System.Configuration;
using Bralario.Infrastructure.Abstract;

namespace Bralario.Infrastructure.Concrete
{
    /// <summary>
    /// SMTP server and login from the SMTPAddress ("host" or "host:port"), SMTPUserName and
    /// SMTPPassword app settings.
    /// </summary>
    public class SmtpSetting : ISmtpSetting
    {
        public string SMTPAddress
        {
            get { return ConfigurationManager.AppSettings["SMTPAddress"]; }
        }

        public string SMTPUserName
        {
            get { return ConfigurationManager.AppSettings["SMTPUserName"]; }
        }

        public string SMTPPassword
        {
            get { return ConfigurationManager.AppSettings["SMTPPassword"]; }
        }
    }
}
