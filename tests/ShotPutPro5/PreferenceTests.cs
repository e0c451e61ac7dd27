using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using GalveVio;
using PriteNor;
using ShotPut_Pro_5;
using Xunit;
using Settings = ShotPut_Pro_5.Properties.Settings;

namespace Tests
{
    /// <summary>
    /// The preferences, and the Email page's code check. Every setting is put back, and
    /// saved again, when a test ends.
    /// </summary>
    public class PreferenceTests : IDisposable
    {
        readonly Dictionary<string, object> saved = new Dictionary<string, object>();
        readonly string dir = Path.Combine(Path.GetTempPath(), "sp" + Guid.NewGuid().ToString("N"));

        public PreferenceTests()
        {
            Directory.CreateDirectory(dir);
            foreach (SettingsProperty property in Settings.Default.Properties)
                saved[property.Name] = Settings.Default[property.Name];
        }

        public void Dispose()
        {
            foreach (KeyValuePair<string, object> setting in saved)
                Settings.Default[setting.Key] = setting.Value;
            Settings.Default.Save();
            Directory.Delete(dir, true);
        }

        static T Find<T>(Control root, string name) where T : Control
        {
            return (T)root.Controls.Find(name, true)[0];
        }

        /// <summary>
        /// Closing the window hides it and saves every page, the Advanced one too; the values are
        /// read back from the saved settings by a new queue row and shown again on reopening.
        /// </summary>
        [Fact]
        public void PreferencesCloseSavesEveryPageAndReopenShowsThem()
        {
            Settings.Default.BufferSize = ELBEROFileReplicator.MEDIUM;
            Settings.Default.VerificationOptionIndex = 0;
            Settings.Default.CopyHidden = false;
            using (SPPreferences preferences = new SPPreferences())
            {
                preferences.Visible = true;
                Find<ComboBox>(preferences, "comboBoxVerification").SelectedIndex = 1;
                Find<Button>(preferences, "buttonAdvanced").PerformClick();
                Find<CheckBox>(preferences, "checkBoxCopyHidden").Checked = true;
                Find<ComboBox>(preferences, "comboBoxBufferSize").SelectedIndex = 3;
                preferences.Close();
                Assert.False(preferences.Visible);

                Settings.Default.Reload();
                Assert.Equal(ELBEROFileReplicator.EXTRA_LARGE, Settings.Default.BufferSize);
                Assert.Equal(1, Settings.Default.VerificationOptionIndex);
                Assert.True(Settings.Default.CopyHidden);
                using (SPMainQueueControl item = new SPMainQueueControl(new List<string> { dir }, new List<string> { dir + "copy" }))
                {
                    Assert.Equal(ELBEROFileReplicator.EXTRA_LARGE, item.Replicator.BufferLength);
                    Assert.Equal(VerificationType.SHA256, item.ReplicationBundle.NodesToReplicate[0].VerificationAlgorithm);
                    Assert.True(item.CopyHidden);
                }
                Settings.Default.BufferSize = ELBEROFileReplicator.SMALL;
                preferences.Visible = true;
                Assert.Equal("32 KB", Find<ComboBox>(preferences, "comboBoxBufferSize").Text);
            }
        }

        /// <summary>
        /// Settings that the program sets show in their boxes: auto-queue ticks Begin offload, a
        /// Custom Date unticked in the Date Format window is unticked on the General page shown
        /// again, and the folder chosen by the Logs page's Browse fills the folder box.
        /// </summary>
        [Fact]
        public void SettingsSetByTheProgramShowInTheirBoxes()
        {
            Settings.Default.AutoQueueDrives = Settings.Default.BeginOffloadsImmediately = false;
            Settings.Default.DateFormatEnabled = true;
            using (SPPreferences preferences = new SPPreferences())
            {
                preferences.Visible = true;
                Find<CheckBox>(preferences, "checkBoxAddDrivesToQueue").Checked = true;
                Assert.True(Find<CheckBox>(preferences, "checkBoxBeginImmediately").Checked);

                using (SPDateFormatEditor dates = new SPDateFormatEditor())
                {
                    dates.Show();
                    Find<CheckBox>(dates, "customDateCheckbox").Checked = false;
                    dates.Close();
                }
                preferences.Close();
                preferences.Visible = true;
                Assert.False(Find<CheckBox>(preferences, "customDateCheckbox").Checked);

                Find<Button>(preferences, "buttonLogs").PerformClick();
                using (QueueTests.AnswerFolderDialog(dir))
                    Find<Button>(preferences, "buttonBrowseForCommonLogFolder").PerformClick();
                Assert.Equal(dir, Find<TextBox>(preferences, "commonOffloadTextBox").Text);
            }
        }

        /// <summary>
        /// The main window's button shows its one Preferences window; closing it puts the date
        /// format just set into the sample name of the open preset editor.
        /// </summary>
        [Fact]
        public void PreferencesButtonShowsOneWindowWhoseCloseRefreshesThePresetSample()
        {
            SPPresetDatabase.InitializeDatabase(dir);
            SPOffloadDatabase.InitializeDatabase(dir);
            Settings.Default.DateFormatEnabled = true;
            Settings.Default.DateFormat = "yyyy";
            SPPreset preset = new SPPreset();
            preset.PrefixName = new SPPresetSubname("", 1, NamingConvention.TODAY, true);
            SPEditPresetForm editor = SPPresetControl.EditPresetForm;
            editor.LoadPresetIntoForm(preset);
            editor.Show();
            using (SPMainForm form = new SPMainForm(new ActivationOptions(TelveNor.SHOTPUT_PRO, false)))
            {
                form.Show();
                Find<Button>(form, "preferencesButton").PerformClick();
                SPPreferences preferences = Application.OpenForms.OfType<SPPreferences>().Single();
                Find<TextBox>(preferences, "dateFormatTextBox").Text = "yyyyMMdd";
                preferences.Close();
                Assert.StartsWith(DateTime.Now.ToString("yyyyMMdd"), Find<TextBox>(editor, "sampleTextBox").Text);

                Find<Button>(form, "preferencesButton").PerformClick();
                Assert.Same(preferences, Application.OpenForms.OfType<SPPreferences>().Single());
                Assert.True(preferences.Visible);
                preferences.Dispose();
            }
            // An open form made on this thread would hold up a later Application.Exit.
            editor.Dispose();
        }

        /// <summary>
        /// A wrong code leaves the number unverified, the code sent verifies it; a port too large
        /// for Int32 leaves the stored port as it was.
        /// </summary>
        [Fact]
        public void EmailPageChecksTheCodeAndKeepsTheLastValidPort()
        {
            Settings.Default.EmailAccountPort = 2525;
            Settings.Default.VerificationCode = "123456";
            Settings.Default.CellNumberVerified = false;
            using (Form form = new Form())
            {
                SPPreferenceEmail page = new SPPreferenceEmail();
                form.Controls.Add(page);
                form.Show();
                page.LoadInterface();

                Find<TextBox>(page, "textBoxVerification").Text = "654321";
                Assert.False(Settings.Default.CellNumberVerified);
                Find<TextBox>(page, "textBoxVerification").Text = "123456";
                Assert.True(Settings.Default.CellNumberVerified);

                Find<TextBox>(page, "textBoxPort").Text = "99999999999";
                page.SavePreferences();
                Assert.Equal(2525, Settings.Default.EmailAccountPort);
            }
        }
    }
}
