/*
 * Exercises the MYOB side of the integration: connection and licence checks through Helper,
 * invoice retrieval over a date range through MyobImport, and company-file listing through
 * CompanyFilePresenter with a small view that records what it is shown. xUnit builds a new
 * instance for each test, so each test gets its own server, library copy and configuration, and
 * Dispose removes them. Tests change the shared configuration and the MYOB_LIBRARY variable in
 * place, so later steps within a test see the earlier changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MYOB.AccountRight.SDK.Contracts;
using VelriRen.MyobLiveIntegration.BLL;
using VelriRen.MyobLiveIntegration.MYOBLive.Entities;
using VelriRen.MyobLiveIntegration.MYOBLive.Views;
using Xunit;

namespace Tests
{
    public class MyobTests : IDisposable
    {
        private readonly TestEnvironment _environment = new TestEnvironment();

        public void Dispose()
        {
            _environment.Dispose();
        }

        [Fact]
        public void ConnectionTestOpensTheFileAndTheLicenceIsRefused()
        {
            // Correct credentials open the company file, so Success holds, yet the licence is
            // still reported invalid and the message must contain the number from the sample data.
            var good = Helper.TestMYOBConfiguration(true);
            Assert.True(good.Success, good.Message);
            Assert.False(good.MyobLicenseValidationEntity.IsValid);
            Assert.Contains("612345678901", good.Message);

            // Configuration is the same object Helper.Configuration holds, so the next call uses
            // the changed password.
            _environment.Configuration.MyobLivePassword = "wrong";
            var wrong = Helper.TestMYOBConfiguration(true);
            Assert.False(wrong.Success);
            Assert.Contains("Access denied", wrong.Message);
            Assert.False(wrong.MyobLicenseValidationEntity.IsValid);

            // An empty Guid names no company file, so looking up the library file must throw
            // ConfigurationException.
            _environment.Configuration.SelectedCompanyID = Guid.Empty.ToString();
            Assert.Throws<ConfigurationException>(() => Helper.RetrieveLibraryFile(_environment.Configuration, Helper.RetrieveCompanyFile(_environment.Configuration)));
        }

        [Fact]
        public void RetrieveInvoicesReturnsThePaymentsWithinTheRange()
        {
            var cfg = _environment.Configuration;
            var companyFile = Helper.RetrieveCompanyFile(cfg);
            var libraryFile = Helper.RetrieveLibraryFile(cfg, companyFile);

            var invoices = new MyobImport(cfg).RetrieveInvoices(new DateTime(2026, 11, 1), new DateTime(2026, 11, 30), companyFile, libraryFile);

            Assert.Equal(2, invoices._Invoice.Count);
            var first = invoices._Invoice.Rows.Cast<Invoice.InvoiceRow>().Single(r => r.InvoiceNumber == "INV1001");
            Assert.Equal("Harbour Cafe", first["Company"]);
            // The asserted values agree: 500 paid plus 50 credit gives a TotalToApply of 550 with
            // nothing outstanding.
            Assert.Equal(500m, first["TotalPaid"]);
            Assert.Equal(50m, first["Credit"]);
            Assert.Equal(0m, first["Outstanding"]);
            Assert.Equal(550m, first.TotalToApply);
            Assert.Equal(new DateTime(2026, 11, 12), first.LastPaymentDate);
            var second = invoices._Invoice.Rows.Cast<Invoice.InvoiceRow>().Single(r => r.InvoiceNumber == "INV1002");
            Assert.Equal(230m, second["Outstanding"]);
            // INV1002 still has 230 outstanding, and only 100 is counted as applied within
            // November.
            Assert.Equal(100m, second.TotalToApply);

            // A payment after the to-date is neither in range nor counted.
            var october = new MyobImport(cfg).RetrieveInvoices(new DateTime(2026, 10, 1), new DateTime(2026, 10, 31), companyFile, libraryFile);
            // October's range leaves a single invoice, with 200 to apply.
            Assert.Equal(200m, october._Invoice.Rows.Cast<Invoice.InvoiceRow>().Single().TotalToApply);

            // With InvoiceLookup on and a LookupPeriod of 0, the same November range must return
            // no invoices.
            cfg.InvoiceLookup = true;
            cfg.LookupPeriod = 0;
            Assert.Equal(0, new MyobImport(cfg).RetrieveInvoices(new DateTime(2026, 11, 1), new DateTime(2026, 11, 30), companyFile, libraryFile)._Invoice.Count);
        }

        /// <summary>
        /// Keeps the last list and error the presenter passes in, so the test can inspect them;
        /// CompanyFile points the presenter at a library on localhost.
        /// </summary>
        private class View : ICompanyFileView
        {
            public MyobCompanyFile CompanyFile { get; } = new MyobCompanyFile { LibraryServer = "localhost" };
            public IList<CompanyFile> Files;
            public string Error;

            public void ShowCompanyFiles(IList<CompanyFile> files, string error)
            {
                Files = files;
                Error = error;
            }
        }

        [Fact]
        public void PresenterListsTheLibrarysCompanyFiles()
        {
            var view = new View();
            // The Sync variant fills the view before the asserts run.
            new CompanyFilePresenter(view).LoadFilesInLibrarySync();
            Assert.Null(view.Error);
            var file = Assert.Single(view.Files);
            Assert.Equal("Clearwater Plumbing", file.Name);
            Assert.Equal(new Guid("3f2b8c1e-5d4a-4e7b-9c6f-1a2b3c4d5e6f"), file.Id);

            // A library path that does not exist must give an empty list plus an error rather than
            // an exception; the next test's TestEnvironment sets the variable again.
            Environment.SetEnvironmentVariable("MYOB_LIBRARY", _environment.Library + "-gone");
            new CompanyFilePresenter(view).LoadFilesInLibrarySync();
            Assert.Empty(view.Files);
            Assert.NotNull(view.Error);
        }
    }
}
