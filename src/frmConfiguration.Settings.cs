using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.VisualBasic.CompilerServices;
using System;
using VelriRen.MyobLiveIntegration.BLL;
using VelriRen.MyobLiveIntegration.MYOBLive;
using VelriRen.MyobLiveIntegration.MYOBLive.Entities;
using VelriRen.MyobLiveIntegration.MYOBLive.Views;

namespace VelriRen.MyobLiveIntegration.GUI
{
	public partial class frmConfiguration : Form, ICompanyFileView
	{
		
		/// <summary>
		/// Copies the whole form onto the configuration, saves it under its name, then makes it the
		/// current configuration. SelectedLibraryFile must not be null, which btnOK_Click checks
		/// first.
		/// </summary>
		private void SaveConfg(BLL.Configuration oConfiguration)
		{
			// With no names in the list, the configuration is saved as "Default".
			if (cboConfigList.ComboBox.Items.Count == 0)
			{
				oConfiguration.ConfigName = "Default";
			}
			else
			{
				oConfiguration.ConfigName = Convert.ToString(cboConfigList.ComboBox.SelectedValue);
			}
			oConfiguration.RemoveTrailingZeroes = chkRemoveTrailingZeros.Checked;
			oConfiguration.InvoiceLookup = chkInvoiceIdLookup.Checked;
			oConfiguration.BillIsReportable = chkIsBillReportable.Checked;
			
			//BILL-410
			oConfiguration.LookupPeriod = double.TryParse(txtInvoiceIdLookupMonths.Text, out double lookupPeriod) ? lookupPeriod : oConfiguration.LookupPeriod;
			oConfiguration.MYOBTaxExemptCode = txtMYOBTaxExemptCode.Text;
			// Saved as text. ReadConfig turns it back with Convert.ToDecimal, where null gives 0.
			oConfiguration.GSTTaxRate = Convert.ToString(uneTaxRate.Value);
			oConfiguration.TaxExpenseOption = Convert.ToString(cboTaxExpenseOptions.Value);
			oConfiguration.TaxPurchaseOption = Convert.ToString(cboTaxPurchaseOptions.Value);
			oConfiguration.IsTaxableProcurementFreight = chkIsTaxProcurementFreight.Checked;
			
			//BILL-338
			oConfiguration.MYOBGSTTaxCode = txtMYOBGSTTaxCode.Text;
			oConfiguration.MYOBTaxCodeWhenBought = txtMYOBTaxCodeWhenBought.Text;
			oConfiguration.MYOBTaxCodeWhenSold = txtMYOBTaxCodeWhenSold.Text;
			
			
			oConfiguration.ExportSalesAS = Convert.ToString(cboExportSales.Value);
			oConfiguration.InvoiceDeliveryStatus = Convert.ToString(cboDeliveryStatus.Value);
			oConfiguration.ExportInvoiceAs = Convert.ToString(cboInvoiceExportOptions.Value);
			
			oConfiguration.IsUpdatedMYOBCustomerCards = chkIsUpdateMYOBCustomerCards.Checked;
			oConfiguration.IsUpdateMYOBSupplierCards = chkIsUpdateMYOBSupplierCard.Checked;
			oConfiguration.IsUpdateMYOBEmployeeAsSupplierCards = chkIsUpdateMYOBEmployeeAsSupplierCard.Checked;
			oConfiguration.IsUpdateMYOBItems = chkIsUpdateMYOBItems.Checked;
			oConfiguration.TruncateInvoiceNumber = chkTruncateInvoiceNumber.Checked;
			oConfiguration.TruncateItemDescription = chkTruncateItemDescription.Checked;
			oConfiguration.InvoiceSummaryOnly = Convert.ToString(cboInvoiceDetailOption.Value);
			oConfiguration.IsAddMYOBCustomerCards = chkIsAddMYOBCustomerCards.Checked;
			oConfiguration.IsAddMYOBSupplierCards = chkIsAddMYOBSupplierCards.Checked;
			oConfiguration.IsAddMYOBEmployeeAsSupplierCards = chkIsAddMYOBEmployeeAsSupplierCards.Checked;
			oConfiguration.IsAddMYOBItemCard = chkIsAddMYOBItems.Checked;
			
			// BILL-329
			oConfiguration.SupplierCardPrefix = txtSupplierCardPrefix.Text;
			oConfiguration.IsTruncateCardId = chkTruncateCardId.Checked;
			
			
			//Configuration for Project References
			oConfiguration.ProjectNameDelimiter = txtProjectNameDelima.Text;
			oConfiguration.JobNumberFormat = txtJobNumberFormat.Text;
			//Configuration For ItemID'
			if (optProductID.Value == null)
			{
				// With no option chosen, "ProductIDOnly" is stored.
				oConfiguration.ItemID = "ProductIDOnly";
			}
			else
			{
				oConfiguration.ItemID = optProductID.Value.ToString();
			}
			
			oConfiguration.ExportServicePurchaseExpensesAs = Convert.ToString(cboExportExpenses.Value);
			oConfiguration.ExpenseServicePurchaseDeliveryStatus = Convert.ToString(cboExpenseDeliveryStatus.Value);
			oConfiguration.ExportExpenseAs = Convert.ToString(cboExpenseExportOptions.Value);
			
			oConfiguration.ExportPurchasesAS = Convert.ToString(cboExportPurchases.Value);
			oConfiguration.PurchaseDeliveryStatus = Convert.ToString(cboPurchaseDeliveryStatus.Value);
			oConfiguration.ExportInventoryAS = Convert.ToString(cboPurchaseExportOptions.Value);
			oConfiguration.IsUsePaymentTerm = chkIsUsePaymentTerm.Checked;
			oConfiguration.TruncatePurchaseNumber = chkTruncatePurchaseNumber.Checked;
			
			
			oConfiguration.UseCategory = optCategory.Value.ToString();
			// The category text is kept only for "UseWithText". Any other choice stores an empty
			// string, so old text does not remain.
			if (oConfiguration.UseCategory == "UseWithText")
			{
				oConfiguration.CategoryText = txtCategoryText.Text;
			}
			else
			{
				oConfiguration.CategoryText = string.Empty;
			}
			
			oConfiguration.VelriRenSite = txtCWSite.Text;
			oConfiguration.VelriRenCompanyID = txtCWCompanyID.Text;
			if (rdoAPIVersion2_5.Checked == true)
			{
				oConfiguration.VelriRenAPIVersion = "2.5";
			}
			else
			{
				oConfiguration.VelriRenAPIVersion = "1.0";
			}
			oConfiguration.VelriRenUserName = txtCWUsername.Text;
			oConfiguration.VelriRenPassword = txtCWPassword.Text;
			oConfiguration.VelriRenPublicAPIKey = txtCWPublicKey.Text;
			oConfiguration.VelriRenPrivateAPIKey = txtCWPrivateKey.Text;
			
			oConfiguration.PurchaseOrderDateOption = optPurchaseOrderDateOption.Value.ToString();
			
			oConfiguration.IsLoggingEnabled = this.chkDebugLogging.Checked;
			
			// The list is nulled before the save and filled only afterwards, so the object passed
			// to SaveConfiguration never carries it.
			oConfiguration.PaymentTermLists = null;
			
			
			if (!CompanyFile.UsingCloud)
			{
				// A local connection drops the cloud token, so every token field below gets its
				// empty form: "NULL", 0 or false.
				CompanyFile.CloudTokenData = null;
			}
			oConfiguration.CompanyFileId = CompanyFile.CompanyFileId;
			oConfiguration.CompanyName = SelectedLibraryFile.Name;
			oConfiguration.SelectedCompanyID = SelectedLibraryFile.Id.ToString();
			oConfiguration.MyobCompanyFilePath = SelectedLibraryFile.LibraryPath;
			oConfiguration.MyobApplicationPath = CompanyFile.MyobApplicationPath;
			// The version is always stored as 10, whatever the form shows.
			oConfiguration.MyobLiveVersion = 10;
			oConfiguration.MyobLiveUsername = CompanyFile.MyobUsername;
			oConfiguration.MyobLivePassword = CompanyFile.MyobPassword;
			oConfiguration.LibraryServer = CompanyFile.LibraryServer.Trim();
			oConfiguration.LibraryServerPort = Convert.ToString(CompanyFile.LibraryServerPort);
			// Guid.Empty is stored as the text "NULL". ReadConfig maps "NULL" back to Guid.Empty.
			oConfiguration.AccountRightLiveCompanyFileId = CompanyFile.AccountRightLiveCompanyFileId.Equals(Guid.Empty) ? "NULL" : CompanyFile.AccountRightLiveCompanyFileId.ToString();
			oConfiguration.UsingCloud = CompanyFile.UsingCloud;
			oConfiguration.CloudAccessToken = CompanyFile.CloudTokenData == null ? "NULL" : string.Format("{0}", CompanyFile.CloudTokenData.AccessToken);
			oConfiguration.CloudTokenExpiresIn = CompanyFile.CloudTokenData == null ? 0 : CompanyFile.CloudTokenData.ExpiresIn;
			// False both when there is no token and when the token has not expired.
			oConfiguration.CloudTokenHasExpired = CompanyFile.CloudTokenData?.HasExpired == true;
			// The received time is written as yyyy-MM-dd HH:mm:ss inside single quotes, and "NULL"
			// without quotes when there is no token.
			oConfiguration.CloudTokenReceivedTime = CompanyFile.CloudTokenData != null ? string.Format("'{0}'", CompanyFile.CloudTokenData.ReceivedTime.ToString("yyyy-MM-dd HH:mm:ss")) : "NULL";
			oConfiguration.CloudRefreshToken = CompanyFile.CloudTokenData == null ? "NULL" : string.Format("{0}", CompanyFile.CloudTokenData.RefreshToken);
			// Scope and token type are wrapped in single quotes, while the two tokens are stored
			// bare.
			oConfiguration.CloudTokenScope = CompanyFile.CloudTokenData == null ? "NULL" : string.Format("'{0}'", CompanyFile.CloudTokenData.Scope);
			oConfiguration.CloudTokenType = CompanyFile.CloudTokenData == null ? "NULL" : string.Format("'{0}'", CompanyFile.CloudTokenData.TokenType);


			Helper.SaveConfiguration(oConfiguration, oConfiguration.ConfigName);
			_newconfig = true;

			oConfiguration.PaymentTermLists = null;
			if (chkIsUsePaymentTerm.Checked == true)
			{
				oConfiguration.PaymentTermLists = Helper.ReadPaymentTermsFromConfig();
			}
			// The current configuration is replaced only after the save, with payment terms loaded
			// when they are in use.
			Helper.Configuration = oConfiguration;
		}
		private void btnTestConnectionMyob_Click(object sender, System.EventArgs e)
		{	
			Cursor = Cursors.WaitCursor;

			
			// The test buttons stay disabled until RunWorkerCompleted, so RunWorkerAsync is not
			// called while the worker is busy, which would throw.
			this.DisableMYOBTestConnectionControl(false);
			
			erpMYOBConnection.Clear();
			lblMYOBConnectionStatus.Appearance.ForeColor = Color.Black;
			txtMYOBConnectionResult.Appearance.ForeColor = Color.Black;
			DisableMYOBTestConnectionControl(false);

			_IsForceCheck = true;
			bgwMYOBTest.RunWorkerAsync();
		}
		
		/// <summary>
		/// Runs the same test as the MYOB test button. The cursor is not changed here, but
		/// completion sets it back to the default.
		/// </summary>
		private void btnUpdateLicense_Click(object sender, System.EventArgs e)
		{
			erpMYOBConnection.Clear();
			lblMYOBConnectionStatus.Appearance.ForeColor = Color.Black;
			txtMYOBConnectionResult.Appearance.ForeColor = Color.Black;
			
			DisableMYOBTestConnectionControl(false);

			_IsForceCheck = true;
			bgwMYOBTest.RunWorkerAsync();
		}
		
		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
			Close();
		}
		
		private void txtCWCompanyID_ValueChanged(object sender, System.EventArgs e)
		{
			//BILL-269
			if (! _IsReadConfig)
			{
				// Editing the company id outside ReadConfig requires a new test before OK will
				// save.
				_TestCWConnectionPassed = false;
			}
		}
		
		private void btnTestConnectionCW_Click(object sender, System.EventArgs e)
		{
			TestCWConnectionConfiguration();
		}
		
		/// <summary>
		/// True enables the buttons and false disables them.
		/// </summary>
		private void DisableMYOBTestConnectionControl(bool IsEnable)
		{
			btnUpdateLicense.Enabled = IsEnable;
			btnTestConnectionMyob.Enabled = IsEnable;
		}
		
		private void DisableCWTestConnectionControl(bool IsEnable)
		{
			btnTestConnectionCW.Enabled = IsEnable;
		}
		
		private void btnHelp_Click(object sender, System.EventArgs e)
		{
			ProcessStartInfo oProcessstartinfo = new ProcessStartInfo("http://support.example/solution/categories/116136");
			Process.Start(oProcessstartinfo);
		}

		/// <summary>
		/// BILL-452
		/// </summary>
		private void btnShowLogfile_Click(object sender, EventArgs e)
		{
			var myLogFile = GetLogfile();
			var psi = new ProcessStartInfo(myLogFile.FullName);
			// Shell execute opens the file with its associated program, and the folder below in
			// the file browser.
			psi.UseShellExecute = true;
			Process.Start(psi);
		}

		/// <summary>
		/// BILL-452
		/// </summary>
		private void btnOpenLogFolder_Click(object sender, EventArgs e)
		{
			var myLogFile = GetLogfile();
			var psi = new ProcessStartInfo(myLogFile.Directory.FullName);
			psi.UseShellExecute = true;
			Process.Start(psi);
		}

		/// <summary>
		/// Fills the form from the stored configuration. Callers raise _IsReadConfig first, and it
		/// is cleared at the end together with the address-changed flag. With no configuration file
		/// the controls keep their current values and both tests count as failed.
		/// </summary>
		private void ReadConfig(string configname = "Default")
		{
			BLL.Configuration oConfiguration = new BLL.Configuration();
			if (Helper.CheckMYOBConfigurationFile())
			{
				
				oConfiguration = Helper.LoadConfiguration(configname, "");
				
				
				chkRemoveTrailingZeros.Checked = oConfiguration.RemoveTrailingZeroes;
				chkInvoiceIdLookup.Checked = oConfiguration.InvoiceLookup;
				chkIsBillReportable.Checked = oConfiguration.BillIsReportable;
				
				//BILL-410
				txtInvoiceIdLookupMonths.Text = System.Convert.ToString(oConfiguration.LookupPeriod);
				txtMYOBTaxExemptCode.Text = oConfiguration.MYOBTaxExemptCode;
				uneTaxRate.Value = Convert.ToDecimal(oConfiguration.GSTTaxRate);
				cboTaxExpenseOptions.Value = oConfiguration.TaxExpenseOption;
				cboTaxPurchaseOptions.Value = oConfiguration.TaxPurchaseOption;
				
				
				//BILL-338
				txtMYOBGSTTaxCode.Text = oConfiguration.MYOBGSTTaxCode;
				txtMYOBTaxCodeWhenBought.Text = oConfiguration.MYOBTaxCodeWhenBought;
				txtMYOBTaxCodeWhenSold.Text = oConfiguration.MYOBTaxCodeWhenSold;
				
				
				cboExportSales.Value = oConfiguration.ExportSalesAS;
				cboDeliveryStatus.Value = oConfiguration.InvoiceDeliveryStatus;
				cboInvoiceExportOptions.Value = oConfiguration.ExportInvoiceAs;
				
				chkIsUpdateMYOBCustomerCards.Checked = oConfiguration.IsUpdatedMYOBCustomerCards;
				chkIsUpdateMYOBSupplierCard.Checked = oConfiguration.IsUpdateMYOBSupplierCards;
				chkIsUpdateMYOBEmployeeAsSupplierCard.Checked = oConfiguration.IsUpdateMYOBEmployeeAsSupplierCards;
				chkIsUpdateMYOBItems.Checked = oConfiguration.IsUpdateMYOBItems;
				chkTruncateInvoiceNumber.Checked = oConfiguration.TruncateInvoiceNumber;
				chkIsTaxProcurementFreight.Checked = oConfiguration.IsTaxableProcurementFreight;
				chkTruncateItemDescription.Checked = oConfiguration.TruncateItemDescription;
				
				
				
				cboInvoiceDetailOption.Value = oConfiguration.InvoiceSummaryOnly;
				chkIsAddMYOBCustomerCards.Checked = oConfiguration.IsAddMYOBCustomerCards;
				chkIsAddMYOBSupplierCards.Checked = oConfiguration.IsAddMYOBSupplierCards;
				chkIsAddMYOBEmployeeAsSupplierCards.Checked = oConfiguration.IsAddMYOBEmployeeAsSupplierCards;
				chkIsAddMYOBItems.Checked = oConfiguration.IsAddMYOBItemCard;
				
				
				// BILL-329
				txtSupplierCardPrefix.Text = oConfiguration.SupplierCardPrefix;
				chkTruncateCardId.Checked = oConfiguration.IsTruncateCardId;
				
				//Configuration for Project References
				txtProjectNameDelima.Text = Convert.ToString(oConfiguration.ProjectNameDelimiter);
				txtJobNumberFormat.Text = oConfiguration.JobNumberFormat;
				
				//Configuration For ItemID
				optProductID.Value = oConfiguration.ItemID;
				
				cboExportPurchases.Value = oConfiguration.ExportPurchasesAS;
				cboPurchaseDeliveryStatus.Value = oConfiguration.PurchaseDeliveryStatus;
				cboPurchaseExportOptions.Value = oConfiguration.ExportInventoryAS;
				chkIsUsePaymentTerm.Checked = oConfiguration.IsUsePaymentTerm;
				if (oConfiguration.IsUsePaymentTerm == true)
				{
					btnPaymentTerm.Visible = true;
				}
				else
				{
					btnPaymentTerm.Visible = false;
				}
				chkTruncatePurchaseNumber.Checked = oConfiguration.TruncatePurchaseNumber;
				
				cboExportExpenses.Value = oConfiguration.ExportServicePurchaseExpensesAs;
				cboExpenseDeliveryStatus.Value = oConfiguration.ExpenseServicePurchaseDeliveryStatus;
				cboExpenseExportOptions.Value = oConfiguration.ExportExpenseAs;
				
				optCategory.Value = oConfiguration.UseCategory;
				txtCategoryText.Value = oConfiguration.CategoryText;

				optPurchaseOrderDateOption.Value = oConfiguration.PurchaseOrderDateOption;

				chkDebugLogging.Checked = oConfiguration.IsLoggingEnabled;

				txtCWSite.Text = oConfiguration.VelriRenSite;
				txtCWCompanyID.Text = oConfiguration.VelriRenCompanyID;
				
				string strAPIVersion = oConfiguration.VelriRenAPIVersion;
				// Any value other than "2.5", including null, selects 1.0.
				if (strAPIVersion == "1.0")
				{
					rdoAPIVersion1_0.Checked = true;
				}
				else if (strAPIVersion == "2.5")
				{
					rdoAPIVersion2_5.Checked = true;
				}
				else
				{
					rdoAPIVersion1_0.Checked = true;
				}
				txtCWUsername.Text = oConfiguration.VelriRenUserName;
				txtCWPassword.Text = oConfiguration.VelriRenPassword;
				txtCWPublicKey.Text = oConfiguration.VelriRenPublicAPIKey;
				txtCWPrivateKey.Text = oConfiguration.VelriRenPrivateAPIKey;

				useCloudCheckbox.Checked = oConfiguration.UsingCloud;
				networkAddressTextbox.Text = oConfiguration.LibraryServer;
				portNoTextbox.Text = oConfiguration.LibraryServerPort;

				CompanyFile.UsingCloud = oConfiguration.UsingCloud;

				if (oConfiguration.UsingCloud)
				{
					// A token object is rebuilt only for cloud connections. Local connections keep
					// whatever CompanyFile already holds.
					CompanyFile.CloudTokenData = new MYOB.AccountRight.SDK.Contracts.OAuthTokens();
					CompanyFile.CloudTokenData.AccessToken = oConfiguration.CloudAccessToken;
					CompanyFile.CloudTokenData.ExpiresIn = oConfiguration.CloudTokenExpiresIn;
					CompanyFile.CloudTokenData.RefreshToken = oConfiguration.CloudRefreshToken;
					CompanyFile.CloudTokenData.Scope = oConfiguration.CloudTokenScope;
					CompanyFile.CloudTokenData.TokenType = oConfiguration.CloudTokenType;
				}

				// The library's files are loaded synchronously so the stored id can be selected at
				// once. This happens only when a company was stored.
				if (!String.IsNullOrEmpty(oConfiguration.SelectedCompanyID))
				{
					//load files to combobox
					_presenter.LoadFilesInLibrarySync();
					companyFileCombobox.Value = oConfiguration.SelectedCompanyID;
				}

				myobUsernameTextbox.Text = oConfiguration.MyobLiveUsername;
				myobPasswordTextbox.Text = oConfiguration.MyobLivePassword;

				CompanyFile.CompanyFileId = oConfiguration.CompanyFileId;
				CompanyFile.CompanyName = oConfiguration.CompanyName;
				CompanyFile.MyobCompanyFilePath = oConfiguration.MyobCompanyFilePath;
				CompanyFile.MyobApplicationPath = oConfiguration.MyobApplicationPath;
				CompanyFile.MyobVersion = oConfiguration.MyobLiveVersion;
				CompanyFile.MyobUsername = oConfiguration.MyobLiveUsername;
				CompanyFile.MyobPassword = oConfiguration.MyobLivePassword;
				CompanyFile.LibraryServer = oConfiguration.LibraryServer;
				CompanyFile.LibraryServerPort = Conversions.ToInteger(oConfiguration.LibraryServerPort);
				
				// "NULL" is the marker SaveConfg writes for Guid.Empty.
				if (oConfiguration.AccountRightLiveCompanyFileId == "NULL")
				{
					CompanyFile.AccountRightLiveCompanyFileId = Guid.Empty;
				}
				else
				{
					CompanyFile.AccountRightLiveCompanyFileId = new Guid(oConfiguration.AccountRightLiveCompanyFileId);
				}
			
				// The name list is reloaded only when reading "Default". Selecting index 0 raises
				// SelectedIndexChanged, which returns at once because _IsReadConfig is still true.
				if (configname == "Default")
				{
				//Get Config Name
					cboConfigList.ComboBox.DataSource = Helper.GetConfigNameList();
					cboConfigList.SelectedIndex = 0;
				}
			}
			else
			{
				lblMYOBConnectionStatus.Text = string.Empty;
				_TestConnectionPassed = false;
				_TestCWConnectionPassed = false;
			}
			
			string toolTip = $"Enter the network address of the computer where your MYOB AccountRight Live library is located.{Environment.NewLine}This can be the computer's name or IP Address.";
			configurationToolTipController.SetToolTip(networkAddressExplanationIcon, toolTip);
			// The port box is ticked only for a local connection whose port is not 8080, and the
			// port text is shown only then.
			specifyPortCheckbox.Checked = !(oConfiguration.UsingCloud || _companyFile.LibraryServerPort == 8080);
			portNoTextbox.Visible = specifyPortCheckbox.Checked;

			myobUsernameTextbox.Focus();
			// Log off is offered only when a cloud token exists and the cloud box is ticked.
			logOffCloudButton.Visible = CompanyFile.CloudTokenData != null && useCloudCheckbox.Checked;
			_IsReadConfig = false;
			_IsNetworkAddressDirty = false;
		}


		/// <summary>
		/// Must run before ReadConfig, so the stored values set on these combos find matching
		/// items.
		/// </summary>
		private void PopulateComboBox()
		{
			PopulateExportSales();
			PopulateExportExpenses();
			PopulateExportPurchases();
			PopulateInvoiceDeliveryStatus();
			PopulateExpenseDeliveryStatus();
			PopulatePurchaseDeliveryStatus();
			PopulateInvoiceExportOption();
		}
		
		private void PopulateExportSales()
		{
			cboExportSales.Items.Add(Constants.SaleStatus.OrderValue, Constants.SaleStatus.OrderText);
			cboExportSales.Items.Add(Constants.SaleStatus.InvoiceValue, Constants.SaleStatus.InvoiceText);
		}

		private void PopulateExportExpenses()
		{
			cboExportExpenses.Items.Add(Constants.PurchaseStatus.OrderValue, Constants.PurchaseStatus.OrderText);
			cboExportExpenses.Items.Add(Constants.PurchaseStatus.BillValue, Constants.PurchaseStatus.BillText);
		}
		
		private void PopulateExportPurchases()
		{
			cboExportPurchases.Items.Add(Constants.PurchaseStatus.OrderValue, Constants.PurchaseStatus.OrderText);
			cboExportPurchases.Items.Add(Constants.PurchaseStatus.BillValue, Constants.PurchaseStatus.BillText);
		}
		
		private void PopulateInvoiceDeliveryStatus()
		{
			cboDeliveryStatus.Items.Add(Constants.DeliveryStatus.TobeprintedValue, Constants.DeliveryStatus.TobeprintedText);
			cboDeliveryStatus.Items.Add(Constants.DeliveryStatus.ToBeEmailedValue, Constants.DeliveryStatus.ToBeEmailedText);
			cboDeliveryStatus.Items.Add(Constants.DeliveryStatus.ToBePrintedAndEmailedValue, Constants.DeliveryStatus.ToBePrintedAndEmailedText);
			cboDeliveryStatus.Items.Add(Constants.DeliveryStatus.AlreadyPrintedOrSentValue, Constants.DeliveryStatus.AlreadyPrintedOrSentText);
		}
		
		private void PopulateExpenseDeliveryStatus()
		{
			cboExpenseDeliveryStatus.Items.Add(Constants.DeliveryStatus.TobeprintedValue, Constants.DeliveryStatus.TobeprintedText);
			cboExpenseDeliveryStatus.Items.Add(Constants.DeliveryStatus.ToBeEmailedValue, Constants.DeliveryStatus.ToBeEmailedText);
			cboExpenseDeliveryStatus.Items.Add(Constants.DeliveryStatus.ToBePrintedAndEmailedValue, Constants.DeliveryStatus.ToBePrintedAndEmailedText);
			cboExpenseDeliveryStatus.Items.Add(Constants.DeliveryStatus.AlreadyPrintedOrSentValue, Constants.DeliveryStatus.AlreadyPrintedOrSentText);
		}
		
		private void PopulatePurchaseDeliveryStatus()
		{
			cboPurchaseDeliveryStatus.Items.Add(Constants.DeliveryStatus.TobeprintedValue, Constants.DeliveryStatus.TobeprintedText);
			cboPurchaseDeliveryStatus.Items.Add(Constants.DeliveryStatus.ToBeEmailedValue, Constants.DeliveryStatus.ToBeEmailedText);
			cboPurchaseDeliveryStatus.Items.Add(Constants.DeliveryStatus.ToBePrintedAndEmailedValue, Constants.DeliveryStatus.ToBePrintedAndEmailedText);
			cboPurchaseDeliveryStatus.Items.Add(Constants.DeliveryStatus.AlreadyPrintedOrSentValue, Constants.DeliveryStatus.AlreadyPrintedOrSentText);
		}
		
		private void PopulateInvoiceExportOption()
		{
			//BILL-186
			cboInvoiceExportOptions.Items.Add(Enums.InvoiceExportOptions.ItemSales, "Item Sales");
			cboInvoiceExportOptions.Items.Add(Enums.InvoiceExportOptions.ServiceSales, "Service Sales");
			
			//BILL-69-svn
			cboExpenseExportOptions.Items.Add(Enums.ExpenseExportOptions.ServicePurchase, "Service Purchases");
			
			cboPurchaseExportOptions.Items.Add(Enums.PurchaseExportOptions.ItemPurchases, "Item Purchases");
			cboPurchaseExportOptions.Items.Add(Enums.PurchaseExportOptions.ServicePurchases, "Service Purchases");
		}

		/// <summary>
		/// BILL-435
		/// </summary>
		/// <param name="oValue"></param>
		/// <returns>True - valid else false</returns>
		/// <remarks></remarks>
		private bool IsValidProjectDelimiter(string oValue)
		{
			// Empty text is valid. Otherwise only one character that is neither a letter nor a
			// numeric character is valid. Examples: "" and "-" are valid, and "a", "5" and "--"
			// are not.
			bool isValid = true;
			if ((oValue.Length) > 0)
			{
				char Character = oValue[0];
				if (oValue.Length > 1)
				{
					//More than one character
					isValid = false;
				}
				if (char.IsLetter(Character))
				{
					//Letter
					isValid = false;
				}
				if (char.IsNumber(Character))
				{
					//Number
					isValid = false;
				}
			}
			return isValid;
		}
	}
}
