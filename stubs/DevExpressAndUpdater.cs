// Stand-ins for the DevExpress text editor and the wyDay automatic updater, which can't be had here.
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace DevExpress.XtraEditors.Controls
{
    public class ChangingEventArgs : CancelEventArgs
    {
    }

    public delegate void ChangingEventHandler(object sender, ChangingEventArgs e);
}

namespace DevExpress.XtraEditors
{
    /// <summary>A text box that tells when its value is changing and when it has changed.</summary>
    public class TextEdit : TextBox
    {
        public event Controls.ChangingEventHandler EditValueChanging;

        public event EventHandler EditValueChanged;

        protected override void OnTextChanged(EventArgs e)
        {
            EditValueChanging?.Invoke(this, new Controls.ChangingEventArgs());
            base.OnTextChanged(e);
            EditValueChanged?.Invoke(this, e);
        }
    }
}

namespace wyDay.Controls
{
    /// <summary>The updater's stand-in: no update server can be had here, so a check never finds an update.</summary>
    public class AutomaticUpdater : Component
    {
        public bool ForceCheckForUpdate()
        {
            return false;
        }
    }
}
