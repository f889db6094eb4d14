/*
 * Builds the main window in code: a tool strip, a top panel with the module chooser and two group
 * boxes placed at the same spot (one per direction), a bottom panel with bulk-row buttons, a total
 * label and a progress bar, and a tab control with one grid per tab. Place and Combo position a
 * control in its parent and add it there, and Grid creates a docked grid on a new tab and wires
 * its events. The constructor builds the controls first, then creates the import handler and reads
 * the last configuration name.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinTabControl;
using Infragistics.Win.UltraWinProgressBar;
using VelriRen.MyobLiveIntegration.BLL;

namespace VelriRen.MyobLiveIntegration.GUI
{
    public partial class frmMain
    {
        /// <summary>
        /// Owns the image list and the timer created with it, so Dispose releases them with the
        /// form.
        /// </summary>
        private IContainer components;
        private Infragistics.Win.Misc.UltraLabel _UltraLabel9;
        private UltraComboEditor _cboExportSales, _cboExportExpenses, _cboExportPurchases;
        private ToolStripButton _btnSoftwareUpdates;
        private wyDay.Controls.AutomaticUpdater _programUpdater;
        private System.Windows.Forms.Timer _UpdatesTimer;
        private Infragistics.Win.UltraWinDataSource.UltraDataSource _UltraDataSource2;
        private ToolStripComboBox _tsCboConfigurationSelection;

        private ToolStrip tsMain;
        private ToolStripButton btnConfiguration, btnUpdateLicense, btnAbout, btnVersion, btnHelp, btnQuit;
        private ToolStripLabel lblLicenseWarning;
        internal UltraComboEditor cboModule, cboInvoiceExportOptions, cboExpenseExportOptions, cboPurchaseExportOptions;
        internal UltraGroupBox ugbVelrirenToMYOB, ugbMYOBToVelriren;
        internal UltraDateTimeEditor dteThruDate, dteInvoiceDateFrom, dteInvoiceDateTo;
        internal CheckBox chkIncludeInvoices, chkIncludeExpenses, chkIncludeInventory;
        internal Button btnSearch, btnExport, btnExpandAll, btnCollapseAll, btnExcludeAll, btnExcludeNone;
        internal UltraTabControl utcMain;
        internal UltraGrid grdInvoices, grdExpenses, grdInventory, grdInvoicePayments;
        internal Label lblTotalExport;
        internal UltraProgressBar pgbProgress;
        internal BackgroundWorker bgwRetrieveDataFromCW, bgwRetrieveDataFromMYOB, bgwExportToMYOB, bgwExportToCW;

        public frmMain()
        {
            InitializeComponent();
            _MyHandler = new VelriRenImportHandler();
            _configname = Helper.Configuration.LastLoadedConfigName;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                components?.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Returns the control as its own type, so a call can place it and keep it in one line; a
        /// null text leaves the control's text unchanged.
        /// </summary>
        private static T Place<T>(Control parent, T control, int x, int y, int width, string text = null) where T : Control
        {
            control.Location = new Point(x, y);
            control.Width = width;
            if (text != null) control.Text = text;
            parent.Controls.Add(control);
            return control;
        }

        private UltraComboEditor Combo(Control parent, string name, int x, int y)
        {
            return Place(parent, new UltraComboEditor { Name = name }, x, y, 150);
        }

        private UltraGrid Grid(string key, string caption, EventHandler<CellEventArgs> clickCellButton, EventHandler<DoubleClickRowEventArgs> doubleClickRow)
        {
            // The grid is named grd plus the tab key, so the key "UnpostedExpenses" gives
            // grdUnpostedExpenses; a null double-click handler, as for payments, is left unwired.
            var grid = new UltraGrid { Dock = DockStyle.Fill, Name = "grd" + key };
            grid.ClickCellButton += clickCellButton;
            if (doubleClickRow != null) grid.DoubleClickRow += doubleClickRow;
            utcMain.Add(key, caption).TabPage.Controls.Add(grid);
            return grid;
        }

        /// <summary>
        /// The timer interval is 4 × 60 × 60 × 1000 = 14,400,000 ms, or four hours. The fill tab
        /// control is added first, so it docks last and takes only the space the tool strip and
        /// panels leave.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            _ApplicationImageList = new ImageList(components);
            Text = "Velriren Integration for MYOB Live";
            ClientSize = new Size(1000, 640);

            btnConfiguration = new ToolStripButton("Configuration", null, btnConfiguration_Click);
            btnUpdateLicense = new ToolStripButton("Update License", null, btnUpdateLicense_Click);
            btnSoftwareUpdates = new ToolStripButton("Software Updates");
            btnAbout = new ToolStripButton("About", null, btnAbout_Click);
            btnVersion = new ToolStripButton("Version", null, btnVersion_Click);
            btnHelp = new ToolStripButton("Help", null, btnHelp_Click);
            btnQuit = new ToolStripButton("Quit", null, btnQuit_Click);
            tsCboConfigurationSelection = new ToolStripComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
            lblLicenseWarning = new ToolStripLabel { ForeColor = Color.Red, Visible = false };
            tsMain = new ToolStrip();
            tsMain.Items.AddRange(new ToolStripItem[] { btnConfiguration, btnUpdateLicense, btnSoftwareUpdates, btnAbout, btnVersion, btnHelp, btnQuit, tsCboConfigurationSelection, lblLicenseWarning });

            var top = new Panel { Dock = DockStyle.Top, Height = 150 };
            cboModule = Combo(top, "cboModule", 10, 10);
            cboModule.Items.Add(0, "VelriRen to MYOB");
            cboModule.Items.Add(1, "MYOB to VelriRen");
            cboModule.ValueChanged += cboModule_ValueChanged;

            ugbVelrirenToMYOB = Place(top, new UltraGroupBox(), 170, 0, 820, "VelriRen to MYOB");
            ugbVelrirenToMYOB.Height = 140;
            Place(ugbVelrirenToMYOB, new Label(), 10, 22, 80, "Thru date:");
            dteThruDate = Place(ugbVelrirenToMYOB, new UltraDateTimeEditor(), 90, 20, 150);
            chkIncludeInvoices = Place(ugbVelrirenToMYOB, new CheckBox(), 10, 50, 150, "Include invoices");
            chkIncludeExpenses = Place(ugbVelrirenToMYOB, new CheckBox(), 10, 80, 150, "Include expenses");
            chkIncludeInventory = Place(ugbVelrirenToMYOB, new CheckBox(), 10, 110, 150, "Include purchases");
            // While refreshmaingui sets the boxes one by one from the configuration, their handlers would store the
            // boxes not yet set over the configuration, so they are held off then.
            chkIncludeInvoices.CheckedChanged += (s, e) => { if (!_FormPopulating) chkIncludeInvoices_CheckedChanged(s, e); };
            chkIncludeExpenses.CheckedChanged += (s, e) => { if (!_FormPopulating) chkIncludeExpenses_CheckedChanged(s, e); };
            chkIncludeInventory.CheckedChanged += (s, e) => { if (!_FormPopulating) chkIncludeInventory_CheckedChanged(s, e); };
            cboInvoiceExportOptions = Combo(ugbVelrirenToMYOB, "cboInvoiceExportOptions", 170, 50);
            cboExpenseExportOptions = Combo(ugbVelrirenToMYOB, "cboExpenseExportOptions", 170, 80);
            cboPurchaseExportOptions = Combo(ugbVelrirenToMYOB, "cboPurchaseExportOptions", 170, 110);
            UltraLabel9 = Place(ugbVelrirenToMYOB, new UltraLabel(), 330, 22, 150, "Export as:");
            cboExportSales = Combo(ugbVelrirenToMYOB, "cboExportSales", 330, 50);
            cboExportExpenses = Combo(ugbVelrirenToMYOB, "cboExportExpenses", 330, 80);
            cboExportPurchases = Combo(ugbVelrirenToMYOB, "cboExportPurchases", 330, 110);

            ugbMYOBToVelriren = Place(top, new UltraGroupBox(), 170, 0, 820, "MYOB to VelriRen");
            ugbMYOBToVelriren.Height = 140;
            Place(ugbMYOBToVelriren, new Label(), 10, 22, 80, "From:");
            dteInvoiceDateFrom = Place(ugbMYOBToVelriren, new UltraDateTimeEditor(), 90, 20, 150);
            Place(ugbMYOBToVelriren, new Label(), 10, 52, 80, "To:");
            dteInvoiceDateTo = Place(ugbMYOBToVelriren, new UltraDateTimeEditor(), 90, 50, 150);

            btnSearch = Place(top, new Button(), 10, 50, 150, "Retrieve");
            btnExport = Place(top, new Button(), 10, 80, 150, "Export");
            btnSearch.Click += btnSearch_Click;
            btnExport.Click += btnExport_Click;

            var bottom = new Panel { Dock = DockStyle.Bottom, Height = 60 };
            btnExpandAll = Place(bottom, new Button(), 10, 5, 100, "Expand All");
            btnCollapseAll = Place(bottom, new Button(), 115, 5, 100, "Collapse All");
            btnExcludeAll = Place(bottom, new Button(), 220, 5, 100, "Exclude All");
            btnExcludeNone = Place(bottom, new Button(), 325, 5, 100, "Exclude None");
            btnExpandAll.Click += btnExpandAll_Click;
            btnCollapseAll.Click += btnCollapseAll_Click;
            btnExcludeAll.Click += btnExcludeAll_Click;
            btnExcludeNone.Click += btnExcludeNone_Click;
            Place(bottom, new Label(), 600, 10, 150, "Total to export:");
            lblTotalExport = Place(bottom, new Label(), 750, 10, 200);
            pgbProgress = Place(bottom, new UltraProgressBar(), 10, 35, 980);
            pgbProgress.Height = 20;

            utcMain = new UltraTabControl { Dock = DockStyle.Fill };
            grdInvoices = Grid(TabKeyInvoices, "Unposted Invoices", grdInvoices_ClickCellButton, grdInvoices_DoubleClickRow);
            grdExpenses = Grid("UnpostedExpenses", "Unposted Expenses", grdExpenses_ClickCellButton, grdExpenses_DoubleClickRow);
            grdInventory = Grid(TabKeyInventory, "Unposted Inventory", grdInventory_ClickCellButton, grdInventory_DoubleClickRow);
            grdInvoicePayments = Grid("InvoicePayments", "Invoice Payments", grdInvoicePayments_ClickCellButton, null);

            bgwRetrieveDataFromCW = new BackgroundWorker();
            bgwRetrieveDataFromCW.DoWork += bgwRetrieveDataFromCW_DoWork;
            bgwRetrieveDataFromCW.RunWorkerCompleted += bgwRetrieveDataFromCW_RunWorkerCompleted;
            bgwRetrieveDataFromMYOB = new BackgroundWorker();
            bgwRetrieveDataFromMYOB.DoWork += bgwRetrieveDataFromMYOB_DoWork;
            bgwRetrieveDataFromMYOB.RunWorkerCompleted += bgwRetrieveDataFromMYOB_RunWorkerCompleted;
            bgwExportToMYOB = new BackgroundWorker { WorkerReportsProgress = true };
            bgwExportToMYOB.DoWork += bgwExportToMYOB_DoWork;
            bgwExportToMYOB.ProgressChanged += bgwExportToMYOB_ProgressChanged;
            bgwExportToMYOB.RunWorkerCompleted += bgwExportToMYOB_RunWorkerCompleted;
            bgwExportToCW = new BackgroundWorker { WorkerReportsProgress = true };
            bgwExportToCW.DoWork += bgwExportToCW_DoWork;
            bgwExportToCW.ProgressChanged += bgwExportToCW_ProgressChanged;
            bgwExportToCW.RunWorkerCompleted += bgwExportToCW_RunWorkerCompleted;

            programUpdater = new wyDay.Controls.AutomaticUpdater();
            UltraDataSource2 = new Infragistics.Win.UltraWinDataSource.UltraDataSource();
            UpdatesTimer = new System.Windows.Forms.Timer(components) { Interval = 4 * 60 * 60 * 1000, Enabled = true };

            Controls.Add(utcMain);
            Controls.Add(top);
            Controls.Add(bottom);
            Controls.Add(tsMain);
            Load += frmMain_Load;
            FormClosing += frmMain_FormClosing;
        }
    }
}
