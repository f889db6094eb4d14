using System;
using System.Configuration;
using System.Linq;
using System.Windows.Forms;

namespace VelriRen.MyobLiveIntegration.GUI
{
    public partial class frmConfiguration : System.Windows.Forms.Form
    {
        #region "MYOB AccountRight Cloud neccessary code"

        /// <summary>
        /// show is true for a local library and false for the cloud. The port box needs both a
        /// local library and the specify-port tick; the log-off button appears only for the cloud.
        /// </summary>
        private void ShowLocalSettings(bool show)
        {
            this.networkAddressLabel.Visible = show;
            this.networkAddressTextbox.Visible = show;
            this.networkAddressExplanationIcon.Visible = show;
            this.specifyPortCheckbox.Visible = show;
            this.portNoTextbox.Visible = show ? this.specifyPortCheckbox.Checked : false;
            this.logOffCloudButton.Visible = !show;
        }

        private void specifyPortCheckbox_CheckedChanged(object sender, System.EventArgs e)
        {
            // Ticking moves the focus to the port box so the port can be typed at once.
            this.portNoTextbox.Visible = this.specifyPortCheckbox.Checked;
            if (this.specifyPortCheckbox.Checked)
            {
                this.portNoTextbox.Focus();
            }
        }

        private void portNoTextbox_EditValueChanging(object sender, DevExpress.XtraEditors.Controls.ChangingEventArgs e)
        {
            // Values written while a configuration is read are not user edits and leave the
            // address clean.
            if (_IsReadConfig)
                return;

            _IsNetworkAddressDirty = true;
        }

        private void portNoTextbox_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Empty, non-numeric or zero text, such as "", "abc" or "0", sets the connection's
            // port to 8080. Validation is never cancelled, the box keeps what was typed, and a
            // valid number is not written to the connection here.
            if (string.IsNullOrEmpty(this.portNoTextbox.Text) || !int.TryParse(this.portNoTextbox.Text, out int port) || port == 0)
            {
                CompanyFile.LibraryServerPort = 8080;
            }
        }

        private void portNoTextbox_Validated(object sender, System.EventArgs e)
        {
            // A real change invalidates the last connection test and reloads the library's files
            // in the background, except while _IsRefreshingSelectedCompanyFile is set by the copy
            // of a selected file.
            if (_IsReadConfig)
                return;
            if (this.IsDirty)
            {
                _TestConnectionPassed = false;

                if (!_IsRefreshingSelectedCompanyFile)
                {
                    _presenter.LoadFilesInLibraryAsync();
                }
            }
        }

        private void networkAddressTextbox_EditValueChanging(object sender, DevExpress.XtraEditors.Controls.ChangingEventArgs e)
        {
            // Same rule as the port box: only user edits mark the address dirty.
            if (_IsReadConfig)
                return;

            _IsNetworkAddressDirty = true;
        }

        private void networkAddressTextbox_Validating(object sender, System.EventArgs e)
        {
        }

        private void networkAddressTextbox_Validated(object sender, System.EventArgs e)
        {
            // Same steps as for the port box.
            if (_IsReadConfig)
                return;
            if (this.IsDirty)
            {
                _TestConnectionPassed = false;

                if (!_IsRefreshingSelectedCompanyFile)
                {
                    _presenter.LoadFilesInLibraryAsync();
                }
            }
        }

        /// <summary>
        /// Copies the chosen company file into CompanyFile. Changes made while a configuration is
        /// read, while the file list loads, or while a copy is under way are ignored, so filling
        /// the combo does not rewrite the connection.
        /// </summary>
        private void companyFileCombobox_ValueChanged(object sender, System.EventArgs e)
        {
            if (!_IsReadConfig)
            {
                if (_IsLoadingCompanyFiles)
                    return;
                if (_IsRefreshingSelectedCompanyFile)
                    return;

                _TestConnectionPassed = false;
                if (companyFileCombobox.SelectedItem == null)
                {
                    // With no selection the connection is reset but keeps the typed library
                    // address. The flag is set around the writes so that a Validated handler
                    // running meanwhile starts no reload.
                    _IsRefreshingSelectedCompanyFile = true;
                    CompanyFile.ResetValues();
                    CompanyFile.LibraryServer = networkAddressTextbox.Text;
                    _IsRefreshingSelectedCompanyFile = false;
                }
                else
                {
                    // We must ensure we get the actual list object (contract CompanyFile here) and not the display member list object. 
                    MYOB.AccountRight.SDK.Contracts.CompanyFile selectedCompanyFile = (MYOB.AccountRight.SDK.Contracts.CompanyFile)companyFileCombobox.SelectedItem.ListObject;
                    // An empty Id, or no loaded list to look it up in, is treated as no selection.
                    if (selectedCompanyFile == null || _allLibraryFiles == null || selectedCompanyFile.Id.Equals(System.Guid.Empty))
                    {
                        _IsRefreshingSelectedCompanyFile = true;
                        CompanyFile.ResetValues();
                        CompanyFile.LibraryServer = networkAddressTextbox.Text;
                        _IsRefreshingSelectedCompanyFile = false;
                    }
                    else
                    {
                        // The file is looked up in _allLibraryFiles by Id; an Id no longer in that
                        // list also counts as no selection.
                        var cf = _allLibraryFiles.Where(x=>x.Id == selectedCompanyFile.Id).FirstOrDefault();
                        if (cf == null)
                        {
                            _IsRefreshingSelectedCompanyFile = true;
                            CompanyFile.ResetValues();
                            CompanyFile.LibraryServer = networkAddressTextbox.Text;
                            _IsRefreshingSelectedCompanyFile = false;
                        }
                        else
                        {
                            _IsRefreshingSelectedCompanyFile = true;
                            // _IsReadConfig is also set so the edit handlers treat these writes as
                            // loaded values, not user edits.
                            _IsReadConfig = true;

                            CompanyFile.AccountRightLiveCompanyFileId = cf.Id;
                            CompanyFile.CompanyName = cf.Name;
                            CompanyFile.Scheme = cf.Uri.Scheme;
                            // A typed address wins over the host in the file's Uri, which is used
                            // only when the box is empty. The port, by contrast, always comes from
                            // the Uri.
                            if (!string.IsNullOrEmpty(networkAddressTextbox.Text))
                            {
                                CompanyFile.LibraryServer = networkAddressTextbox.Text;
                            }
                            else
                            {
                                CompanyFile.LibraryServer = cf.Uri.Host;
                            }
                            CompanyFile.LibraryServerPort = cf.Uri.Port;
                            CompanyFile.MyobApplicationPath = cf.Name;
                            CompanyFile.MyobCompanyFilePath = cf.Name;

                           
                            _IsReadConfig = false;
                            _IsRefreshingSelectedCompanyFile = false;
                        }
                    }
                }
            }
        }

        private void myobUsernameTextbox_EditValueChanged(object sender, System.EventArgs e)
        {
            if (_IsReadConfig)
                return;
            // Credential edits during a file-list load leave the connection test result as it is.
            if (!_IsLoadingCompanyFiles)
            {
                _TestConnectionPassed = false;
            }
        }

        private void myobPasswordTextbox_EditValueChanged(object sender, System.EventArgs e)
        {
            if (_IsReadConfig)
                return;
            if (!_IsLoadingCompanyFiles)
            {
                _TestConnectionPassed = false;
            }
        }

        private void logOffCloudButton_Click(object sender, System.EventArgs e)
        {
            LogOffCloud();
        }

        /// <summary>
        /// The tokens are cleared before the list and the connection are reset, and the cloud box
        /// is unticked last, so its CheckedChanged runs on an already reset connection.
        /// </summary>
        private void LogOffCloud()
        {
            var myobLibraryLoader = new VelriRen.MyobLiveIntegration.MYOBLive.Helpers.MyobNetLibraryLoader();
            myobLibraryLoader.LogOff();
            // The connection's stored tokens are dropped as well as the loader's.
            CompanyFile.CloudTokenData = null;

            _presenter.Initialise();
            this.companyFileCombobox.Clear();
            this.companyFileCombobox.DataSource = null;
            this.txtMYOBConnectionResult.Text = string.Empty;

            _IsRefreshingSelectedCompanyFile = true;
            CompanyFile.ResetValues();
            _IsRefreshingSelectedCompanyFile = false;
            useCloudCheckbox.Checked = false;
        }

        #endregion

        private void cboTaxPurchaseOptions_ValueChanged(System.Object sender, System.EventArgs e)
        {
            // The freight option is shown only when purchase amounts are tax inclusive or
            // exclusive, and hidden for NoTax.
            chkIsTaxProcurementFreight.Visible = cboTaxPurchaseOptions.Value.ToString().Equals("TaxInclusive") | cboTaxPurchaseOptions.Value.ToString().Equals("TaxExclusive");
        }

        private void lnkTaxPreferencesHelp_LinkClicked(System.Object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            System.Diagnostics.ProcessStartInfo sInfo = new System.Diagnostics.ProcessStartInfo("http://support.vendor.example/solution/articles/222232-tax-preferences");
            System.Diagnostics.Process.Start(sInfo);
        }
        private void lnkTaxCodeNewItemsHelp_LinkClicked(System.Object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            System.Diagnostics.ProcessStartInfo sInfo = new System.Diagnostics.ProcessStartInfo("http://support.vendor.example/solution/articles/222232-tax-preferences");
            System.Diagnostics.Process.Start(sInfo);
        }
        private void lnkTaxCodesForTransactionsHelp_LinkClicked(System.Object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            System.Diagnostics.ProcessStartInfo sInfo = new System.Diagnostics.ProcessStartInfo("http://support.vendor.example/solution/articles/222232-tax-preferences");
            System.Diagnostics.Process.Start(sInfo);
        }
        private void lnkPaymentTermsHelp_LinkClicked(System.Object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            System.Diagnostics.ProcessStartInfo sInfo = new System.Diagnostics.ProcessStartInfo("http://support.vendor.example/solution/articles/222402-payment-terms");
            System.Diagnostics.Process.Start(sInfo);
        }

        private void lnkCategoriesHelp_LinkClicked(System.Object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            System.Diagnostics.ProcessStartInfo sInfo = new System.Diagnostics.ProcessStartInfo("http://support.vendor.example/solution/articles/222231-myob-categories");
            System.Diagnostics.Process.Start(sInfo);
        }
        private void lnkJobHelp_LinkClicked(System.Object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            System.Diagnostics.ProcessStartInfo sInfo = new System.Diagnostics.ProcessStartInfo("http://support.vendor.example/solution/articles/222230-myob-jobs");
            System.Diagnostics.Process.Start(sInfo);
        }

        private void lnkExportSalesAsHelp_LinkClicked(System.Object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            System.Diagnostics.ProcessStartInfo sInfo = new System.Diagnostics.ProcessStartInfo("http://support.vendor.example/solution/articles/222228-document-status-for-exported-sales-and-purchases-invoice-bill-quote-order");
            System.Diagnostics.Process.Start(sInfo);
        }
        private void lnkExportExpensesAsHelp_LinkClicked(System.Object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            System.Diagnostics.ProcessStartInfo sInfo = new System.Diagnostics.ProcessStartInfo("http://support.vendor.example/solution/articles/222228-document-status-for-exported-sales-and-purchases-invoice-bill-quote-order");
            System.Diagnostics.Process.Start(sInfo);
        }
        private void lnkExportPurchasesAsHelp_LinkClicked(System.Object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            System.Diagnostics.ProcessStartInfo sInfo = new System.Diagnostics.ProcessStartInfo("http://support.vendor.example/solution/articles/222228-document-status-for-exported-sales-and-purchases-invoice-bill-quote-order");
            System.Diagnostics.Process.Start(sInfo);
        }

        private void lnkSaleLayoutHelp_LinkClicked(System.Object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            System.Diagnostics.ProcessStartInfo sInfo = new System.Diagnostics.ProcessStartInfo("http://support.vendor.example/solution/articles/222227-layout-options-for-sales-and-purchases-item-or-services");
            System.Diagnostics.Process.Start(sInfo);
        }
        private void lnkExpenseLayoutHelp_LinkClicked(System.Object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            System.Diagnostics.ProcessStartInfo sInfo = new System.Diagnostics.ProcessStartInfo("http://support.vendor.example/solution/articles/222227-layout-options-for-sales-and-purchases-item-or-services");
            System.Diagnostics.Process.Start(sInfo);
        }
        private void lnkPurchaseLayoutHelp_LinkClicked(System.Object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            System.Diagnostics.ProcessStartInfo sInfo = new System.Diagnostics.ProcessStartInfo("http://support.vendor.example/solution/articles/222227-layout-options-for-sales-and-purchases-item-or-services");
            System.Diagnostics.Process.Start(sInfo);
        }
        private void lnkInvoiceDetailOptionHelp_LinkClicked(System.Object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            System.Diagnostics.ProcessStartInfo sInfo = new System.Diagnostics.ProcessStartInfo("http://support.vendor.example/solution/articles/222261-level-of-detail-in-invoice-descriptions");
            System.Diagnostics.Process.Start(sInfo);
        }

        /// <summary>
        /// The layout is chosen by the sender's caption, not its Checked state, so these cases must
        /// match the captions set in InitializeComponent exactly; any other caption changes
        /// nothing. The key boxes share their place with the user name and password boxes, and only
        /// their visibility swaps.
        /// </summary>
        private void RadioButton_CheckedChanged(object sender, EventArgs e)
        {
            RadioButton rb = (RadioButton)sender;
            string version = rb.Text;

            switch (version)
            {
                case "2.0 (Deprecated)":

                    this.lblUsername.Text = "Username:";
                    this.lblPassword.Text = "Password:";
                    this.txtCWUsername.Visible = true;
                    this.txtCWPassword.Visible = true;
                    this.txtCWPublicKey.Visible = false;
                    this.txtCWPrivateKey.Visible = false;

                    this.gbAPI.BackColor = System.Drawing.Color.Coral;
                    this.lblAPIWarning.Visible = true;

                    break;
                case "2.5 (New, must use)":

                    this.lblUsername.Text = "Public Api Key:";
                    this.lblPassword.Text = "Private Api Key:";
                    this.txtCWUsername.Visible = false;
                    this.txtCWPassword.Visible = false;
                    this.txtCWPublicKey.Visible = true;
                    this.txtCWPrivateKey.Visible = true;

                    this.gbAPI.BackColor = System.Drawing.Color.Transparent;
                    this.lblAPIWarning.Visible = false;
                    break;
            }
        }

        private void lnlblAPIVersion_LinkClicked(System.Object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            var link = @"http://support.vendor.example/support/solutions/articles/237336-how-to-generate-velriren-api-keys";
            System.Diagnostics.Process.Start(link);
        }

        private void UltraTabPageControl2_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {

        }

        private void btnCWError_Click(object sender, System.EventArgs e)
        {
            // The button's Tag must hold the error text before a click; it is escaped so spaces
            // and symbols survive in the query string.
            var link = "http://support.vendor.example/support/search/solutions?term=" + Uri.EscapeDataString(btnCWError.Tag.ToString());
            System.Diagnostics.Process.Start(link);
        }
        private void btnMYOBError_Click(object sender, System.EventArgs e)
        {
            var link = "http://support.vendor.example/support/search/solutions?term=" + Uri.EscapeDataString(btnMYOBError.Tag.ToString());
            System.Diagnostics.Process.Start(link);
        }

        private void btnCWErrorCopy_Click(object sender, System.EventArgs e)
        {
            // Clipboard.SetText throws on an empty string, so an empty result clears the clipboard
            // instead.
            if (!(this.txtVelriRenConnectionResult.Text == string.Empty))
            {
                System.Windows.Forms.Clipboard.SetText(this.txtVelriRenConnectionResult.Text);
                System.Windows.Forms.MessageBox.Show("Copied to clipboard");
            }
            else
            {
                System.Windows.Forms.Clipboard.Clear();
            }
        }
        private void btnMYOBErrorCopy_Click(object sender, System.EventArgs e)
        {
            if (!(this.txtMYOBConnectionResult.Text == string.Empty))
            {
                System.Windows.Forms.Clipboard.SetText(this.txtMYOBConnectionResult.Text);
                System.Windows.Forms.MessageBox.Show("Copied to clipboard");
            }
            else
            {
                System.Windows.Forms.Clipboard.Clear();
            }
        }

        private void chkInvoiceIdLookup_CheckedChanged(System.Object sender, System.EventArgs e)
        {

        }

        private void lnkInvoiceIdLookup_LinkClicked(System.Object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            System.Diagnostics.ProcessStartInfo sInfo = new System.Diagnostics.ProcessStartInfo("http://support.vendor.example/support/solutions/articles/238845-invoice-id-look-up");
            System.Diagnostics.Process.Start(sInfo);
        }

        private void btnSoftwareUpdates_Click_1(object sender, System.EventArgs e)
        {
            InvokeUpdateScreen();
        }

        private void UltraComboEditor5_ValueChanged(object sender, System.EventArgs e)
        {

        }

        private void Label1_Click(object sender, System.EventArgs e)
        {

        }

        private void btnAddConfig_Click(object sender, System.EventArgs e)
        {
            // InputBox returns an empty string on Cancel as well as for an empty name, and both
            // stop here. A name already in the list is not checked and is added again.
            string newconfig = Microsoft.VisualBasic.Interaction.InputBox("Enter a name for the new Company File Configuration", "New Company File Configuration", "");
            if (newconfig == "")
                return;

            _newconfig = true;
            // _changedatasource keeps cboConfigList_SelectionChanged idle while the list is
            // rebound. The new name comes last, hence Count - 1. It is only listed, not saved, and
            // _newconfig marks it as unsaved.
            _changedatasource = true;
            cboConfigList.ComboBox.DataSource = null;
            var userConfigList = new System.Collections.Generic.List<string>();
            userConfigList.AddRange(BLL.Helper.GetConfigNameList());
            userConfigList.Add(newconfig);
            cboConfigList.ComboBox.DataSource = userConfigList;
            int configCount = cboConfigList.ComboBox.Items.Count;
            cboConfigList.ComboBox.SelectedIndex = configCount - 1;
            MessageBox.Show("The new Company File Configuration is now ready with all settings copied from the Default configuration. Make the necessary changes and save.");
            _changedatasource = false;

        }

        private void btnDeleteConfig_Click(object sender, System.EventArgs e)
        {
            try
            {
                // Any exception ends in the same message, whether it comes from having no
                // selection, from the delete, or from choosing the first entry of an empty list.
                if ((MessageBox.Show("Are you sure you want to delete " + cboConfigList.ComboBox.SelectedValue.ToString(), "Delete", MessageBoxButtons.YesNo) == DialogResult.Yes))
                {
                    BLL.Helper.DeleteConfig(cboConfigList.ComboBox.SelectedValue.ToString());
                    cboConfigList.ComboBox.DataSource = BLL.Helper.GetConfigNameList();
                    cboConfigList.ComboBox.SelectedIndex = 0;
                }
            }
            catch (Exception)
            {
                MessageBox.Show("Unable to delete config");
            }
        }

        /// <summary>
        /// While the list is rebound nothing happens. A saved configuration is read at once; after
        /// an unsaved new one the prompt appears only once, as _newconfig is cleared first.
        /// </summary>
        private void cboConfigList_SelectionChanged(object sender, System.EventArgs e)
        {
            if (_changedatasource)
                return;

            if (!_newconfig)
                ReadConfig(cboConfigList.ComboBox.SelectedValue.ToString());
            else
            {
                _newconfig = false;
                DialogResult result = MessageBox.Show("The new config is not saved,  do you want to save?", "Changing confirmation", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (result == (DialogResult.Yes))
                {
                    // Yes returns to the item that was selected when the list was opened, with the
                    // handler suppressed, and then saves.
                    _changedatasource = true;
                    cboConfigList.SelectedItem = selected;
                    var cfg = new BLL.Configuration();
                    SaveConfg(cfg);

                    _changedatasource = false;
                    _newconfig = false;
                }
                else
                {
                    _newconfig = false;
                    // No drops the unsaved name's state and reads the newly chosen configuration.
                    ReadConfig(cboConfigList.ComboBox.SelectedValue.ToString());
                }
            }
        }

        private void cboConfigList_ValueChanged(object sender, System.EventArgs e)
        {

        }

        private void btnOpenConfig_Click(object sender, System.EventArgs e)
        {
            // Only shows the path of the per-user roaming .config file; it does not open it.
            MessageBox.Show(ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.PerUserRoaming).FilePath);
        }

        private void cboConfigList_DropDown(object sender, System.EventArgs e)
        {
            // Remembers the selection before the user picks, so a Yes on the save prompt can
            // return to it.
            selected = cboConfigList.SelectedItem;
        }

        private void cboConfigList_Click(object sender, System.EventArgs e)
        {

        }
    }
}
