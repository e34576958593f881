using System;
using System.Collections.Generic;
using System.Linq;
using Bralario.Infrastructure.Concrete;
using Bralario.Tests.Support;
using Mandrill.Model;
using Xunit;

namespace Bralario.Tests.Infrastructure
{
    /// <summary>
    /// The e-mail sender the container registers (EmailSender over SmtpSetting) talking SMTP to a
    /// server this test opens on a free port of 127.0.0.1 (LocalSmtpServer); SMTPAddress points at
    /// it. The mail names no sender, so it goes from the App.config's SMTPUserName.
    /// </summary>
    public class EmailSenderTests
    {
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void SendHTML_DeliversTheMailWithTheOrganisationHeaders(bool sendAsBcc)
        {
            LocalSmtpServer.Mail mail;
            using (var server = new LocalSmtpServer())
            using (var domain = new SettingsDomain("SMTPAddress", "127.0.0.1:" + server.Port, "SMTPPassword", "key"))
            {
                domain.Create<EmailHost>().Send(sendAsBcc);
                mail = server.Mails.Single();
            }

            Assert.Contains("AUTH", mail.Commands);
            Assert.Contains("MAIL FROM:<mailer@bralario.test>", mail.Commands);
            Assert.Contains("RCPT TO:<ann@client.test>", mail.Commands);
            Assert.Contains("RCPT TO:<bob@client.test>", mail.Commands);
            Assert.Contains("Subject: Invoice 12", mail.Data);
            Assert.Contains("X-MC-Metadata: {\"organisation_id\":7,\"slug\":\"acme\"}", mail.Data);
            Assert.Contains("X-MC-MergeLanguage: handlebars", mail.Data);
            Assert.Contains("text/html", mail.Data);
            Assert.Contains("Reply-To: office@acme.test", mail.Data);
            Assert.Equal(!sendAsBcc, mail.Data.Contains("ann@client.test"));
        }
    }

    public class EmailHost : MarshalByRefObject
    {
        public void Send(bool sendAsBcc)
        {
            new EmailSender(new SmtpSetting()).SendHTML(7, "acme", "ann@client.test", "Invoice 12", "<p>Your invoice</p>",
                replyTo: new List<string> { "office@acme.test" }, cc: new List<string> { "bob@client.test" },
                mergeLanguage: MandrillMessageMergeLanguage.Handlebars, sendAsBcc: sendAsBcc);
        }
    }
}
