/*
 * Builds the configuration dialog in code. A tool strip chooses, adds and deletes stored
 * configurations. A tab control has pages for VelriRen, MYOB, sales, expenses, purchases, cards,
 * tax and other settings, and OK and Cancel sit at the bottom. Each page is a top-down panel made
 * by Page, and Field, Link, Combo, Options and Button each append one row to it, so rows appear in
 * the order they are created. The event handlers wired here are methods of the form's other part.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinTabControl;

namespace VelriRen.MyobLiveIntegration.GUI
{
    public partial class frmConfiguration
    {
        private IContainer components;
        private UltraTabControl utcConfiguration;
        private ToolStrip tsConfiguration;
        internal ToolStripComboBox cboConfigList;
        private ToolStripButton btnAddConfig, btnDeleteConfig, btnOpenConfig, btnHelp;
        internal Button btnOK, btnCancel, btnTestConnectionCW, btnCWError, btnCWErrorCopy, btnTestConnectionMyob, btnUpdateLicense, logOffCloudButton,
            btnMYOBError, btnMYOBErrorCopy, btnPaymentTerm, btnShowLogfile, btnOpenLogFolder, btnSoftwareUpdates;
        internal UltraTextEditor txtCWSite, txtCWCompanyID, txtCWUsername, txtCWPassword, txtCWPublicKey, txtCWPrivateKey, txtVelriRenConnectionResult,
            txtMYOBConnectionResult, txtInvoiceIdLookupMonths, txtMYOBTaxExemptCode, txtMYOBGSTTaxCode, txtMYOBTaxCodeWhenBought, txtMYOBTaxCodeWhenSold,
            txtSupplierCardPrefix, txtProjectNameDelima, txtJobNumberFormat, txtCategoryText;
        internal GroupBox gbAPI;
        internal RadioButton rdoAPIVersion1_0, rdoAPIVersion2_5;
        internal Label lblUsername, lblPassword, lblAPIWarning, networkAddressLabel, Label1;
        internal UltraLabel lblMYOBConnectionStatus;
        internal CheckBox useCloudCheckbox, specifyPortCheckbox, chkRemoveTrailingZeros, chkInvoiceIdLookup, chkIsBillReportable, chkIsUpdateMYOBCustomerCards,
            chkIsUpdateMYOBSupplierCard, chkIsUpdateMYOBEmployeeAsSupplierCard, chkIsUpdateMYOBItems, chkTruncateInvoiceNumber, chkTruncateItemDescription,
            chkIsAddMYOBCustomerCards, chkIsAddMYOBSupplierCards, chkIsAddMYOBEmployeeAsSupplierCards, chkIsAddMYOBItems, chkTruncateCardId, chkIsUsePaymentTerm,
            chkTruncatePurchaseNumber, chkDebugLogging, chkIsTaxProcurementFreight;
        internal TextEdit networkAddressTextbox, portNoTextbox, myobUsernameTextbox, myobPasswordTextbox;
        internal PictureBox networkAddressExplanationIcon;
        internal UltraComboEditor companyFileCombobox, cboExportSales, cboExportExpenses, cboExportPurchases, cboDeliveryStatus, cboExpenseDeliveryStatus,
            cboPurchaseDeliveryStatus, cboInvoiceExportOptions, cboExpenseExportOptions, cboPurchaseExportOptions, cboInvoiceDetailOption,
            cboTaxExpenseOptions, cboTaxPurchaseOptions;
        internal UltraOptionSet optProductID, optCategory, optPurchaseOrderDateOption;
        internal UltraNumericEditor uneTaxRate;
        internal ErrorProvider erpMYOBConnection;
        internal BackgroundWorker bgwMYOBTest;
        internal ToolTip configurationToolTipController;
        internal UltraTabPageControl UltraTabPageControl2;

        /// <summary>
        /// components is disposed only when disposing is true, that is, when Dispose is called
        /// rather than a finalizer; it owns the tool tip and the error provider.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
                components?.Dispose();
            base.Dispose(disposing);
        }

        private FlowLayoutPanel Page(string key, string text)
        {
            // WrapContents false keeps the rows in one column, and AutoScroll gives the page a
            // scroll bar when the rows outgrow it.
            var page = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, WrapContents = false, AutoScroll = true };
            utcConfiguration.Add(key, text).TabPage.Controls.Add(page);
            return page;
        }

        /// <summary>Adds a row of the page: a caption (when given) and the control.</summary>
        private static T Field<T>(Control page, string caption, T control, string text = null, int width = 200) where T : Control
        {
            // Each field gets its own row so that caption and control sit side by side. The
            // caption, when given, is the row's first control with a fixed width of 220, so
            // controls line up across rows. InitializeComponent relies on that position to find
            // networkAddressLabel.
            var row = new FlowLayoutPanel { AutoSize = true, WrapContents = false };
            if (caption != null)
                row.Controls.Add(new Label { Text = caption, Width = 220, TextAlign = ContentAlignment.MiddleLeft });
            control.Width = width;
            if (text != null) control.Text = text;
            row.Controls.Add(control);
            page.Controls.Add(row);
            return control;
        }

        private static void Link(Control page, string text, LinkLabelLinkClickedEventHandler handler)
        {
            Field(page, null, new LinkLabel(), text, 300).LinkClicked += handler;
        }

        private static UltraComboEditor Combo(Control page, string caption, params object[] valuesAndTexts)
        {
            var combo = Field(page, caption, new UltraComboEditor());
            // Arguments come in pairs, value then display text. "False", "One line per detail",
            // "True", "One line for the total" adds two items with values "False" and "True". With
            // no pairs the combo starts empty.
            for (int i = 0; i < valuesAndTexts.Length; i += 2)
                combo.Items.Add(valuesAndTexts[i], (string)valuesAndTexts[i + 1]);
            return combo;
        }

        private static UltraOptionSet Options(Control page, string caption, params string[] valuesAndTexts)
        {
            var options = Field(page, caption, new UltraOptionSet { Height = 30 }, null, 400);
            for (int i = 0; i < valuesAndTexts.Length; i += 2)
                options.Items.Add(valuesAndTexts[i], valuesAndTexts[i + 1]);
            return options;
        }

        private static Button Button(Control page, string text, EventHandler click)
        {
            var button = Field(page, null, new Button(), text, 160);
            button.Click += click;
            return button;
        }

        /// <summary>
        /// The user name and password boxes share their positions with the public and private key
        /// boxes and start hidden, so only one pair shows at a time. The tab control is added
        /// first, the bottom panel next and the tool strip last, so docking places the tool strip
        /// at the top and the bottom panel below before the tabs fill what remains.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            Text = "Configuration";
            ClientSize = new Size(760, 600);
            configurationToolTipController = new ToolTip(components);
            erpMYOBConnection = new ErrorProvider(components);
            bgwMYOBTest = new BackgroundWorker();
            bgwMYOBTest.DoWork += bgwMYOBTest_DoWork;
            bgwMYOBTest.RunWorkerCompleted += bgwMYOBTest_RunWorkerCompleted;

            cboConfigList = new ToolStripComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
            cboConfigList.SelectedIndexChanged += cboConfigList_SelectedIndexChanged;
            cboConfigList.DropDown += cboConfigList_DropDown;
            cboConfigList.Click += cboConfigList_Click;
            cboConfigList.TextChanged += cboConfigList_ValueChanged;
            btnAddConfig = new ToolStripButton("Add", null, btnAddConfig_Click);
            btnDeleteConfig = new ToolStripButton("Delete", null, btnDeleteConfig_Click);
            btnOpenConfig = new ToolStripButton("Open Configuration File", null, btnOpenConfig_Click);
            btnHelp = new ToolStripButton("Help", null, btnHelp_Click);
            tsConfiguration = new ToolStrip();
            tsConfiguration.Items.AddRange(new ToolStripItem[] { new ToolStripLabel("Configuration:"), cboConfigList, btnAddConfig, btnDeleteConfig, btnOpenConfig, btnHelp });

            utcConfiguration = new UltraTabControl { Dock = DockStyle.Fill };
            var page = Page("VelriRen", "VelriRen");
            txtCWSite = Field(page, "Site (host:port):", new UltraTextEditor());
            txtCWCompanyID = Field(page, "Company ID:", new UltraTextEditor());
            gbAPI = Field(page, null, new GroupBox { Height = 150 }, "API version", 520);
            rdoAPIVersion1_0 = new RadioButton { Text = "2.0 (Deprecated)", Location = new Point(10, 20), Width = 150 };
            rdoAPIVersion2_5 = new RadioButton { Text = "2.5 (New, must use)", Location = new Point(170, 20), Width = 170 };
            var lnlblAPIVersion = new LinkLabel { Text = "How to generate API keys", Location = new Point(350, 22), Width = 160 };
            lblAPIWarning = new Label { Text = "Version 2.0 is deprecated: use API keys.", Location = new Point(10, 45), Width = 400, Visible = false };
            lblUsername = new Label { Text = "Public Api Key:", Location = new Point(10, 75), Width = 120 };
            lblPassword = new Label { Text = "Private Api Key:", Location = new Point(10, 105), Width = 120 };
            txtCWUsername = new UltraTextEditor { Location = new Point(140, 72), Width = 250, Visible = false };
            txtCWPublicKey = new UltraTextEditor { Location = new Point(140, 72), Width = 250 };
            txtCWPassword = new UltraTextEditor { Location = new Point(140, 102), Width = 250, Visible = false, UseSystemPasswordChar = true };
            txtCWPrivateKey = new UltraTextEditor { Location = new Point(140, 102), Width = 250, UseSystemPasswordChar = true };
            gbAPI.Controls.AddRange(new Control[] { rdoAPIVersion1_0, rdoAPIVersion2_5, lnlblAPIVersion, lblAPIWarning, lblUsername, lblPassword, txtCWUsername, txtCWPublicKey, txtCWPassword, txtCWPrivateKey });
            rdoAPIVersion1_0.CheckedChanged += RadioButton_CheckedChanged;
            rdoAPIVersion2_5.CheckedChanged += RadioButton_CheckedChanged;
            lnlblAPIVersion.LinkClicked += lnlblAPIVersion_LinkClicked;
            foreach (var text in new[] { txtCWCompanyID, txtCWSite, txtCWUsername, txtCWPassword, txtCWPublicKey, txtCWPrivateKey })
                text.ValueChanged += txtCWCompanyID_ValueChanged;
            rdoAPIVersion2_5.CheckedChanged += txtCWCompanyID_ValueChanged;
            btnTestConnectionCW = Button(page, "Test Connection", btnTestConnectionCW_Click);
            txtVelriRenConnectionResult = Field(page, "Result:", new UltraTextEditor { ReadOnly = true }, null, 480);
            btnCWError = Button(page, "Search the error", btnCWError_Click);
            btnCWErrorCopy = Button(page, "Copy the error", btnCWErrorCopy_Click);

            page = Page("MYOB", "MYOB");
            UltraTabPageControl2 = utcConfiguration.Tabs["MYOB"].TabPage;
            UltraTabPageControl2.Paint += UltraTabPageControl2_Paint;
            useCloudCheckbox = Field(page, null, new CheckBox(), "Use MYOB AccountRight cloud");
            useCloudCheckbox.CheckedChanged += useCloudCheckbox_CheckedChanged;
            networkAddressTextbox = Field(page, "Library network address:", new TextEdit());
            networkAddressLabel = (Label)networkAddressTextbox.Parent.Controls[0];
            networkAddressExplanationIcon = Field(page, null, new PictureBox { Height = 16, BackColor = SystemColors.Info }, null, 16);
            networkAddressTextbox.EditValueChanging += networkAddressTextbox_EditValueChanging;
            networkAddressTextbox.Validating += networkAddressTextbox_Validating;
            networkAddressTextbox.Validated += networkAddressTextbox_Validated;
            specifyPortCheckbox = Field(page, null, new CheckBox(), "Specify a port");
            specifyPortCheckbox.CheckedChanged += specifyPortCheckbox_CheckedChanged;
            portNoTextbox = Field(page, "Port:", new TextEdit());
            portNoTextbox.EditValueChanging += portNoTextbox_EditValueChanging;
            portNoTextbox.Validating += portNoTextbox_Validating;
            portNoTextbox.Validated += portNoTextbox_Validated;
            companyFileCombobox = Field(page, "Company file:", new UltraComboEditor { ValueMember = "Id", DisplayMember = "Name" }, null, 300);
            companyFileCombobox.ValueChanged += companyFileCombobox_ValueChanged;
            myobUsernameTextbox = Field(page, "MYOB user name:", new TextEdit());
            myobUsernameTextbox.EditValueChanged += myobUsernameTextbox_EditValueChanged;
            myobPasswordTextbox = Field(page, "MYOB password:", new TextEdit { UseSystemPasswordChar = true });
            myobPasswordTextbox.EditValueChanged += myobPasswordTextbox_EditValueChanged;
            btnTestConnectionMyob = Button(page, "Test Connection", btnTestConnectionMyob_Click);
            btnUpdateLicense = Button(page, "Update License", btnUpdateLicense_Click);
            logOffCloudButton = Button(page, "Log off the cloud", logOffCloudButton_Click);
            txtMYOBConnectionResult = Field(page, "Result:", new UltraTextEditor { ReadOnly = true }, null, 480);
            lblMYOBConnectionStatus = Field(page, "Licence:", new UltraLabel(), null, 480);
            btnMYOBError = Button(page, "Search the error", btnMYOBError_Click);
            btnMYOBErrorCopy = Button(page, "Copy the error", btnMYOBErrorCopy_Click);

            page = Page("Sales", "Sales");
            cboExportSales = Combo(page, "Export sales as:");
            cboDeliveryStatus = Combo(page, "Delivery status:");
            Link(page, "Help on exporting sales", lnkExportSalesAsHelp_LinkClicked);
            cboInvoiceExportOptions = Combo(page, "Sale layout:");
            Link(page, "Help on layouts", lnkSaleLayoutHelp_LinkClicked);
            cboInvoiceDetailOption = Combo(page, "Invoice lines:", "False", "One line per detail", "True", "One line for the total");
            Link(page, "Help on invoice detail", lnkInvoiceDetailOptionHelp_LinkClicked);
            chkTruncateInvoiceNumber = Field(page, null, new CheckBox(), "Cut invoice numbers to 13 characters", 400);
            chkIsUsePaymentTerm = Field(page, null, new CheckBox(), "Use payment terms", 400);
            btnPaymentTerm = Field(page, null, new Button(), "Payment terms", 160);
            Link(page, "Help on payment terms", lnkPaymentTermsHelp_LinkClicked);
            chkRemoveTrailingZeros = Field(page, null, new CheckBox(), "Remove trailing zeroes from invoice numbers", 400);
            chkInvoiceIdLookup = Field(page, null, new CheckBox(), "Look up invoices of the last months only", 400);
            chkInvoiceIdLookup.CheckedChanged += chkInvoiceIdLookup_CheckedChanged;
            txtInvoiceIdLookupMonths = Field(page, "Months:", new UltraTextEditor(), null, 60);
            Link(page, "Help on invoice look-up", lnkInvoiceIdLookup_LinkClicked);

            page = Page("Expenses", "Expenses");
            cboExportExpenses = Combo(page, "Export expenses as:");
            cboExpenseDeliveryStatus = Combo(page, "Delivery status:");
            Link(page, "Help on exporting expenses", lnkExportExpensesAsHelp_LinkClicked);
            cboExpenseExportOptions = Combo(page, "Expense layout:");
            Link(page, "Help on layouts", lnkExpenseLayoutHelp_LinkClicked);

            page = Page("Purchases", "Purchases");
            cboExportPurchases = Combo(page, "Export purchases as:");
            cboPurchaseDeliveryStatus = Combo(page, "Delivery status:");
            Link(page, "Help on exporting purchases", lnkExportPurchasesAsHelp_LinkClicked);
            cboPurchaseExportOptions = Combo(page, "Purchase layout:");
            Link(page, "Help on layouts", lnkPurchaseLayoutHelp_LinkClicked);
            optPurchaseOrderDateOption = Options(page, "Date of the purchase:", "PurchaseDate", "Purchase date", "VendorInvoiceDate", "Vendor invoice date");
            chkTruncatePurchaseNumber = Field(page, null, new CheckBox(), "Cut purchase numbers to 13 characters", 400);
            chkIsBillReportable = Field(page, null, new CheckBox(), "Bills are reportable", 400);

            page = Page("Cards", "Cards and items");
            chkIsAddMYOBCustomerCards = Field(page, null, new CheckBox(), "Add missing customer cards", 400);
            chkIsUpdateMYOBCustomerCards = Field(page, null, new CheckBox(), "Update customer cards", 400);
            chkIsAddMYOBSupplierCards = Field(page, null, new CheckBox(), "Add missing supplier cards", 400);
            chkIsUpdateMYOBSupplierCard = Field(page, null, new CheckBox(), "Update supplier cards", 400);
            chkIsAddMYOBEmployeeAsSupplierCards = Field(page, null, new CheckBox(), "Add employees as supplier cards", 400);
            chkIsUpdateMYOBEmployeeAsSupplierCard = Field(page, null, new CheckBox(), "Update employees' supplier cards", 400);
            chkIsAddMYOBItems = Field(page, null, new CheckBox(), "Add missing items", 400);
            chkIsUpdateMYOBItems = Field(page, null, new CheckBox(), "Update items", 400);
            txtSupplierCardPrefix = Field(page, "Supplier card prefix:", new UltraTextEditor(), null, 80);
            chkTruncateCardId = Field(page, null, new CheckBox(), "Cut card IDs to 15 characters", 400);
            chkTruncateItemDescription = Field(page, null, new CheckBox(), "Cut line descriptions to 255 characters", 400);
            optProductID = Options(page, "Item number:", "ProductIDOnly", "Product ID", "ProductIDAndLocation", "Product ID and location");

            page = Page("Tax", "Tax");
            uneTaxRate = Field(page, "GST rate (%):", new UltraNumericEditor(), null, 80);
            cboTaxExpenseOptions = Combo(page, "Expense amounts:", "TaxInclusive", "Tax inclusive", "TaxExclusive", "Tax exclusive", "NoTax", "No tax");
            cboTaxPurchaseOptions = Combo(page, "Purchase amounts:", "TaxInclusive", "Tax inclusive", "TaxExclusive", "Tax exclusive", "NoTax", "No tax");
            cboTaxPurchaseOptions.ValueChanged += cboTaxPurchaseOptions_ValueChanged;
            chkIsTaxProcurementFreight = Field(page, null, new CheckBox(), "Freight is taxable", 400);
            Link(page, "Help on tax preferences", lnkTaxPreferencesHelp_LinkClicked);
            txtMYOBGSTTaxCode = Field(page, "GST tax code:", new UltraTextEditor(), null, 80);
            txtMYOBTaxExemptCode = Field(page, "Tax exempt code:", new UltraTextEditor(), null, 80);
            Link(page, "Help on tax codes of new items", lnkTaxCodeNewItemsHelp_LinkClicked);
            txtMYOBTaxCodeWhenSold = Field(page, "Tax code when sold:", new UltraTextEditor(), null, 80);
            txtMYOBTaxCodeWhenBought = Field(page, "Tax code when bought:", new UltraTextEditor(), null, 80);
            Link(page, "Help on tax codes of transactions", lnkTaxCodesForTransactionsHelp_LinkClicked);

            page = Page("Other", "Other");
            optCategory = Options(page, "Category:", "NoCategory", "No category", "UseWithText", "Use this category:");
            txtCategoryText = Field(page, "Category text:", new UltraTextEditor());
            Link(page, "Help on categories", lnkCategoriesHelp_LinkClicked);
            txtProjectNameDelima = Field(page, "Project name delimiter:", new UltraTextEditor(), null, 40);
            txtJobNumberFormat = Field(page, "Job number format:", new UltraTextEditor());
            Link(page, "Help on jobs", lnkJobHelp_LinkClicked);
            chkDebugLogging = Field(page, null, new CheckBox(), "Logging", 400);
            btnShowLogfile = Button(page, "Show the log file", btnShowLogfile_Click);
            btnOpenLogFolder = Button(page, "Open the log folder", btnOpenLogFolder_Click);
            btnSoftwareUpdates = Button(page, "Software Updates", btnSoftwareUpdates_Click_1);
            Label1 = Field(page, null, new Label(), "Changes take effect when you press OK.", 400);
            Label1.Click += Label1_Click;

            var bottom = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 40, FlowDirection = FlowDirection.RightToLeft };
            btnCancel = Field(bottom, null, new Button(), "Cancel", 90);
            btnOK = Field(bottom, null, new Button(), "OK", 90);
            btnCancel.Click += btnCancel_Click;
            btnOK.Click += btnOK_Click;

            Controls.Add(utcConfiguration);
            Controls.Add(bottom);
            Controls.Add(tsConfiguration);
            Load += frmConfiguration_Load;
        }
    }
}
