/*
 * Tests the program's start behind the activation dialog and the life of its presets: storing,
 * deleting, remaking a broken database, export and import, folder naming and the preset editor.
 * Each instance makes a GUID-named temporary folder holding destA and destB, points both databases
 * at it, and Dispose deletes it. CardPreset builds the same preset on each call, and Describe
 * turns a preset into one string, so that two presets are compared field by field through their
 * descriptions. Tests that change shared settings record the old values and put them back in
 * finally blocks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using PriteNor;
using ShotPut_Pro_5;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The program's start behind the licence, and its presets. Each test keeps its
    /// presets in its own temporary folder; the program's loose files (Images, HTML, the icon) are
    /// read from the current folder, as when the program runs from its output folder.
    /// </summary>
    public class ShotPutPro5Tests : IDisposable
    {
        readonly string dir = Path.Combine(Path.GetTempPath(), "sp" + Guid.NewGuid().ToString("N"));

        public ShotPutPro5Tests()
        {
            Directory.CreateDirectory(Path.Combine(dir, "destA"));
            Directory.CreateDirectory(Path.Combine(dir, "destB"));
            // Makes the test binaries' folder the current one, so the program's relative file
            // paths resolve there.
            Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
            // The databases are pointed at this test's folder before any test saves or loads a
            // preset.
            SPPresetDatabase.InitializeDatabase(dir);
            SPOffloadDatabase.InitializeDatabase(dir);
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// "Shoot" + suffix numbered from 7, a prefix of today's date, destA active, destB not.
        /// </summary>
        SPPreset CardPreset()
        {
            // A new object on each call, so a test can build a second copy and compare it with one
            // that was saved or edited.
            SPPreset preset = new SPPreset();
            preset.PresetName = "Card A";
            preset.OriginalName.Convention = NamingConvention.CUSTOM;
            preset.OriginalName.CustomText = "Shoot";
            preset.SuffixName = new SPPresetSubname("", 7, NamingConvention.CONSECUTIVE, true);
            preset.PrefixName = new SPPresetSubname("", 1, NamingConvention.TODAY, true);
            preset.DestinationRoots.Clear();
            preset.AddDestination(Path.Combine(dir, "destA"));
            // destB goes in as an SPPresetDestination built with false, which the summary gives as
            // the inactive one.
            preset.AddDestination(new SPPresetDestination(Path.Combine(dir, "destB"), false));
            return preset;
        }

        static string Describe(SPPreset p)
        {
            // Each subname becomes convention/text/start/active; the preset adds its name, its
            // three subnames, its own active flag and each destination as path=active, so equal
            // strings mean all these fields agree.
            Func<SPPresetSubname, string> sub = s => s.Convention + "/" + s.CustomText + "/" + s.ConsecutiveNumberingStart + "/" + s.IsActive;
            return p.PresetName + "|" + sub(p.PrefixName) + "|" + sub(p.OriginalName) + "|" + sub(p.SuffixName) + "|" + p.IsActive + "|" +
                string.Join(";", p.DestinationRoots.Select(d => d.Path + "=" + d.IsActive));
        }

        static T Find<T>(Control root, string name) where T : Control
        {
            return (T)root.Controls.Find(name, true)[0];
        }

        [Fact]
        public void StartShowsOnlyTheActivationDialogAndCancelEndsTheProgram()
        {
            Exception error = null;
            // Runs the program's entry point with an empty argument array on its own STA thread,
            // as WinForms needs; any exception is kept in error for the check after Join.
            Thread main = new Thread(() =>
            {
                try { typeof(SPMainForm).Assembly.EntryPoint.Invoke(null, new object[] { new string[0] }); }
                catch (Exception e) { error = e; }
            });
            main.SetApartmentState(ApartmentState.STA);
            main.Start();
            Form dialog = null;
            // Polls at most 200 times 50 ms, about 10 seconds, for the activation dialog to open.
            for (int i = 0; i < 200 && dialog == null; i++)
            {
                Thread.Sleep(50);
                dialog = Application.OpenForms.OfType<ActivationOptions>().FirstOrDefault();
            }
            Assert.NotNull(dialog);
            // No main window exists while the dialog is up.
            Assert.Empty(Application.OpenForms.OfType<SPMainForm>());

            // The dialog belongs to the other thread, so the click is run there through Invoke.
            dialog.Invoke(new Action(() => Find<Button>(dialog, "cancelButton").PerformClick()));

            // Join returns true only if the entry point returned within 10 seconds.
            Assert.True(main.Join(10000));
            Assert.Null(error);
        }

        [Fact]
        public void MainWindowListsStoredPresetsAndADeletedOneIsGone()
        {
            SPPreset preset = CardPreset();
            SPPresetDatabase.SharedInstance.SavePreset(preset);

            // The window is never shown; building it is enough to fill its preset panel from the
            // database.
            using (SPMainForm form = new SPMainForm(new ActivationOptions(TelveNor.SHOTPUT_PRO, false)))
            {
                SPPresetControl row = Find<FlowLayoutPanel>(form, "presetPanel").Controls.OfType<SPPresetControl>().Single();
                Assert.Equal(Describe(preset), Describe(row.Preset));
                Assert.False(form.IsDemo);
            }

            SPPresetDatabase.SharedInstance.DeletePreset(preset);
            Assert.Empty(SPPresetDatabase.SharedInstance.LoadPresets());
        }

        /// <summary>
        /// A presets file that is not a database is made anew.
        /// </summary>
        [Fact]
        public void PresetsFileThatIsNoDatabaseIsMadeAnew()
        {
            // Plain text is written where the database file goes before re-initialising; the save
            // and load working afterwards show that the file was made anew.
            File.WriteAllText(Path.Combine(dir, SPPresetDatabase.DATABASE_NAME), "Card A, Shoot, destA");
            SPPresetDatabase.InitializeDatabase(dir);
            SPPresetDatabase.SharedInstance.SavePreset(CardPreset());
            Assert.Single(SPPresetDatabase.SharedInstance.LoadPresets());
        }

        [Fact]
        public void ExportedPresetImportsAsTheSamePreset()
        {
            SPPreset preset = CardPreset();
            SPPresetDatabase.SharedInstance.SavePreset(preset);
            string file = Path.Combine(dir, "Card A.xml");

            Assert.True(SPPreset.ExportPresetToLocation(preset, file));
            SPPreset imported = SPPreset.ImportPresetFromLocation(file);

            Assert.Equal(Describe(preset), Describe(imported));
            // The imported preset carries key 0 and not the key of the stored preset.
            Assert.Equal(0, imported.DBPrimaryKey);
        }

        [Theory]
        [InlineData(true, "yyyyMMdd")]
        [InlineData(false, "yyyy-MM-dd")]
        public void FolderNameJoinsDateCustomTextAndNumber(bool dateFormatEnabled, string expectedFormat)
        {
            ShotPut_Pro_5.Properties.Settings settings = ShotPut_Pro_5.Properties.Settings.Default;
            bool enabled = settings.DateFormatEnabled;
            string format = settings.DateFormat;
            try
            {
                settings.DateFormatEnabled = dateFormatEnabled;
                settings.DateFormat = "yyyyMMdd";
                // Enabled, the prefix uses the custom yyyyMMdd; disabled, it falls back to
                // yyyy-MM-dd. Either way the name is the date followed by Shoot007.
                Assert.Equal(DateTime.Now.ToString(expectedFormat) + "Shoot007", CardPreset().CompleteFolderPath(dir));
            }
            finally
            {
                settings.DateFormatEnabled = enabled;
                settings.DateFormat = format;
            }
        }

        /// <summary>
        /// A single file as the source is named by its own creation and modification dates.
        /// </summary>
        [Fact]
        public void FileSourceIsNamedByItsDates()
        {
            string file = Path.Combine(dir, "clip.mov");
            File.WriteAllText(file, "clip");
            File.SetLastWriteTime(file, new DateTime(2020, 5, 6));
            SPPreset preset = new SPPreset();
            preset.PrefixName = new SPPresetSubname("", 1, NamingConvention.CREATION_DATE, true);
            preset.OriginalName.Convention = NamingConvention.MODIFY_DATE;

            // The prefix is the creation date and the base name the modification date, each
            // formatted by SPMainForm.StringForDate and joined with nothing between them.
            Assert.Equal(SPMainForm.StringForDate(File.GetCreationTime(file)) + SPMainForm.StringForDate(new DateTime(2020, 5, 6)), preset.CompleteFolderPath(file));
        }

        /// <summary>
        /// Exposes the protected OnFormClosing, so a test can raise a close with a chosen reason
        /// and read back whether the form canceled it.
        /// </summary>
        class EditForm : SPEditPresetForm
        {
            public bool CloseIsCancelled(CloseReason reason)
            {
                FormClosingEventArgs e = new FormClosingEventArgs(reason, false);
                OnFormClosing(e);
                return e.Cancel;
            }
        }

        /// <summary>
        /// The editor's sample for a name starting with today's date is the folder name itself.
        /// </summary>
        [Fact]
        public void EditorSampleIsTheFolderName()
        {
            ShotPut_Pro_5.Properties.Settings settings = ShotPut_Pro_5.Properties.Settings.Default;
            bool enabled = settings.DateFormatEnabled;
            // With the custom format off, the sample and CompleteFolderPath both use the default
            // date form, so the assertion does not depend on the stored format.
            settings.DateFormatEnabled = false;
            try
            {
                using (EditForm editor = new EditForm())
                {
                    editor.LoadPresetIntoForm(CardPreset());
                    Assert.Equal(CardPreset().CompleteFolderPath(dir), Find<TextBox>(editor, "sampleTextBox").Text);
                }
            }
            finally
            {
                settings.DateFormatEnabled = enabled;
            }
        }

        /// <summary>
        /// The editor names a new preset "Shoot" + suffix from 7 and turns destB off; a user's close
        /// saves it and only hides the editor, while the program's exit is not held up by it.
        /// </summary>
        [Fact]
        public void EditorSavesTheEditedPresetWhenClosed()
        {
            // A new preset with both destinations active is saved first, so the editor has a
            // stored preset to change.
            SPPreset preset = new SPPreset();
            preset.DestinationRoots.Clear();
            preset.AddDestination(Path.Combine(dir, "destA"));
            preset.AddDestination(Path.Combine(dir, "destB"));
            SPPresetDatabase.SharedInstance.SavePreset(preset);

            using (EditForm editor = new EditForm())
            {
                editor.LoadPresetIntoForm(preset);
                editor.Show();
                Find<TextBox>(editor, "textBoxPresetName").Text = "Card A";
                // The sample is expected to read Shoot007, so these indexes must select custom
                // text for the base and consecutive numbering for the suffix.
                Find<ComboBox>(editor, "baseNamingConventions").SelectedIndex = 1;
                Find<SPNamingConventionPanel>(editor, "baseNamePanel").CustomName = "Shoot";
                Find<CheckBox>(editor, "checkBoxAddSuffix").Checked = true;
                Assert.True(Find<ComboBox>(editor, "suffixNamingConventions").Visible);
                Find<ComboBox>(editor, "suffixNamingConventions").SelectedIndex = 3;
                Find<SPNamingConventionPanel>(editor, "suffixNamePanel").StartValue = 7;
                DataGridView grid = Find<DataGridView>(editor, "destinationGrid");
                // Unticks row 1, destB, which the saved preset then lacks among its active
                // destinations.
                grid.Rows[1].Cells[0].Value = false;
                Assert.Equal("Shoot007", Find<TextBox>(editor, "sampleTextBox").Text);

                // A user's close is canceled and only hides the window; a close from
                // Application.Exit is not canceled, so program exit is not held up.
                Assert.True(editor.CloseIsCancelled(CloseReason.UserClosing));
                Assert.False(editor.Visible);
                Assert.False(editor.CloseIsCancelled(CloseReason.ApplicationExitCall));
            }

            // The edits reached the database when the window closed, so the single stored preset
            // carries the new name, folder name and destinations.
            SPPreset saved = SPPresetDatabase.SharedInstance.LoadPresets().Single();
            Assert.Equal("Card A", saved.PresetName);
            Assert.Equal("Shoot007", saved.CompleteFolderPath(dir));
            Assert.Equal(new List<string> { Path.Combine(dir, "destA") }, saved.ActiveDestinations);
        }
    }
}
