using MYOB.AccountRight.SDK;
using MYOB.AccountRight.SDK.Contracts;
using VelriRen.MyobLiveIntegration.MYOBLive.Entities;

namespace VelriRen.MyobLiveIntegration.MYOBLive.Helpers
{
    /// <summary>The cloud sign-in: refreshes the tokens before use, and signs out.</summary>
    public class MyobNetLibraryLoader
    {
        private OAuthTokens _tokens;

        public OAuthTokens RefreshCloudTokenData(OAuthTokens tokens)
        {
            _tokens = new OAuthService().RenewTokens(tokens);
            return _tokens;
        }

        public void LogOff()
        {
            _tokens = null;
        }
    }

    /// <summary>Hands the company file's cloud tokens to the requests that need them.</summary>
    public class OAuthKeyService
    {
        private readonly MyobCompanyFile _companyFile;

        public OAuthKeyService(MyobCompanyFile companyFile)
        {
            _companyFile = companyFile;
        }

        public OAuthTokens OAuthResponse
        {
            get { return _companyFile.CloudTokenData; }
        }
    }
}
