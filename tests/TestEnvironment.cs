/*
 * Sets up what each test needs and removes it afterwards: a VelriRen server on a free loopback
 * port serving velriren.xml, a private temporary copy of the MYOB library, and a Configuration
 * pointing at both. The constructor publishes the library path through MYOB_LIBRARY and the
 * configuration through Helper.Configuration, which are process-wide, so parallel runs are off.
 * Dispose stops the server, deletes any configuration stored under ConfigName and removes the
 * library copy.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using VelriRen.MyobLiveIntegration.BLL;

// The tests share the MYOB_LIBRARY variable and Helper.Configuration, so they run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>The VelriRen stand-in on a free loopback port, a copy of the MYOB library, and a configuration pointing at both.</summary>
    public sealed class TestEnvironment : IDisposable
    {
        public TestEnvironment()
        {
            // Port 0 lets the operating system pick a free port; the listener is stopped again so
            // the server can bind to that port.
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
                CompanyName = "Clearwater Plumbing",
                SelectedCompanyID = "3f2b8c1e-5d4a-4e7b-9c6f-1a2b3c4d5e6f",
                MyobLiveUsername = "Administrator",
                MyobLivePassword = "myob123",
                MyobCompanyFilePath = "Clearwater.xml",
            };
            // A unique directory per environment, so a test that changes the company file touches
            // neither the data folder nor another test's copy.
            Library = Path.Combine(Path.GetTempPath(), "myob-library-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Library);
            foreach (var file in Directory.GetFiles(DataPath("myob-library")))
                File.Copy(file, Path.Combine(Library, Path.GetFileName(file)));
            Environment.SetEnvironmentVariable("MYOB_LIBRARY", Library);
            // The object itself is shared, not a copy, so tests that change Configuration
            // properties change what Helper sees too.
            Helper.Configuration = Configuration;
        }

        public string Library { get; }

        /// <summary>The sample company file as it is stored now.</summary>
        public MYOB.AccountRight.SDK.Contracts.CompanyFileData CompanyFile()
        {
            // Reads the temporary copy, so the result reflects anything written during the test.
            var serializer = new System.Xml.Serialization.XmlSerializer(typeof(MYOB.AccountRight.SDK.Contracts.CompanyFileData));
            using (var stream = File.OpenRead(Path.Combine(Library, "Clearwater.xml")))
                return (MYOB.AccountRight.SDK.Contracts.CompanyFileData)serializer.Deserialize(stream);
        }

        public VelriRenServer.VelriRenServer Server { get; }

        public Configuration Configuration { get; }

        public static string DataPath(string name)
        {
            // The data folder is resolved next to the test assembly.
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", name);
        }

        public WebRequestEngine Engine()
        {
            // A new engine per call, with settings built from Configuration as it stands at that
            // moment.
            return new WebRequestEngine(Helper.GetWebRequestSettingsFromConfiguration(Configuration));
        }

        public const string ConfigName = "zz-test-environment";

        /// <summary>Stores the configuration under the tests' own name, for the code that loads it by name.</summary>
        public void StoreConfiguration()
        {
            Helper.SaveConfiguration(Configuration, ConfigName);
        }

        public void Dispose()
        {
            Server.Dispose();
            // Called whether or not StoreConfiguration was used.
            Helper.DeleteConfig(ConfigName);
            // The check lets Dispose run a second time, as VelriRenTests does mid-test and again
            // from its own Dispose.
            if (Directory.Exists(Library))
                Directory.Delete(Library, true);
        }
    }
}
