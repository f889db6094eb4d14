using System;
using MYOB.AccountRight.SDK;
using MYOB.AccountRight.SDK.Contracts;

namespace VelriRen.MyobLiveIntegration.MYOBLive.Entities
{
    /// <summary>How to reach one MYOB company file: its library (server and port, or the cloud), the file, and the sign-in.</summary>
    public class MyobCompanyFile
    {
        public MyobCompanyFile()
        {
            ResetValues();
        }

        public bool UsingCloud { get; set; }
        public OAuthTokens CloudTokenData { get; set; }
        public Helpers.OAuthKeyService OAuthKeyService { get; set; }
        public string CompanyFileId { get; set; }
        public string CompanyName { get; set; }
        public string MyobCompanyFilePath { get; set; }
        public string MyobApplicationPath { get; set; }
        public int MyobVersion { get; set; }
        public string MyobUsername { get; set; }
        public string MyobPassword { get; set; }
        public string LibraryServer { get; set; }
        public int LibraryServerPort { get; set; }
        public Guid AccountRightLiveCompanyFileId { get; set; }
        public string Scheme { get; set; }

        /// <summary>Forgets the chosen company file; the sign-in and the cloud choice stay.</summary>
        public void ResetValues()
        {
            CompanyFileId = string.Empty;
            CompanyName = string.Empty;
            MyobCompanyFilePath = string.Empty;
            MyobApplicationPath = string.Empty;
            LibraryServer = string.Empty;
            LibraryServerPort = 8080;
            AccountRightLiveCompanyFileId = Guid.Empty;
            Scheme = "http";
        }

        /// <summary>The address of the library: the cloud's, or the library server's.</summary>
        public Uri LibraryUri
        {
            get
            {
                return UsingCloud ? new Uri("https://cloud.example/accountright/")
                    : new UriBuilder(Scheme, string.IsNullOrEmpty(LibraryServer) ? "localhost" : LibraryServer, LibraryServerPort).Uri;
            }
        }

        /// <summary>Opens the library's company file with the user name and password.</summary>
        public CompanyFileSession Open(CompanyFile libraryFile)
        {
            return new CompanyFileSession(libraryFile, MyobUsername, MyobPassword);
        }
    }
}
