using System;
using System.Linq;
using Innovent.Framework.LicenseValidator;
using MYOB.AccountRight.SDK;
using MYOB.AccountRight.SDK.Contracts;
using VelriRen.MyobLiveIntegration.MYOBLive.Entities;

namespace VelriRen.MyobLiveIntegration.BLL
{
    public static partial class Helper
    {
        /// <summary>The outcome of a MYOB connection test: whether the company file opened, what to tell, and the licence.</summary>
        public class MYOBTestResult
        {
            public bool Success { get; set; }
            public string Message { get; set; }
            public LicenseValidationMultiEntity<MyobSerialMulti> MyobLicenseValidationEntity { get; set; }
        }

        public static MyobCompanyFile RetrieveCompanyFile(Configuration cfg)
        {
            var companyFile = new MyobCompanyFile
            {
                UsingCloud = cfg.UsingCloud,
                CompanyFileId = cfg.CompanyFileId,
                CompanyName = cfg.CompanyName,
                MyobCompanyFilePath = cfg.MyobCompanyFilePath,
                MyobApplicationPath = cfg.MyobApplicationPath,
                MyobVersion = cfg.MyobLiveVersion,
                MyobUsername = cfg.MyobLiveUsername,
                MyobPassword = cfg.MyobLivePassword,
                LibraryServer = cfg.LibraryServer,
                LibraryServerPort = Convert.ToInt32(cfg.LibraryServerPort),
                AccountRightLiveCompanyFileId = cfg.AccountRightLiveCompanyFileId == "NULL" ? Guid.Empty : new Guid(cfg.AccountRightLiveCompanyFileId),
            };
            if (cfg.UsingCloud)
            {
                companyFile.CloudTokenData = new OAuthTokens
                {
                    AccessToken = cfg.CloudAccessToken, ExpiresIn = cfg.CloudTokenExpiresIn, RefreshToken = cfg.CloudRefreshToken,
                    Scope = cfg.CloudTokenScope, TokenType = cfg.CloudTokenType,
                };
            }
            return companyFile;
        }

        /// <summary>The configuration's company file in the library; a ConfigurationException when it is not there.</summary>
        public static CompanyFile RetrieveLibraryFile(Configuration cfg, MyobCompanyFile companyFile)
        {
            var file = new CompanyFileService(companyFile.LibraryUri).GetRange()
                .FirstOrDefault(f => f.Id.ToString().Equals(cfg.SelectedCompanyID, StringComparison.OrdinalIgnoreCase));
            if (file == null)
                throw new ConfigurationException(string.Format("The MYOB company file {0} of configuration {1} is not in the library. Choose a company file in the configuration.", cfg.CompanyName, cfg.ConfigName));
            return file;
        }

        /// <summary>Opens the company file with the configured sign-in and reads its serial number.</summary>
        public static string GetMYOBLiveSerialNumber(MyobCompanyFile companyFile, CompanyFile libraryFile)
        {
            return companyFile.Open(libraryFile).Data.SerialNumber;
        }

        public static LicenseValidator CreateLicenseValidator()
        {
            return new LicenseValidator();
        }

        /// <summary>Tests the configuration in use: opens its company file and asks the licence server about it (always: no answer is kept, so there is nothing for forceCheck to pass over).</summary>
        public static MYOBTestResult TestMYOBConfiguration(bool forceCheck)
        {
            var cfg = Configuration;
            return TestMYOBConnection(RetrieveCompanyFile(cfg), cfg);
        }

        /// <summary>Opens the company file with its sign-in and asks the licence server; the licence is not valid when the file can't be opened.</summary>
        public static MYOBTestResult TestMYOBConnection(MyobCompanyFile companyFile, Configuration cfg)
        {
            var result = new MYOBTestResult();
            string serial;
            try
            {
                serial = GetMYOBLiveSerialNumber(companyFile, RetrieveLibraryFile(cfg, companyFile));
            }
            catch (Exception ex)
            {
                result.Message = ex.Message;
                result.MyobLicenseValidationEntity = new LicenseValidationMultiEntity<MyobSerialMulti>();
                return result;
            }
            result.Success = true;
            result.MyobLicenseValidationEntity = CreateLicenseValidator().IsLicenseValid(new MyobSerialMulti("CWiseMyobLive," + serial), cfg);
            result.Message = string.Format("Connected to {0} (serial number {1}). {2}", cfg.CompanyName, serial,
                result.MyobLicenseValidationEntity.IsValid ? "The licence is valid." : "The licence is not valid.");
            return result;
        }
    }
}
