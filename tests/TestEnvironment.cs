using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using VelriRen.MyobLiveIntegration.BLL;

namespace Tests
{
    /// <summary>The VelriRen stand-in on a free loopback port, and a configuration pointing at it.</summary>
    public sealed class TestEnvironment : IDisposable
    {
        public TestEnvironment()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Server = new VelriRenServer.VelriRenServer(port, DataPath("velriren.xml"));
            Server.Start();
            Configuration = new Configuration
            {
                VelriRenSite = "127.0.0.1:" + port,
                VelriRenCompanyID = "clearwater",
                VelriRenAPIVersion = "2.5",
                VelriRenPublicAPIKey = "pub-7f3a",
                VelriRenPrivateAPIKey = "priv-91c2",
            };
        }

        public VelriRenServer.VelriRenServer Server { get; }

        public Configuration Configuration { get; }

        public static string DataPath(string name)
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", name);
        }

        public WebRequestEngine Engine()
        {
            return new WebRequestEngine(Helper.GetWebRequestSettingsFromConfiguration(Configuration));
        }

        public void Dispose()
        {
            Server.Dispose();
        }
    }
}
