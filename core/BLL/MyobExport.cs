/*
 * Exports a batch of VelriRen transactions into one open MYOB company file session. ExportToMyob
 * filters each dataset's rows and queues one closure per row. It then runs them in order, files
 * each result as a success or an error by whether it carries a message, and raises ProgressUpdated
 * after each. ExportSale and ExportPurchase may save the card, build a Document with NewDocument,
 * fill it through AddLines and insert it. Export turns any exception from that work into the
 * item's message, and Gross adds GST for tax-inclusive documents.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using MYOB.AccountRight.SDK;
using MYOB.AccountRight.SDK.Contracts;
using VelriRen.MyobLiveIntegration.CW;
using VelriRen.MyobLiveIntegration.MYOBLive;
using VelriRen.MyobLiveIntegration.MYOBLive.Entities;

namespace VelriRen.MyobLiveIntegration.BLL
{
    /// <summary>The transactions the user left out of an export.</summary>
    public class ExportExclusions
    {
        /// <summary>
        /// Included matches these with List.Contains, which for DataRow means the same row objects
        /// taken from the batch's tables.
        /// </summary>
        public List<PSAInvoice.TransactionRow> Invoices { get; set; } = new List<PSAInvoice.TransactionRow>();
        public List<PSAExpense.ExpenseTransactionRow> Expenses { get; set; } = new List<PSAExpense.ExpenseTransactionRow>();
        public List<PSAInventory.PurchaseTransactionRow> Purchases { get; set; } = new List<PSAInventory.PurchaseTransactionRow>();
    }

    /// <summary>Writes VelriRen's transactions to the MYOB company file, one document each.</summary>
    public class MyobExport
    {
        /// <summary>
        /// Used only when ExportToMyob is given a null setting.
        /// </summary>
        private readonly Configuration _setting;

        public MyobExport(Configuration setting)
        {
            _setting = setting;
        }

        public class ProgressEventArgs : EventArgs
        {
            public int Value { get; set; }
            public string Message { get; set; }
        }

        /// <summary>
        /// Value is a whole percentage of the queued transactions done so far.
        /// </summary>
        public event EventHandler<ProgressEventArgs> ProgressUpdated;

        /// <summary>Exports each included, valid and not excluded transaction; a refused document never stops the others.</summary>
        public ExportResult ExportToMyob(Batch batch, ExportExclusions exclusions, Enums.InvoiceExportOptions invoiceOption,
            Enums.ExpenseExportOptions expenseOption, Enums.PurchaseExportOptions purchaseOption,
            MyobCompanyFile companyFile, CompanyFile libraryFile, Configuration setting)
        {
            var cfg = setting ?? _setting;
            // This one session is shared by every queued closure, so cards and items saved for one
            // document are seen by later ones.
            var session = companyFile.Open(libraryFile);
            var result = new ExportResult();
            var work = new List<Func<ExportResultItem>>();
            foreach (var row in Included(batch.InvoiceDataset?.Transaction, exclusions.Invoices))
                work.Add(() => ExportSale(session, cfg, row, invoiceOption == Enums.InvoiceExportOptions.ItemSales));
            // Expenses are always exported in service layout, whatever expenseOption says.
            foreach (var row in Included(batch.ExpenseDataset?.ExpenseTransaction, exclusions.Expenses))
                work.Add(() => ExportPurchase(session, cfg, row, false, cfg.ExportServicePurchaseExpensesAs, cfg.TaxExpenseOption, cfg.ExpenseServicePurchaseDeliveryStatus));
            foreach (var row in Included(batch.InventoryDataset?.PurchaseTransaction, exclusions.Purchases))
                work.Add(() => ExportPurchase(session, cfg, row, purchaseOption == Enums.PurchaseExportOptions.ItemPurchases, cfg.ExportPurchasesAS, cfg.TaxPurchaseOption, cfg.PurchaseDeliveryStatus));
            // All work is queued first, so work.Count is known for the percentage. With 3 items,
            // Value goes 33, 66, 100; with none, the loop never runs and nothing divides by zero.
            for (int i = 0; i < work.Count; i++)
            {
                var item = work[i]();
                (item.Message == null ? result.SuccessRecords : result.ErrorRecords).Add(item);
                ProgressUpdated?.Invoke(this, new ProgressEventArgs { Value = (i + 1) * 100 / work.Count, Message = "Exporting " + item.ReferenceNumber + "..." });
            }
            return result;
        }

        private static IEnumerable<ValidatedRow> Included<T>(DataTable table, List<T> excluded) where T : ValidatedRow
        {
            // A row is kept when it is valid, is not in the excluded list (a null list excludes
            // nothing) and its Exclude cell is not a true bool; DBNull in Exclude counts as not
            // excluded.
            return MyobRules.Rows(table).Where(r => r.IsValid && !(excluded != null && excluded.Contains(r)) && !(r["Exclude"] is bool exclude && exclude));
        }

        private static ExportResultItem Export(ValidatedRow row, string tableName, Action write)
        {
            // Amount is Total when that cell holds a decimal, and 0 otherwise.
            var item = new ExportResultItem { TableName = tableName, ReferenceNumber = row.DocumentNumber, Amount = row["Total"] as decimal? ?? 0m };
            try
            {
                // Any exception becomes the item's message, but a card or item already saved
                // before the failure stays saved.
                write();
            }
            catch (Exception ex)
            {
                item.Message = ex.Message;
            }
            return item;
        }

        private static ExportResultItem ExportSale(CompanyFileSession session, Configuration cfg, ValidatedRow invoice, bool itemLayout)
        {
            string status = cfg.ExportSalesAS == Constants.SaleStatus.OrderValue ? "Order" : "Invoice";
            // The table name joins layout and status, for example "ItemInvoice" or "ServiceOrder".
            return Export(invoice, (itemLayout ? "Item" : "Service") + status, () =>
            {
                var cardId = MyobRules.CustomerCardId(cfg, invoice);
                SaveCard(session, session.Data.Customers, cardId, Convert.ToString(invoice["CompanyName"]), false, cfg.IsAddMYOBCustomerCards, cfg.IsUpdatedMYOBCustomerCards);
                var sale = NewDocument(cfg, invoice, itemLayout, status, cardId, cfg.TruncateInvoiceNumber, cfg.InvoiceDeliveryStatus);
                sale.Date = (DateTime)invoice["DocumentDate"];
                int dueDays;
                // DueDays is set only when payment terms are on, the list is loaded and the term
                // name is found. The list from ReadPaymentTermsFromConfig ignores case; otherwise
                // DueDays keeps the Document default.
                if (cfg.IsUsePaymentTerm && cfg.PaymentTermLists != null && cfg.PaymentTermLists.TryGetValue(Convert.ToString(invoice["Terms"]), out dueDays))
                    sale.DueDays = dueDays;
                var lines = MyobRules.ExportedLines(invoice);
                // Lines of 40 and 60 become one line: quantity 1, amount and unit price 100, and
                // every other column copied from the first line.
                if (cfg.InvoiceSummaryOnly == "True" && lines.Length > 0)
                {
                    // NewRow gives a detached row, so the summary never joins the source table.
                    var summary = lines[0].Table.NewRow();
                    summary.ItemArray = lines[0].ItemArray;
                    summary["Description"] = "Invoice " + invoice.DocumentNumber;
                    summary["Quantity"] = 1m;
                    summary["Amount"] = summary["UnitPrice"] = lines.Sum(l => (decimal)l["Amount"]);
                    lines = new[] { summary };
                }
                AddLines(session, cfg, sale, lines, itemLayout, "AccountNumber", false, null);
                session.Insert(sale, false);
            });
        }

        private static ExportResultItem ExportPurchase(CompanyFileSession session, Configuration cfg, ValidatedRow purchase, bool itemLayout, string exportAs, string taxOption, string deliveryStatus)
        {
            string status = exportAs == Constants.PurchaseStatus.OrderValue ? "PurchaseOrder" : "Bill";
            // A row whose table has a Memo column is handled as an expense.
            bool expense = purchase.Table.Columns.Contains("Memo");
            return Export(purchase, (itemLayout ? "Item" : "Service") + status, () =>
            {
                var cardId = MyobRules.SupplierCardId(cfg, purchase);
                SaveCard(session, session.Data.Suppliers, cardId, Convert.ToString(purchase["VendorName"]), true, cfg.IsAddMYOBSupplierCards, cfg.IsUpdateMYOBSupplierCards);
                // The table name says "PurchaseOrder", but the document's own status is "Order".
                var bill = NewDocument(cfg, purchase, itemLayout, status == "Bill" ? "Bill" : "Order", cardId, cfg.TruncatePurchaseNumber, deliveryStatus);
                bill.IsTaxInclusive = taxOption == "TaxInclusive";
                bill.IsReportable = cfg.BillIsReportable;
                if (expense)
                    bill.Date = (DateTime)purchase["DocumentDate"];
                else
                {
                    bill.Date = (DateTime)purchase[cfg.PurchaseOrderDateOption == "VendorInvoiceDate" ? "VendorInvoiceDate" : "PurchaseDate"];
                    bill.SupplierInvoiceNumber = Convert.ToString(purchase["VendorInvoiceNumber"]);
                    bill.FreightTaxCode = MyobRules.TaxCode(cfg, cfg.IsTaxableProcurementFreight, true, taxOption);
                    // Freight is grossed only on tax-inclusive documents when freight is taxable
                    // and the option isn't "NoTax"; a missing freight value counts as 0.
                    bill.Freight = Gross(cfg, purchase["Freight"] as decimal? ?? 0m, bill.IsTaxInclusive && cfg.IsTaxableProcurementFreight && taxOption != "NoTax");
                }
                // Expenses take their account from AccountNumber and inventory from
                // CostAccountNumber; the column is read only for service layout.
                AddLines(session, cfg, bill, MyobRules.ExportedLines(purchase), itemLayout, expense ? "AccountNumber" : "CostAccountNumber", true, taxOption);
                session.Insert(bill, true);
            });
        }

        private static Document NewDocument(Configuration cfg, ValidatedRow row, bool itemLayout, string status, string cardId, bool truncate, string deliveryStatus)
        {
            return new Document
            {
                Layout = itemLayout ? "Item" : "Service",
                Status = status,
                Number = MyobRules.Number(row.DocumentNumber, truncate),
                CardID = cardId,
                DeliveryStatus = deliveryStatus,
                Category = cfg.UseCategory == "UseWithText" ? cfg.CategoryText : null,
                Total = row["Total"] as decimal? ?? 0m,
            };
        }

        private static void AddLines(CompanyFileSession session, Configuration cfg, Document document, IEnumerable<DataRow> lines, bool itemLayout, string accountColumn, bool purchase, string taxOption)
        {
            foreach (var line in lines)
            {
                bool taxable = MyobRules.Taxable(line);
                // A line is grossed only on a tax-inclusive document, when MyobRules marks it
                // taxable and the tax option isn't "NoTax".
                bool gross = document.IsTaxInclusive && taxable && taxOption != "NoTax";
                var description = Convert.ToString(line["Description"]);
                var added = new Line
                {
                    Description = cfg.TruncateItemDescription && description.Length > 255 ? description.Substring(0, 255) : description,
                    Total = Gross(cfg, (decimal)line["Amount"], gross),
                    TaxCode = MyobRules.TaxCode(cfg, taxable, purchase, taxOption),
                    Job = MyobRules.Job(cfg, line),
                };
                // Item layout fills the item number, quantity and unit price; service layout fills
                // only the account.
                if (itemLayout)
                {
                    added.ItemNumber = MyobRules.ItemNumber(cfg, line);
                    // Quantity defaults to 1 when the cell is not a decimal.
                    added.Quantity = line["Quantity"] as decimal? ?? 1m;
                    added.UnitPrice = Gross(cfg, line["UnitPrice"] as decimal? ?? added.Total, gross);
                    // An item is found by exact number in session.Data.Items, and is saved with
                    // the untruncated description as its name.
                    var known = session.Data.Items.Any(i => i.Number == added.ItemNumber);
                    if ((!known && cfg.IsAddMYOBItemCard) || (known && cfg.IsUpdateMYOBItems))
                        session.SaveItem(new Item { Number = added.ItemNumber, Name = description });
                }
                else
                    added.AccountDisplayID = Convert.ToString(line[accountColumn]);
                document.Lines.Add(added);
            }
        }

        /// <summary>A tax-exclusive amount grossed up by the GST rate, for tax-inclusive documents.</summary>
        private static decimal Gross(Configuration cfg, decimal amount, bool gross)
        {
            // For example, with GSTTaxRate "10": 12.34 gives 13.574, rounded to 13.57. Rounding
            // uses Math.Round's default to-even rule. A rate that isn't a number throws, and
            // Export records that as the item's message.
            return gross ? Math.Round(amount * (1 + Convert.ToDecimal(cfg.GSTTaxRate, System.Globalization.CultureInfo.InvariantCulture) / 100), 2) : amount;
        }

        private static void SaveCard(CompanyFileSession session, List<Card> cards, string cardId, string name, bool supplier, bool add, bool update)
        {
            // Cards are matched by exact DisplayID and saved with only their ID and name.
            var known = cards.Any(c => c.DisplayID == cardId);
            if ((!known && add) || (known && update))
                session.SaveCard(new Card { DisplayID = cardId, Name = name }, supplier);
        }
    }
}
