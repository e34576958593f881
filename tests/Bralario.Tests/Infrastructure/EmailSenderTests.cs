using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Bralario.Infrastructure.Concrete;
using Mandrill.Model;
using Xunit;

namespace Bralario.Tests.Infrastructure
{
    /// <summary>
    /// The e-mail sender the container registers (EmailSender over SmtpSetting) talking SMTP to a
    /// server this test opens on 127.0.0.1; SMTPAddress points at it. The mail names no sender, so
    /// it goes from the App.config's SMTPUserName.
    /// </summary>
    public class EmailSenderTests
    {
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void SendHTML_DeliversTheMailWithTheOrganisationHeaders(bool sendAsBcc)
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var server = Task.Run(() => Converse(listener));
            using (var domain = new SettingsDomain("SMTPAddress", "127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port, "SMTPPassword", "key"))
            {
                domain.Create<EmailHost>().Send(sendAsBcc);
            }
            Assert.True(server.Wait(10000));
            var mail = server.Result;
            listener.Stop();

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

        private class Mail
        {
            public string Commands = "";
            public string Data = "";
        }

        /// <summary>
        /// Accepts one SMTP session: any login, every sender and recipient, one message.
        /// </summary>
        private static Mail Converse(TcpListener listener)
        {
            var mail = new Mail();
            using (var client = listener.AcceptTcpClient())
            using (var stream = client.GetStream())
            using (var reader = new StreamReader(stream, Encoding.ASCII))
            using (var writer = new StreamWriter(stream, Encoding.ASCII) { NewLine = "\r\n", AutoFlush = true })
            {
                writer.WriteLine("220 127.0.0.1 ready");
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    mail.Commands += line + "\n";
                    var verb = line.Split(' ')[0].ToUpperInvariant();
                    if (verb == "EHLO") { writer.WriteLine("250-127.0.0.1"); writer.WriteLine("250 AUTH LOGIN PLAIN"); }
                    else if (verb == "AUTH" && line.ToUpperInvariant().StartsWith("AUTH LOGIN"))
                    {
                        writer.WriteLine("334 VXNlcm5hbWU6");
                        reader.ReadLine();
                        writer.WriteLine("334 UGFzc3dvcmQ6");
                        reader.ReadLine();
                        writer.WriteLine("235 ok");
                    }
                    else if (verb == "AUTH") writer.WriteLine("235 ok");
                    else if (verb == "DATA")
                    {
                        writer.WriteLine("354 go on");
                        var data = new StringBuilder();
                        while ((line = reader.ReadLine()) != ".") data.AppendLine(line);
                        mail.Data = data.ToString();
                        writer.WriteLine("250 queued");
                    }
                    else if (verb == "QUIT") { writer.WriteLine("221 bye"); break; }
                    else writer.WriteLine("250 ok");
                }
            }
            return mail;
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
