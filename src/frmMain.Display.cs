using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using VelriRen.MyobLiveIntegration.BLL;
using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinTabControl;
using Innovent.Framework.ProgressProxy;

namespace VelriRen.MyobLiveIntegration.GUI
{
	public partial class frmMain : Form
	{
		/// <summary>
		/// Appends to the caller's list and never clears it, so IDs from earlier calls stay. A null
		/// DocumentNumber or GLEntryRecID cell makes ToString throw. A null Exclude converts to
		/// false, so that row counts as included.
		/// </summary>
		private void GetInvoiceGLEntryRecIDMyobLive(MYOBLive.ExportResult oMyobResult, ref System.Collections.Generic.List<string> oGLEntryRecIDList)
		{
			bool isAdded;
			foreach (UltraGridRow invoiceRow in this.grdInvoices.Rows)
			{
				if (!Convert.ToBoolean(invoiceRow.Cells["Exclude"].Value))
				{
					isAdded = false;
					foreach (MYOBLive.ExportResultItem successItem in oMyobResult.SuccessRecords)
					{
						// Only success records from these four tables count as invoices. Both the
						// table name and the reference number are compared case-sensitively.
						if (string.Compare(successItem.TableName, "ItemInvoice", false) == 0 || string.Compare(successItem.TableName, "ServiceInvoice", false) == 0 || string.Compare(successItem.TableName, "ItemOrder", false) == 0 || string.Compare(successItem.TableName, "ServiceOrder", false) == 0)
						{
							// The match is on DocumentNumber alone. If several success records
							// carry the same reference, the same IDs are appended once per match,
							// so the list can hold duplicates.
							if (string.Compare(successItem.ReferenceNumber, invoiceRow.Cells["DocumentNumber"].Value.ToString(), false) == 0)
							{
								// For invoices the header's GLEntryRecID goes in as well as each
								// detail's. The expense and inventory loops below add detail IDs
								// only.
								oGLEntryRecIDList.Add(invoiceRow.Cells["GLEntryRecID"].Value.ToString());
								foreach (UltraGridRow detailRow in invoiceRow.ChildBands["Transaction_TransactionDetail"].Rows)
								{
									oGLEntryRecIDList.Add(detailRow.Cells["GLEntryRecID"].Value.ToString());
								}
								isAdded = true;
							}
						}
					}
					if (!isAdded)
					{
						bool allDetailsAreST = true;
						// Fallback for an invoice that matched no success record: it is still
						// collected when every detail has GLTypeID "ST". An invoice with no detail
						// rows also passes, because the flag starts true and the loop never clears
						// it.
						foreach (UltraGridRow detailRow in invoiceRow.ChildBands["Transaction_TransactionDetail"].Rows)
						{
							allDetailsAreST &= (string.Compare(detailRow.Cells["GLTypeID"].Value.ToString(), "ST", false) == 0);
						}
						if (allDetailsAreST)
						{
							oGLEntryRecIDList.Add(invoiceRow.Cells["GLEntryRecID"].Value.ToString());
							foreach (UltraGridRow detailRow in invoiceRow.ChildBands["Transaction_TransactionDetail"].Rows)
							{
								oGLEntryRecIDList.Add(detailRow.Cells["GLEntryRecID"].Value.ToString());
							}
							isAdded = true;
						}
					}
				}
			}
			foreach (UltraGridRow expenseRow in this.grdExpenses.Rows)
			{
				if (!Convert.ToBoolean(expenseRow.Cells["Exclude"].Value))
				{
					foreach (MYOBLive.ExportResultItem successItem in oMyobResult.SuccessRecords)
					{
						// ServiceBill and ServicePurchaseOrder are also accepted in the inventory
						// loop. A reference number present in both grids adds both sets of detail
						// IDs.
						if (string.Compare(successItem.TableName, "ServiceBill", false) == 0 || string.Compare(successItem.TableName, "ServicePurchaseOrder", false) == 0)
						{
							if (string.Compare(successItem.ReferenceNumber, expenseRow.Cells["DocumentNumber"].Value.ToString(), false) == 0)
							{
								foreach (UltraGridRow detailRow in expenseRow.ChildBands["ExpenseTransaction_ExpenseDetail"].Rows)
								{
									oGLEntryRecIDList.Add(detailRow.Cells["GLEntryRecID"].Value.ToString());
								}
							}
						}
					}
				}
			}
			foreach (UltraGridRow purchaseRow in this.grdInventory.Rows)
			{
				if (!Convert.ToBoolean(purchaseRow.Cells["Exclude"].Value))
				{
					foreach (MYOBLive.ExportResultItem successItem in oMyobResult.SuccessRecords)
					{
						if (string.Compare(successItem.TableName, "ItemBill", false) == 0 || string.Compare(successItem.TableName, "ServiceBill", false) == 0 || string.Compare(successItem.TableName, "ItemPurchaseOrder", false) == 0 || string.Compare(successItem.TableName, "ServicePurchaseOrder", false) == 0)
						{
							if (string.Compare(successItem.ReferenceNumber, purchaseRow.Cells["DocumentNumber"].Value.ToString(), false) == 0)
							{
								foreach (UltraGridRow detailRow in purchaseRow.ChildBands["PurchaseTransaction_PurchaseDetail"].Rows)
								{
									oGLEntryRecIDList.Add(detailRow.Cells["GLEntryRecID"].Value.ToString());
								}
							}
						}
					}
				}
			}
		}

		private void DisplayModuleTabs()
		{
			this.ugbVelrirenToMYOB.BorderStyle = (GroupBoxBorderStyle)4;
			this.ugbMYOBToVelriren.BorderStyle = (GroupBoxBorderStyle)4;
			// Both group boxes share one position; the switch below shows only one of them.
			this.ugbMYOBToVelriren.Location = this.ugbVelrirenToMYOB.Location;
			// Index 0 selects VelrirenToMYOB and 1 selects MYOBToVelriren. Any other index,
			// including -1 for no selection, leaves the mode and all visibility unchanged.
			switch (this.cboModule.SelectedIndex)
			{
			case 0:
				this._ScreenMode = ScreenModeEnum.VelrirenToMYOB;
				this.utcMain.Tabs["UnpostedInvoices"].Visible = true;
				this.utcMain.Tabs["UnpostedExpenses"].Visible = true;
				this.utcMain.Tabs["UnpostedInventory"].Visible = true;
				this.ugbVelrirenToMYOB.Visible = true;
				this.utcMain.Tabs["InvoicePayments"].Visible = false;
				this.ugbMYOBToVelriren.Visible = false;
				return;
			case 1:
				this._ScreenMode = ScreenModeEnum.MYOBToVelriren;
				this.utcMain.Tabs["InvoicePayments"].Visible = true;
				this.ugbMYOBToVelriren.Visible = true;
				this.utcMain.Tabs["UnpostedInvoices"].Visible = false;
				this.utcMain.Tabs["UnpostedExpenses"].Visible = false;
				this.utcMain.Tabs["UnpostedInventory"].Visible = false;
				this.ugbVelrirenToMYOB.Visible = false;
				return;
			default:
				return;
			}
		}

		private void EnableRetrieveDataControls(bool oEnabled)
		{
			this.cboModule.Enabled = oEnabled;
			this.dteThruDate.Enabled = oEnabled;
			this.chkIncludeInvoices.Enabled = oEnabled;
			this.chkIncludeExpenses.Enabled = oEnabled;
			this.chkIncludeInventory.Enabled = oEnabled;
			this.dteInvoiceDateFrom.Enabled = oEnabled;
			this.dteInvoiceDateTo.Enabled = oEnabled;
			this.btnSearch.Enabled = oEnabled;
			this.btnExport.Enabled = oEnabled;
			this.utcMain.Enabled = oEnabled;
			this.btnExpandAll.Enabled = oEnabled;
			this.btnCollapseAll.Enabled = oEnabled;
			this.btnExcludeAll.Enabled = oEnabled;
			this.btnExcludeNone.Enabled = oEnabled;
			// Tab captions are reset with a count of 0 whether the controls are being enabled or
			// disabled.
			UltraTab tab = this.utcMain.Tabs["UnpostedInvoices"];
			this.SetTabStatus(ref tab, "Unposted Invoices", 0);
			tab = this.utcMain.Tabs["UnpostedExpenses"];
			this.SetTabStatus(ref tab, "Unposted Expenses", 0);
			tab = this.utcMain.Tabs["UnpostedInventory"];
			this.SetTabStatus(ref tab, "Unposted Inventory", 0);
			tab = this.utcMain.Tabs["InvoicePayments"];
			this.SetTabStatus(ref tab, "Invoice Payments", 0);
		}

		/// <summary>
		/// A subset of EnableRetrieveDataControls. Module, date and include controls keep their
		/// state, and tab captions are not reset.
		/// </summary>
		private void EnableExportControls(bool oEnabled)
		{
			this.btnSearch.Enabled = oEnabled;
			this.btnExport.Enabled = oEnabled;
			this.utcMain.Enabled = oEnabled;
			this.btnExpandAll.Enabled = oEnabled;
			this.btnCollapseAll.Enabled = oEnabled;
			this.btnExcludeAll.Enabled = oEnabled;
			this.btnExcludeNone.Enabled = oEnabled;
		}

		internal void ProgressHandler(object sender, ProgressUpdateEventArgs e)
		{
		}

		private void FormatResultsAfterRetrieving()
		{
			switch (this._ScreenMode)
			{
			case ScreenModeEnum.VelrirenToMYOB:
				foreach (UltraGridRow invoiceRow in this.grdInvoices.Rows)
				{
					DataRowView invoiceView = (DataRowView)invoiceRow.ListObject;
					if (!Convert.ToBoolean(invoiceView["IsValid"]))
					{
						invoiceRow.Expanded = true;
						invoiceRow.Appearance.BackColor = Constants.GridRowColorIndictor.ErrorRow;
						invoiceRow.Cells["btnExportStatus"].ButtonAppearance.Image = this._ApplicationImageList.Images["Failed"];
					}
					foreach (UltraGridRow detailRow in invoiceRow.ChildBands["Transaction_TransactionDetail"].Rows)
					{
						DataRowView detailView = (DataRowView)detailRow.ListObject;
						if (!Convert.ToBoolean(detailView["IsValid"]))
						{
							detailRow.Appearance.BackColor = Constants.GridRowColorIndictor.ErrorRow;
							// An invalid detail only colours itself and sets this value on its
							// parent. It does not expand the parent or set the Failed image unless
							// the parent is itself invalid.
							invoiceRow.Cells["btnExportStatus"].Value = "`";
						}
					}
					// Every row, valid or not, starts as "Pending".
					invoiceRow.Cells["ExportStatus"].Value = "Pending";
				}
				foreach (UltraGridRow expenseRow in this.grdExpenses.Rows)
				{
					DataRowView expenseView = (DataRowView)expenseRow.ListObject;
					if (!Convert.ToBoolean(expenseView["IsValid"]))
					{
						expenseRow.Expanded = true;
						expenseRow.Appearance.BackColor = Constants.GridRowColorIndictor.ErrorRow;
						expenseRow.Cells["btnExportStatus"].ButtonAppearance.Image = this._ApplicationImageList.Images["Failed"];
					}
					foreach (UltraGridRow detailRow in expenseRow.ChildBands["ExpenseTransaction_ExpenseDetail"].Rows)
					{
						DataRowView detailView = (DataRowView)detailRow.ListObject;
						if (!Convert.ToBoolean(detailView["IsValid"]))
						{
							detailRow.Appearance.BackColor = Constants.GridRowColorIndictor.ErrorRow;
							expenseRow.Cells["btnExportStatus"].Value = "`";
						}
					}
					expenseRow.Cells["ExportStatus"].Value = "Pending";
				}
				foreach (UltraGridRow purchaseRow in this.grdInventory.Rows)
				{
					DataRowView purchaseView = (DataRowView)purchaseRow.ListObject;
					if (!Convert.ToBoolean(purchaseView["IsValid"]))
					{
						purchaseRow.Expanded = true;
						purchaseRow.Appearance.BackColor = Constants.GridRowColorIndictor.ErrorRow;
						purchaseRow.Cells["btnExportStatus"].ButtonAppearance.Image = this._ApplicationImageList.Images["Failed"];
					}
					foreach (UltraGridRow detailRow in purchaseRow.ChildBands["PurchaseTransaction_PurchaseDetail"].Rows)
					{
						DataRowView detailView = (DataRowView)detailRow.ListObject;
						if (!Convert.ToBoolean(detailView["IsValid"]))
						{
							detailRow.Appearance.BackColor = Constants.GridRowColorIndictor.ErrorRow;
							purchaseRow.Cells["btnExportStatus"].Value = "`";
						}
					}
					purchaseRow.Cells["ExportStatus"].Value = "Pending";
				}
				return;
			case ScreenModeEnum.MYOBToVelriren:
				// Payments are not checked for validity here; each row is just set to "Pending".
				foreach (UltraGridRow paymentRow in this.grdInvoicePayments.Rows)
				{
					paymentRow.Cells["ExportStatus"].Value = "Pending";
				}
				break;
			default:
				return;
			}
		}

		private Image GetIcon(string iconName)
		{
			// The resource name is the form's namespace plus the file name, e.g.
			// "VelriRen.MyobLiveIntegration.GUI" + "." + "Failed.png". A missing resource gives a
			// null stream, which Image.FromStream rejects.
			using (Stream stream = GetType().Assembly.GetManifestResourceStream(typeof(frmMain).Namespace + "." + iconName))
			{
				return Image.FromStream(stream);
			}
		}

		private void PopulateInvoiceExportOption()
		{
			this.cboInvoiceExportOptions.Items.Clear();
			this.cboInvoiceExportOptions.Items.Add(Enums.InvoiceExportOptions.ItemSales, "Item Sales");
			this.cboInvoiceExportOptions.Items.Add(Enums.InvoiceExportOptions.ServiceSales, "Service Sales");
			// The saved setting wins when it is one of the items. Otherwise, if Value ends up
			// null, Item Sales is used.
			this.cboInvoiceExportOptions.Value = Helper.Configuration.ExportInvoiceAs;
			if (this.cboInvoiceExportOptions.Value == null)
			{
				this.cboInvoiceExportOptions.Value = Enums.InvoiceExportOptions.ItemSales;
			}
			this.cboExpenseExportOptions.Items.Clear();
			// Expenses offer only one option, so any other saved value falls back to Service
			// Purchases.
			this.cboExpenseExportOptions.Items.Add(Enums.ExpenseExportOptions.ServicePurchase, "Service Purchases");
			this.cboExpenseExportOptions.Value = Helper.Configuration.ExportExpenseAs;
			if (this.cboExpenseExportOptions.Value == null)
			{
				this.cboExpenseExportOptions.Value = Enums.ExpenseExportOptions.ServicePurchase;
			}
			this.cboPurchaseExportOptions.Items.Clear();
			this.cboPurchaseExportOptions.Items.Add(Enums.PurchaseExportOptions.ItemPurchases, "Item Purchases");
			this.cboPurchaseExportOptions.Items.Add(Enums.PurchaseExportOptions.ServicePurchases, "Service Purchases");
			this.cboPurchaseExportOptions.Value = Helper.Configuration.ExportInventoryAS;
			if (this.cboPurchaseExportOptions.Value == null)
			{
				this.cboPurchaseExportOptions.Value = Enums.PurchaseExportOptions.ItemPurchases;
			}
		}

		private void PopulateExportSales()
		{
			this.cboExportSales.Items.Clear();
			this.cboExportSales.Items.Add(Constants.SaleStatus.OrderValue, Constants.SaleStatus.OrderText);
			this.cboExportSales.Items.Add(Constants.SaleStatus.InvoiceValue, Constants.SaleStatus.InvoiceText);
			// Sales default to Invoice, while expenses and purchases below default to Bill.
			this.cboExportSales.Value = Helper.Configuration.ExportSalesAS;
			if (this.cboExportSales.Value == null)
			{
				this.cboExportSales.Value = Constants.SaleStatus.InvoiceValue;
			}
			this.cboExportExpenses.Items.Clear();
			this.cboExportExpenses.Items.Add(Constants.PurchaseStatus.OrderValue, Constants.PurchaseStatus.OrderText);
			this.cboExportExpenses.Items.Add(Constants.PurchaseStatus.BillValue, Constants.PurchaseStatus.BillText);
			this.cboExportExpenses.Value = Helper.Configuration.ExportServicePurchaseExpensesAs;
			if (this.cboExportExpenses.Value == null)
			{
				this.cboExportExpenses.Value = Constants.PurchaseStatus.BillValue;
			}
			this.cboExportPurchases.Items.Clear();
			this.cboExportPurchases.Items.Add(Constants.PurchaseStatus.OrderValue, Constants.PurchaseStatus.OrderText);
			this.cboExportPurchases.Items.Add(Constants.PurchaseStatus.BillValue, Constants.PurchaseStatus.BillText);
			this.cboExportPurchases.Value = Helper.Configuration.ExportPurchasesAS;
			if (this.cboExportPurchases.Value == null)
			{
				this.cboExportPurchases.Value = Constants.PurchaseStatus.BillValue;
			}
		}

		/// <summary>
		/// Marks every included row as Success and clears ErrorMessage on its bound DataRow. No
		/// export result is consulted. Detail rows keep whatever error colour they had.
		/// </summary>
		private void ResetErrorRowToSuccess(ImageList oImageList)
		{
			switch (this._ScreenMode)
			{
			case ScreenModeEnum.VelrirenToMYOB:
				foreach (UltraGridRow invoiceRow in this.grdInvoices.Rows)
				{
					if (!Convert.ToBoolean(invoiceRow.Cells["Exclude"].Value))
					{
						invoiceRow.Cells["btnExportStatus"].ButtonAppearance.Image = oImageList.Images["Success"];
						invoiceRow.Cells["ExportStatus"].Value = "Success";
						// The cast assumes the grid is bound to the typed Transaction table. A
						// different binding throws InvalidCastException.
						VelriRen.MyobLiveIntegration.CW.PSAInvoice.TransactionRow transactionRow = (VelriRen.MyobLiveIntegration.CW.PSAInvoice.TransactionRow)((DataRowView)invoiceRow.ListObject).Row;
						transactionRow.ErrorMessage = string.Empty;
					}
				}
				foreach (UltraGridRow expenseRow in this.grdExpenses.Rows)
				{
					if (!Convert.ToBoolean(expenseRow.Cells["Exclude"].Value))
					{
						expenseRow.Cells["btnExportStatus"].ButtonAppearance.Image = oImageList.Images["Success"];
						expenseRow.Cells["ExportStatus"].Value = "Success";
						VelriRen.MyobLiveIntegration.CW.PSAExpense.ExpenseTransactionRow expenseTransactionRow = (VelriRen.MyobLiveIntegration.CW.PSAExpense.ExpenseTransactionRow)((DataRowView)expenseRow.ListObject).Row;
						expenseTransactionRow.ErrorMessage = string.Empty;
					}
				}
				foreach (UltraGridRow purchaseRow in this.grdInventory.Rows)
				{
					if (!Convert.ToBoolean(purchaseRow.Cells["Exclude"].Value))
					{
						purchaseRow.Cells["btnExportStatus"].ButtonAppearance.Image = oImageList.Images["Success"];
						purchaseRow.Cells["ExportStatus"].Value = "Success";
						VelriRen.MyobLiveIntegration.CW.PSAInventory.PurchaseTransactionRow purchaseTransactionRow = (VelriRen.MyobLiveIntegration.CW.PSAInventory.PurchaseTransactionRow)((DataRowView)purchaseRow.ListObject).Row;
						purchaseTransactionRow.ErrorMessage = string.Empty;
					}
				}
				return;
			case ScreenModeEnum.MYOBToVelriren:
				foreach (UltraGridRow paymentRow in this.grdInvoicePayments.Rows)
				{
					if (!Convert.ToBoolean(paymentRow.Cells["Exclude"].Value))
					{
						paymentRow.Cells["btnExportStatus"].ButtonAppearance.Image = oImageList.Images["Success"];
						paymentRow.Cells["ExportStatus"].Value = "Success";
						// Payment rows are bound to BLL Invoice rows, not to a payment table.
						VelriRen.MyobLiveIntegration.BLL.Invoice.InvoiceRow invoiceRow = (VelriRen.MyobLiveIntegration.BLL.Invoice.InvoiceRow)((DataRowView)paymentRow.ListObject).Row;
						invoiceRow.ErrorMessage = string.Empty;
					}
				}
				return;
			default:
				return;
			}
		}
	}
}
