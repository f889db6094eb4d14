using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using VelriRen.MyobLiveIntegration.BLL;
using VelriRen.MyobLiveIntegration.GUI;

namespace Tests
{
    /// <summary>
    /// The main window as Program builds it, on the stand-ins, shown under Xvfb. A timer answers the modal boxes the
    /// program opens: by default it records their text and closes them.
    /// </summary>
    public sealed class GuiHarness : IDisposable
    {
        private readonly Configuration _storedDefault;
        private readonly System.Windows.Forms.Timer _dialogTimer = new System.Windows.Forms.Timer { Interval = 100 };
        private readonly HashSet<Form> _answered = new HashSet<Form>();

        public GuiHarness(Action<Configuration> configure = null)
        {
            Environment = new TestEnvironment();
            configure?.Invoke(Environment.Configuration);
            Environment.StoreConfiguration();
            if (Helper.GetConfigNameList().Contains("Default"))
                _storedDefault = Helper.LoadConfiguration("Default");
            Helper.SaveConfiguration(new Configuration { LastLoadedConfigName = TestEnvironment.ConfigName }, "Default");

            Form = Program.CreateMainForm(new string[0]);
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            _dialogTimer.Tick += (s, e) => AnswerDialogs();
            _dialogTimer.Start();
            Form.Show();
            WaitIdle();
        }

        public TestEnvironment Environment { get; }

        public frmMain Form { get; }

        /// <summary>The title and text of each modal box answered so far.</summary>
        public List<string> Dialogs { get; } = new List<string>();

        /// <summary>Answers a modal box; returns false to leave it to the default (record and close).</summary>
        public Func<Form, bool> OnDialog { get; set; } = f => false;

        public T Get<T>(string field, object owner = null)
        {
            owner = owner ?? Form;
            return (T)owner.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(owner);
        }

        public void Call(string method, params object[] args)
        {
            Form.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(Form, args);
        }

        /// <summary>Pumps events until no worker of the form (or of the owner given) is busy.</summary>
        public void WaitIdle(object owner = null)
        {
            var workers = (owner ?? Form).GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)
                .Where(f => f.FieldType == typeof(BackgroundWorker)).Select(f => (BackgroundWorker)f.GetValue(owner ?? Form)).ToList();
            var until = DateTime.Now.AddSeconds(30);
            for (int i = 0; (i < 15 || workers.Any(w => w.IsBusy)) && DateTime.Now < until; i++)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        private static string TextOf(Form form)
        {
            var field = form.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
            return form.Text + ": " + (form is frmMessage message ? message.Message : field?.GetValue(form) as string);
        }

        private void AnswerDialogs()
        {
            foreach (var dialog in Application.OpenForms.Cast<Form>().Where(f => f.Modal && f.Visible && !_answered.Contains(f)).ToList())
            {
                _answered.Add(dialog);
                if (OnDialog(dialog))
                    continue;
                Dialogs.Add(TextOf(dialog));
                dialog.Close();
            }
        }

        public void Dispose()
        {
            _dialogTimer.Stop();
            if (!Form.IsDisposed)
                Form.Dispose();
            // Let the last events of the disposed controls run before the tests' configurations are removed.
            Application.DoEvents();
            if (_storedDefault != null)
                Helper.SaveConfiguration(_storedDefault, "Default");
            else
                Helper.DeleteConfig("Default");
            Environment.Dispose();
        }
    }
}
