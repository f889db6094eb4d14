using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using log4net;
using MYOB.AccountRight.SDK.Contracts;
using VelriRen.MyobLiveIntegration.CW;

namespace VelriRen.MyobLiveIntegration.BLL
{
    /// <summary>Retrieves VelriRen's unposted GL entries and checks each against the MYOB company file.</summary>
    public class VelriRenImportHandler
    {
        /// <summary>Problems of the last retrieval that belong to no row.</summary>
        public List<Exception> ImportExceptions { get; } = new List<Exception>();

        /// <summary>
        /// The batch of unposted entries dated up to thruDate, from the VelriRen server, or in Log mode from the batch
        /// document at logPath; only the included kinds are kept, and every row is validated.
        /// </summary>
        public Batch RetrieveDataFromCW(DateTime thruDate, bool includeInvoices, bool includeExpenses, bool includeInventory,
            Enums.InvoiceExportOptions invoiceOption, Enums.ExpenseExportOptions expenseOption, Enums.PurchaseExportOptions purchaseOption,
            string logPath, ILog logger, string configName)
        {
            var cfg = Helper.LoadConfiguration(configName, "");
            string document;
            // An empty logPath reads from the server. Otherwise a saved batch document is replayed
            // from the file.
            if (string.IsNullOrEmpty(logPath))
            {
                var engine = new WebRequestEngine(Helper.GetWebRequestSettingsFromConfiguration(cfg)) { LoggerCore = logger };
                // A refusal throws a WebException that is not caught here, unlike a company file
                // failure below.
                document = engine.RetrieveUnpostedBatch(thruDate);
            }
            else
            {
                logger.InfoFormat("Reading the batch from {0}.", logPath);
                document = File.ReadAllText(logPath);
            }
            var batch = Batch.Parse(document);
            // An excluded kind's dataset is set to null, which MyobRules.Rows treats as no
            // transactions.
            if (!includeInvoices) batch.InvoiceDataset = null;
            if (!includeExpenses) batch.ExpenseDataset = null;
            if (!includeInventory) batch.InventoryDataset = null;
            // This is a static field, so one value is shared by the whole process and each
            // retrieval overwrites it. It is set in Log mode too.
            Constants.VelriRenWebRequestParameter.GLBatchID = batch.GLExportInfo.GLBatchID;

            CompanyFileData data;
            try
            {
                var companyFile = Helper.RetrieveCompanyFile(cfg);
                data = companyFile.Open(Helper.RetrieveLibraryFile(cfg, companyFile)).Data;
            }
            catch (Exception ex)
            {
                // When the file cannot be opened, no row is checked and every IsValid keeps its
                // default of true. The problem is recorded only in ImportExceptions.
                logger.InfoFormat("The MYOB company file could not be opened: {0}", ex.Message);
                ImportExceptions.Add(ex);
                return batch;
            }
            // Only invoices and purchases can use the item layout. Expense lines are always
            // checked by account.
            Validate(batch, cfg, data, invoiceOption == Enums.InvoiceExportOptions.ItemSales, purchaseOption == Enums.PurchaseExportOptions.ItemPurchases);
            return batch;
        }

        private static void Validate(Batch batch, Configuration cfg, CompanyFileData data, bool itemSales, bool itemPurchases)
        {
            foreach (ValidatedRow invoice in MyobRules.Rows(batch.InvoiceDataset?.Transaction))
            {
                // The customer card ID comes from CompanyAccountNumber.
                RequireCard(invoice, data.Customers, MyobRules.CustomerCardId(cfg, invoice), cfg.IsAddMYOBCustomerCards, "customer");
                foreach (ValidatedRow line in MyobRules.ExportedLines(invoice))
                    ValidateLine(line, cfg, data, itemSales, "AccountNumber", false, null);
            }
            foreach (ValidatedRow expense in MyobRules.Rows(batch.ExpenseDataset?.ExpenseTransaction))
            {
                RequireCard(expense, data.Suppliers, MyobRules.SupplierCardId(cfg, expense), cfg.IsAddMYOBSupplierCards, "supplier");
                foreach (ValidatedRow line in MyobRules.ExportedLines(expense))
                    ValidateLine(line, cfg, data, false, "AccountNumber", true, cfg.TaxExpenseOption);
            }
            foreach (ValidatedRow purchase in MyobRules.Rows(batch.InventoryDataset?.PurchaseTransaction))
            {
                RequireCard(purchase, data.Suppliers, MyobRules.SupplierCardId(cfg, purchase), cfg.IsAddMYOBSupplierCards, "supplier");
                foreach (ValidatedRow line in MyobRules.ExportedLines(purchase))
                    ValidateLine(line, cfg, data, itemPurchases, "CostAccountNumber", true, cfg.TaxPurchaseOption);
                // Freight that is DBNull or zero needs no tax code. Otherwise its code follows the
                // freight taxability setting, not the lines' Taxable flags.
                if ((purchase["Freight"] as decimal? ?? 0m) != 0)
                {
                    var freightCode = MyobRules.TaxCode(cfg, cfg.IsTaxableProcurementFreight, true, cfg.TaxPurchaseOption);
                    if (!data.TaxCodes.Any(t => t.Code == freightCode))
                        purchase.MarkInvalid(string.Format("The MYOB tax code {0} for freight does not exist.", freightCode));
                }
            }
        }

        private static void RequireCard(ValidatedRow transaction, List<Card> cards, string cardId, bool mayAdd, string kind)
        {
            // With adding on, a card missing from MYOB is accepted.
            if (!mayAdd && !cards.Any(c => c.DisplayID == cardId))
                transaction.MarkInvalid(string.Format("The MYOB {0} card {1} does not exist, and adding {0} cards is off.", kind, cardId));
        }

        private static void ValidateLine(ValidatedRow line, Configuration cfg, CompanyFileData data, bool itemLayout, string serviceAccountColumn, bool purchase, string taxOption)
        {
            if (itemLayout)
            {
                var item = MyobRules.ItemNumber(cfg, line);
                // The item number includes the location when locations are used, so each
                // item-location pair must exist as its own item.
                if (!cfg.IsAddMYOBItemCard && !data.Items.Any(i => i.Number == item))
                    line.MarkInvalid(string.Format("The MYOB item {0} does not exist, and adding items is off.", item));
            }
            else
            {
                var account = Convert.ToString(line[serviceAccountColumn]);
                if (!data.Accounts.Any(a => a.DisplayID == account))
                    line.MarkInvalid(string.Format("The MYOB account {0} does not exist.", account));
            }
            // Invoice lines pass a null tax option, which never equals NoTax. Only their Taxable
            // flag decides between the sold and exempt codes.
            var taxCode = MyobRules.TaxCode(cfg, MyobRules.Taxable(line), purchase, taxOption);
            // Each failed check appends its own reason. MarkInvalid also marks the parent
            // transaction invalid.
            if (!data.TaxCodes.Any(t => t.Code == taxCode))
                line.MarkInvalid(string.Format("The MYOB tax code {0} does not exist.", taxCode));
        }
    }
}
