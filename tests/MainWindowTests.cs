/*
 * Tests the main window end to end through GuiHarness: each test builds the window on a stored
 * test configuration, reads its private controls by field name and asserts what the grids, labels,
 * message boxes, server and company file hold. Retrieval runs while the harness starts up, so the
 * grids are already filled when a test body begins. Message boxes are recorded by the harness, so
 * their texts are checked in gui.Dialogs after WaitIdle.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Infragistics.Win.UltraWinGrid;
using VelriRen.MyobLiveIntegration;
using VelriRen.MyobLiveIntegration.BLL;
using Xunit;

namespace Tests
{
    public class MainWindowTests
    {
        /// <summary>
        /// Makes the status cell current and then calls DataGridView's protected OnCellClick
        /// through reflection, which runs the grid's own cell-click handling as a mouse click
        /// would.
        /// </summary>
        private static void ClickStatusButton(UltraGrid grid, int row)
        {
            grid.CurrentCell = grid[grid.Columns["btnExportStatus"].Index, row];
            typeof(DataGridView).GetMethod("OnCellClick", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .Invoke(grid, new object[] { new DataGridViewCellEventArgs(grid.Columns["btnExportStatus"].Index, row) });
        }

        [Fact]
        public void RetrievalFillsTheGridsAndShowsTheBadRowWithItsReason()
        {
            // The callback changes the configuration before the harness stores it; an empty
            // purchase export setting must show as the Bill value in the combo.
            using (var gui = new GuiHarness(cfg => { cfg.ExportPurchasesAS = ""; cfg.IsUsePaymentTerm = true; }))
            {
                Assert.Equal(Constants.PurchaseStatus.BillValue, gui.Get<Infragistics.Win.UltraWinEditors.UltraComboEditor>("_cboExportPurchases").Value);
                // With payment terms on, the list of terms is loaded into the settings in use.
                Assert.NotNull(Helper.Configuration.PaymentTermLists);
                var invoices = gui.Get<UltraGrid>("grdInvoices");
                Assert.Equal(3, invoices.Rows.Count);
                Assert.Equal(2, gui.Get<UltraGrid>("grdExpenses").Rows.Count);
                Assert.Equal(2, gui.Get<UltraGrid>("grdInventory").Rows.Count);
                // The invalid third invoice is coloured as an error row, while valid rows start as
                // Pending.
                Assert.Equal(Constants.GridRowColorIndictor.ErrorRow, invoices.Rows[2].Appearance.BackColor);
                Assert.Equal("Pending", invoices.Rows[0].Cells["ExportStatus"].Value);

                // Clicking the bad row's status button opens a box that names the invoice and
                // gives the reason, which the harness records.
                ClickStatusButton(invoices, 2);
                gui.WaitIdle();
                Assert.Contains(gui.Dialogs, d => d.StartsWith("Invoice No.INV2003") && d.Contains("customer card CUST009 does not exist"));
            }
        }

        [Fact]
        public void ExpandedRowsListTheirDetailLinesUnderTheGrid()
        {
            using (var gui = new GuiHarness())
            {
                // The detail grid is the one DataGridView beside the invoice grid that is not
                // itself an UltraGrid.
                var details = gui.Get<UltraGrid>("grdInvoices").Parent.Controls.OfType<DataGridView>().Single(g => !(g is UltraGrid));
                Assert.True(details.Visible);
                Assert.Equal(new[] { "Call-out", "GST" }, details.Rows.Cast<DataGridViewRow>().Select(r => r.Cells["Description"].Value));
                // No Location column is shown, as location use is off by default.
                Assert.Null(details.Columns["Location"]);

                // Collapsing all hides the detail grid; expanding all shows it again, now listing
                // 8 detail lines instead of 2.
                gui.Get<Button>("btnCollapseAll").PerformClick();
                gui.WaitIdle();
                Assert.False(details.Visible);

                gui.Get<Button>("btnExpandAll").PerformClick();
                gui.WaitIdle();
                Assert.True(details.Visible);
                Assert.Equal(8, details.Rows.Count);
            }
        }

        [Fact]
        public void ExcludeAllAndNoneChangeTheTotals()
        {
            using (var gui = new GuiHarness())
            {
                var total = gui.Get<Label>("lblTotalExport");
                // Excluding all drops the export total by 665.50, and excluding none brings back
                // the full amount.
                Assert.Equal("$1,604.00", total.Text);
                gui.Get<Button>("btnExcludeAll").PerformClick();
                Assert.Equal("$938.50", total.Text);
                gui.Get<Button>("btnExcludeNone").PerformClick();
                Assert.Equal("$1,604.00", total.Text);
            }
        }

        [Fact]
        public void ExportToMyobWritesTheDocumentsAndMarksTheBatchPosted()
        {
            using (var gui = new GuiHarness(cfg => cfg.IsUsePaymentTerm = true))
            {
                var invoices = gui.Get<UltraGrid>("grdInvoices");
                // Excludes the invalid third invoice, so only the two valid ones are exported.
                invoices.Rows[2].Cells["Exclude"].Value = true;

                gui.Get<Button>("btnExport").PerformClick();
                gui.WaitIdle();

                // Exactly one summary box is shown, with counts and amounts for each kind of
                // document.
                var summary = Assert.Single(gui.Dialogs, d => d.StartsWith("Export To MYOB"));
                Assert.Contains("Invoices: 2 exported ($566.50), 0 failed", summary);
                Assert.Contains("Expenses: 2 exported ($155.00)", summary);
                Assert.Contains("Purchases: 2 exported ($783.50)", summary);
                var data = gui.Environment.CompanyFile();
                // With payment terms on, the exported sale gets a due period of 30 days.
                Assert.Equal(30, data.Sales.Single(s => s.Number == "INV2001").DueDays);
                Assert.Contains(data.Purchases, p => p.Number == "PO4002");
                // GLEntryRecID values of the server entries marked Posted after the export.
                var posted = gui.Environment.Server.Data.Elements().Where(e => (string)e.Attribute("Posted") == "true").Select(e => (string)e.Attribute("GLEntryRecID"));
                Assert.Contains("5001", posted);
                Assert.Contains("6002", posted);
                Assert.Contains("7012", posted);
                // The entry 5021 must stay unposted.
                Assert.DoesNotContain("5021", posted);
                // Exported rows can no longer be excluded, while the excluded row stays editable.
                Assert.Equal(Activation.Disabled, invoices.Rows[0].Cells["Exclude"].Activation);
                Assert.NotEqual(Activation.Disabled, invoices.Rows[2].Cells["Exclude"].Activation);
            }
        }

        [Fact]
        public void MyobToVelriRenRetrievalStopsAtTheLicence()
        {
            using (var gui = new GuiHarness())
            {
                // Index 1 of the module combo selects the retrieval from MYOB back to VelriRen.
                gui.Get<Infragistics.Win.UltraWinEditors.UltraComboEditor>("cboModule").SelectedIndex = 1;
                gui.Get<Button>("btnSearch").PerformClick();
                gui.WaitIdle();
                Assert.Contains(gui.Dialogs, d => d.StartsWith("License Invalid") && d.Contains("expired"));
                // The licence check must stop retrieval before any payment rows reach the grid.
                Assert.Empty(gui.Get<UltraGrid>("grdInvoicePayments").Rows);
            }
        }

        [Fact]
        public void PaymentExportSendsThePaidAmountsAndMarksTheFailingInvoice()
        {
            using (var gui = new GuiHarness())
            {
                var cfg = gui.Environment.Configuration;
                var companyFile = Helper.RetrieveCompanyFile(cfg);
                // Reads invoices from the company file directly, then adds a copy of the first row
                // under a number the server does not know.
                var invoices = new MyobImport(cfg).RetrieveInvoices(new DateTime(2026, 11, 1), new DateTime(2026, 11, 30), companyFile, Helper.RetrieveLibraryFile(cfg, companyFile));
                var unknown = invoices._Invoice.NewRow();
                unknown.ItemArray = invoices._Invoice.Rows[0].ItemArray;
                unknown["InvoiceNumber"] = "INV9999";
                invoices._Invoice.Rows.Add(unknown);
                gui.Get<Infragistics.Win.UltraWinEditors.UltraComboEditor>("cboModule").SelectedIndex = 1;
                // Just behind the licence check: the MYOB retrieval's result as its worker hands it on.
                typeof(VelriRen.MyobLiveIntegration.GUI.frmMain).GetField("_MYOBInvoices", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(gui.Form, invoices);
                gui.Call("bgwRetrieveDataFromMYOB_RunWorkerCompleted", gui.Form, new RunWorkerCompletedEventArgs(invoices, null, false));

                gui.Get<Button>("btnExport").PerformClick();
                gui.WaitIdle();

                // Only the unknown invoice fails, so the summary reports one error.
                Assert.Contains(gui.Dialogs, d => d.StartsWith("Export To VelriRen") && d.Contains("1 errors were encountered"));
                // The known invoice must be sent with its paid amount and last payment date.
                var paid = gui.Environment.Server.Data.Elements("Transaction").Single(t => (string)t.Attribute("DocumentNumber") == "INV1001");
                Assert.Equal("550.00", (string)paid.Attribute("Paid"));
                Assert.Equal("2026-11-12", (string)paid.Attribute("LastPaymentDate"));
                var failed = gui.Get<UltraGrid>("grdInvoicePayments").Rows.Single(r => (string)r.Cells["InvoiceNumber"].Value == "INV9999");
                // The failing row is marked Failed, and the row's error message names the missing
                // invoice.
                Assert.Equal("Failed", failed.Cells["ExportStatus"].Value);
                Assert.Equal("Invoice INV9999 was not found.", ((Invoice.InvoiceRow)failed.ListObject.Row).ErrorMessage);
            }
        }

        [Fact]
        public void ClosingStoresTheIncludeBoxesAndTheLastConfigurationName()
        {
            using (var gui = new GuiHarness())
            {
                gui.Get<CheckBox>("chkIncludeExpenses").Checked = false;
                // Closing the window stores the include boxes in the active configuration and
                // records its name as the last one loaded in Default.
                gui.Form.Close();
                Assert.False(Helper.LoadConfiguration(TestEnvironment.ConfigName).IsIncludeExpense);
                Assert.True(Helper.LoadConfiguration(TestEnvironment.ConfigName).IsIncludeInvoice);
                Assert.Equal(TestEnvironment.ConfigName, Helper.LoadConfiguration("Default").LastLoadedConfigName);
            }
        }
    }
}
