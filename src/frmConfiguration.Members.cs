/*
 * Holds the configuration form's state and the handlers that test and save a configuration. The
 * form serves as the view of a CompanyFilePresenter: the presenter reads the library address from
 * the shared MyobCompanyFile and hands company files back through ShowCompanyFiles, possibly from
 * a worker thread. OK saves only once both connections count as tested and a company file is
 * chosen. The MYOB test runs on a BackgroundWorker that fills that same MyobCompanyFile.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Innovent.Framework.LicenseValidator;
using VelriRen.MyobLiveIntegration.BLL;
using VelriRen.MyobLiveIntegration.MYOBLive.Entities;
using VelriRen.MyobLiveIntegration.MYOBLive.Views;
using CompanyFileContract = MYOB.AccountRight.SDK.Contracts.CompanyFile;

namespace VelriRen.MyobLiveIntegration.GUI
{
    public partial class frmConfiguration
    {
        private readonly LicenseValidationMultiEntity<MyobSerialMulti> _licenseDetail;
        /// <summary>
        /// One instance for the form's life, read by the presenter through CompanyFile and filled
        /// in by each MYOB test.
        /// </summary>
        private readonly MyobCompanyFile _companyFile = new MyobCompanyFile();
        private readonly CompanyFilePresenter _presenter;
        private IList<CompanyFileContract> _allLibraryFiles;
        /// <summary>
        /// _IsReadConfig holds off cboConfigList_SelectedIndexChanged while a configuration is
        /// read; the two test flags gate btnOK_Click.
        /// </summary>
        private bool _IsReadConfig, _TestConnectionPassed, _TestCWConnectionPassed, _IsForceCheck, _IsNetworkAddressDirty;
        private bool _newconfig, _changedatasource, _IsLoadingCompanyFiles, _IsRefreshingSelectedCompanyFile;
        private object selected;

        public frmConfiguration(LicenseValidationMultiEntity<MyobSerialMulti> licenseDetail)
        {
            _licenseDetail = licenseDetail;
            _presenter = new CompanyFilePresenter(this);
            InitializeComponent();
        }

        public MyobCompanyFile CompanyFile
        {
            get { return _companyFile; }
        }

        public CompanyFileContract SelectedLibraryFile
        {
            get { return companyFileCombobox.SelectedItem?.ListObject as CompanyFileContract; }
        }

        /// <summary>Whether the library's address changed since the company files were listed.</summary>
        public bool IsDirty
        {
            get { return _IsNetworkAddressDirty; }
        }

        /// <summary>Lists the library's company files, choosing the one of the connection.</summary>
        public void ShowCompanyFiles(IList<CompanyFileContract> files, string error)
        {
            // The async load calls this from a worker; BeginInvoke reposts the call to the form's
            // thread and returns without waiting.
            if (InvokeRequired)
            {
                BeginInvoke(new Action(() => ShowCompanyFiles(files, error)));
                return;
            }
            _IsLoadingCompanyFiles = true;
            _allLibraryFiles = files;
            companyFileCombobox.DataSource = files.ToList();
            // Selects the connection's file by its id, through the combo's ValueMember "Id".
            companyFileCombobox.Value = CompanyFile.AccountRightLiveCompanyFileId;
            _IsNetworkAddressDirty = false;
            if (error != null)
                txtMYOBConnectionResult.Text = error;
            _IsLoadingCompanyFiles = false;
        }

        /// <summary>Opens on the configuration in use; a stored configuration counts as tested.</summary>
        private void frmConfiguration_Load(object sender, EventArgs e)
        {
            // The file list is emptied and both tests are marked passed before ReadConfig.
            // _IsReadConfig is set first so that selection changes raised while reading return
            // early.
            PopulateComboBox();
            _presenter.Initialise();
            _TestConnectionPassed = _TestCWConnectionPassed = true;
            _IsReadConfig = true;
            ReadConfig();
            // FindStringExact gives -1 when no entry matches; only a match after the first entry
            // changes the selection.
            int index = cboConfigList.FindStringExact(Helper.Configuration?.ConfigName ?? "Default");
            if (index > 0)
                cboConfigList.SelectedIndex = index;
        }

        /// <summary>Reads the chosen configuration, with the change handlers held off while it is read.</summary>
        private void cboConfigList_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_IsReadConfig)
                return;
            _IsReadConfig = true;
            _TestConnectionPassed = _TestCWConnectionPassed = true;
            cboConfigList_SelectionChanged(sender, e);
            _IsReadConfig = false;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // The checks run in order and only the first failure is reported: the delimiter, then
            // the VelriRen test, then the MYOB test or an unchosen company file.
            string missing = !IsValidProjectDelimiter(txtProjectNameDelima.Text) ? "The project name delimiter must be one character, not a letter or a number."
                : !_TestCWConnectionPassed ? "Please test the VelriRen connection before saving."
                : !_TestConnectionPassed || SelectedLibraryFile == null ? "Please test the MYOB connection before saving."
                : null;
            if (missing != null)
            {
                MessageBox.Show(missing, "Configuration", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }
            // The configuration named by the selected value, or "Default" when there is none, is
            // loaded and passed to SaveConfg before the dialog closes with OK.
            SaveConfg(Helper.LoadConfiguration(Convert.ToString(cboConfigList.ComboBox.SelectedValue ?? "Default"), ""));
            DialogResult = DialogResult.OK;
            Close();
        }

        private WebRequestSettings VelriRenSettingsOnForm()
        {
            // APIVersion is "2.5" when that radio button is checked and "1.0" otherwise; all four
            // credential fields are passed either way.
            return new WebRequestSettings
            {
                Site = txtCWSite.Text, CompanyID = txtCWCompanyID.Text, APIVersion = rdoAPIVersion2_5.Checked ? "2.5" : "1.0",
                UserName = txtCWUsername.Text, Password = txtCWPassword.Text, PublicKey = txtCWPublicKey.Text, PrivateKey = txtCWPrivateKey.Text,
            };
        }

        /// <summary>Signs in to VelriRen with the values on the form.</summary>
        private void TestCWConnectionConfiguration()
        {
            var result = new WebRequestEngine(VelriRenSettingsOnForm()).TestConnection();
            _TestCWConnectionPassed = !result.IsError;
            txtVelriRenConnectionResult.Text = result.IsError ? result.ErrorMessage : "The connection to VelriRen works.";
            txtVelriRenConnectionResult.Appearance.ForeColor = result.IsError ? Color.Red : Color.Green;
            // The error text is kept in the button's Tag, as an empty string when the test gave
            // none.
            btnCWError.Tag = result.ErrorMessage ?? string.Empty;
        }

        /// <summary>Opens the chosen company file with the values on the form, and asks for its licence.</summary>
        private void bgwMYOBTest_DoWork(object sender, DoWorkEventArgs e)
        {
            var library = SelectedLibraryFile;
            CompanyFile.MyobUsername = myobUsernameTextbox.Text;
            CompanyFile.MyobPassword = myobPasswordTextbox.Text;
            CompanyFile.UsingCloud = useCloudCheckbox.Checked;
            CompanyFile.LibraryServer = networkAddressTextbox.Text;
            // The typed port is used only when the box is checked and holds a positive number.
            // Checked with "8443" gives 8443, while unchecked, "abc", "0" or "-5" give 8080.
            CompanyFile.LibraryServerPort = specifyPortCheckbox.Checked && int.TryParse(portNoTextbox.Text, out int port) && port > 0 ? port : 8080;
            // With no company file chosen, the id and name are empty strings.
            var cfg = new BLL.Configuration { SelectedCompanyID = library?.Id.ToString() ?? string.Empty, CompanyName = library?.Name ?? string.Empty };
            e.Result = Helper.TestMYOBConnection(CompanyFile, cfg);
        }

        private void bgwMYOBTest_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // If DoWork threw, e.Error is set and reading e.Result would throw, so a result
            // carrying just the error message is built instead.
            var result = e.Error == null ? (Helper.MYOBTestResult)e.Result : new Helper.MYOBTestResult { Message = e.Error.Message };
            _TestConnectionPassed = result.Success;
            txtMYOBConnectionResult.Text = result.Message;
            txtMYOBConnectionResult.Appearance.ForeColor = result.Success ? Color.Green : Color.Red;
            btnMYOBError.Tag = result.Message;
            // The licence counts as valid only when the test returned a validation entity and that
            // entity reports IsValid.
            bool licensed = result.MyobLicenseValidationEntity != null && result.MyobLicenseValidationEntity.IsValid;
            lblMYOBConnectionStatus.Text = licensed ? "The licence is valid." : "The licence is not valid.";
            lblMYOBConnectionStatus.Appearance.ForeColor = licensed ? Color.Green : Color.Red;
            DisableMYOBTestConnectionControl(true);
            Cursor = Cursors.Default;
        }

        private void useCloudCheckbox_CheckedChanged(object sender, EventArgs e)
        {
            CompanyFile.UsingCloud = useCloudCheckbox.Checked;
            ShowLocalSettings(!useCloudCheckbox.Checked);
        }

        /// <summary>The file the core log is written to.</summary>
        private FileInfo GetLogfile()
        {
            // Looks for the log4net file appender named "CoreLogFile"; without one, the path falls
            // back to logs\VelriRenMyobIntegration.log under the application's base directory.
            var appender = log4net.LogManager.GetRepository().GetAppenders().OfType<log4net.Appender.FileAppender>().FirstOrDefault(a => a.Name == "CoreLogFile");
            return new FileInfo(appender?.File ?? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "logs", "VelriRenMyobIntegration.log"));
        }

        private void InvokeUpdateScreen()
        {
            if (!new wyDay.Controls.AutomaticUpdater().ForceCheckForUpdate())
                MessageBox.Show("No update is available: this is the latest version.", "Software Updates", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
    }
}
