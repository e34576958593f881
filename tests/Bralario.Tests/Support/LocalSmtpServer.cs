using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace Bralario.Tests.Support
{
    /// <summary>
    /// An SMTP server on 127.0.0.1 for tests of the parts that send e-mail: any login, every sender
    /// and recipient, any number of sessions and messages; each message is recorded with the
    /// commands that led to it and its data.
    /// </summary>
    public sealed class LocalSmtpServer : IDisposable
    {
        public class Mail
        {
            public string Commands = "";
            public string Data = "";

            /// <summary>The addresses of the RCPT TO commands (to, copy and blind copy).</summary>
            public List<string> Recipients => Commands.Split('\n').Where(c => c.StartsWith("RCPT TO:<")).Select(c => c.Substring(9).TrimEnd('>')).ToList();

            /// <summary>The value of the message header with the name (null for none).</summary>
            public string Header(string name)
            {
                var head = Data.Substring(0, Math.Max(0, Data.IndexOf("\r\n\r\n", StringComparison.Ordinal))).Replace("\r\n ", " ").Replace("\r\n\t", " ");
                return head.Split(new[] { "\r\n" }, StringSplitOptions.None).Where(h => h.StartsWith(name + ": ", StringComparison.OrdinalIgnoreCase)).Select(h => h.Substring(name.Length + 2)).FirstOrDefault();
            }

            /// <summary>The attached files (base64 parts with a file name) by name, their content as text.</summary>
            public Dictionary<string, string> Attachments => Regex.Matches(Data, "filename=\"?([^\"\r\n]+)\"?\r\n\r\n([A-Za-z0-9+/=\r\n]*?)\r\n\r\n").Cast<Match>()
                .ToDictionary(m => m.Groups[1].Value, m => Encoding.UTF8.GetString(Convert.FromBase64String(m.Groups[2].Value)));
        }

        private readonly TcpListener _listener;
        public readonly ConcurrentQueue<Mail> Mails = new ConcurrentQueue<Mail>();
        public int Port { get; }

        /// <summary>
        /// A port of 0 takes a free one; a fixed port serves the address the SMTPAddress setting
        /// names.
        /// </summary>
        public LocalSmtpServer(int port = 0)
        {
            _listener = new TcpListener(IPAddress.Loopback, port);
            _listener.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            _listener.Start();
            Port = ((IPEndPoint)_listener.LocalEndpoint).Port;
            new Thread(Serve) { IsBackground = true }.Start();
        }

        private void Serve()
        {
            while (true)
            {
                TcpClient client;
                try { client = _listener.AcceptTcpClient(); }
                catch (Exception) { return; }
                new Thread(() => Converse(client)) { IsBackground = true }.Start();
            }
        }

        /// <summary>
        /// One session; it ends when the client closes the connection (after QUIT).
        /// </summary>
        private void Converse(TcpClient client)
        {
            using (client)
            using (var stream = client.GetStream())
            using (var reader = new StreamReader(stream, Encoding.ASCII))
            using (var writer = new StreamWriter(stream, Encoding.ASCII) { NewLine = "\r\n", AutoFlush = true })
            {
                var mail = new Mail();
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
                        while ((line = reader.ReadLine()) != null && line != ".") data.Append(line.StartsWith(".") ? line.Substring(1) : line).Append("\r\n");
                        mail.Data = data.ToString();
                        Mails.Enqueue(mail);
                        mail = new Mail();
                        writer.WriteLine("250 queued");
                    }
                    else if (verb == "QUIT") writer.WriteLine("221 bye");
                    else writer.WriteLine("250 ok");
                }
            }
        }

        public void Dispose()
        {
            _listener.Stop();
        }
    }
}
