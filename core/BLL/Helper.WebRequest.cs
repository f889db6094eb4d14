/*
 * Copies the configuration's VelriRen site, company, API version, user name, password and
 * public/private keys, field for field, into a new WebRequestSettings.
 */
namespace VelriRen.MyobLiveIntegration.BLL
{
    public static partial class Helper
    {
        public static WebRequestSettings GetWebRequestSettingsFromConfiguration(Configuration cfg)
        {
            return new WebRequestSettings
            {
                Site = cfg.VelriRenSite,
                CompanyID = cfg.VelriRenCompanyID,
                APIVersion = cfg.VelriRenAPIVersion,
                UserName = cfg.VelriRenUserName,
                Password = cfg.VelriRenPassword,
                PublicKey = cfg.VelriRenPublicAPIKey,
                PrivateKey = cfg.VelriRenPrivateAPIKey,
            };
        }
    }
}
