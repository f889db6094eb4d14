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
		private void GetInvoiceGLEntryRecIDMyobLive(MYOBLive.ExportResult oMyobResult, ref System.Collections.Generic.List<string> oGLEntryRecIDList)
		{
			bool flag;
			foreach (UltraGridRow current in this.grdInvoices.Rows)
			{
				if (!Convert.ToBoolean(current.Cells["Exclude"].Value))
				{
					flag = false;
					foreach (MYOBLive.ExportResultItem current2 in oMyobResult.SuccessRecords)
					{
						if (string.Compare(current2.TableName, "ItemInvoice", false) == 0 || string.Compare(current2.TableName, "ServiceInvoice", false) == 0 || string.Compare(current2.TableName, "ItemOrder", false) == 0 || string.Compare(current2.TableName, "ServiceOrder", false) == 0)
						{
							if (string.Compare(current2.ReferenceNumber, current.Cells["DocumentNumber"].Value.ToString(), false) == 0)
							{
								oGLEntryRecIDList.Add(current.Cells["GLEntryRecID"].Value.ToString());
								foreach (UltraGridRow current3 in current.ChildBands["Transaction_TransactionDetail"].Rows)
								{
									oGLEntryRecIDList.Add(current3.Cells["GLEntryRecID"].Value.ToString());
								}
								flag = true;
							}
						}
					}
					if (!flag)
					{
						bool flag2 = true;
						foreach (UltraGridRow current4 in current.ChildBands["Transaction_TransactionDetail"].Rows)
						{
							flag2 &= (string.Compare(current4.Cells["GLTypeID"].Value.ToString(), "ST", false) == 0);
						}
						if (flag2)
						{
							oGLEntryRecIDList.Add(current.Cells["GLEntryRecID"].Value.ToString());
							foreach (UltraGridRow current5 in current.ChildBands["Transaction_TransactionDetail"].Rows)
							{
								oGLEntryRecIDList.Add(current5.Cells["GLEntryRecID"].Value.ToString());
							}
							flag = true;
						}
					}
				}
			}
			foreach (UltraGridRow current6 in this.grdExpenses.Rows)
			{
				if (!Convert.ToBoolean(current6.Cells["Exclude"].Value))
				{
					foreach (MYOBLive.ExportResultItem current7 in oMyobResult.SuccessRecords)
					{
						if (string.Compare(current7.TableName, "ServiceBill", false) == 0 || string.Compare(current7.TableName, "ServicePurchaseOrder", false) == 0)
						{
							if (string.Compare(current7.ReferenceNumber, current6.Cells["DocumentNumber"].Value.ToString(), false) == 0)
							{
								foreach (UltraGridRow current8 in current6.ChildBands["ExpenseTransaction_ExpenseDetail"].Rows)
								{
									oGLEntryRecIDList.Add(current8.Cells["GLEntryRecID"].Value.ToString());
								}
							}
						}
					}
				}
			}
			foreach (UltraGridRow current9 in this.grdInventory.Rows)
			{
				if (!Convert.ToBoolean(current9.Cells["Exclude"].Value))
				{
					foreach (MYOBLive.ExportResultItem current10 in oMyobResult.SuccessRecords)
					{
						if (string.Compare(current10.TableName, "ItemBill", false) == 0 || string.Compare(current10.TableName, "ServiceBill", false) == 0 || string.Compare(current10.TableName, "ItemPurchaseOrder", false) == 0 || string.Compare(current10.TableName, "ServicePurchaseOrder", false) == 0)
						{
							if (string.Compare(current10.ReferenceNumber, current9.Cells["DocumentNumber"].Value.ToString(), false) == 0)
							{
								foreach (UltraGridRow current11 in current9.ChildBands["PurchaseTransaction_PurchaseDetail"].Rows)
								{
									oGLEntryRecIDList.Add(current11.Cells["GLEntryRecID"].Value.ToString());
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
			this.ugbMYOBToVelriren.Location = this.ugbVelrirenToMYOB.Location;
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
			UltraTab tab = this.utcMain.Tabs["UnpostedInvoices"];
			this.SetTabStatus(ref tab, "Unposted Invoices", 0);
			tab = this.utcMain.Tabs["UnpostedExpenses"];
			this.SetTabStatus(ref tab, "Unposted Expenses", 0);
			tab = this.utcMain.Tabs["UnpostedInventory"];
			this.SetTabStatus(ref tab, "Unposted Inventory", 0);
			tab = this.utcMain.Tabs["InvoicePayments"];
			this.SetTabStatus(ref tab, "Invoice Payments", 0);
		}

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
				foreach (UltraGridRow current in this.grdInvoices.Rows)
				{
					DataRowView dataRowView = (DataRowView)current.ListObject;
					if (!Convert.ToBoolean(dataRowView["IsValid"]))
					{
						current.Expanded = true;
						current.Appearance.BackColor = Constants.GridRowColorIndictor.ErrorRow;
						current.Cells["btnExportStatus"].ButtonAppearance.Image = this._ApplicationImageList.Images["Failed"];
					}
					foreach (UltraGridRow current2 in current.ChildBands["Transaction_TransactionDetail"].Rows)
					{
						DataRowView dataRowView2 = (DataRowView)current2.ListObject;
						if (!Convert.ToBoolean(dataRowView2["IsValid"]))
						{
							current2.Appearance.BackColor = Constants.GridRowColorIndictor.ErrorRow;
							current.Cells["btnExportStatus"].Value = "`";
						}
					}
					current.Cells["ExportStatus"].Value = "Pending";
				}
				foreach (UltraGridRow current3 in this.grdExpenses.Rows)
				{
					DataRowView dataRowView3 = (DataRowView)current3.ListObject;
					if (!Convert.ToBoolean(dataRowView3["IsValid"]))
					{
						current3.Expanded = true;
						current3.Appearance.BackColor = Constants.GridRowColorIndictor.ErrorRow;
						current3.Cells["btnExportStatus"].ButtonAppearance.Image = this._ApplicationImageList.Images["Failed"];
					}
					foreach (UltraGridRow current4 in current3.ChildBands["ExpenseTransaction_ExpenseDetail"].Rows)
					{
						DataRowView dataRowView4 = (DataRowView)current4.ListObject;
						if (!Convert.ToBoolean(dataRowView4["IsValid"]))
						{
							current4.Appearance.BackColor = Constants.GridRowColorIndictor.ErrorRow;
							current3.Cells["btnExportStatus"].Value = "`";
						}
					}
					current3.Cells["ExportStatus"].Value = "Pending";
				}
				foreach (UltraGridRow current5 in this.grdInventory.Rows)
				{
					DataRowView dataRowView5 = (DataRowView)current5.ListObject;
					if (!Convert.ToBoolean(dataRowView5["IsValid"]))
					{
						current5.Expanded = true;
						current5.Appearance.BackColor = Constants.GridRowColorIndictor.ErrorRow;
						current5.Cells["btnExportStatus"].ButtonAppearance.Image = this._ApplicationImageList.Images["Failed"];
					}
					foreach (UltraGridRow current6 in current5.ChildBands["PurchaseTransaction_PurchaseDetail"].Rows)
					{
						DataRowView dataRowView6 = (DataRowView)current6.ListObject;
						if (!Convert.ToBoolean(dataRowView6["IsValid"]))
						{
							current6.Appearance.BackColor = Constants.GridRowColorIndictor.ErrorRow;
							current5.Cells["btnExportStatus"].Value = "`";
						}
					}
					current5.Cells["ExportStatus"].Value = "Pending";
				}
				return;
			case ScreenModeEnum.MYOBToVelriren:
				foreach (UltraGridRow current7 in this.grdInvoicePayments.Rows)
				{
					current7.Cells["ExportStatus"].Value = "Pending";
				}
				break;
			default:
				return;
			}
		}

		private Image GetIcon(string iconName)
		{
			Image result = null;
			using (Stream stream = base.GetType().Assembly.GetManifestResourceStream(typeof(frmMain).Namespace + "." + iconName))
			{
				result = Image.FromStream(stream);
			}
			return result;
		}

		private void PopulateInvoiceExportOption()
		{
			this.cboInvoiceExportOptions.Items.Clear();
			this.cboInvoiceExportOptions.Items.Add(Enums.InvoiceExportOptions.ItemSales, "Item Sales");
			this.cboInvoiceExportOptions.Items.Add(Enums.InvoiceExportOptions.ServiceSales, "Service Sales");
			this.cboInvoiceExportOptions.Value = Helper.Configuration.ExportInvoiceAs;
			if (this.cboInvoiceExportOptions.Value == null)
			{
				this.cboInvoiceExportOptions.Value = Enums.InvoiceExportOptions.ItemSales;
			}
			this.cboExpenseExportOptions.Items.Clear();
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

		private void ResetErrorRowToSuccess(ImageList oImageList)
		{
			switch (this._ScreenMode)
			{
			case ScreenModeEnum.VelrirenToMYOB:
				foreach (UltraGridRow current in this.grdInvoices.Rows)
				{
					if (!Convert.ToBoolean(current.Cells["Exclude"].Value))
					{
						current.Cells["btnExportStatus"].ButtonAppearance.Image = oImageList.Images["Success"];
						current.Cells["ExportStatus"].Value = "Success";
						VelriRen.MyobLiveIntegration.CW.PSAInvoice.TransactionRow transactionRow = (VelriRen.MyobLiveIntegration.CW.PSAInvoice.TransactionRow)((DataRowView)current.ListObject).Row;
						transactionRow.ErrorMessage = string.Empty;
					}
				}
				foreach (UltraGridRow current2 in this.grdExpenses.Rows)
				{
					if (!Convert.ToBoolean(current2.Cells["Exclude"].Value))
					{
						current2.Cells["btnExportStatus"].ButtonAppearance.Image = oImageList.Images["Success"];
						current2.Cells["ExportStatus"].Value = "Success";
						VelriRen.MyobLiveIntegration.CW.PSAExpense.ExpenseTransactionRow expenseTransactionRow = (VelriRen.MyobLiveIntegration.CW.PSAExpense.ExpenseTransactionRow)((DataRowView)current2.ListObject).Row;
						expenseTransactionRow.ErrorMessage = string.Empty;
					}
				}
				foreach (UltraGridRow current4 in this.grdInventory.Rows)
				{
					if (!Convert.ToBoolean(current4.Cells["Exclude"].Value))
					{
						current4.Cells["btnExportStatus"].ButtonAppearance.Image = oImageList.Images["Success"];
						current4.Cells["ExportStatus"].Value = "Success";
						VelriRen.MyobLiveIntegration.CW.PSAInventory.PurchaseTransactionRow purchaseTransactionRow = (VelriRen.MyobLiveIntegration.CW.PSAInventory.PurchaseTransactionRow)((DataRowView)current4.ListObject).Row;
						purchaseTransactionRow.ErrorMessage = string.Empty;
					}
				}
				return;
			case ScreenModeEnum.MYOBToVelriren:
				foreach (UltraGridRow current3 in this.grdInvoicePayments.Rows)
				{
					if (!Convert.ToBoolean(current3.Cells["Exclude"].Value))
					{
						current3.Cells["btnExportStatus"].ButtonAppearance.Image = oImageList.Images["Success"];
						current3.Cells["ExportStatus"].Value = "Success";
						VelriRen.MyobLiveIntegration.BLL.Invoice.InvoiceRow invoiceRow = (VelriRen.MyobLiveIntegration.BLL.Invoice.InvoiceRow)((DataRowView)current3.ListObject).Row;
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
