using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;

namespace Ellavio.Tests
{
    /// <summary>
    /// Starts stubs/BluePrintServer (built beside this test project's configuration) on a free
    /// localhost port, and stops it when disposed. Its seed data is fresh at each start.
    /// </summary>
    public sealed class BluePrintServerFixture : IDisposable
    {
        readonly Process server;

        /// <summary>http://localhost:port, without a trailing slash.</summary>
        public readonly string BaseUrl;

        public BluePrintServerFixture()
        {
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            string bin = AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar);
            string exe = Path.GetFullPath(Path.Combine(bin, "..", "..", "..", "stubs", "BluePrintServer", "bin", Path.GetFileName(bin), "BluePrintServer.exe"));
            server = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\" " + port) { UseShellExecute = false, RedirectStandardOutput = true });
            server.StandardOutput.ReadLine(); // written once it listens
            BaseUrl = "http://localhost:" + port;
        }

        public void Dispose()
        {
            server.Kill();
            server.WaitForExit();
        }
    }
}
