using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Xunit;

namespace Ellavio.Tests
{
    /// <summary>
    /// Starts stubs/BluePrintServer (built beside this test project's configuration) on a free
    /// localhost port, and stops it when disposed; a test may stop and start it again. Its seed data
    /// is fresh at each start.
    /// </summary>
    public sealed class BluePrintServerFixture : IDisposable
    {
        readonly string exe;
        readonly int port;
        Process server;

        /// <summary>http://localhost:port, without a trailing slash.</summary>
        public readonly string BaseUrl;

        public BluePrintServerFixture()
        {
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            string bin = AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar);
            exe = Path.GetFullPath(Path.Combine(bin, "..", "..", "..", "stubs", "BluePrintServer", "bin", Path.GetFileName(bin), "BluePrintServer.exe"));
            Start();
            BaseUrl = "http://localhost:" + port;
        }

        /// <summary>Starts the server (again, after Stop) on its port, with fresh seed data.</summary>
        public void Start()
        {
            server = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\" " + port) { UseShellExecute = false, RedirectStandardOutput = true });
            server.StandardOutput.ReadLine(); // written once it listens
        }

        /// <summary>Stops the server, as a dropped connection does for its clients.</summary>
        public void Stop()
        {
            server.Kill();
            server.WaitForExit();
        }

        public void Dispose() { Stop(); }

        /// <summary>Waits, up to 20 seconds, for the offline block's connection checks to see a
        /// change.</summary>
        public static void WaitFor(Func<bool> condition)
        {
            for (int i = 0; i < 200 && !condition(); i++)
                Thread.Sleep(100);
            Assert.True(condition());
        }
    }
}
