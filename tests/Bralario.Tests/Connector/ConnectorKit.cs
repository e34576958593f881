using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using Bralario.Connect.DTOs;
using Bralario.Infrastructure;
using BralarioRequests;
using SynergyBroker;

namespace Bralario.Tests.Connector
{
    /// <summary>
    /// Test helpers for the on-premise connector: the broker stand-in in-process on a free port,
    /// a private copy of the connector's build output (with its demo company) whose settings a test
    /// sets, and the connector started from it as a user starts it.
    /// </summary>
    public static class ConnectorKit
    {
        public const string ExeName = "Bralario.Connect.OnPremise.exe";
        public const string Identifier = "0b1c2d3e-4f50-4617-8a9b-0c1d2e3f4a5b";

        public static BrokerServer StartBroker()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            var broker = new BrokerServer(port);
            broker.Start();
            return broker;
        }

        /// <summary>
        /// Copies the connector, its libraries, its config file and the demo install location to a
        /// new folder and sets the given settings in the copied config file.
        /// </summary>
        public static string Install(IDictionary<string, string> settings)
        {
            var from = AppDomain.CurrentDomain.BaseDirectory;
            var dir = Path.Combine(Path.GetTempPath(), "conn-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            foreach (var file in Directory.GetFiles(from).Where(f => f.EndsWith(".dll") || f.EndsWith(".exe") || f.EndsWith(ExeName + ".config")))
            {
                File.Copy(file, Path.Combine(dir, Path.GetFileName(file)));
            }
            foreach (var file in Directory.GetFiles(Path.Combine(from, "Accounts"), "*", SearchOption.AllDirectories))
            {
                var target = Path.Combine(dir, file.Substring(from.Length).TrimStart(Path.DirectorySeparatorChar));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target);
            }
            var config = XDocument.Load(ConfigFile(dir));
            foreach (var setting in settings)
            {
                config.Root.Element("appSettings").Elements("add").Single(add => (string)add.Attribute("key") == setting.Key).SetAttributeValue("value", setting.Value);
            }
            config.Save(ConfigFile(dir));
            return dir;
        }

        public static void Uninstall(string dir)
        {
            try
            {
                Directory.Delete(dir, true);
            }
            catch (IOException)
            {
            }
        }

        public static string ConfigFile(string dir)
        {
            return Path.Combine(dir, ExeName + ".config");
        }

        public static string Setting(string dir, string key)
        {
            return XDocument.Load(ConfigFile(dir)).Root.Element("appSettings").Elements("add")
                .Where(add => (string)add.Attribute("key") == key).Select(add => (string)add.Attribute("value")).SingleOrDefault();
        }

        /// <summary>
        /// Starts the connector's service run ("mono Bralario.Connect.OnPremise.exe") in dir; its
        /// standard input stays open until Stop closes it.
        /// </summary>
        public static RunningConnector StartService(string dir)
        {
            var info = new ProcessStartInfo("mono", ExeName)
            {
                WorkingDirectory = dir,
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            var run = new RunningConnector { Process = Process.Start(info) };
            run.Process.OutputDataReceived += (s, e) => { lock (run.Output) run.Output.AppendLine(e.Data); };
            run.Process.ErrorDataReceived += (s, e) => { lock (run.Output) run.Output.AppendLine(e.Data); };
            run.Process.BeginOutputReadLine();
            run.Process.BeginErrorReadLine();
            return run;
        }

        /// <summary>
        /// Sends one request through SenderUtils as the cloud side's SageProvider does and returns
        /// the connector's answer.
        /// </summary>
        public static List<T> Ask<T>(BrokerServer broker, SageRequestedData requestedData, object payload = null, DateTime? startDate = null, DateTime? endDate = null)
        {
            var request = new SageRequest
            {
                RequestedData = requestedData,
                StartDate = startDate,
                EndDate = endDate,
                AdditionalRequestPayload = payload?.ToJson()
            };
            return new SenderUtils(broker.Url).PostRequestAndPullResponseList<T>(Identifier, request.ToJson());
        }
    }

    public class RunningConnector : IDisposable
    {
        public Process Process { get; set; }
        public StringBuilder Output { get; } = new StringBuilder();

        /// <summary>What the run has printed so far, read under the lock its readers write under.</summary>
        public string Printed
        {
            get { lock (Output) return Output.ToString(); }
        }

        /// <summary>
        /// Ends the console run by closing its standard input; true when it stopped by itself.
        /// </summary>
        public bool Stop()
        {
            Process.StandardInput.Close();
            return Process.WaitForExit(20000);
        }

        public void Dispose()
        {
            if (!Process.HasExited)
            {
                Process.Kill();
            }
            Process.Dispose();
        }
    }
}
