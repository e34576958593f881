/*
 * Read-only SMTP address, user name and password, as three strings.
 */
namespace Bralario.Infrastructure.Abstract
{
    public interface ISmtpSetting
    {
        string SMTPAddress { get; }
        string SMTPUserName { get; }
        string SMTPPassword { get; }
    }
}
