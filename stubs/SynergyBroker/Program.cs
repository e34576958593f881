// Stand-in request broker (see BrokerServer.cs): `mono SynergyBroker.exe <port>` serves on
// http://127.0.0.1:<port>/ until the process is stopped.
using System;
using System.Threading;

namespace SynergyBroker
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port;
            if (args.Length != 1 || !int.TryParse(args[0], out port))
            {
                Console.Error.WriteLine("usage: SynergyBroker.exe <port>");
                return 2;
            }
            var server = new BrokerServer(port);
            server.Start();
            Console.WriteLine("broker listening on " + server.Url);
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
