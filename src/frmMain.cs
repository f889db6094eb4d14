/*
 * Drives the main window: it restores and saves named configurations, fills the controls from
 * Helper.Configuration, and starts data retrieval on a background worker chosen by the screen
 * mode. Two export workers do the heavy work off the UI thread. One sends the current batch to
 * MYOB and then updates the batch in VelriRen with the GL entry record IDs. The other posts
 * invoice paid amounts from MYOB back to VelriRen. Each worker reports progress to pgbProgress and
 * hands a result object to its completion handler, which shows errors or summaries, resets row
 * images and disables exported rows. Helper.Configuration, _CurrentBatch, _ProgressProxy and
 * _LastInvoiceUpdateDateTo are shared across these steps.
 */
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Innovent.Framework.LicenseValidator;
using ProgressProxy = Innovent.Framework.ProgressProxy.ProgressProxy;
using ProgressUpdateEventArgs = Innovent.Framework.ProgressProxy.ProgressUpdateEventArgs;
using ProgressUpdateDelegate = Innovent.Framework.ProgressProxy.ProgressUpdateDelegate;
using BackgroundWorker = System.ComponentModel.BackgroundWorker;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Text;
using System.Windows.Forms;
using System.Linq;
using VelriRen.MyobLiveIntegration.BLL;
using VelriRen.MyobLiveIntegration.MYOBLive;
using VelriRen.MyobLiveIntegration.MYOBLive.Entities;
using MYOB.AccountRight.SDK.Contracts;
using VelriRen.MyobLiveIntegration.CW;
using VelriRen.MyobLiveIntegration.GUI.My;

namespace VelriRen.MyobLiveIntegration.GUI
{
    public partial class frmMain : System.Windows.Forms.Form
    {
        /// <summary>
        /// Copies the three export-option combo values (as strings) and the three include
        /// checkboxes into Helper.Configuration, then saves it under its own ConfigName.
        /// </summary>
        private void SaveCheckboxesToConfig()
        {
            Helper.Configuration.ExportInvoiceAs = Convert.ToString(cboInvoiceExportOptions.Value);
            Helper.Configuration.ExportExpenseAs = Convert.ToString(cboExpenseExportOptions.Value);
            Helper.Configuration.ExportInventoryAS = Convert.ToString(cboPurchaseExportOptions.Value);
            Helper.Configuration.IsIncludeInvoice = chkIncludeInvoices.Checked;
            Helper.Configuration.IsIncludeExpense = chkIncludeExpenses.Checked;
            Helper.Configuration.IsIncludeInventory = chkIncludeInventory.Checked;
            // InvoiceUpdateDateTo is overwritten only when _LastInvoiceUpdateDateTo has been set.
            // That happens only after a VelriRen export completes without error, so otherwise the
            // stored date is kept.
            if (DateTime.Compare(_LastInvoiceUpdateDateTo, DateTime.MinValue) != 0)
                Helper.Configuration.InvoiceUpdateDateTo = _LastInvoiceUpdateDateTo;
            Helper.SaveConfiguration(Helper.Configuration, Helper.Configuration.ConfigName);
        }
        /// <summary>
        /// Saves the active configuration first, then records its name as LastLoadedConfigName in
        /// the "Default" configuration.
        /// </summary>
        private void frmMain_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
            SaveCheckboxesToConfig();
            var activeConfigName = Helper.Configuration.ConfigName;
            var setting = Helper.LoadConfiguration("Default");
            setting.LastLoadedConfigName = activeConfigName;
            Helper.SaveConfiguration(setting, setting.ConfigName);
        }
        /// <summary>
        /// Sets up the form in this order: optional log-file prompt, configuration list, active
        /// configuration, image lists, control values and first retrieval, then the title with the
        /// company name.
        /// </summary>
        private void frmMain_Load(object sender, System.EventArgs e)
        {
            // set form title
            Text = string.Format("Velriren Integration for MYOB Live - v{0}", MyProject.Application.Info.Version.ToString());

            // Only in log mode with no path is the user asked for a file; cancelling the dialog
            // leaves _LogPath empty.
            if (_FormMode == MainFormModeEnum.Log && string.IsNullOrEmpty(_LogPath))
            {
                OpenFileDialog opf = new OpenFileDialog();
                opf.Title = "Select Log File to load";
                opf.InitialDirectory = @"C:\";
                opf.Filter = "All files (*.*)|*.*|All files (*.*)|*.*";
                // FilterIndex is 1-based, so 2 selects the second entry of the filter string.
                opf.FilterIndex = 2;
                opf.RestoreDirectory = true;
                if (opf.ShowDialog() == DialogResult.OK)
                {
                    _LogPath = opf.FileName;
                }
            }
            // The selector is hidden unless the license allows several configurations, but its
            // list is filled either way.
            tsCboConfigurationSelection.Visible = MyobLicenseDetail.IsMultiConfig;
            tsCboConfigurationSelection.ComboBox.DataSource = Helper.GetConfigNameList();
            // Helper.Configuration must already hold LastLoadedConfigName here; it is then
            // replaced by the configuration of that name.
            Helper.Configuration = Helper.LoadConfiguration(Helper.Configuration.LastLoadedConfigName);
            // build image lists for grid's structures
            BuildImageList();
            // Fills the controls and starts a retrieval before the selector index is set and
            // before _isnotscreenload becomes true.
            refreshmaingui();

            // FindString matches the first item that starts with the name, ignoring case; it
            // returns -1 when nothing matches, which leaves no item selected.
            tsCboConfigurationSelection.SelectedIndex = tsCboConfigurationSelection.FindString(Helper.Configuration.LastLoadedConfigName);
            _isnotscreenload = true;
            CheckForUpdates();
            // Called only after every initial value above has been set.
            AddEventHandlerForDDL();
            // set form title
            Text = string.Format("Velriren Integration for MYOB Live - v{0} - {1}", MyProject.Application.Info.Version.ToString(), Helper.Configuration.CompanyName);
        }
        /// <summary>
        /// Pushes Helper.Configuration into the controls and starts a data retrieval;
        /// _FormPopulating stays true while the values are being set.
        /// </summary>
        public void refreshmaingui()
        {
            _FormPopulating = true;
            PopulateInvoiceExportOption();
            PopulateExportSales();
            SetMyobLicenseWarning();
            // Payment terms are read only when invoices are included and payment terms are in use;
            // otherwise the list is cleared to null.
            if ((Helper.Configuration.IsIncludeInvoice) && (Helper.Configuration.IsUsePaymentTerm))
                Helper.Configuration.PaymentTermLists = Helper.ReadPaymentTermsFromConfig();
            else
                Helper.Configuration.PaymentTermLists = null;
            chkIncludeInvoices.Checked = Helper.Configuration.IsIncludeInvoice;
            chkIncludeExpenses.Checked = Helper.Configuration.IsIncludeExpense;
            chkIncludeInventory.Checked = Helper.Configuration.IsIncludeInventory;
            // With no stored end date, the range starts today; otherwise it starts the day after
            // the stored end, e.g. a stored end on the 10th gives a start on the 11th.
            if (DateTime.Compare(Helper.Configuration.InvoiceUpdateDateTo, DateTime.MinValue) == 0)
                dteInvoiceDateFrom.Value = DateAndTime.Today;
            else
            {
                dteInvoiceDateFrom.Value = Helper.Configuration.InvoiceUpdateDateTo.AddDays(1);
            }
            // The end date is the start date when the start is today or later, otherwise today, so
            // the end is never before the start.
            if (DateTime.Compare(dteInvoiceDateFrom.DateTime, DateAndTime.Today) >= 0)
                dteInvoiceDateTo.Value = dteInvoiceDateFrom.DateTime;
            else
                dteInvoiceDateTo.Value = DateAndTime.Today;
            // Same preparation as btnSearch_Click: wait cursor on, retrieve controls disabled, and
            // the three _IsCalledFrom... flags set before the retrieval starts.
            UseWaitCursor = true;
            EnableRetrieveDataControls(false);
            _IsCalledFromInvoiceExportAs = true;
            _IsCalledFromExpenseExportAs = true;
            _IsCalledFromInventoryExportAs = true;
            cboModule.SelectedIndex = 0;
            dteThruDate.DateTime = DateAndTime.Today;
            // RetrieveData only starts a background worker and returns, so _FormPopulating is
            // cleared while retrieval may still be running.
            RetrieveData();
            _FormPopulating = false;
            // set form title
            Text = string.Format("Velriren Integration for MYOB Live - v{0} - {1}", MyProject.Application.Info.Version.ToString(), Helper.Configuration.CompanyName);
           
        }

        /// <summary>
        /// Re-runs the retrieval with the current control values, without reloading the
        /// configuration.
        /// </summary>
        private void btnSearch_Click(object sender, System.EventArgs e)
        {
            UseWaitCursor = true;
            EnableRetrieveDataControls(false);
            _IsCalledFromInvoiceExportAs = true;
            _IsCalledFromExpenseExportAs = true;
            _IsCalledFromInventoryExportAs = true;
            RetrieveData();
        }

        private void cboExportSales_ValueChanged(object sender, System.EventArgs e)
        {
            // Every change to this combo writes the configuration again.
            UpdateConfigFile();
        }

        private void btnAbout_Click(object sender, System.EventArgs e)
        {
            using (frmAbout frmAbout = new frmAbout())
                frmAbout.ShowDialog();
        }

        private void btnVersion_Click(object sender, EventArgs e)
        {
            using (frmVersionHistory frmVersion = new frmVersionHistory())
                frmVersion.ShowDialog();
        }
        /// <summary>
        /// Reacts only to the btnExportStatus column. The active row's bound DataRowView is cast to
        /// the typed invoice row, and a dialog appears only when that row has an error message.
        /// </summary>
        private void grdInvoices_ClickCellButton(object sender, Infragistics.Win.UltraWinGrid.CellEventArgs e)
        {
            if (e.Cell.Column.Key == "btnExportStatus")
            {
                DataRowView dr = (DataRowView)grdInvoices.ActiveRow.ListObject;
                CW.PSAInvoice.TransactionRow ivcRow = (CW.PSAInvoice.TransactionRow)dr.Row;
                if (!string.IsNullOrEmpty(ivcRow.ErrorMessage))
                {
                    frmDisplayErrorMessage frmDEM = new frmDisplayErrorMessage(ivcRow.ErrorMessage);
                    // Prefixes the dialog's own title with the document number.
                    frmDEM.Text = "Invoice No." + ivcRow.DocumentNumber + " " +  frmDEM.Text;
                    frmDEM.ShowDialog();
                    // ShowDialog does not dispose the form when it closes, so it is disposed
                    // explicitly.
                    frmDEM.Dispose();
                }
            }
        }
        /// <summary>
        /// Same pattern as the invoice grid, for expense rows.
        /// </summary>
        private void grdExpenses_ClickCellButton(object sender, Infragistics.Win.UltraWinGrid.CellEventArgs e)
        {
            if (e.Cell.Column.Key == "btnExportStatus")
            {
                DataRowView dr = (DataRowView)grdExpenses.ActiveRow.ListObject;
                CW.PSAExpense.ExpenseTransactionRow expRow = (CW.PSAExpense.ExpenseTransactionRow)dr.Row;
                if (!string.IsNullOrEmpty(expRow.ErrorMessage))
                {
                    frmDisplayErrorMessage frmDEM = new frmDisplayErrorMessage(expRow.ErrorMessage);
                    frmDEM.Text = "Expense No." + expRow.DocumentNumber + " " + frmDEM.Text;
                    frmDEM.ShowDialog();
                    frmDEM.Dispose();
                }
            }
        }
        /// <summary>
        /// Same pattern for purchase rows, titled with the PO number.
        /// </summary>
        private void grdInventory_ClickCellButton(object sender, Infragistics.Win.UltraWinGrid.CellEventArgs e)
        {
            if (e.Cell.Column.Key == "btnExportStatus")
            {
                DataRowView dr = (DataRowView)grdInventory.ActiveRow.ListObject;
                CW.PSAInventory.PurchaseTransactionRow prcRow = (CW.PSAInventory.PurchaseTransactionRow)dr.Row;
                if (!string.IsNullOrEmpty(prcRow.ErrorMessage))
                {
                    frmDisplayErrorMessage frmDEM = new frmDisplayErrorMessage(prcRow.ErrorMessage);
                    frmDEM.Text = "PO No." + prcRow.DocumentNumber + " " + frmDEM.Text;
                    frmDEM.ShowDialog();
                    frmDEM.Dispose();
                }
            }
        }
        /// <summary>
        /// Same pattern for invoice-payment rows, which are Invoice.InvoiceRow items keyed by
        /// InvoiceNumber.
        /// </summary>
        private void grdInvoicePayments_ClickCellButton(object sender, Infragistics.Win.UltraWinGrid.CellEventArgs e)
        {
            if (e.Cell.Column.Key == "btnExportStatus")
            {
                DataRowView dr = (DataRowView)grdInvoicePayments.ActiveRow.ListObject;
                Invoice.InvoiceRow row = (Invoice.InvoiceRow)dr.Row;
                var errorMessage = row.ErrorMessage;
                if (!string.IsNullOrEmpty(errorMessage))
                {
                    frmDisplayErrorMessage frmDEM = new frmDisplayErrorMessage(errorMessage);
                    frmDEM.Text = "Invoice No." + row.InvoiceNumber + " " + frmDEM.Text;
                    frmDEM.ShowDialog();
                    frmDEM.Dispose();
                }
            }
        }

        /// <summary>
        /// Runs on the worker thread. It reloads the configuration named by _configname, exports
        /// _CurrentBatch to MYOB minus the excluded rows, and then, if any records succeeded,
        /// updates the GL batch in VelriRen. It returns both outcomes in an ExportToMYOBResult.
        /// </summary>
        private void bgwExportToMYOB_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            log4net.ILog Logger = log4net.LogManager.GetLogger("VelriRen.MyobIntegration.Core");

            Logger.InfoFormat("Export Data to Myob starts.");
            Configuration setting = Helper.LoadConfiguration(_configname);
            // Replaces the shared Helper.Configuration with the freshly loaded one for the rest of
            // the export.
            Helper.Configuration = setting;
            // The company file and library file are fetched before the try block and passed to
            // ExportToMyob.
            MyobCompanyFile cache = Helper.RetrieveCompanyFile(setting);
            CompanyFile library = Helper.RetrieveLibraryFile(setting,cache);
            // A ConfigurationException is passed on, so the completion handler shows it as e.Error.
            try
            {
                // Rows the user excluded in each grid are collected so the export skips them.
                ExportExclusions exclusions = new ExportExclusions();
                bgwExportToMYOB.ReportProgress(0, "Retrieving Data...");
                exclusions.Invoices = GetExcludedInvoiceRecord();
                exclusions.Expenses = GetExcludedExpenseRecord();
                exclusions.Purchases = GetExcludedPurchaseRecord();

                bgwExportToMYOB.ReportProgress(0, "Retrieving Data...");
                MyobExport export = new MyobExport(setting);
                // MyobExport progress is forwarded through ProgressEventHandler to this worker's
                // ReportProgress.
                export.ProgressUpdated += ProgressEventHandler;
                // The combo values are converted to integers and cast to the export option enums.
                ExportResult export_results = export.ExportToMyob(_CurrentBatch, exclusions,
                    (BLL.Enums.InvoiceExportOptions)Conversions.ToInteger(cboInvoiceExportOptions.Value),
                    (BLL.Enums.ExpenseExportOptions)Conversions.ToInteger(cboExpenseExportOptions.Value),
                    (BLL.Enums.PurchaseExportOptions)Conversions.ToInteger(cboPurchaseExportOptions.Value), cache, library, setting);
                bgwExportToMYOB.ReportProgress(100, "Updating Batch...");

                IWebRequestResult updateResult = null;

                // The batch is updated only when at least one record succeeded and GL entry record
                // IDs were found; otherwise updateResult stays null.
                if (export_results.SuccessRecords.Count > 0)
                {
                    Logger.InfoFormat("Export to MYOB success {0} records", export_results.SuccessRecords.Count);
                    List<string> glEntryRecord = new List<string>();
                    // Fills glEntryRecord from the successful export results.
                    GetInvoiceGLEntryRecIDMyobLive(export_results, ref glEntryRecord);
                    var requestEngine = new WebRequestEngine(Helper.GetWebRequestSettingsFromConfiguration(setting));
                    requestEngine.LoggerCore = log4net.LogManager.GetLogger("VelriRen.MyobIntegration.Core");
                    requestEngine.LoggerWriteXMLData = log4net.LogManager.GetLogger("VelriRen.MyobIntegration.WriteXMLData");

                    if (glEntryRecord.Count > 0)
                    {
                        Logger.Info("Update Batch starts.");
                        // Sends the GL batch ID, the three include flags and the collected record
                        // IDs to VelriRen.
                        updateResult = requestEngine.UpdateBatch("Other", Constants.VelriRenWebRequestParameter.GLBatchID, chkIncludeInvoices.Checked, chkIncludeExpenses.Checked, chkIncludeInventory.Checked, glEntryRecord);
                        Logger.InfoFormat("Update Batch Finish. {0}", updateResult.ErrorMessage);
                        // A failed batch update is shown only as progress text here; the
                        // completion handler raises the warning dialog.
                        if (updateResult.IsError)
                            bgwExportToMYOB.ReportProgress(100, updateResult.ErrorMessage);
                        else
                            bgwExportToMYOB.ReportProgress(100, "Updating Batch is completed...");
                    }
                }
                // BatchUpdateResult is null when no update was attempted, which the completion
                // handler tests for.
                ExportToMYOBResult result = new ExportToMYOBResult();
                result.MYOBResult = export_results;
                result.BatchUpdateResult = updateResult;
                e.Result = result;
            }
            catch (ConfigurationException)
            {
                throw;
            }
        }
        /// <summary>
        /// Forwards MyobExport progress (percent and message) to the worker, which raises
        /// ProgressChanged on the UI thread.
        /// </summary>
        private void ProgressEventHandler(object sender, MyobExport.ProgressEventArgs e)
        {
            bgwExportToMYOB.ReportProgress(e.Value, e.Message);
        }
        /// <summary>
        /// Shows the percent and message, e.g. 50 and "Retrieving Data..." gives "50% Retrieving
        /// Data..."; the percent must lie within the bar's range.
        /// </summary>
        private void bgwExportToMYOB_ProgressChanged(object sender, System.ComponentModel.ProgressChangedEventArgs e)
        {
            var message = Conversions.ToString(e.UserState);
            pgbProgress.Value = e.ProgressPercentage;
            pgbProgress.Text = Conversions.ToString(e.ProgressPercentage) + "% " + message;
        }
        /// <summary>
        /// Runs on the UI thread after the MYOB export. Errors show a dialog and return early. A
        /// result leads to reset row images, computed totals, error highlighting, the summary form
        /// and a warning if the batch update failed.
        /// </summary>
        private void bgwExportToMYOB_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            log4net.ILog Logger = log4net.LogManager.GetLogger("VelriRen.MyobIntegration.Core");
            EnableExportControls(true);

            // _ProgressProxy must be non-null here; it is detached and released whatever the
            // outcome.
            _ProgressProxy.ProgressUpdate -= ProgressHandler;
            _ProgressProxy = null;
            // On error the method returns here, after the wait cursor is reset; the totals are not
            // refreshed.
            if (e.Error != null)
            {
                UseWaitCursor = false;
                // License failures get their own dialog title; every other error uses a general
                // one.
                if (e.Error is Innovent.Framework.LicenseValidator.LicenseException)
                {
                    Innovent.Framework.DefaultExceptionHandler.ErrorDialog.Show(this, e.Error, "License Invalid", Innovent.Framework.DefaultExceptionHandler.ErrorDialogButtons.OKOnly, true);
                    return;
                }
                else
                {
                    Innovent.Framework.DefaultExceptionHandler.ErrorDialog.Show(this, e.Error, "An Error Has Occurred", Innovent.Framework.DefaultExceptionHandler.ErrorDialogButtons.OKOnly, true);
                    return;
                }
            }
            else if (e.Result != null)
            {
                // get all the sucessful items
                ExportToMYOBResult export_to_result = (ExportToMYOBResult)e.Result;
                ExportResult export_results = export_to_result.MYOBResult;
                // clear image lists
                ResetErrorRowToSuccess(_ApplicationImageList);
                // Totals are computed from the export results before the error rows are
                // highlighted.
                ExportSummaryAmounts exportResults = CalculateTotalAmountsExportedMyobLive(export_results);

                {
                    // Error rows are marked in the grids, and the count is shown in the progress
                    // bar text.
                    if (export_results.ErrorRecords.Count > 0)
                    {
                        StringBuilder builder = new StringBuilder();
                        Logger.InfoFormat("Myob returned {0} error records.", export_results.ErrorRecords.Count);
                        BuildTransactionErrors(export_results, _ApplicationImageList);
                        string message = string.Format("{0} errors were encountered exporting to MYOB.{1}Please review any transactions highlighted in red.", export_results.ErrorRecords.Count.ToString(), Environment.NewLine);                        
                        pgbProgress.Text = message;
                    }
                }

                var resultForm = new frmExportToMYOBResult();

                // Passes the batch ID, success and fail counts, amounts formatted to two decimals,
                // the include flags and the per-type logs to the summary form.
                resultForm.setFormData(_CurrentBatch.GLExportInfo.GLBatchID.ToString(),
                     exportResults.InvoiceNumberOfSuccess,
                     exportResults.InvoiceNumberOfFail,
                     FormatToCurrency(exportResults.InvoiceTotalAmountSuccess,2),
                     FormatToCurrency(exportResults.InvoiceTotalAmountFail,2),
                     exportResults.ExpenseNumberOfSuccess,
                     exportResults.ExpenseNumberOfFail,
                     FormatToCurrency(exportResults.ExpenseTotalAmountSuccess,2),
                     FormatToCurrency(exportResults.ExpenseTotalAmountFail,2),
                     exportResults.PurchaseNumberOfSuccess,
                     exportResults.PurchaseNumberOfFail,
                     FormatToCurrency(exportResults.PurchaseTotalAmountSuccess,2),
                     FormatToCurrency(exportResults.PurchaseTotalAmountFail,2),
                     chkIncludeInvoices.Checked,
                     chkIncludeExpenses.Checked,
                     chkIncludeInventory.Checked,
                     exportResults.InvoiceLog,
                     exportResults.ExpenseLog,
                     exportResults.PurchaseLog);

                resultForm.ShowDialog();
                IWebRequestResult batchResult = export_to_result.BatchUpdateResult;
                // Warns only when a batch update was attempted and failed; MYOB was already
                // updated, so some rows may wrongly still look unexported.
                if (batchResult != null && batchResult.IsError)
                {
                    MessageBox.Show(string.Format("Your MYOB file was updated, HOWEVER there was an error creating batch #{1} in VelriRen.{0}{0}VelriRen returned the following error: {2}{0}{0}Please be advised that as a result of this some transactions may still appear as not exported when they actually have. Please review if these transactions appear in your MYOB file to avoid duplication of information.", Environment.NewLine, _CurrentBatch.GLExportInfo.GLBatchID.ToString(), batchResult.ErrorMessage), "Error Updating the Batch in VelriRen", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                // Runs after the summary and warning dialogs have closed.
                DisableSuccessExportGridRow();
            }
            // Reached only without an error, including when the result is null.
            UseWaitCursor = false;
            EnableExportControls(true);
            // Totals are refreshed only on this path, never after an error.
            UpdateTotalAmountExport();
            Logger.InfoFormat("Export Data to Myob finish.");
        }

        /// <summary>
        /// Runs on the worker thread. For each MYOB invoice not excluded, it posts the paid amount
        /// and last payment date to VelriRen, and it marks failed items instead of stopping.
        /// </summary>
        private void bgwExportToCW_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            log4net.ILog Logger = log4net.LogManager.GetLogger("VelriRen.MyobIntegration.Core");

            Logger.InfoFormat("Export Data to Velriren starts.");

            Configuration Setting = Helper.LoadConfiguration(_configname);
            Helper.Configuration = Setting;
            // The request engine is built from the freshly loaded configuration and given the core
            // and XML-data loggers.
            var requestEngine = new WebRequestEngine(Helper.GetWebRequestSettingsFromConfiguration(Setting));
            requestEngine.LoggerCore = log4net.LogManager.GetLogger("VelriRen.MyobIntegration.Core");
            requestEngine.LoggerWriteXMLData = log4net.LogManager.GetLogger("VelriRen.MyobIntegration.WriteXMLData");
            requestEngine.LoggerCore.Info("UpdateInvoicePaidAmount starts.");

            List<Invoice.InvoiceRow> excluded = GetExcludedInvoicePaymentRecord();
            List<MyobImport.InvoiceExportItem> exportItems = new List<MyobImport.InvoiceExportItem>();
            foreach (Invoice.InvoiceRow row in _MYOBInvoices._Invoice.Rows)
            {
                // Rows whose InvoiceNumber exactly matches an excluded row are skipped.
                if (!excluded.Select(i => i.InvoiceNumber).ToList().Contains(row.InvoiceNumber))
                {
                    MyobImport.InvoiceExportItem item = new MyobImport.InvoiceExportItem();
                    item.InvoiceRow = row;
                    exportItems.Add(item);
                }
            }

            // With no items the loop never runs, so the percent formula never divides by zero.
            int total = exportItems.Count();
            int percentageCompleteProgress;
            int counter = 0;
            foreach (MyobImport.InvoiceExportItem item in exportItems)
            {
                counter += 1;
                // Integer percent, floored: the 3rd of 8 items gives 300 / 8 = 37.5, shown as 37.
                percentageCompleteProgress = Convert.ToInt32(Math.Floor(Conversion.Int((counter * 100) / (double)total)));
                bgwExportToCW.ReportProgress(percentageCompleteProgress, "Updating invoice payments...");
                string invoiceNumber;
                // The number sent to VelriRen may differ from the one shown, depending on
                // RemoveTrailingZeroes.
                if (Helper.Configuration.RemoveTrailingZeroes)
                    invoiceNumber = Helper.RemoveTrailingZeroes(item.InvoiceRow.InvoiceNumber);
                else
                    invoiceNumber = item.InvoiceRow.InvoiceNumber;
                // TotalToApply is sent as the paid amount together with LastPaymentDate.
                decimal paid = Convert.ToDecimal(item.InvoiceRow.TotalToApply);
                DateTime lastDate = item.InvoiceRow.LastPaymentDate;
                requestEngine.LoggerCore.InfoFormat("Updating paid amount for invoice # {0}.", invoiceNumber);
                // A failed call stores its message and exception on the item, and the loop
                // continues with the next invoice.
                var result = requestEngine.UpdateInvoicePaidAmount(invoiceNumber, paid, lastDate);
                if (result.IsError)
                {
                    item.FailedExport = true;
                    item.ErrorMessage = result.ErrorMessage;
                    item.ExportException = result.Exception;
                }
            }

            // Reports 100 even when the list was empty.
            bgwExportToCW.ReportProgress(100, "Updating invoice payments...");
            requestEngine.LoggerCore.Info("UpdateInvoicePaidAmount Finish.");
            // The result holds every attempted item, with failures flagged by FailedExport.
            e.Result = exportItems;
        }
        private void bgwExportToCW_ProgressChanged(object sender, System.ComponentModel.ProgressChangedEventArgs e)
        {
            var message = Conversions.ToString(e.UserState);
            pgbProgress.Value = e.ProgressPercentage;
            pgbProgress.Text = Conversions.ToString(e.ProgressPercentage) + "% " + message;
        }
        /// <summary>
        /// Runs on the UI thread after the paid-amount update. It shows errors, updates the tab
        /// state from the items, reports the number of failures or success, and then records the
        /// end date.
        /// </summary>
        private void bgwExportToCW_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            log4net.ILog Logger = log4net.LogManager.GetLogger("VelriRen.MyobIntegration.Core");
            EnableExportControls(true);

            _ProgressProxy.ProgressUpdate -= ProgressHandler;
            _ProgressProxy = null;
            if (e.Error != null)
            {
                UseWaitCursor = false;
                if (e.Error is Innovent.Framework.LicenseValidator.LicenseException)
                {
                    Innovent.Framework.DefaultExceptionHandler.ErrorDialog.Show(this, e.Error, "License Invalid", Innovent.Framework.DefaultExceptionHandler.ErrorDialogButtons.OKOnly, true);
                    return;
                }
                else
                {
                    Innovent.Framework.DefaultExceptionHandler.ErrorDialog.Show(this, e.Error, "An Error Has Occurred", Innovent.Framework.DefaultExceptionHandler.ErrorDialogButtons.OKOnly, true);
                    return;
                }
            }
            else if (e.Result != null)
            {
                List<MyobImport.InvoiceExportItem> exportItems = (List<MyobImport.InvoiceExportItem>)e.Result;
                // clear image lists
                ResetErrorRowToSuccess(_ApplicationImageList);
                // Called with all items, both failed and successful.
                SetTabState(exportItems);
                // Failures are the items flagged FailedExport by the worker.
                int numOfError = exportItems.Where(i => i.FailedExport == true).Count();
                if (numOfError > 0)
                {
                    Logger.InfoFormat("VelriRen returned {0} error records.", numOfError);
                    string message = string.Format("{0} errors were encountered exporting to VelriRen.{1}Please review any transactions highlighted in red.", numOfError.ToString(), Environment.NewLine);
                    MessageBox.Show(message, "Export To VelriRen", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    pgbProgress.Text = message;
                }
                else
                {
                    MessageBox.Show(string.Format("Export to VelriRen completed successfully."), "Export To VelriRen", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                // Runs after the summary message box has closed.
                DisableSuccessExportGridRow();
            }
            UseWaitCursor = false;
            EnableExportControls(true);
            Logger.InfoFormat("Export Data to VelriRen finish.");
            // Set only on the non-error path; SaveCheckboxesToConfig later stores it as
            // InvoiceUpdateDateTo, so the next refresh starts from the day after.
            _LastInvoiceUpdateDateTo = this.dteInvoiceDateTo.DateTime;
        }

        #region RetrieveData
        /// <summary>
        /// Chooses the retrieval worker by _ScreenMode. A busy worker is not restarted, because
        /// RunWorkerAsync throws when the worker is already running. Other modes start nothing.
        /// </summary>
        private void RetrieveData()
        {
            switch (_ScreenMode)
            {
                case ScreenModeEnum.VelrirenToMYOB:
                    if (!bgwRetrieveDataFromCW.IsBusy)
                    {
                        bgwRetrieveDataFromCW.RunWorkerAsync();
                    }
                    break;
                case ScreenModeEnum.MYOBToVelriren:
                    if (!bgwRetrieveDataFromMYOB.IsBusy)
                    {
                        bgwRetrieveDataFromMYOB.RunWorkerAsync();
                    }
                    break;
            }

        }
        #endregion
    }
}
