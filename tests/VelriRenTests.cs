/*
 * Drives WebRequestEngine against the local VelriRen server: it retrieves unposted batches and
 * parses them with Batch.Parse, posts entries back with UpdateBatch, records invoice payments, and
 * tests connections with wrong credentials, another API version and a stopped server. Each test
 * gets a new TestEnvironment, so server data changed by one test is not seen by the next. ThruDate
 * is late enough to include every entry the first assertions expect.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VelriRen.MyobLiveIntegration.CW;
using Xunit;

namespace Tests
{
    public class VelriRenTests : IDisposable
    {
        private readonly TestEnvironment _environment = new TestEnvironment();
        private static readonly DateTime ThruDate = new DateTime(2026, 12, 13);

        public void Dispose()
        {
            _environment.Dispose();
        }

        [Fact]
        public void RetrievalFillsTheThreeDatasetsWithTheirDetails()
        {
            // Engine() builds a fresh engine from the current configuration each time it is
            // called.
            var batch = Batch.Parse(_environment.Engine().RetrieveUnpostedBatch(ThruDate));

            Assert.Equal("1", batch.GLExportInfo.GLBatchID);
            Assert.Equal(new[] { "INV2001", "INV2002", "INV2003" }, batch.InvoiceDataset.Transaction.Rows.Cast<PSAInvoice.TransactionRow>().Select(r => r.DocumentNumber));
            // The first invoice carries three detail rows and a total of 335.50.
            Assert.Equal(3, ((ValidatedRow)batch.InvoiceDataset.Transaction.Rows[0]).Details.Length);
            Assert.Equal(335.50m, batch.InvoiceDataset.Transaction.Rows[0]["Total"]);
            Assert.Equal(2, batch.ExpenseDataset.ExpenseTransaction.Rows.Count);
            Assert.Equal(2, batch.ExpenseDataset.ExpenseDetail.Rows.Count);
            Assert.Equal(2, batch.InventoryDataset.PurchaseTransaction.Rows.Count);
            Assert.Equal(3, batch.InventoryDataset.PurchaseDetail.Rows.Count);

            // An earlier thru-date gives a different batch ID, 2, and leaves out later entries:
            // one invoice and no purchases.
            var early = Batch.Parse(_environment.Engine().RetrieveUnpostedBatch(new DateTime(2026, 11, 4)));
            Assert.Equal("2", early.GLExportInfo.GLBatchID);
            Assert.Single(early.InvoiceDataset.Transaction.Rows.Cast<object>());
            Assert.Empty(early.InventoryDataset.PurchaseTransaction.Rows.Cast<object>());
        }

        [Fact]
        public void PostedEntriesAreLeftOutOfTheNextRetrieval()
        {
            var engine = _environment.Engine();
            var batch = Batch.Parse(engine.RetrieveUnpostedBatch(ThruDate));

            // Posts the listed entry IDs against the batch just retrieved; the message is shown if
            // the result is an error.
            var result = engine.UpdateBatch("Other", batch.GLExportInfo.GLBatchID, true, true, false,
                new List<string> { "5001", "5002", "5003", "5004", "6002", "7002", "7003" });
            Assert.False(result.IsError, result.ErrorMessage);

            // Retrieving again shows that INV2001 and one expense have dropped out.
            var next = Batch.Parse(engine.RetrieveUnpostedBatch(ThruDate));
            Assert.Equal(new[] { "INV2002", "INV2003" }, next.InvoiceDataset.Transaction.Rows.Cast<PSAInvoice.TransactionRow>().Select(r => r.DocumentNumber));
            Assert.Single(next.ExpenseDataset.ExpenseTransaction.Rows.Cast<object>());
            // Purchases were not included in the update, so their entries stay unposted.
            Assert.Equal(2, next.InventoryDataset.PurchaseTransaction.Rows.Count);

            // An unknown batch ID comes back as an error result rather than an exception.
            var unknown = engine.UpdateBatch("Other", "999", true, true, true, new List<string> { "5011" });
            Assert.True(unknown.IsError);
            Assert.Contains("GL batch 999 was not found", unknown.ErrorMessage);
        }

        [Fact]
        public void PaidAmountIsRecordedAndUnknownInvoiceComesBackAsError()
        {
            var engine = _environment.Engine();

            var result = engine.UpdateInvoicePaidAmount("INV1002", 150.25m, new DateTime(2026, 11, 15));
            Assert.False(result.IsError, result.ErrorMessage);
            // Checks the stored XML through Server.Data: the amount is written as given and the
            // date as yyyy-MM-dd.
            var invoice = _environment.Server.Data.Elements("Transaction").Single(t => (string)t.Attribute("DocumentNumber") == "INV1002");
            Assert.Equal("150.25", (string)invoice.Attribute("Paid"));
            Assert.Equal("2026-11-15", (string)invoice.Attribute("LastPaymentDate"));

            // An unknown invoice gives an error result that still carries the exception.
            var unknown = engine.UpdateInvoicePaidAmount("INV9999", 10m, new DateTime(2026, 11, 15));
            Assert.True(unknown.IsError);
            Assert.Equal("Invoice INV9999 was not found.", unknown.ErrorMessage);
            Assert.NotNull(unknown.Exception);
        }

        [Fact]
        public void WrongCredentialsAndRefusedConnectionsComeBackAsErrors()
        {
            Assert.False(_environment.Engine().TestConnection().IsError);

            // Engine() is called again after each change so the new settings take effect.
            _environment.Configuration.VelriRenPrivateAPIKey = "wrong";
            var refused = _environment.Engine().TestConnection();
            Assert.True(refused.IsError);
            Assert.Contains("not valid", refused.ErrorMessage);

            // Version 1.0 with a user name and password connects even though the private key is
            // still wrong.
            _environment.Configuration.VelriRenAPIVersion = "1.0";
            _environment.Configuration.VelriRenUserName = "apiuser";
            _environment.Configuration.VelriRenPassword = "apisecret";
            Assert.False(_environment.Engine().TestConnection().IsError);

            // With the server stopped, TestConnection reports an error while RetrieveUnpostedBatch
            // throws; Dispose runs again when the test ends.
            _environment.Dispose();
            Assert.True(_environment.Engine().TestConnection().IsError);
            Assert.ThrowsAny<Exception>(() => _environment.Engine().RetrieveUnpostedBatch(ThruDate));

            // An empty site must still produce an error with a message.
            _environment.Configuration.VelriRenSite = string.Empty;
            var empty = _environment.Engine().TestConnection();
            Assert.True(empty.IsError);
            Assert.False(string.IsNullOrEmpty(empty.ErrorMessage));
        }
    }
}
