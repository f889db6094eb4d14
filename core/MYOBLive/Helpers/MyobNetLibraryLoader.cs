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

    /// <summary>The key service that cloud requests of a company file go through; the stand-in library asks for no keys.</summary>
    public class OAuthKeyService
    {
        public OAuthKeyService(MyobCompanyFile companyFile)
        {
        }
    }
}
