using System;
using System.Windows.Forms;
using Infragistics.Win.UltraWinGrid;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.VisualBasic;

namespace VelriRen.MyobLiveIntegration.GUI
{
    public partial class frmMain : System.Windows.Forms.Form
    {
        private void bgwRetrieveDataFromCW_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            try
            {
                log4net.ILog Logger = log4net.LogManager.GetLogger("VelriRen.MyobIntegration.Core");

                // Cleared first so that only this retrieval's exceptions are collected.
                _MyHandler.ImportExceptions.Clear();

                // The three Include boxes decide which kinds are fetched, and each export option
                // combo value is read as an integer and cast to its enum.
                CW.Batch newBatch = _MyHandler.RetrieveDataFromCW(dteThruDate.DateTime, chkIncludeInvoices.Checked, chkIncludeExpenses.Checked, chkIncludeInventory.Checked, (BLL.Enums.InvoiceExportOptions)Conversions.ToInteger(cboInvoiceExportOptions.Value), (BLL.Enums.ExpenseExportOptions)Conversions.ToInteger(cboExpenseExportOptions.Value), (BLL.Enums.PurchaseExportOptions)Conversions.ToInteger(cboPurchaseExportOptions.Value), _LogPath, Logger, _configname);
                e.Result = newBatch;
            }
            catch (Exception ex)
            {
                // The dialog is shown here on the worker, and the exception is then rethrown so
                // that RunWorkerCompleted sees it in e.Error.
                using (frmDisplayConnectionErrorMessage _frmDisplayConnectionErrorMessage = new frmDisplayConnectionErrorMessage("Velriren Data/Connection Error has occured", ex.Message))
                    _frmDisplayConnectionErrorMessage.ShowDialog();
                throw ex;
            }
        }

        private void bgwRetrieveDataFromCW_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            // The message was already shown in DoWork, so only the cursor and controls are
            // restored. The grids, _CurrentBatch, the progress bar and the total keep their
            // earlier state.
            if (!Information.IsNothing(e.Error))
            {
                UseWaitCursor = false;
                EnableRetrieveDataControls(true);
                return;
            }
            var logger = log4net.LogManager.GetLogger("VelriRen.MyobIntegration.Core");

            // A Result that is an exception is shown and logged, and none of the grids are
            // changed.
            if (e.Result is Exception)
            {
                System.Windows.Forms.MessageBox.Show(string.Format("Error retrieving data from VelriRen. See details below.{0}{0}{1}", Environment.NewLine, ((Exception)e.Result).Message), "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                logger.InfoFormat("Retrieve Data finished with an error: {0}", ((Exception)e.Result).Message);
            }
            else if (e.Result.GetType() == typeof(CW.Batch))
            {
                var currentBatch = (CW.Batch)e.Result;

                try
                {
                    // Redrawing is held while the data source is replaced. The finally block
                    // always resumes it, even if binding or layout throws.
                    grdInvoices.SuspendRowSynchronization();
                    grdInvoices.BeginUpdate();

                    if (!Information.IsNothing(e.Result))
                    {
                        // With no invoice dataset, an empty one is bound so that rows from an
                        // earlier retrieval disappear.
                        if (currentBatch.InvoiceDataset == null)
                        {
                            CW.PSAInvoice emptyBatch = new CW.PSAInvoice();
                            grdInvoices.DataSource = emptyBatch;
                        }
                        else
                        {
                            grdInvoices.DataSource = currentBatch.InvoiceDataset.Transaction;
                            _IsCalledFromInvoiceExportAs = false;
                        }
                    }

                    // The layout only touches grids that have rows, so it is applied again after
                    // each grid is bound.
                    ChangeTransactionDetailLayout();
                }
                finally
                {
                    grdInvoices.ResumeRowSynchronization();
                    grdInvoices.EndUpdate();
                }

                try
                {
                    grdExpenses.SuspendRowSynchronization();
                    grdExpenses.BeginUpdate();
                    if (!Information.IsNothing(e.Result))
                    {
                        if (currentBatch.ExpenseDataset == null)
                        {
                            CW.PSAExpense emptyPSAExpense = new CW.PSAExpense();
                            grdExpenses.DataSource = emptyPSAExpense.ExpenseTransaction;
                        }
                        else
                        {
                            // If ExpenseTransaction is null, the grid keeps its previous source.
                            if (currentBatch.ExpenseDataset.ExpenseTransaction != null)
                                grdExpenses.DataSource = currentBatch.ExpenseDataset.ExpenseTransaction;

                            _IsCalledFromExpenseExportAs = false;
                        }
                    }

                    ChangeTransactionDetailLayout();
                }
                finally
                {
                    grdExpenses.ResumeRowSynchronization();
                    grdExpenses.EndUpdate();
                }

                try
                {
                    grdInventory.SuspendRowSynchronization();
                    grdInventory.BeginUpdate();

                    if (!Information.IsNothing(e.Result))
                    {
                        if (currentBatch.InventoryDataset == null)
                        {
                            CW.PSAInventory emptyPSAInventory = new CW.PSAInventory();
                            grdInventory.DataSource = emptyPSAInventory.PurchaseTransaction;
                        }
                        else
                        {
                            grdInventory.DataSource = currentBatch.InventoryDataset.PurchaseTransaction;
                            _IsCalledFromInventoryExportAs = false;
                        }
                    }

                    ChangeTransactionDetailLayout();
                }
                finally
                {
                    grdInventory.ResumeRowSynchronization();
                    grdInventory.EndUpdate();
                }

                // Set only after all three grids are bound. GridOf reads ExpenseDataset from this
                // batch when export results are matched to rows.
                _CurrentBatch = currentBatch;
                FormatResultsAfterRetrieving();

                logger.Info("Retrieve Data finish.");
            }

            pgbProgress.Value = 0;
            pgbProgress.Text = string.Empty;
            UseWaitCursor = false;
            EnableRetrieveDataControls(true);
            // In MYOB-to-VelriRen mode this shows the payment total instead.
            UpdateTotalAmountExport();
        }

        /// <summary>
        /// Order matters: the configuration is loaded, then the company file opened, the cloud
        /// token refreshed, the licence checked, and only then are invoices read. Any exception
        /// reaches RunWorkerCompleted as e.Error.
        /// </summary>
        private void bgwRetrieveDataFromMYOB_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            // Setup Configuration Information
            var configurationFile = BLL.Helper.LoadConfiguration(_configname, "");
            // This replaces the configuration the whole form uses, not just the one this worker
            // uses.
            BLL.Helper.Configuration = configurationFile;
            
            // Connect to MYOB
            MYOBLive.Entities.MyobCompanyFile myobCompanyFile = BLL.Helper.RetrieveCompanyFile(configurationFile);
            MYOB.AccountRight.SDK.Contracts.CompanyFile libraryFile = BLL.Helper.RetrieveLibraryFile(configurationFile, myobCompanyFile);
            
            if (configurationFile.UsingCloud)
            {
                // If you are using the cloud then we need to refresh the security token
                var cloudLoader = new MyobLiveIntegration.MYOBLive.Helpers.MyobNetLibraryLoader();
                // The token is refreshed before the key service is built from the company file, so
                // the service gets the new token data.
                myobCompanyFile.CloudTokenData = cloudLoader.RefreshCloudTokenData(myobCompanyFile.CloudTokenData);
                var oAuthKeyService = new MyobLiveIntegration.MYOBLive.Helpers.OAuthKeyService(myobCompanyFile);
                myobCompanyFile.OAuthKeyService = oAuthKeyService;
            }

            // Check our License
            var myobLicenseChecker = BLL.Helper.CreateLicenseValidator();
            string companyFileSerial = string.Empty;
            Innovent.Framework.LicenseValidator.LicenseValidationMultiEntity<Innovent.Framework.LicenseValidator.MyobSerialMulti> licenseResult;

            try
            {
                companyFileSerial = BLL.Helper.GetMYOBLiveSerialNumber(myobCompanyFile, libraryFile);
                // The licence key is the fixed prefix joined to the company file serial by a
                // comma.
                licenseResult = myobLicenseChecker.IsLicenseValid(new Innovent.Framework.LicenseValidator.MyobSerialMulti("CWiseMyobLive," + companyFileSerial), configurationFile);
            }
            catch (Exception ex)
            {
                // Any failure reading the serial or checking is wrapped as a LicenseException, so
                // the error dialog gets the "License Invalid" title.
                throw new Innovent.Framework.LicenseValidator.LicenseException("Unable to check your license with Fabrikam Ltd. You cannot perform an Export to MYOB until this problem is resolved. Please contact Fabrikam Ltd for more information.", ex);
            }

            // An invalid licence stops the worker before any data is imported.
            if (licenseResult.IsValid == false)
            {
                throw new Innovent.Framework.LicenseValidator.LicenseException("Your license with Fabrikam Ltd has expired. You cannot perform the Export function without a valid license. Please contact Fabrikam Ltd to renew your license.");
            }

            // If our license is valid then set up our environment and bring in our data
            Invoke(new Action(() => tsCboConfigurationSelection.Visible = licenseResult.IsMultiConfig));

            // Import Data from MYOB and pass back to our UI
            try
            {
                var importer = new BLL.MyobImport(configurationFile);
                // Only invoices between the two invoice date pickers are read.
                BLL.Invoice newBatch = importer.RetrieveInvoices(this.dteInvoiceDateFrom.DateTime, this.dteInvoiceDateTo.DateTime, myobCompanyFile, libraryFile);

                // The field is set on the worker thread, before the grid is bound on the UI
                // thread.
                _MYOBInvoices = newBatch;

                e.Result = newBatch;
            }
            catch (BLL.ConfigurationException)
            {
                throw;
            }
        }

        private void bgwRetrieveDataFromMYOB_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            if (!Information.IsNothing(e.Error))
            {
                UseWaitCursor = false;
                EnableRetrieveDataControls(true);
                // The grid keeps its earlier data after an error.
                Innovent.Framework.DefaultExceptionHandler.ErrorDialog.Show(this, e.Error, e.Error is Innovent.Framework.LicenseValidator.LicenseException ? "License Invalid" : "An Error Has Occurred", Innovent.Framework.DefaultExceptionHandler.ErrorDialogButtons.OKOnly, true);
                return;
            }

            var currentInvoices = (BLL.Invoice)e.Result;
            var logger = log4net.LogManager.GetLogger("VelriRen.MyobIntegration.Core");

            try
            {
                grdInvoicePayments.SuspendRowSynchronization();
                grdInvoicePayments.BeginUpdate();

                logger.Info("Fetch Payments to Export from MYOB");

                // A null result leaves the previous payments and total on screen.
                if (!Information.IsNothing(currentInvoices))
                {
                    logger.Info("Total count of transactions ready to export -" + currentInvoices._Invoice.Count.ToString());
                    grdInvoicePayments.DataSource = currentInvoices;
                    UpdateInvoicePaymentTotals();
                }
            }
            finally
            {
                grdInvoicePayments.ResumeRowSynchronization();
                grdInvoicePayments.EndUpdate();
            }
            
            FormatResultsAfterRetrieving();

            pgbProgress.Value = 0;
            pgbProgress.Text = string.Empty;
            UseWaitCursor = false;
            EnableRetrieveDataControls(true);

            logger.Info("Retrieve Data finish.");
        }

        /// <summary>
        /// Shows the item detail columns for item options and hides them for service options.
        /// Location shows only for item options with IsUseLocation on. Grids with no rows, and
        /// other option values, are left as they are.
        /// </summary>
        private void ChangeTransactionDetailLayout()
        {
            if (grdInvoices.Rows.Count > 0)
            {
                if (Conversions.ToInteger(cboInvoiceExportOptions.Value) == (int)BLL.Enums.InvoiceExportOptions.ItemSales)
                {
                    grdInvoices.DisplayLayout.Bands["Transaction_TransactionDetail"].Columns["ItemNumber"].Hidden = false;
                    grdInvoices.DisplayLayout.Bands["Transaction_TransactionDetail"].Columns["CostAccountNumber"].Hidden = false;
                    grdInvoices.DisplayLayout.Bands["Transaction_TransactionDetail"].Columns["InventoryAccountNumber"].Hidden = false;

                    if (BLL.Helper.Configuration.IsUseLocation == true)
                    {
                        grdInvoices.DisplayLayout.Bands["Transaction_TransactionDetail"].Columns["Location"].Hidden = false;
                    }
                    else
                    {
                        grdInvoices.DisplayLayout.Bands["Transaction_TransactionDetail"].Columns["Location"].Hidden = true;
                    }
                }
                else if (Conversions.ToInteger(cboInvoiceExportOptions.Value) == (int)BLL.Enums.InvoiceExportOptions.ServiceSales)
                {
                    grdInvoices.DisplayLayout.Bands["Transaction_TransactionDetail"].Columns["ItemNumber"].Hidden = true;
                    grdInvoices.DisplayLayout.Bands["Transaction_TransactionDetail"].Columns["CostAccountNumber"].Hidden = true;
                    grdInvoices.DisplayLayout.Bands["Transaction_TransactionDetail"].Columns["InventoryAccountNumber"].Hidden = true;
                    grdInvoices.DisplayLayout.Bands["Transaction_TransactionDetail"].Columns["Location"].Hidden = true;
                }
            }

            if (grdExpenses.Rows.Count > 0)
            {
                // No option for expenses
            }

            if (grdInventory.Rows.Count > 0)
            {
                if (Conversions.ToInteger(cboPurchaseExportOptions.Value) == (int)BLL.Enums.PurchaseExportOptions.ItemPurchases)
                {
                    grdInventory.DisplayLayout.Bands["PurchaseTransaction_PurchaseDetail"].Columns["ItemNumber"].Hidden = false;
                    grdInventory.DisplayLayout.Bands["PurchaseTransaction_PurchaseDetail"].Columns["AccountNumber"].Hidden = false;
                    grdInventory.DisplayLayout.Bands["PurchaseTransaction_PurchaseDetail"].Columns["CostAccountNumber"].Hidden = false;
                    grdInventory.DisplayLayout.Bands["PurchaseTransaction_PurchaseDetail"].Columns["InventoryAccountNumber"].Hidden = false;

                    if (BLL.Helper.Configuration.IsUseLocation == true)
                    {
                        grdInventory.DisplayLayout.Bands["PurchaseTransaction_PurchaseDetail"].Columns["Location"].Hidden = false;
                    }
                    else
                    {
                        grdInventory.DisplayLayout.Bands["PurchaseTransaction_PurchaseDetail"].Columns["Location"].Hidden = true;
                    }


                }
                else if (Conversions.ToInteger(cboPurchaseExportOptions.Value) == (int)BLL.Enums.PurchaseExportOptions.ServicePurchases)
                {
                    grdInventory.DisplayLayout.Bands["PurchaseTransaction_PurchaseDetail"].Columns["ItemNumber"].Hidden = true;
                    // Service purchases still show CostAccountNumber while AccountNumber is
                    // hidden.
                    grdInventory.DisplayLayout.Bands["PurchaseTransaction_PurchaseDetail"].Columns["CostAccountNumber"].Hidden = false;
                    grdInventory.DisplayLayout.Bands["PurchaseTransaction_PurchaseDetail"].Columns["AccountNumber"].Hidden = true;
                    grdInventory.DisplayLayout.Bands["PurchaseTransaction_PurchaseDetail"].Columns["InventoryAccountNumber"].Hidden = true;
                    grdInventory.DisplayLayout.Bands["PurchaseTransaction_PurchaseDetail"].Columns["Location"].Hidden = true;
                }
            }
        }

        /// <summary>
        /// Returns the rows not to export: all of them when invoices are not included, otherwise
        /// those ticked Exclude or with Exclude disabled. Because of the disabled check, a row
        /// already exported is never sent again.
        /// </summary>
        private System.Collections.Generic.List<CW.PSAInvoice.TransactionRow> GetExcludedInvoiceRecord()
        {
            var erroredOutTransactionArray = new System.Collections.Generic.List<CW.PSAInvoice.TransactionRow>();

            foreach (UltraGridRow currentRecord in grdInvoices.Rows)
            {
                var currentRow = (System.Data.DataRowView)currentRecord.ListObject;
                var currentTransactionRow = (CW.PSAInvoice.TransactionRow)currentRow.Row;

                if (chkIncludeInvoices.Checked == false)
                {
                    erroredOutTransactionArray.Add(currentTransactionRow);
                }
                else if (Convert.ToBoolean(currentRecord.Cells["Exclude"].Value) || currentRecord.Cells["Exclude"].Activation == Activation.Disabled)
                {
                    erroredOutTransactionArray.Add(currentTransactionRow);
                }
            }

            return erroredOutTransactionArray;
        }

        private System.Collections.Generic.List<CW.PSAExpense.ExpenseTransactionRow> GetExcludedExpenseRecord()
        {
            var erroredOutTransactionArray = new System.Collections.Generic.List<CW.PSAExpense.ExpenseTransactionRow>();

            foreach (UltraGridRow currentRecord in grdExpenses.Rows)
            {
                var currentRow = (System.Data.DataRowView)currentRecord.ListObject;
                var currentTransactionRow = (CW.PSAExpense.ExpenseTransactionRow)currentRow.Row;

                if (chkIncludeExpenses.Checked == false)
                {
                    erroredOutTransactionArray.Add(currentTransactionRow);
                }
                else if (Convert.ToBoolean(currentRecord.Cells["Exclude"].Value) || currentRecord.Cells["Exclude"].Activation == Activation.Disabled)
                {
                    erroredOutTransactionArray.Add(currentTransactionRow);
                }
            }

            return erroredOutTransactionArray;
        }

        private System.Collections.Generic.List<CW.PSAInventory.PurchaseTransactionRow> GetExcludedPurchaseRecord()
        {
            var erroredOutTransactionArray = new System.Collections.Generic.List<CW.PSAInventory.PurchaseTransactionRow>();

            foreach (UltraGridRow currentRecord in grdInventory.Rows)
            {
                var currentRow = (System.Data.DataRowView)currentRecord.ListObject;
                var currentTransactionRow = (CW.PSAInventory.PurchaseTransactionRow)currentRow.Row;

                if (chkIncludeInventory.Checked == false)
                {
                    erroredOutTransactionArray.Add(currentTransactionRow);
                }
                else if (Convert.ToBoolean(currentRecord.Cells["Exclude"].Value) || currentRecord.Cells["Exclude"].Activation == Activation.Disabled)
                {
                    erroredOutTransactionArray.Add(currentTransactionRow);
                }
            }

            return erroredOutTransactionArray;
        }

        /// <summary>
        /// Payments have no Include box, so only Exclude, ticked or disabled, leaves a row out.
        /// </summary>
        private System.Collections.Generic.List<BLL.Invoice.InvoiceRow> GetExcludedInvoicePaymentRecord()
        {
            var erroredOutTransactionArray = new System.Collections.Generic.List<BLL.Invoice.InvoiceRow>();

            foreach (UltraGridRow currentRecord in grdInvoicePayments.Rows)
            {
                var currentRow = (System.Data.DataRowView)currentRecord.ListObject;
                var currentTransactionRow = (BLL.Invoice.InvoiceRow)currentRow.Row;

                // If we are excluding it for our cycle then add it to the erroredOutTransactionArray
                if (Convert.ToBoolean(currentRecord.Cells["Exclude"].Value) || currentRecord.Cells["Exclude"].Activation == Activation.Disabled)
                {
                    erroredOutTransactionArray.Add(currentTransactionRow);
                }
            }

            return erroredOutTransactionArray;
        }

        /// <summary>
        /// Locks rows whose ExportStatus is "Success". The disabled Exclude cell is what later
        /// makes totals and exports skip them.
        /// </summary>
        private void DisableSuccessExportGridRow()
        {
            switch (_ScreenMode)
            {
                case ScreenModeEnum.VelrirenToMYOB:

                    foreach (UltraGridRow currentRecord in grdInvoices.Rows)
                    {
                        if (currentRecord.Cells["ExportStatus"].Value.ToString() == "Success")
                        {
                            currentRecord.Cells["Exclude"].Activation = Activation.Disabled;
                            currentRecord.Cells["CompanyName"].Activation = Activation.Disabled;
                            currentRecord.Cells["CompanyAccountNumber"].Activation = Activation.Disabled;
                            currentRecord.Cells["DocumentNumber"].Activation = Activation.Disabled;
                            currentRecord.Cells["DocumentDate"].Activation = Activation.Disabled;
                            currentRecord.Cells["Total"].Activation = Activation.Disabled;
                            // NoEdit rather than Disabled, so the status cells can still be
                            // activated but not edited.
                            currentRecord.Cells["ExportStatus"].Activation = Activation.NoEdit;
                            currentRecord.Cells["btnExportStatus"].Activation = Activation.NoEdit;

                            // Detail lines are locked along with their parent.
                            foreach (UltraGridRow ChildRow in currentRecord.ChildBands["Transaction_TransactionDetail"].Rows)
                            {
                                ChildRow.Activation = Activation.Disabled;
                            }
                        }
                    }

                    foreach (UltraGridRow currentRecord in grdExpenses.Rows)
                    {
                        if (currentRecord.Cells["ExportStatus"].Value.ToString() == "Success")
                        {
                            currentRecord.Cells["Exclude"].Activation = Activation.Disabled;
                            currentRecord.Cells["VendorName"].Activation = Activation.Disabled;
                            currentRecord.Cells["VendorTruncatedNumber"].Activation = Activation.Disabled;
                            currentRecord.Cells["DocumentNumber"].Activation = Activation.Disabled;
                            currentRecord.Cells["Memo"].Activation = Activation.Disabled;
                            currentRecord.Cells["DocumentDate"].Activation = Activation.Disabled;
                            currentRecord.Cells["Total"].Activation = Activation.Disabled;
                            currentRecord.Cells["ExportStatus"].Activation = Activation.NoEdit;
                            currentRecord.Cells["btnExportStatus"].Activation = Activation.NoEdit;

                            foreach (UltraGridRow ChildRow in currentRecord.ChildBands["ExpenseTransaction_ExpenseDetail"].Rows)
                            {
                                ChildRow.Activation = Activation.Disabled;
                            }
                        }
                    }

                    foreach (UltraGridRow currentRecord in grdInventory.Rows)
                    {
                        if (currentRecord.Cells["ExportStatus"].Value.ToString() == "Success")
                        {
                            currentRecord.Cells["Exclude"].Activation = Activation.Disabled;
                            currentRecord.Cells["VendorName"].Activation = Activation.Disabled;
                            currentRecord.Cells["VendorAccountNumber"].Activation = Activation.Disabled;
                            currentRecord.Cells["DocumentNumber"].Activation = Activation.Disabled;
                            currentRecord.Cells["PurchaseDate"].Activation = Activation.Disabled;
                            currentRecord.Cells["VendorInvoiceNumber"].Activation = Activation.Disabled;
                            currentRecord.Cells["VendorInvoiceDate"].Activation = Activation.Disabled;
                            currentRecord.Cells["Total"].Activation = Activation.Disabled;
                            currentRecord.Cells["ExportStatus"].Activation = Activation.NoEdit;
                            currentRecord.Cells["btnExportStatus"].Activation = Activation.NoEdit;

                            foreach (UltraGridRow ChildRow in currentRecord.ChildBands["PurchaseTransaction_PurchaseDetail"].Rows)
                            {
                                ChildRow.Activation = Activation.Disabled;
                            }
                        }
                    }
                    break;
                // In this mode only the payment grid is locked.
                case ScreenModeEnum.MYOBToVelriren:

                    foreach (UltraGridRow currentRecord in grdInvoicePayments.Rows)
                    {
                        if (currentRecord.Cells["ExportStatus"].Value.ToString() == "Success")
                        {
                            currentRecord.Cells["Exclude"].Activation = Activation.Disabled;
                            currentRecord.Cells["Company"].Activation = Activation.Disabled;
                            currentRecord.Cells["InvoiceNumber"].Activation = Activation.Disabled;
                            currentRecord.Cells["Date"].Activation = Activation.Disabled;
                            currentRecord.Cells["Total"].Activation = Activation.Disabled;
                            currentRecord.Cells["LastPaymentDate"].Activation = Activation.Disabled;
                            currentRecord.Cells["TotalPaid"].Activation = Activation.Disabled;
                            currentRecord.Cells["Outstanding"].Activation = Activation.Disabled;
                            currentRecord.Cells["ExportStatus"].Activation = Activation.NoEdit;
                            currentRecord.Cells["btnExportStatus"].Activation = Activation.NoEdit;
                            currentRecord.Cells["Credit"].Activation = Activation.Disabled;
                            currentRecord.Cells["TotalToApply"].Activation = Activation.Disabled;
                        }
                    }
                    break;
            }
        }
    }
}
