/*
 * Tests drive the configuration dialog through GuiHarness and then check what ends up in the
 * configuration store. OpenDialog hooks the harness's modal-box callback, so the dialog, once it
 * appears, runs a script posted to its own message loop. It then clicks the main window's
 * Configuration button, pumps until idle and rethrows any failure the script stored. Click selects
 * the tab that holds a button before pressing it, and Stored turns a loaded configuration into XML
 * text so two loads can be compared by content.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Serialization;
using VelriRen.MyobLiveIntegration.BLL;
using VelriRen.MyobLiveIntegration.GUI;
using Xunit;

namespace Tests
{
    public class ConfigurationDialogTests
    {
        /// <summary>
        /// Name of the configuration that the add/delete test creates; that test's finally block
        /// deletes it even when an assertion fails.
        /// </summary>
        private const string AddedName = "zz-test-added";

        /// <summary>Opens the dialog from the main window's Configuration button and runs the script on it.</summary>
        private static void OpenDialog(GuiHarness gui, Action<frmConfiguration> script)
        {
            // The script runs inside the dialog's loop, so its exception is caught there and kept
            // here, to be rethrown on the test's side once the click returns.
            Exception failure = null;
            gui.OnDialog = form =>
            {
                // Returning false leaves any other modal form to the harness's default handling,
                // which records and closes it, so only the configuration dialog gets the script.
                if (!(form is frmConfiguration dialog))
                    return false;
                // Run from the dialog's message loop, not the timer's tick, so the timer answers the boxes the script opens.
                dialog.BeginInvoke(new Action(() =>
                {
                    try
                    {
                        // Waits for the dialog's own background workers, not the main form's,
                        // before the script reads or edits its controls.
                        gui.WaitIdle(dialog);
                        script(dialog);
                    }
                    catch (Exception ex)
                    {
                        failure = ex;
                        // Closing the dialog ends its modal loop; without this a failing script
                        // would leave the dialog open and the click below would never return.
                        dialog.Close();
                    }
                }));
                // True marks the dialog as handled, so the harness neither records it in Dialogs
                // nor closes it.
                return true;
            };
            // The harness only answers modal forms, so the dialog is shown modally and this call
            // returns only after the script has closed it.
            gui.Get<ToolStripButton>("btnConfiguration").PerformClick();
            // Pumps the main form's workers, such as the reload that follows OK, before the test
            // checks the store.
            gui.WaitIdle();
            if (failure != null)
                throw new Exception("The script on the dialog failed.", failure);
        }

        /// <summary>Shows the button's page, as a person would, and presses it (twice in a row for a double click).</summary>
        private static void Click(GuiHarness gui, frmConfiguration dialog, string name, int presses = 1)
        {
            // Get reads a field by reflection, so name must be the dialog's field name and not the
            // button's caption.
            var button = gui.Get<Button>(name, dialog);
            // Walks up the parent chain to the nearest TabPage; buttons outside any tab, such as
            // OK and Cancel, end with page null and leave the tabs as they are.
            var page = button.Parent;
            while (page != null && !(page is TabPage))
                page = page.Parent;
            if (page != null)
                ((TabControl)page.Parent).SelectedTab = (TabPage)page;
            // With presses of 2 both clicks run back to back with no pumping in between, as a
            // double click would.
            for (int i = 0; i < presses; i++)
                button.PerformClick();
            // Waits for any work the button started, for example a connection test, so the
            // assertions see its result.
            gui.WaitIdle(dialog);
        }

        /// <summary>
        /// Serializing to XML text lets a single string comparison cover every serialized property
        /// of the stored configuration.
        /// </summary>
        private static string Stored(string name)
        {
            var writer = new StringWriter();
            new XmlSerializer(typeof(Configuration)).Serialize(writer, Helper.LoadConfiguration(name));
            return writer.ToString();
        }

        [Fact]
        public void FirstStartStoresTheDefaultsForTheDialogToOpenOn()
        {
            // Snapshots every stored configuration by name and then deletes them all, so the main
            // form starts as on a first run with an empty store.
            var stored = Helper.GetConfigNameList().ToDictionary(name => name, name => Helper.LoadConfiguration(name));
            stored.Keys.ToList().ForEach(Helper.DeleteConfig);
            try
            {
                // TestEnvironment is used without GuiHarness here, because the harness itself
                // stores a Default before the form is created.
                using (new TestEnvironment())
                using (Program.CreateMainForm(new string[0]))
                {
                    // Creating the main form alone must leave exactly one stored configuration,
                    // named Default, whose GST tax code is filled in.
                    Assert.Equal(new[] { "Default" }, Helper.GetConfigNameList());
                    Assert.Equal("GST", Helper.LoadConfiguration("Default").MYOBGSTTaxCode);
                }
            }
            finally
            {
                // Removes the Default the form created before the snapshot is written back; if a
                // Default was in the snapshot, it is restored afterwards.
                Helper.DeleteConfig("Default");
                foreach (var entry in stored)
                    Helper.SaveConfiguration(entry.Value, entry.Key);
            }
        }

        [Fact]
        public void OkWithoutChangesKeepsTheStoredConfiguration()
        {
            using (var gui = new GuiHarness())
            {
                // Snapshot taken before the dialog opens; the dialog's own loading must not change
                // the store either.
                var before = Stored(TestEnvironment.ConfigName);
                OpenDialog(gui, dialog => Click(gui, dialog, "btnOK"));
                Assert.Equal(before, Stored(TestEnvironment.ConfigName));
            }
        }

        [Fact]
        public void ChangedSettingsAreStoredAfterBothTestsAndTheMainWindowReloads()
        {
            using (var gui = new GuiHarness())
            {
                OpenDialog(gui, dialog =>
                {
                    gui.Get<TextBox>("txtSupplierCardPrefix", dialog).Text = "V-";
                    // The site with a trailing slash must still pass the connection test pressed
                    // below.
                    gui.Get<TextBox>("txtCWSite", dialog).Text = gui.Environment.Configuration.VelriRenSite + "/";
                    gui.Get<TextBox>("myobPasswordTextbox", dialog).Text = "myob123";
                    // An empty lookup period is stored as 12, the same value an unknown
                    // configuration loads with.
                    gui.Get<TextBox>("txtInvoiceIdLookupMonths", dialog).Text = "";
                    Click(gui, dialog, "btnTestConnectionCW");
                    // Two quick presses of the MYOB test; the result box must show the serial
                    // number and the status label must report an invalid licence, yet OK below
                    // still saves.
                    Click(gui, dialog, "btnTestConnectionMyob", 2);
                    Assert.Contains("serial number 612345678901", gui.Get<TextBox>("txtMYOBConnectionResult", dialog).Text);
                    Assert.Equal("The licence is not valid.", gui.Get<Label>("lblMYOBConnectionStatus", dialog).Text);
                    // OK is pressed only after a VelriRen connection test has passed, since the
                    // other dialog test shows OK refusing when the last test failed.
                    Click(gui, dialog, "btnOK");
                });
                Assert.Equal("V-", Helper.LoadConfiguration(TestEnvironment.ConfigName).SupplierCardPrefix);
                Assert.Equal(12, Helper.LoadConfiguration(TestEnvironment.ConfigName).LookupPeriod);
                // Helper.Configuration, the settings currently in use, must also hold the new
                // prefix, not only the stored copy.
                Assert.Equal("V-", Helper.Configuration.SupplierCardPrefix);
                // The reloaded main window's title ends with the company file's name.
                Assert.EndsWith("Clearwater Plumbing", gui.Form.Text);
                // Neither the connection tests nor saving may open a message box.
                Assert.Empty(gui.Dialogs);
            }
        }

        [Fact]
        public void WrongVelriRenKeyFailsTheTestAndOkRefusesToSave()
        {
            using (var gui = new GuiHarness())
            {
                OpenDialog(gui, dialog =>
                {
                    // A two-character project delimiter must be refused by OK with a message that
                    // it must be one character.
                    gui.Get<TextBox>("txtProjectNameDelima", dialog).Text = "--";
                    Click(gui, dialog, "btnOK");
                    gui.Get<TextBox>("txtProjectNameDelima", dialog).Text = "";
                    // A wrong private key makes the VelriRen connection test report the key as not
                    // valid.
                    gui.Get<TextBox>("txtCWPrivateKey", dialog).Text = "wrong";
                    Click(gui, dialog, "btnTestConnectionCW");
                    Assert.Contains("not valid", gui.Get<TextBox>("txtVelriRenConnectionResult", dialog).Text);
                    Click(gui, dialog, "btnOK");
                    // After the failed test, OK must leave the dialog open and visible instead of
                    // saving.
                    Assert.False(dialog.IsDisposed || !dialog.Visible);
                    // Cancel closes the dialog without saving, so the stored private key below
                    // keeps its earlier value.
                    Click(gui, dialog, "btnCancel");
                });
                Assert.Contains(gui.Dialogs, d => d.Contains("delimiter must be one character"));
                Assert.Contains(gui.Dialogs, d => d.Contains("Please test the VelriRen connection"));
                Assert.Equal("priv-91c2", Helper.LoadConfiguration(TestEnvironment.ConfigName).VelriRenPrivateAPIKey);
            }
        }

        [Fact]
        public void CompanyFileComboListsTheLibrarysFiles()
        {
            using (var gui = new GuiHarness())
            {
                OpenDialog(gui, dialog =>
                {
                    var combo = gui.Get<ComboBox>("companyFileCombobox", dialog);
                    // The combo lists exactly one company file, and the dialog selects that
                    // library file on opening.
                    Assert.Single(combo.Items);
                    Assert.Equal("Clearwater Plumbing", dialog.SelectedLibraryFile.Name);
                    gui.Get<CheckBox>("specifyPortCheckbox", dialog).Checked = true;
                    // Non-numeric port text with the port box enabled must not change the company
                    // file's port, which stays 8080 after validation.
                    gui.Get<TextBox>("portNoTextbox", dialog).Text = "abc";
                    dialog.ValidateChildren();
                    Assert.Equal(8080, dialog.CompanyFile.LibraryServerPort);
                    // Lets any work started by validation finish before Cancel closes the dialog.
                    gui.WaitIdle(dialog);
                    Click(gui, dialog, "btnCancel");
                });
            }
        }

        [Fact]
        public void AddingAConfigurationCopiesTheShownOneAndDeletingRemovesIt()
        {
            using (var gui = new GuiHarness())
            {
                try
                {
                    OpenDialog(gui, dialog =>
                    {
                        // Replaces the hook from inside the script, since the dialog is already
                        // open: it fills the first TextBox among the form's top-level controls and
                        // their direct children, and OK ends the name prompt; message boxes and
                        // forms without a text box fall back to the default.
                        gui.OnDialog = form =>
                        {
                            var name = form.Controls.Cast<Control>().SelectMany(c => c.Controls.Cast<Control>().Concat(new[] { c })).OfType<TextBox>().FirstOrDefault();
                            if (name == null || form is frmMessage)
                                return false;
                            name.Text = AddedName;
                            form.DialogResult = DialogResult.OK;
                            return true;
                        };
                        // A ToolStripButton has no tab page to select, so it is pressed directly
                        // instead of through Click.
                        gui.Get<ToolStripButton>("btnAddConfig", dialog).PerformClick();
                        gui.WaitIdle(dialog);
                        // OK saves; the new configuration must exist and carry the shown
                        // configuration's public key, so adding copies the current settings.
                        Click(gui, dialog, "btnOK");
                    });
                    Assert.Contains(AddedName, Helper.GetConfigNameList());
                    Assert.Equal("pub-7f3a", Helper.LoadConfiguration(AddedName).VelriRenPublicAPIKey);

                    OpenDialog(gui, dialog =>
                    {
                        // Answers Yes only to a box titled Delete; the assignment inside the
                        // expression sets DialogResult and evaluates to true, and every other box
                        // falls back to the default.
                        gui.OnDialog = form => form.Text == "Delete" && (form.DialogResult = DialogResult.Yes) == DialogResult.Yes;
                        var list = gui.Get<ToolStripComboBox>("cboConfigList", dialog);
                        // FindStringExact selects the added name only on an exact match, so the
                        // deletion below cannot hit another configuration.
                        list.SelectedIndex = list.FindStringExact(AddedName);
                        gui.Get<ToolStripButton>("btnDeleteConfig", dialog).PerformClick();
                        // The dialog is then cancelled, yet the assertion below requires the
                        // deletion to stay in the store.
                        Click(gui, dialog, "btnCancel");
                    });
                    Assert.DoesNotContain(AddedName, Helper.GetConfigNameList());
                }
                finally
                {
                    // Removes the added configuration even if an assertion above failed, so
                    // repeated runs start without it.
                    Helper.DeleteConfig(AddedName);
                }
            }
        }
    }
}
