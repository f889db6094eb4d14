using System;
using System.Diagnostics;
using Microsoft.VisualBasic;
using Infragistics.Win.UltraWinEditors;
using wyDay.Controls;
using VelriRen.MyobLiveIntegration.BLL;
using System.Windows.Forms;
using System.Collections.Generic;
using Innovent.Framework.LicenseValidator;
namespace VelriRen.MyobLiveIntegration.GUI
{
	public partial class frmMain : global::System.Windows.Forms.Form
	{
		#region " Windows Form Designer generated code "

		/// <summary>
		/// Public friend (assembly level members e.g. functions, procedures) accessors which gets and sets the
		/// reference of UltraLabel9 object.
		/// </summary>
		internal virtual Infragistics.Win.Misc.UltraLabel UltraLabel9
		{
			get
			{
				return _UltraLabel9;
			}
			[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set
			{
				_UltraLabel9 = value;
			}
		}

		/// <summary>
		/// Public friend (assembly level members e.g. functions, procedures) accessors which gets and sets the
		/// reference of cboExportSales object.
		/// </summary>
		internal virtual Infragistics.Win.UltraWinEditors.UltraComboEditor cboExportSales
		{
			get
			{
				return _cboExportSales;
			}
			[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set
			{
				System.EventHandler eventHandler = cboExportSales_ValueChanged;
				if (_cboExportSales != null)
				{
					_cboExportSales.ValueChanged -= eventHandler;
				}
				_cboExportSales = value;
				if (_cboExportSales != null)
				{
					_cboExportSales.ValueChanged += eventHandler;
				}
			}
		}

		/// <summary>
		/// Public friend (assembly level members e.g. functions, procedures) accessors which gets and sets the
		/// reference of cboExportExpenses object.
		/// </summary>
		internal virtual Infragistics.Win.UltraWinEditors.UltraComboEditor cboExportExpenses
		{
			get
			{
				return _cboExportExpenses;
			}
			[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set
			{
				System.EventHandler eventHandler = cboExportSales_ValueChanged;
				if (_cboExportExpenses != null)
				{
					_cboExportExpenses.ValueChanged -= eventHandler;
				}
				_cboExportExpenses = value;
				if (_cboExportExpenses != null)
				{
					_cboExportExpenses.ValueChanged += eventHandler;
				}
			}
		}

		/// <summary>
		/// Public friend (assembly level members e.g. functions, procedures) accessors which gets and sets the
		/// reference of cboExportPurchases object.
		/// </summary>
		internal virtual Infragistics.Win.UltraWinEditors.UltraComboEditor cboExportPurchases
		{
			get
			{
				return _cboExportPurchases;
			}
			[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set
			{
				System.EventHandler eventHandler = cboExportSales_ValueChanged;
				if (_cboExportPurchases != null)
				{
					_cboExportPurchases.ValueChanged -= eventHandler;
				}
				_cboExportPurchases = value;
				if (_cboExportPurchases != null)
				{
					_cboExportPurchases.ValueChanged += eventHandler;
				}
			}
		}

		/// <summary>
		/// Public friend (assembly level members e.g. functions, procedures) accessors which gets and sets the
		/// reference of btnSoftwareUpdates object.
		/// </summary>
		internal virtual System.Windows.Forms.ToolStripButton btnSoftwareUpdates
		{
			get
			{
				return _btnSoftwareUpdates;
			}
			[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set
			{
				System.EventHandler eventHandler = btnSoftwareUpdates_Click;
				if (_btnSoftwareUpdates != null)
				{
					_btnSoftwareUpdates.Click -= eventHandler;
				}
				_btnSoftwareUpdates = value;
				if (_btnSoftwareUpdates != null)
				{
					_btnSoftwareUpdates.Click += eventHandler;
				}
			}
		}

		/// <summary>
		/// Public friend (assembly level members e.g. functions, procedures) accessors which gets and sets the
		/// reference of programUpdater object.
		/// </summary>
		internal virtual wyDay.Controls.AutomaticUpdater programUpdater
		{
			get
			{
				return _programUpdater;
			}
			[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set
			{
				_programUpdater = value;
			}
		}

		/// <summary>
		/// Public friend (assembly level members e.g. functions, procedures) accessors which gets and sets the
		/// reference of UpdatesTimer object.
		/// </summary>
		internal virtual System.Windows.Forms.Timer UpdatesTimer
		{
			get
			{
				return _UpdatesTimer;
			}
			[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set
			{
				System.EventHandler eventHandler = UpdatesTimer_Tick;
				if (_UpdatesTimer != null)
				{
					_UpdatesTimer.Tick -= eventHandler;
				}
				_UpdatesTimer = value;
				if (_UpdatesTimer != null)
				{
					_UpdatesTimer.Tick += eventHandler;
				}
			}
		}

		/// <summary>
		/// Public friend (assembly level members e.g. functions, procedures) accessors which gets and sets the
		/// reference of UltraDataSource2 object.
		/// </summary>
		internal virtual Infragistics.Win.UltraWinDataSource.UltraDataSource UltraDataSource2
		{
			get
			{
				return _UltraDataSource2;
			}
			[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set
			{
				_UltraDataSource2 = value;
			}
		}

		/// <summary>
		/// Public friend (assembly level members e.g. functions, procedures) accessors which gets and sets the
		/// reference of tsCboConfigurationSelection object.
		/// </summary>
		internal virtual System.Windows.Forms.ToolStripComboBox tsCboConfigurationSelection
		{
			get
			{
				return _tsCboConfigurationSelection;
			}
			[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set
			{
				System.EventHandler eventHandler = tsCboConfigurationSelection_SelectedIndexChanged;
				System.EventHandler eventHandler1 = tsCboConfigurationSelection_Click_1;
				if (_tsCboConfigurationSelection != null)
				{
					_tsCboConfigurationSelection.SelectedIndexChanged -= eventHandler;
					_tsCboConfigurationSelection.Click -= eventHandler1;
				}
				_tsCboConfigurationSelection = value;
				if (_tsCboConfigurationSelection != null)
				{
					_tsCboConfigurationSelection.SelectedIndexChanged += eventHandler;
					_tsCboConfigurationSelection.Click += eventHandler1;
				}
			}
		}



		#endregion
		/// <summary>
		/// btnConfiguration_Click - Configuration button click event handler.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="EventArgs">EventArgs</see> instance containing the event data.</param>
		private void btnConfiguration_Click(object sender, EventArgs e)
		{
			using (frmConfiguration configurationForm = new frmConfiguration(_MyobLicenseDetail))
			{
				// Display form modally
				if (configurationForm.ShowDialog() == DialogResult.OK)
				{
					// Update ConfigName and flag of event is click from configuration form after OK
					_configname = configurationForm.cboConfigList.ComboBox.SelectedValue.ToString();
					_ClickFromConfigurationForm = true;
					_IsCalledFromInvoiceExportAs = false;
					_IsCalledFromExpenseExportAs = false;
					_IsCalledFromInventoryExportAs = false;

					Configuration config = Helper.LoadConfiguration(_configname, "");
                    Helper.Configuration = config;

					if (Information.IsNothing(config))
					{
						throw new ArgumentNullException("oConfiguration");
					}

					bool isExportAsCalled = false;
					if (cboInvoiceExportOptions.Value != null && cboInvoiceExportOptions.Value.ToString() != Helper.Configuration.ExportInvoiceAs)
					{
						_IsCalledFromInvoiceExportAs = true;
						isExportAsCalled = true;
					}
					if (cboExpenseExportOptions.Value != null && cboExpenseExportOptions.Value.ToString() != Helper.Configuration.ExportExpenseAs)
					{
						_IsCalledFromExpenseExportAs = true;
						isExportAsCalled = true;
					}
					if (cboPurchaseExportOptions.Value != null && cboPurchaseExportOptions.Value.ToString() != Helper.Configuration.ExportInventoryAS)
					{
						_IsCalledFromInventoryExportAs = true;
						isExportAsCalled = true;
					}
					if (isExportAsCalled)
					{
						// Don't remove this code, If you change export as from invoice it will update matially and impact
						this.RemoveEventHandlerForDDL();
						cboInvoiceExportOptions.Value = Helper.Configuration.ExportInvoiceAs;
						cboExpenseExportOptions.Value = Helper.Configuration.ExportExpenseAs;
						cboPurchaseExportOptions.Value = Helper.Configuration.ExportInventoryAS;
						this.AddEventHandlerForDDL();
					}

					// To call invoice first 
					_IsCalledFromInvoiceExportAs = true;

					// Show wait cursor
					this.UseWaitCursor = true;

					// Disable all drop down list and retrieve data button.
					EnableRetrieveDataControls(false);

					// Update export as dropdown values
					if (cboExportSales.Value != null && cboExportSales.Value.ToString() != Helper.Configuration.ExportSalesAS)
					{
						cboExportSales.Value = Helper.Configuration.ExportSalesAS;
					}
					if (cboExportExpenses.Value != null && cboExportExpenses.Value.ToString() != Helper.Configuration.ExportServicePurchaseExpensesAs)
					{
						cboExportExpenses.Value = Helper.Configuration.ExportServicePurchaseExpensesAs;
					}
					if (cboExportPurchases.Value != null && cboExportPurchases.Value.ToString() != Helper.Configuration.ExportPurchasesAS)
					{
						cboExportPurchases.Value = Helper.Configuration.ExportPurchasesAS;
					}


					_ClickFromConfigurationForm = false;

					// Load configuration list
					_isnotscreenload = false;
					tsCboConfigurationSelection.ComboBox.DataSource = Helper.GetConfigNameList();
					_isnotscreenload = true;

					// Select config from configuration dropdown list
					tsCboConfigurationSelection.SelectedIndex = tsCboConfigurationSelection.FindString(_configname);
				}
			}
			// Back to default cursor
			this.UseWaitCursor = false;

			// Enable all controls
			EnableRetrieveDataControls(true);

		}

		/// <summary>
		/// btnQuit_Click - Quit button click event handler.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="EventArgs">EventArgs</see> instance containing the event data.</param>
		private void btnQuit_Click(object sender, EventArgs e)
		{
			Application.Exit();
		}

		/// <summary>
		/// btnExport_Click - Export button click event handler.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="EventArgs">EventArgs</see> instance containing the event data.</param>
		private void btnExport_Click(object sender, EventArgs e)
		{
			// Check atleast one row checked to export
			if (!HasRowToExport())
			{
				return;
			}

			// Check invalid rows before export
			if (!IsValidateExportRows())
			{
				return;
			}

			switch (_ScreenMode)
			{
				case ScreenModeEnum.VelrirenToMYOB:
					// Start background process to export
					if ((bgwExportToMYOB.IsBusy != true))
					{
						this.UseWaitCursor = true;
						this.EnableExportControls(false);
						_ProgressProxy = new Innovent.Framework.ProgressProxy.ProgressProxy();
						_ProgressProxy.ProgressUpdate += new Innovent.Framework.ProgressProxy.ProgressUpdateDelegate(ProgressHandler);
						bgwExportToMYOB.RunWorkerAsync();
					}
					break;

				case ScreenModeEnum.MYOBToVelriren:
					// Start background process to export
					if ((bgwExportToCW.IsBusy != true))
					{
						this.UseWaitCursor = true;
						this.EnableExportControls(false);
						_ProgressProxy = new Innovent.Framework.ProgressProxy.ProgressProxy();
						_ProgressProxy.ProgressUpdate += new Innovent.Framework.ProgressProxy.ProgressUpdateDelegate(ProgressHandler);
						bgwExportToCW.RunWorkerAsync();
					}
					break;
			}



		}

		/// <summary>
		/// btnExpandAll_Click - ExpandAll button click event handler.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="EventArgs">EventArgs</see> instance containing the event data.</param>
		private void btnExpandAll_Click(object sender, EventArgs e)
		{
			string selectedTab = utcMain.SelectedTab.Key;

			if (selectedTab == TabKeyInvoices)
			{
				// Control invoice tab
				ExpandChildRow(grdInvoices, true);
			}
			else if (selectedTab == "UnpostedExpenses")
			{
				// Control expenses tab
				ExpandChildRow(grdExpenses, true);
			}
			else if (selectedTab == TabKeyInventory)
			{
				// Control inventory tab
				ExpandChildRow(grdInventory, true);
			}
			else if (selectedTab == "InvoicePayments")
			{
				// Control invoice payments tab
				ExpandChildRow(grdInvoicePayments, true);
			}
		}

		/// <summary>
		/// btnCollapseAll_Click - CollapseAll button click event handler.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="EventArgs">EventArgs</see> instance containing the event data.</param>
		private void btnCollapseAll_Click(object sender, EventArgs e)
		{
			string selectedTab = utcMain.SelectedTab.Key;

			if (selectedTab == TabKeyInvoices)
			{
				// Control invoice tab
				ExpandChildRow(grdInvoices, false);
			}
			else if (selectedTab == "UnpostedExpenses")
			{
				// Control expenses tab
				ExpandChildRow(grdExpenses, false);
			}
			else if (selectedTab == TabKeyInventory)
			{
				// Control inventory tab
				ExpandChildRow(grdInventory, false);
			}
			else if (selectedTab == "InvoicePayments")
			{
				// Control invoice payments tab
				ExpandChildRow(grdInvoicePayments, false);
			}
		}

		/// <summary>
		/// btnExcludeAll_Click - ExcludeAll button click event handler.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="EventArgs">EventArgs</see> instance containing the event data.</param>
		private void btnExcludeAll_Click(object sender, EventArgs e)
		{
			string selectedTab = utcMain.SelectedTab.Key;

			if (selectedTab == TabKeyInvoices)
			{
				// Control invoice tab
				ExcludeRow(grdInvoices, true);
			}
			else if (selectedTab == "UnpostedExpenses")
			{
				// Control expenses tab
				ExcludeRow(grdExpenses, true);
			}
			else if (selectedTab == TabKeyInventory)
			{
				// Control inventory tab
				ExcludeRow(grdInventory, true);
			}
			else if (selectedTab == "InvoicePayments")
			{
				// Control invoice payment tab
				ExcludeRow(grdInvoicePayments, true);
			}
			UpdateTotalAmountExport();
		}

		/// <summary>
		/// btnExcludeNone_Click - ExcludeNone button click event handler.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="EventArgs">EventArgs</see> instance containing the event data.</param>
		private void btnExcludeNone_Click(object sender, EventArgs e)
		{
			string selectedTab = utcMain.SelectedTab.Key;

			if (selectedTab == TabKeyInvoices)
			{
				// Control invoice tab
				ExcludeRow(grdInvoices, false);
			}
			else if (selectedTab == "UnpostedExpenses")
			{
				// Control expenses tab
				ExcludeRow(grdExpenses, false);
			}
			else if (selectedTab == TabKeyInventory)
			{
				// Control inventory tab
				ExcludeRow(grdInventory, false);
			}
			else if (selectedTab == "InvoicePayments")
			{
				// Control invoice payments tab
				ExcludeRow(grdInvoicePayments, false);
			}
			UpdateTotalAmountExport();
		}

		/// <summary>
		/// btnHelp_Click - Help button click event handler.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="EventArgs">EventArgs</see> instance containing the event data.</param>
		private void btnHelp_Click(object sender, EventArgs e)
		{
		    var startInfo = new ProcessStartInfo(@"http://support.helpdesk.example/solution/categories/116136");
		    System.Diagnostics.Process.Start(startInfo);
        }

		/// <summary>
		/// IsValidateExportRows - Check for any row validation before export
		/// </summary>
		/// <returns>
		/// if no validation error, return true else return false
		/// </returns>
		private bool IsValidateExportRows()
		{
			int invalidCount = 0;
			bool result = true;

			// Create string builder to build message to be show to user.
			System.Text.StringBuilder validationMessage = new System.Text.StringBuilder();

			switch (_ScreenMode)
			{
				case ScreenModeEnum.VelrirenToMYOB:
					// Loop invoice grid
					if (chkIncludeInvoices.Checked == true)
					{
						foreach (Infragistics.Win.UltraWinGrid.UltraGridRow r in grdInvoices.Rows)
						{

							// Get data row view
							System.Data.DataRowView rv = (System.Data.DataRowView)r.ListObject;

							// Get typed row
							VelriRen.MyobLiveIntegration.CW.PSAInvoice.TransactionRow typedRow = (VelriRen.MyobLiveIntegration.CW.PSAInvoice.TransactionRow)rv.Row;

							if (((!(Convert.ToBoolean(r.Cells["Exclude"].Value)))) && !typedRow.IsValid)
							{
								invalidCount = invalidCount + 1;
							}
						}
					}

					// Loop expenses grid
					if (chkIncludeExpenses.Checked == true)
					{
						foreach (Infragistics.Win.UltraWinGrid.UltraGridRow r in grdExpenses.Rows)
						{
							// Get data row view
							System.Data.DataRowView rv = (System.Data.DataRowView)r.ListObject;

							// Get typed row
							VelriRen.MyobLiveIntegration.CW.PSAExpense.ExpenseTransactionRow typedRow = (VelriRen.MyobLiveIntegration.CW.PSAExpense.ExpenseTransactionRow)rv.Row;

							if (((!(Convert.ToBoolean(r.Cells["Exclude"].Value)))) && !typedRow.IsValid)
							{
								invalidCount = invalidCount + 1;
							}
						}
					}

					// Loop inventory grid
					if (chkIncludeInventory.Checked == true)
					{
						foreach (Infragistics.Win.UltraWinGrid.UltraGridRow r in grdInventory.Rows)
						{
							// Get data row view
							System.Data.DataRowView rv = (System.Data.DataRowView)r.ListObject;

							// Get typed row
							VelriRen.MyobLiveIntegration.CW.PSAInventory.PurchaseTransactionRow typedRow = (VelriRen.MyobLiveIntegration.CW.PSAInventory.PurchaseTransactionRow)rv.Row;

							if (((!(Convert.ToBoolean(r.Cells["Exclude"].Value)))) && !typedRow.IsValid)
							{
								invalidCount = invalidCount + 1;
							}
						}
					}

					break;
				case ScreenModeEnum.MYOBToVelriren:
					// Loop invoice payments grid
					foreach (Infragistics.Win.UltraWinGrid.UltraGridRow r in grdInvoicePayments.Rows)
					{
						// Get data row view
						System.Data.DataRowView rv = (System.Data.DataRowView)r.ListObject;

						// Get typed row
						VelriRen.MyobLiveIntegration.BLL.Invoice.InvoiceRow typedRow = (VelriRen.MyobLiveIntegration.BLL.Invoice.InvoiceRow)rv.Row;

						if (!typedRow.IsValid && (!(Convert.ToBoolean(r.Cells["Exclude"].Value))))
						{
							invalidCount = invalidCount + 1;
						}
					}
					break;
			}

			if (invalidCount != 0)
			{
				validationMessage.Append("Unable to export to MYOB because the VelriRen data being exported is not valid." + Environment.NewLine);
			}

			if (validationMessage.ToString() != string.Empty)
			{
				result = false;
				validationMessage.Append(Environment.NewLine + "Please review any transactions highlighted in red before proceeding.");
				MessageBox.Show(validationMessage.ToString(), "Export To MYOB", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			}
			return result;
		}

		/// <summary>
		/// Check for any row to be exported
		/// </summary>
		private bool HasRowToExport()
		{
			int includeCount;
			bool exportStatus = false;
			includeCount = 0;

			switch (_ScreenMode)
			{
				case ScreenModeEnum.VelrirenToMYOB:

					// Loop invoice grid
					if (chkIncludeInvoices.Checked == true)
					{
						foreach (Infragistics.Win.UltraWinGrid.UltraGridRow r in grdInvoices.Rows)
						{
							if (!(r.Cells["Exclude"].Activation == Infragistics.Win.UltraWinGrid.Activation.Disabled))
							{
								if (!(Convert.ToBoolean(r.Cells["Exclude"].Value)))
								{
									includeCount = includeCount + 1;
								}
							}
						}
					}

					// Loop expenses grid
					if (chkIncludeExpenses.Checked == true)
					{
						foreach (Infragistics.Win.UltraWinGrid.UltraGridRow r in grdExpenses.Rows)
						{
							if (!(r.Cells["Exclude"].Activation == Infragistics.Win.UltraWinGrid.Activation.Disabled))
							{
								if (!(Convert.ToBoolean(r.Cells["Exclude"].Value)))
								{
									includeCount = includeCount + 1;
								}
							}
						}
					}

					// Loop inventory grid
					if (chkIncludeInventory.Checked == true)
					{
						foreach (Infragistics.Win.UltraWinGrid.UltraGridRow r in grdInventory.Rows)
						{
							if (!(r.Cells["Exclude"].Activation == Infragistics.Win.UltraWinGrid.Activation.Disabled))
							{
								if (!(Convert.ToBoolean(r.Cells["Exclude"].Value)))
								{
									includeCount = includeCount + 1;
								}

							}
						}
					}
					break;
				case ScreenModeEnum.MYOBToVelriren:
					// Loop invoice grid
					foreach (Infragistics.Win.UltraWinGrid.UltraGridRow r in grdInvoicePayments.Rows)
					{
						if (!(r.Cells["Exclude"].Activation == Infragistics.Win.UltraWinGrid.Activation.Disabled))
						{
							if (!(Convert.ToBoolean(r.Cells["Exclude"].Value)))
							{
								includeCount = includeCount + 1;
							}
						}
					}
					break;
			}

			if (includeCount != 0)
			{
				exportStatus = true;
			}
			else
			{
				MessageBox.Show("Please select at least one VelriRen transaction to export to MYOB.", "Export To MYOB", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				exportStatus = false;
			}

			return exportStatus;
		}

		/// <summary>
		/// Check whether TaxCode or CodeExist in the input taxCodeList
		/// </summary>
		/// <param name="taxCode">string: TaxCode from CW</param>
		/// <param name="taxCodeList">string: TaxCode List from MYOB</param>
		/// <returns>Boolean: True if TaxCode exist in the TaxCodeList</returns>
		private bool CheckExistMYOBTaxCode(string taxCode, List<string> taxCodeList)
		{
			bool result = true;
			if (!taxCodeList.Contains(taxCode.ToUpper()))
			{
				result = false;
			}
			return result;
		}

		/// <summary>
		/// chkIncludeInvoices_CheckedChanged - Include Invoices checkbox change event handler.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="EventArgs">EventArgs</see> instance containing the event data.</param>
		private void chkIncludeInvoices_CheckedChanged(object sender, EventArgs e)
		{

			// When form is about to close, sender is destructed.  Ignore event.
			if ((!(this.Visible)))
			{
				return;
			}

			if (chkIncludeInvoices.Checked == true)
			{
				utcMain.Tabs[TabKeyInvoices].Enabled = true;
			}
			else
			{
				utcMain.Tabs[TabKeyInvoices].Enabled = false;
				SelectNextAvailableTab(TabKeyInvoices);
			}

			SaveCheckboxesToConfig();
		}

		/// <summary>
		/// chkIncludeExpenses_CheckedChanged - Include Expenses checkbox change event handler.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="EventArgs">EventArgs</see> instance containing the event data.</param>
		private void chkIncludeExpenses_CheckedChanged(object sender, EventArgs e)
		{
			// When form is about to close, sender is destructed.  Ignore event.
			if ((!(this.Visible)))
			{
				return;
			}

			
			if (chkIncludeExpenses.Checked == true)
			{
				utcMain.Tabs["UnpostedExpenses"].Enabled = true;
			}
			else
			{
				utcMain.Tabs["UnpostedExpenses"].Enabled = false;
				SelectNextAvailableTab("UnpostedExpenses");
			}

			SaveCheckboxesToConfig();
		}

		/// <summary>
		/// chkIncludeInventory_CheckedChanged - Include Inventory checkbox change event handler.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="EventArgs">EventArgs</see> instance containing the event data.</param>
		private void chkIncludeInventory_CheckedChanged(object sender, EventArgs e)
		{
			// When form is about to close, sender is destructed.  Ignore event.
			if ((!(this.Visible)))
			{
				return;
			}
			if (chkIncludeInventory.Checked == true)
			{
				utcMain.Tabs[TabKeyInventory].Enabled = true;
			}
			else
			{
				utcMain.Tabs[TabKeyInventory].Enabled = false;
				SelectNextAvailableTab(TabKeyInventory);
			}

			SaveCheckboxesToConfig();
		}

		/// <summary>
		/// Public function to select the next available tab from the form tabs
		/// </summary>
		/// <param name="oUnavailableTabKey">string: Unavailable Tab name</param>
		private void SelectNextAvailableTab(string oUnavailableTabKey)
		{
			foreach (Infragistics.Win.UltraWinTabControl.UltraTab tab in utcMain.Tabs)
			{
				if (tab.Key != oUnavailableTabKey && tab.Enabled == true && tab.Visible == true)
				{
					tab.Selected = true;
					break;
				}
			}
		}

		/// <summary>
		/// btnUpdateLicense_Click - Update License button click event handler.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="EventArgs">EventArgs</see> instance containing the event data.</param>
		private void btnUpdateLicense_Click(object sender, EventArgs e)
		{
            Helper.MYOBTestResult result = Helper.TestMYOBConfiguration(true);
			_MyobLicenseDetail = result.MyobLicenseValidationEntity;
			SetMyobLicenseWarning();
			MessageBox.Show("The license has been updated.", "Update License", MessageBoxButtons.OK, MessageBoxIcon.Information);
		}

		/// <summary>
		/// grdInvoices_DoubleClickRow - Invoice grid's Double click on row event handler.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="Infragistics.Win.UltraWinGrid.DoubleClickRowEventArgs">DoubleClickRowEventArgs</see> instance containing the event data.</param>
		private void grdInvoices_DoubleClickRow(object sender, Infragistics.Win.UltraWinGrid.DoubleClickRowEventArgs e)
		{

			// Toggle row expansion
			if (e.Row.Expanded)
			{
				e.Row.Expanded = false;
			}
			else
			{
				e.Row.Expanded = true;
			}
		}

		/// <summary>
		/// grdExpenses_DoubleClickRow - Expenses grid's Double click on row event handler.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="Infragistics.Win.UltraWinGrid.DoubleClickRowEventArgs">DoubleClickRowEventArgs</see> instance containing the event data.</param>
		private void grdExpenses_DoubleClickRow(object sender, Infragistics.Win.UltraWinGrid.DoubleClickRowEventArgs e)
		{
			// Toggle row expansion
			if (e.Row.Expanded)
			{
				e.Row.Expanded = false;
			}
			else
			{
				e.Row.Expanded = true;
			}
		}

		/// <summary>
		/// grdInventory_DoubleClickRow - Inventory grid's Double click on row event handler.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="Infragistics.Win.UltraWinGrid.DoubleClickRowEventArgs">DoubleClickRowEventArgs</see> instance containing the event data.</param>
		private void grdInventory_DoubleClickRow(object sender, Infragistics.Win.UltraWinGrid.DoubleClickRowEventArgs e)
		{
			// Toggle row expansion
			if (e.Row.Expanded)
			{
				e.Row.Expanded = false;
			}
			else
			{
				e.Row.Expanded = true;
			}
		}

		/// <summary>
		/// cboModule_ValueChanged - Module combo-box's Value changed event handler.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="EventArgs">EventArgs</see> instance containing the event data.</param>
		private void cboModule_ValueChanged(object sender, EventArgs e)
		{
			DisplayModuleTabs();
		}

		/// <summary>
		/// ValueChangedEventForDDL - Export AS combo-box's Value changed event handler.
		/// </summary>
		private void ValueChangedEventForDDL(object sender, EventArgs e)
		{
			var oSelectedDropDown = (UltraComboEditor)sender;
			if (oSelectedDropDown != null)
			{
				// Show wait cursor
				this.UseWaitCursor = true;

				// Disable all drop down list and retrieve data button.
				EnableRetrieveDataControls(false);

				_IsCalledFromInvoiceExportAs = false;
				_IsCalledFromExpenseExportAs = false;
				_IsCalledFromInventoryExportAs = false;

				if (oSelectedDropDown.Name == "cboInvoiceExportOptions")
				{
					_IsCalledFromInvoiceExportAs = true;
				}
				else if (oSelectedDropDown.Name == "cboExpenseExportOptions")
				{
					_IsCalledFromExpenseExportAs = true;
				}
				else if (oSelectedDropDown.Name == "cboPurchaseExportOptions")
				{
					_IsCalledFromInventoryExportAs = true;
				}

				RetrieveData();
				// Write selected options into configuration file
				UpdateConfigFile();
			}
		}

		private void AddEventHandlerForDDL()
		{
			// Export To draps down in invoice
			this.cboInvoiceExportOptions.ValueChanged += new System.EventHandler(this.ValueChangedEventForDDL);
			this.cboExpenseExportOptions.ValueChanged += new System.EventHandler(this.ValueChangedEventForDDL);
			this.cboPurchaseExportOptions.ValueChanged += new System.EventHandler(this.ValueChangedEventForDDL);
		}

		private void RemoveEventHandlerForDDL()
		{
			// Remove Export To draps down i.e. sales, Purchase and Expense
			this.cboInvoiceExportOptions.ValueChanged -= new System.EventHandler(this.ValueChangedEventForDDL);
			this.cboExpenseExportOptions.ValueChanged -= new System.EventHandler(this.ValueChangedEventForDDL);
			this.cboPurchaseExportOptions.ValueChanged -= new System.EventHandler(this.ValueChangedEventForDDL);
		}

		/// <summary>
		/// Builds an image list to be used in the results tab.
		/// </summary>
		private void BuildImageList()
		{
			_ApplicationImageList.ColorDepth = ColorDepth.Depth32Bit;
			_ApplicationImageList.Images.Add("Success", GetIcon("Export Status - Success 16 (Symbol Check).png"));
			_ApplicationImageList.Images.Add("Failed", GetIcon("Export Status - Failed 16 (Symbol Error).png"));
		}
		#region "For Enum Types"
		/// <summary>
		/// To MainFormModeEnum 
		/// </summary>
		public enum MainFormModeEnum
		{
			/// <summary>
			/// Integration with Velriren and MYOB live
			/// </summary>
			Integration,
			/// <summary>
			/// Integration with Sales Manager
			/// </summary>
			SalesInvoiceTransfer,
			/// <summary>
			/// Integration with Billing Operation
			/// </summary>
			CustomerStatementTransfer,
			/// <summary>
			/// Integration from a VelriRen batch log file
			/// </summary>
			Log
		}
		private MainFormModeEnum _FormMode;
		/// <summary>
		/// Property to Set and Get FormMode
		/// </summary>
		/// <value>Get the FormMode</value>
		/// <returns>Returns the FormMode</returns>
		public MainFormModeEnum FormMode
		{
			get { return _FormMode; }
			set { _FormMode = value; }
		}
		#endregion
		#region "For MYOB Licensing Detail"

		private LicenseValidationMultiEntity<MyobSerialMulti> _MyobLicenseDetail;
		/// <summary>
		/// Property to set and get the MYOB Licensing Detail
		/// </summary>
		/// <value>Current MYOB Licensing Detail</value>
		/// <returns>Returns the MYOB Licensing Detail</returns>
		public LicenseValidationMultiEntity<MyobSerialMulti> MyobLicenseDetail
		{
			get { return _MyobLicenseDetail; }
			set { _MyobLicenseDetail = value; }
		}
		#endregion
	}
}
