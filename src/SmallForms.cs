/*
 * Small read-only text dialogs: frmMessage lays out a scrolling, read-only text box above an OK
 * button, and each subclass only chooses the title and text it passes to that constructor. The
 * version shown by the About and Version History dialogs comes from
 * MyProject.Application.Info.Version. frmExportToMYOBResult starts with empty text and gets its
 * summary later, when setFormData is called.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using VelriRen.MyobLiveIntegration.GUI.My;

namespace VelriRen.MyobLiveIntegration.GUI
{
    /// <summary>A dialog showing a read-only text and an OK button.</summary>
    public class frmMessage : Form
    {
        /// <summary>
        /// Protected so that subclasses can replace the text after construction, as setFormData
        /// does.
        /// </summary>
        protected readonly TextBox txtMessage = new TextBox { Multiline = true, ReadOnly = true, Dock = DockStyle.Fill, ScrollBars = ScrollBars.Vertical };

        public frmMessage(string title, string message)
        {
            Text = title;
            ClientSize = new Size(520, 320);
            StartPosition = FormStartPosition.CenterParent;
            // Setting DialogResult lets the button close the dialog when it is shown modally, and
            // AcceptButton makes Enter press it.
            var ok = new Button { Text = "OK", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };
            AcceptButton = ok;
            txtMessage.Text = message;
            // The text box is added before the button because docking lays out the last-added
            // control first; the button then takes the bottom strip and the filling text box gets
            // the rest.
            Controls.Add(txtMessage);
            Controls.Add(ok);
        }

        /// <summary>The text the dialog shows.</summary>
        public string Message
        {
            get { return txtMessage.Text; }
        }
    }

    public class frmAbout : frmMessage
    {
        /// <summary>
        /// {0} is the line break, used three times, and {1} is the version.
        /// </summary>
        public frmAbout() : base("About", string.Format("Velriren Integration for MYOB Live{0}Version {1}{0}{0}Moves invoices, expenses and purchases from VelriRen to MYOB AccountRight, and invoice payments from MYOB back to VelriRen.",
            Environment.NewLine, MyProject.Application.Info.Version))
        {
        }
    }

    public class frmVersionHistory : frmMessage
    {
        public frmVersionHistory() : base("Version History", "Version " + MyProject.Application.Info.Version)
        {
        }
    }

    public class frmDisplayErrorMessage : frmMessage
    {
        public frmDisplayErrorMessage(string errorMessage) : base("Error Message", errorMessage)
        {
        }
    }

    public class frmDisplayConnectionErrorMessage : frmMessage
    {
        public frmDisplayConnectionErrorMessage(string title, string message) : base(title, message)
        {
        }
    }

    /// <summary>The summary of an export to MYOB: per kind of transaction, what was exported and what was refused.</summary>
    public class frmExportToMYOBResult : frmMessage
    {
        /// <summary>
        /// Empty until setFormData fills in the summary.
        /// </summary>
        public frmExportToMYOBResult() : base("Export To MYOB", string.Empty)
        {
        }

        public void setFormData(string glBatchId, int invoiceNumberOfSuccess, int invoiceNumberOfFail, string invoiceTotalAmountSuccess,
            string invoiceTotalAmountFail, int expenseNumberOfSuccess, int expenseNumberOfFail, string expenseTotalAmountSuccess,
            string expenseTotalAmountFail, int purchaseNumberOfSuccess, int purchaseNumberOfFail, string purchaseTotalAmountSuccess,
            string purchaseTotalAmountFail, bool includeInvoices, bool includeExpenses, bool includeInventory, string invoiceLog,
            string expenseLog, string purchaseLog)
        {
            var nl = Environment.NewLine;
            // Each kind gives a heading line followed by its log, or nothing when that kind was
            // not included. For example, Kind("Invoices", true, 3, "1200.00", 1, "50.00", log)
            // gives "Invoices: 3 exported (1200.00), 1 failed (50.00)", a line break, the log and
            // another line break.
            string Kind(string name, bool included, int success, string successAmount, int fail, string failAmount, string log)
            {
                return included ? string.Format("{0}: {1} exported ({2}), {3} failed ({4}){5}{6}{5}", name, success, successAmount, fail, failAmount, nl, log) : string.Empty;
            }
            // The amounts are shown exactly as the caller formatted them, and the kinds always
            // appear in the order invoices, expenses, purchases.
            txtMessage.Text = "GL batch " + glBatchId + nl + nl
                + Kind("Invoices", includeInvoices, invoiceNumberOfSuccess, invoiceTotalAmountSuccess, invoiceNumberOfFail, invoiceTotalAmountFail, invoiceLog)
                + Kind("Expenses", includeExpenses, expenseNumberOfSuccess, expenseTotalAmountSuccess, expenseNumberOfFail, expenseTotalAmountFail, expenseLog)
                + Kind("Purchases", includeInventory, purchaseNumberOfSuccess, purchaseTotalAmountSuccess, purchaseNumberOfFail, purchaseTotalAmountFail, purchaseLog);
        }
    }
}
