// Stand-in for the connection-manager service: see ServiceHost.cs. Usage: PelsaTor.ServiceStandIn.exe [port]
using System;
using System.Threading;

namespace PelsaTor.ServiceStandIn
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = args.Length > 0 && args[0] != "-v" ? int.Parse(args[0]) : 3979;
            ServiceHost host = new ServiceHost(port) { Verbose = Array.IndexOf(args, "-v") >= 0 };
            host.Start();
            Console.WriteLine("Service stand-in listening on 127.0.0.1:" + host.Port);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
