/*
 * Holds the main form's state and its row and total helpers for both directions: the unposted
 * invoice, expense and inventory grids for VelriRen to MYOB, and the invoice payment grid for MYOB
 * to VelriRen. Totals sum only rows whose Exclude cell is enabled and unticked. After an export to
 * MYOB, GridOf maps each result item back to a grid, either by its table name or by a document
 * number in the current batch's expenses. BuildTransactionErrors uses that mapping to mark refused
 * rows, and CalculateTotalAmountsExportedMyobLive uses it to count and log results. Flags such as
 * _FormPopulating and _isnotscreenload stop handlers from writing to the configuration while the
 * form fills its controls.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinTabControl;
using VelriRen.MyobLiveIntegration.BLL;
using VelriRen.MyobLiveIntegration.CW;
using VelriRen.MyobLiveIntegration.MYOBLive;

namespace VelriRen.MyobLiveIntegration.GUI
{
    public partial class frmMain
    {
        /// <summary>
        /// These are tab keys, and Grid also uses them to name the grids, as grd plus the key.
        /// </summary>
        private const string TabKeyInvoices = "UnpostedInvoices";
        private const string TabKeyInventory = "UnpostedInventory";

        public enum ScreenModeEnum
        {
            VelrirenToMYOB,
            MYOBToVelriren
        }

        /// <summary>What an export to MYOB did: MYOB's result, and VelriRen's answer to marking the batch posted.</summary>
        public class ExportToMYOBResult
        {
            public ExportResult MYOBResult { get; set; }
            public IWebRequestResult BatchUpdateResult { get; set; }
        }

        /// <summary>The counts, amounts and notes of an export, per kind of transaction.</summary>
        public class ExportSummaryAmounts
        {
            /// <summary>
            /// CalculateTotalAmountsExportedMyobLive fills the Purchase fields from items that map
            /// to the inventory grid.
            /// </summary>
            public int InvoiceNumberOfSuccess, InvoiceNumberOfFail, ExpenseNumberOfSuccess, ExpenseNumberOfFail, PurchaseNumberOfSuccess, PurchaseNumberOfFail;
            public decimal InvoiceTotalAmountSuccess, InvoiceTotalAmountFail, ExpenseTotalAmountSuccess, ExpenseTotalAmountFail, PurchaseTotalAmountSuccess, PurchaseTotalAmountFail;
            public string InvoiceLog = string.Empty, ExpenseLog = string.Empty, PurchaseLog = string.Empty;
        }

        private ScreenModeEnum _ScreenMode;
        private VelriRenImportHandler _MyHandler;
        private string _configname;
        private string _LogPath;
        private DateTime _LastInvoiceUpdateDateTo = DateTime.MinValue;
        /// <summary>
        /// _isnotscreenload is false while the configuration list is being refilled, so the
        /// selection change that refill causes is ignored.
        /// </summary>
        private bool _isnotscreenload, _FormPopulating, _ClickFromConfigurationForm;
        private bool _IsCalledFromInvoiceExportAs, _IsCalledFromExpenseExportAs, _IsCalledFromInventoryExportAs;
        private Innovent.Framework.ProgressProxy.ProgressProxy _ProgressProxy;
        private Batch _CurrentBatch;
        private Invoice _MYOBInvoices;
        private ImageList _ApplicationImageList;

        /// <summary>Stores the status and layout choices; not while the form fills the combos from the configuration.</summary>
        private void UpdateConfigFile()
        {
            // _ClickFromConfigurationForm also stops the write, not only the form's own filling.
            if (_FormPopulating || _ClickFromConfigurationForm)
                return;
            Helper.Configuration.ExportSalesAS = Convert.ToString(cboExportSales.Value);
            Helper.Configuration.ExportServicePurchaseExpensesAs = Convert.ToString(cboExportExpenses.Value);
            Helper.Configuration.ExportPurchasesAS = Convert.ToString(cboExportPurchases.Value);
            SaveCheckboxesToConfig();
        }

        /// <summary>Asks the update server for a newer version; true when there is one.</summary>
        private bool CheckForUpdates()
        {
            return programUpdater.ForceCheckForUpdate();
        }

        private void btnSoftwareUpdates_Click(object sender, EventArgs e)
        {
            if (!CheckForUpdates())
                MessageBox.Show("No update is available: this is the latest version.", "Software Updates", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        private void UpdatesTimer_Tick(object sender, EventArgs e)
        {
            CheckForUpdates();
        }

        /// <summary>Switches to the chosen configuration and retrieves its data.</summary>
        private void tsCboConfigurationSelection_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Nothing happens during a refill of the list or when no item is chosen (index -1).
            if (!_isnotscreenload || tsCboConfigurationSelection.SelectedIndex < 0)
                return;
            // This runs while the configuration being left is still Helper.Configuration, before
            // it is replaced by the loaded one.
            SaveCheckboxesToConfig();
            _configname = tsCboConfigurationSelection.SelectedItem.ToString();
            Helper.Configuration = Helper.LoadConfiguration(_configname, "");
            RemoveEventHandlerForDDL();
            refreshmaingui();
            AddEventHandlerForDDL();
        }

        /// <summary>Refreshes the list of configurations, keeping the one in use chosen.</summary>
        private void tsCboConfigurationSelection_Click_1(object sender, EventArgs e)
        {
            _isnotscreenload = false;
            tsCboConfigurationSelection.ComboBox.DataSource = Helper.GetConfigNameList();
            // FindString matches the first item that starts with the name, ignoring case, so
            // "Test" would choose "Test2" if that comes first; a name not in the list gives -1 and
            // leaves nothing chosen.
            tsCboConfigurationSelection.SelectedIndex = tsCboConfigurationSelection.FindString(_configname);
            _isnotscreenload = true;
        }

        private void ExpandChildRow(UltraGrid grid, bool expand)
        {
            // Only the top-level rows in grid.Rows are expanded or collapsed here.
            foreach (UltraGridRow row in grid.Rows)
                row.Expanded = expand;
        }

        /// <summary>Ticks or clears Exclude on every row that can still be exported.</summary>
        private void ExcludeRow(UltraGrid grid, bool exclude)
        {
            // Rows whose Exclude cell is disabled keep their value.
            foreach (UltraGridRow row in grid.Rows)
                if (row.Cells["Exclude"].Activation != Activation.Disabled)
                    row.Cells["Exclude"].Value = exclude;
        }

        private void SetMyobLicenseWarning()
        {
            // A missing licence detail counts as invalid and shows the warning.
            lblLicenseWarning.Visible = _MyobLicenseDetail == null || !_MyobLicenseDetail.IsValid;
            lblLicenseWarning.Text = "Your MYOB licence is not valid.";
        }

        private static decimal SumOfRows(UltraGrid grid, string amountColumn)
        {
            // Rows whose amount is not a decimal count as 0. For example, rows of 10 (included), 5
            // (Exclude ticked) and 20 (Exclude disabled) sum to 10.
            return grid.Rows.Where(r => r.Cells["Exclude"].Activation != Activation.Disabled && !Convert.ToBoolean(r.Cells["Exclude"].Value))
                .Sum(r => r.ListObject[amountColumn] as decimal? ?? 0m);
        }

        /// <summary>Shows the total of the transactions that an export would send.</summary>
        private void UpdateTotalAmountExport()
        {
            // In payment mode only the payment grid's TotalToApply is shown, and the checkboxes
            // are ignored.
            if (_ScreenMode == ScreenModeEnum.MYOBToVelriren)
            {
                UpdateInvoicePaymentTotals();
                return;
            }
            // Example: invoices ticked with 100 to export, expenses unticked, and inventory ticked
            // with 50 give "$150.00".
            decimal total = (chkIncludeInvoices.Checked ? SumOfRows(grdInvoices, "Total") : 0m)
                + (chkIncludeExpenses.Checked ? SumOfRows(grdExpenses, "Total") : 0m)
                + (chkIncludeInventory.Checked ? SumOfRows(grdInventory, "Total") : 0m);
            lblTotalExport.Text = FormatToCurrency(total, 2);
        }

        private void UpdateInvoicePaymentTotals()
        {
            lblTotalExport.Text = FormatToCurrency(SumOfRows(grdInvoicePayments, "TotalToApply"), 2);
        }

        /// <summary>
        /// The cast requires the grid's bound data row to be a ValidatedRow; the "Failed" image is
        /// looked up by key in the application image list.
        /// </summary>
        private void MarkFailed(UltraGridRow row, string message)
        {
            row.Cells["ExportStatus"].Value = "Failed";
            row.Cells["btnExportStatus"].ButtonAppearance.Image = _ApplicationImageList.Images["Failed"];
            row.Appearance.BackColor = Constants.GridRowColorIndictor.ErrorRow;
            ((ValidatedRow)row.ListObject.Row).ErrorMessage = message;
        }

        /// <summary>Marks the payment rows that VelriRen refused.</summary>
        private void SetTabState(List<MyobImport.InvoiceExportItem> items)
        {
            // Grid rows are matched by reference to the item's own data row; rows of items that
            // did not fail are left as they are.
            foreach (var item in items.Where(i => i.FailedExport))
                foreach (UltraGridRow row in grdInvoicePayments.Rows.Where(r => r.ListObject.Row == item.InvoiceRow))
                    MarkFailed(row, item.ErrorMessage);
        }

        private void SetTabStatus(ref UltraTab tab, string caption, int count)
        {
            // For example, "Unposted Invoices" with 3 gives "Unposted Invoices (3)", and a count
            // of 0 or less leaves the caption alone.
            tab.Text = count > 0 ? string.Format("{0} ({1})", caption, count) : caption;
        }

        /// <summary>The grid of the transaction a MYOB document was made from.</summary>
        private UltraGrid GridOf(ExportResultItem item)
        {
            // A table name ending in "Invoice", or one of the two order tables, maps to invoices.
            // Otherwise the item maps to expenses when a batch expense row has its document
            // number, and to inventory when none does. This needs _CurrentBatch to be set.
            if (item.TableName.EndsWith("Invoice") || item.TableName == "ItemOrder" || item.TableName == "ServiceOrder")
                return grdInvoices;
            bool expense = _CurrentBatch.ExpenseDataset != null
                && _CurrentBatch.ExpenseDataset.ExpenseTransaction.Rows.Cast<ValidatedRow>().Any(r => r.DocumentNumber == item.ReferenceNumber);
            return expense ? grdExpenses : grdInventory;
        }

        /// <summary>Marks the rows whose documents MYOB refused, with MYOB's message.</summary>
        private void BuildTransactionErrors(ExportResult result, ImageList images)
        {
            // Rows are matched by the text of DocumentNumber, so every row with that number in the
            // mapped grid is marked.
            foreach (var item in result.ErrorRecords)
                foreach (UltraGridRow row in GridOf(item).Rows.Where(r => Convert.ToString(r.Cells["DocumentNumber"].Value) == item.ReferenceNumber))
                    MarkFailed(row, item.Message);
        }

        private ExportSummaryAmounts CalculateTotalAmountsExportedMyobLive(ExportResult result)
        {
            var summary = new ExportSummaryAmounts();
            // One log per grid; GridOf returns only these three grids, so each lookup finds its
            // key.
            var logs = new Dictionary<UltraGrid, StringBuilder> { { grdInvoices, new StringBuilder() }, { grdExpenses, new StringBuilder() }, { grdInventory, new StringBuilder() } };
            foreach (var item in result.SuccessRecords.Concat(result.ErrorRecords))
            {
                // An item counts as failed whenever it has a message, whichever list it came from.
                bool success = item.Message == null;
                var grid = GridOf(item);
                // Each line reads like "Invoice 1001: exported", or carries MYOB's message in
                // place of "exported".
                logs[grid].AppendLine(string.Format("{0} {1}: {2}", item.TableName, item.ReferenceNumber, success ? "exported" : item.Message));
                if (grid == grdInvoices)
                {
                    if (success) { summary.InvoiceNumberOfSuccess++; summary.InvoiceTotalAmountSuccess += item.Amount; }
                    else { summary.InvoiceNumberOfFail++; summary.InvoiceTotalAmountFail += item.Amount; }
                }
                else if (grid == grdExpenses)
                {
                    if (success) { summary.ExpenseNumberOfSuccess++; summary.ExpenseTotalAmountSuccess += item.Amount; }
                    else { summary.ExpenseNumberOfFail++; summary.ExpenseTotalAmountFail += item.Amount; }
                }
                else if (success) { summary.PurchaseNumberOfSuccess++; summary.PurchaseTotalAmountSuccess += item.Amount; }
                else { summary.PurchaseNumberOfFail++; summary.PurchaseTotalAmountFail += item.Amount; }
            }
            summary.InvoiceLog = logs[grdInvoices].ToString();
            summary.ExpenseLog = logs[grdExpenses].ToString();
            summary.PurchaseLog = logs[grdInventory].ToString();
            return summary;
        }

        private static string FormatToCurrency(decimal amount, int decimals)
        {
            // Uses the invariant culture, so 1234.5 with 2 decimals gives "$1,234.50", and -5
            // gives "$-5.00".
            return "$" + amount.ToString("N" + decimals, System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
