// Stand-in for Topshelf's HostFactory (the Windows service host, not served here): only the calls
// the on-premise connector's Main makes. It always does what a console run of the service does:
// builds the service, starts it, and keeps it running until Ctrl+C, the end of standard input or
// SIGTERM/SIGINT, then stops it. Installing as a Windows service is not part of it.
using System;
using System.Threading;

namespace Topshelf
{
    public enum TopshelfExitCode
    {
        Ok = 0,
        AbnormalExit = 1,
        ServiceControlRequestFailed = 1064
    }

    public static class HostFactory
    {
        public static TopshelfExitCode Run(Action<HostConfigurator> configureCallback)
        {
            var configurator = new HostConfigurator();
            configureCallback(configurator);
            if (configurator.ServiceHost == null)
            {
                Console.Error.WriteLine("Topshelf: no service was configured");
                return TopshelfExitCode.AbnormalExit;
            }

            Console.WriteLine("Configuration Result: [Success] Name " + configurator.Settings.ServiceName);
            Console.WriteLine("The " + configurator.Settings.DisplayName + " service is now running, press Control+C to exit.");
            using (var stopped = new ManualResetEvent(false))
            {
                ConsoleCancelEventHandler onCancel = (sender, e) => { e.Cancel = true; stopped.Set(); };
                Console.CancelKeyPress += onCancel;
                WatchSignals(stopped);
                WatchStandardInput(stopped);
                if (!configurator.ServiceHost.Start(configurator.Settings))
                {
                    Console.CancelKeyPress -= onCancel;
                    return TopshelfExitCode.ServiceControlRequestFailed;
                }
                stopped.WaitOne();
                Console.CancelKeyPress -= onCancel;
                Console.WriteLine("Stopping the " + configurator.Settings.DisplayName + " service");
                return configurator.ServiceHost.Stop() ? TopshelfExitCode.Ok : TopshelfExitCode.ServiceControlRequestFailed;
            }
        }

        /// <summary>
        /// A console run ends when its standard input is closed.
        /// </summary>
        private static void WatchStandardInput(ManualResetEvent stopped)
        {
            new Thread(() =>
            {
                try
                {
                    while (Console.In.ReadLine() != null) { }
                }
                catch (Exception) { }
                stopped.Set();
            }) { IsBackground = true, Name = "Topshelf stdin" }.Start();
        }

        /// <summary>
        /// Under Mono a stop signal (SIGTERM, SIGINT) is seen through Mono.Posix, when present.
        /// </summary>
        private static void WatchSignals(ManualResetEvent stopped)
        {
            const string posix = ", Mono.Posix, Version=4.0.0.0, Culture=neutral, PublicKeyToken=0738eb9f132ed756";
            var signalType = Type.GetType("Mono.Unix.UnixSignal" + posix);
            var signumType = Type.GetType("Mono.Unix.Native.Signum" + posix);
            if (signalType == null || signumType == null) return;
            var signals = Array.CreateInstance(signalType, 2);
            signals.SetValue(Activator.CreateInstance(signalType, Enum.Parse(signumType, "SIGTERM")), 0);
            signals.SetValue(Activator.CreateInstance(signalType, Enum.Parse(signumType, "SIGINT")), 1);
            var waitAny = signalType.GetMethod("WaitAny", new[] { signals.GetType() });
            new Thread(() =>
            {
                waitAny.Invoke(null, new object[] { signals });
                stopped.Set();
            }) { IsBackground = true, Name = "Topshelf signals" }.Start();
        }
    }
}
