// Stand-in for the maker's framework: the error dialog, a message box with the exception's message under the caption.
using System;
using System.Windows.Forms;

namespace Innovent.Framework.DefaultExceptionHandler
{
    public enum ErrorDialogButtons
    {
        OKOnly
    }

    public static class ErrorDialog
    {
        public static DialogResult Show(IWin32Window owner, Exception exception, string caption, ErrorDialogButtons buttons, bool showDetails)
        {
            return MessageBox.Show(owner, exception.Message, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}
