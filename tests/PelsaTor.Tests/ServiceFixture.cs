using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using PelsaTor.Business.Controllers;
using PelsaTor.ServiceStandIn;
using Xunit;

namespace PelsaTor.Tests
{
    /// <summary>
    /// One service stand-in on 127.0.0.1:3979 for the whole run (the port that PelsaTor.Tests.dll.config and
    /// ZentaVel.exe.config name), and the business layer started against it once.
    /// </summary>
    public static class Service
    {
        private static readonly object Sync = new object();
        private static ServiceHost _host;
        private static bool? _started;

        public static ServiceHost Host
        {
            get
            {
                lock (Sync)
                {
                    if (_host == null)
                    {
                        _host = new ServiceHost(3979);
                        _host.Start();
                    }
                    return _host;
                }
            }
        }

        /// <summary>Starts ApplicationManager once; true when InitializationComplete reported the service reached.</summary>
        public static bool StartBusiness()
        {
            lock (Sync)
            {
                if (_started == null)
                {
                    ServiceHost host = Host;
                    bool result = false;
                    ManualResetEvent done = new ManualResetEvent(false);
                    ApplicationManager.InitializationComplete += (s, e) => { result = e.Message; done.Set(); };
                    ApplicationManager.Instance.Start();
                    _started = done.WaitOne(60000) && result;
                }
                return _started.Value;
            }
        }

        /// <summary>Waits up to 5 s for a condition that a notification makes true.</summary>
        public static bool Eventually(Func<bool> condition)
        {
            for (int i = 0; i < 100 && !condition(); i++)
                Thread.Sleep(50);
            return condition();
        }

        /// <summary>The exit code of the last program that Run started.</summary>
        public static int ExitCode;

        /// <summary>Runs a program of the build under Mono as a user would and returns what it printed.</summary>
        public static string Run(string project, string exe, string args)
        {
            string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", project);
            ProcessStartInfo start = new ProcessStartInfo("mono", exe + " " + args)
            {
                WorkingDirectory = dir, UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true
            };
            using (Process process = Process.Start(start))
            {
                string output = process.StandardOutput.ReadToEnd() + process.StandardError.ReadToEnd();
                process.WaitForExit(120000);
                ExitCode = process.ExitCode;
                return output;
            }
        }
    }

    [CollectionDefinition("service")]
    public class ServiceCollection
    {
    }
}
