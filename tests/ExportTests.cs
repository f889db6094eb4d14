/*
 * Tests the data path from retrieving a VelriRen batch to exporting it into the MYOB company file,
 * without the window. xUnit makes a new instance for each test, so each one gets its own
 * TestEnvironment, which Dispose tears down. Retrieve stores the environment's configuration and
 * then retrieves through VelriRenImportHandler under that name, so any settings a test changes
 * must be changed before Retrieve. Export passes the batch to MyobExport together with the company
 * file and library file resolved from the same configuration.
 */
using System;
using System.IO;
using System.Linq;
using log4net;
using VelriRen.MyobLiveIntegration;
using VelriRen.MyobLiveIntegration.BLL;
using VelriRen.MyobLiveIntegration.CW;
using Xunit;

namespace Tests
{
    public class ExportTests : IDisposable
    {
        /// <summary>
        /// The single cut-off date used both for retrieving from the server and for the engine text
        /// written to the log.
        /// </summary>
        private static readonly DateTime ThruDate = new DateTime(2026, 12, 13);
        private readonly TestEnvironment _environment = new TestEnvironment();

        public void Dispose()
        {
            _environment.Dispose();
        }

        private Batch Retrieve(string logPath = null)
        {
            // Stores the current settings first, because the handler is given only the
            // configuration name to work from.
            _environment.StoreConfiguration();
            var handler = new VelriRenImportHandler();
            // With logPath null the batch comes from the server; with a path it is read from that
            // file, as the log half of the first test shows.
            var batch = handler.RetrieveDataFromCW(ThruDate, true, true, true, Enums.InvoiceExportOptions.ItemSales,
                Enums.ExpenseExportOptions.ServicePurchase, Enums.PurchaseExportOptions.ItemPurchases, logPath,
                LogManager.GetLogger("VelriRen.MyobIntegration.Core"), TestEnvironment.ConfigName);
            // The import must raise no exceptions, even though one invoice is invalid; invalid
            // rows are only marked.
            Assert.Empty(handler.ImportExceptions);
            return batch;
        }

        private VelriRen.MyobLiveIntegration.MYOBLive.ExportResult Export(Batch batch, Enums.InvoiceExportOptions invoices = Enums.InvoiceExportOptions.ItemSales,
            Enums.PurchaseExportOptions purchases = Enums.PurchaseExportOptions.ItemPurchases)
        {
            var cfg = _environment.Configuration;
            var companyFile = Helper.RetrieveCompanyFile(cfg);
            return new MyobExport(cfg).ExportToMyob(batch, new ExportExclusions(), invoices, Enums.ExpenseExportOptions.ServicePurchase,
                purchases, companyFile, Helper.RetrieveLibraryFile(cfg, companyFile), cfg);
        }

        [Fact]
        public void RetrievalMarksTheUnknownCardInvalidAndLogModeReadsTheSameBatch()
        {
            var batch = Retrieve();
            var invoices = batch.InvoiceDataset.Transaction.Rows.Cast<PSAInvoice.TransactionRow>().ToList();
            // The third invoice refers to customer card CUST009, which MYOB does not have, so only
            // that row is invalid, and its message says so.
            Assert.Equal(new[] { true, true, false }, invoices.Select(r => r.IsValid));
            Assert.Contains("customer card CUST009 does not exist", invoices[2].ErrorMessage);
            Assert.True(batch.ExpenseDataset.ExpenseTransaction.Rows.Cast<ValidatedRow>().All(r => r.IsValid));
            Assert.True(batch.InventoryDataset.PurchaseTransaction.Rows.Cast<ValidatedRow>().All(r => r.IsValid));
            Assert.Equal(batch.GLExportInfo.GLBatchID, Constants.VelriRenWebRequestParameter.GLBatchID);

            // Writes the engine's unposted-batch text to a file, then disposes the server, so the
            // second retrieval can only have read the log.
            var log = Path.Combine(_environment.Library, "batch.log");
            File.WriteAllText(log, _environment.Engine().RetrieveUnpostedBatch(ThruDate));
            _environment.Server.Dispose();
            var fromLog = Retrieve(log);
            // The log must give the same invoices in the same order, with the third row still
            // invalid and all three purchase detail lines.
            Assert.Equal(invoices.Select(r => r.DocumentNumber), fromLog.InvoiceDataset.Transaction.Rows.Cast<PSAInvoice.TransactionRow>().Select(r => r.DocumentNumber));
            Assert.False(((ValidatedRow)fromLog.InvoiceDataset.Transaction.Rows[2]).IsValid);
            Assert.Equal(3, fromLog.InventoryDataset.PurchaseDetail.Rows.Count);
        }

        [Fact]
        public void ExportWritesEachDocumentAddsAllowedCardsAndReportsRefusals()
        {
            // Allowing new customer cards lets the invalid invoice export as well, creating
            // CUST009 in the company file.
            _environment.Configuration.IsAddMYOBCustomerCards = true;
            var batch = Retrieve();
            // A 16-character document number goes over the 13-character limit, so this expense
            // alone is refused.
            batch.ExpenseDataset.ExpenseTransaction.Rows[1]["DocumentNumber"] = "EXP3002-TOO-LONG";

            var result = Export(batch);

            // The six successes are listed as three invoices, one expense and two purchases, in
            // that order; the refused expense appears only in ErrorRecords.
            Assert.Equal(new[] { "ItemInvoice", "ItemInvoice", "ItemInvoice", "ServiceBill", "ItemBill", "ItemBill" }, result.SuccessRecords.Select(r => r.TableName));
            var refused = Assert.Single(result.ErrorRecords);
            Assert.Equal("EXP3002-TOO-LONG", refused.ReferenceNumber);
            Assert.Contains("longer than 13", refused.Message);
            var data = _environment.CompanyFile();
            Assert.Contains(data.Customers, c => c.DisplayID == "CUST009" && c.Name == "Northside Motors");
            var sale = data.Sales.Single(s => s.Number == "INV2001");
            // The sale's lines keep the batch's item numbers in their order.
            Assert.Equal(new[] { "PIPE-15", "LABOUR" }, sale.Lines.Select(l => l.ItemNumber));
            var bill = data.Purchases.Single(p => p.Number == "PO4001");
            // The bill carries the supplier's invoice number and date from the batch.
            Assert.Equal("W-7781", bill.SupplierInvoiceNumber);
            Assert.Equal(new DateTime(2026, 11, 10), bill.Date);
        }

        [Fact]
        public void TaxCodesFollowTheTaxSettings()
        {
            var cfg = _environment.Configuration;
            // Only the sold-side code is set; with the bought-side code empty, purchases marked
            // NoTax end up with FRE on their lines.
            cfg.MYOBTaxCodeWhenSold = "GST";
            cfg.MYOBTaxCodeWhenBought = "";
            cfg.TaxExpenseOption = "TaxInclusive";
            cfg.TaxPurchaseOption = "NoTax";
            var batch = Retrieve();

            // Service sales and service purchases are exported here, so the sale lines take
            // account numbers instead of item numbers.
            Export(batch, Enums.InvoiceExportOptions.ServiceSales, Enums.PurchaseExportOptions.ServicePurchases);

            var data = _environment.CompanyFile();
            var sale = data.Sales.Single(s => s.Number == "INV2001");
            Assert.Equal(new[] { "4-1000", "4-2000" }, sale.Lines.Select(l => l.AccountDisplayID));
            Assert.All(sale.Lines, l => Assert.Equal("GST", l.TaxCode));
            var fuel = data.Purchases.Single(p => p.Number == "EXP3001");
            // A tax-inclusive expense keeps a line total of 110 with the GST code.
            Assert.True(fuel.IsTaxInclusive);
            Assert.Equal(110m, fuel.Lines[0].Total);
            Assert.Equal("GST", fuel.Lines[0].TaxCode);
            Assert.Equal("FRE", data.Purchases.Single(p => p.Number == "EXP3002").Lines[0].TaxCode);
            var po = data.Purchases.Single(p => p.Number == "PO4001");
            Assert.All(po.Lines, l => Assert.Equal("FRE", l.TaxCode));
            // The purchase's freight of 25 is kept on the bill.
            Assert.Equal(25m, po.Freight);
        }

        [Fact]
        public void OrdersAndTruncationFollowTheirSettings()
        {
            var cfg = _environment.Configuration;
            // Sales and purchases are both exported as orders; expenses stay bills, as the
            // ServiceBill entries below show.
            cfg.ExportSalesAS = Constants.SaleStatus.OrderValue;
            cfg.ExportPurchasesAS = Constants.PurchaseStatus.OrderValue;
            // Truncation is on, so the 15-character number "INV2001-REVISED" is stored as its
            // first 13 characters, "INV2001-REVIS".
            cfg.TruncateInvoiceNumber = true;
            cfg.ProjectNameDelimiter = "-";
            var batch = Retrieve();
            batch.InvoiceDataset.Transaction.Rows[0]["DocumentNumber"] = "INV2001-REVISED";

            var result = Export(batch);

            // Only two sale orders appear, because customer cards are not added here and the
            // invalid invoice is not exported.
            Assert.Equal(new[] { "ItemOrder", "ItemOrder", "ServiceBill", "ServiceBill", "ItemPurchaseOrder", "ItemPurchaseOrder" }, result.SuccessRecords.Select(r => r.TableName));
            // The result still reports the full batch number, while the company file holds the
            // shortened one.
            Assert.Equal("INV2001-REVISED", result.SuccessRecords[0].ReferenceNumber);
            var sale = _environment.CompanyFile().Sales.Single(s => s.Number == "INV2001-REVIS");
            Assert.Equal("Order", sale.Status);
            // With the delimiter set, the sale line's Job holds the project name shown.
            Assert.Equal("Harbour Cafe refit", sale.Lines[0].Job);
        }
    }
}
