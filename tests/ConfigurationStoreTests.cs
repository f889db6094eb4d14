/*
 * Tests the configuration store through Helper alone, with no window involved: saving, listing,
 * loading, deleting, the defaults for a name that was never stored, and trailing-zero trimming.
 * xUnit creates a fresh instance for each test, so the field records whether a Default existed
 * before that test ran. Dispose then removes the test configuration and removes Default only when
 * the test created it.
 */
using System;
using VelriRen.MyobLiveIntegration.BLL;
using Xunit;

namespace Tests
{
    public class ConfigurationStoreTests : IDisposable
    {
        private const string TestName = "zz-test-config-store";
        /// <summary>
        /// Read at construction, before any test code runs, so later saves and deletions do not
        /// change it.
        /// </summary>
        private readonly bool _defaultWasStored = Helper.GetConfigNameList().Contains("Default");

        public void Dispose()
        {
            Helper.DeleteConfig(TestName);
            if (!_defaultWasStored)
                Helper.DeleteConfig("Default");
        }

        [Fact]
        public void SavedConfigurationComesBackListedAfterDefaultAndIsDeleted()
        {
            // Ensures a Default exists, so the list's first entry can be checked below.
            if (!_defaultWasStored)
                Helper.SaveConfiguration(new Configuration(), "Default");
            var saved = new Configuration
            {
                CompanyName = "Acme Pty Ltd",
                VelriRenSite = "127.0.0.1:9000",
                IsAddMYOBCustomerCards = true,
                LookupPeriod = 3,
                InvoiceUpdateDateTo = new DateTime(2026, 11, 30),
                ExportInvoiceAs = Enums.InvoiceExportOptions.ServiceSales.ToString(),
            };
            Helper.SaveConfiguration(saved, TestName);

            var names = Helper.GetConfigNameList();
            // Default must come first in the list, ahead of other configurations.
            Assert.Equal("Default", names[0]);
            Assert.Contains(TestName, names);
            // True while at least one configuration is stored.
            Assert.True(Helper.CheckMYOBConfigurationFile());

            // The loaded configuration takes its ConfigName from the name it was loaded under.
            var loaded = Helper.LoadConfiguration(TestName, "");
            Assert.Equal(TestName, loaded.ConfigName);
            Assert.Equal("Acme Pty Ltd", loaded.CompanyName);
            Assert.Equal("127.0.0.1:9000", loaded.VelriRenSite);
            Assert.True(loaded.IsAddMYOBCustomerCards);
            Assert.Equal(3, loaded.LookupPeriod);
            Assert.Equal(new DateTime(2026, 11, 30), loaded.InvoiceUpdateDateTo);
            Assert.Equal("ServiceSales", loaded.ExportInvoiceAs);

            Helper.DeleteConfig(TestName);
            Assert.DoesNotContain(TestName, Helper.GetConfigNameList());
            // Only when this test created Default does deleting it empty the store, so only then
            // is the missing-store check meaningful.
            if (!_defaultWasStored)
            {
                // Removing the last stored configuration leaves none.
                Helper.DeleteConfig("Default");
                Assert.False(Helper.CheckMYOBConfigurationFile());
            }
        }

        [Fact]
        public void UnknownNameLoadsTheDefaults()
        {
            // A name that was never stored still loads a configuration, carrying that name and the
            // default values asserted below.
            var loaded = Helper.LoadConfiguration("zz-test-never-stored");
            Assert.Equal("zz-test-never-stored", loaded.ConfigName);
            Assert.Equal("10", loaded.GSTTaxRate);
            Assert.Equal(12, loaded.LookupPeriod);
            Assert.Equal("8080", loaded.LibraryServerPort);
            Assert.Equal("NULL", loaded.AccountRightLiveCompanyFileId);
            Assert.Equal(DateTime.MinValue, loaded.InvoiceUpdateDateTo);
            Assert.False(loaded.IsUseLocation);
        }

        [Theory]
        [InlineData("1234.500", "1234.5")]
        [InlineData("1234.00", "1234")]
        [InlineData("1200", "1200")]
        public void RemoveTrailingZeroesKeepsWholeNumbers(string text, string expected)
        {
            // Trailing zeros after the point are dropped, and the point is dropped too when
            // nothing is left after it: "1234.00" becomes "1234", while "1200" keeps its zeros
            // because it has no point.
            Assert.Equal(expected, Helper.RemoveTrailingZeroes(text));
        }
    }
}
