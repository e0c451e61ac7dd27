/*
 * Runs the main window's offload queue from start to end against a small card folder of random
 * files and one preset that copies to two destination folders. The constructor records every
 * setting and builds the card, the databases and the preset under a fresh temporary folder. It
 * then opens the main window that each test drives; Dispose closes that window, writes the
 * recorded settings back and deletes the folder. Tests queue the card, run the queue with RunToEnd
 * while pumping messages, then check the copies, the offload window and the preset's next folder
 * number. Timers on the UI thread answer dialogs that would otherwise block the test thread.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Threading;
using System.Windows.Forms;
using GalveVio;
using PriteNor;
using ShotPut_Pro_5;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Offload through the queue, the offload window, and the queue's rules. The
    /// presets and the history live in a temporary folder; the settings are put back afterwards.
    /// </summary>
    public partial class QueueTests : IDisposable
    {
        /// <summary>
        /// All tests read and write this one shared settings object, so the snapshot in saved is
        /// what keeps one test's choices out of the next.
        /// </summary>
        readonly ShotPut_Pro_5.Properties.Settings settings = ShotPut_Pro_5.Properties.Settings.Default;
        readonly Dictionary<string, object> saved = new Dictionary<string, object>();
        /// <summary>
        /// A new GUID-named folder for each test instance keeps databases and copies apart between
        /// tests; Dispose deletes it with everything inside.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "spq" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Set in the constructor to dir/src/Card; copies land under the preset's folder with Card
        /// kept as the top folder, as the paths checked below show.
        /// </summary>
        readonly string card;
        readonly SPMainForm form;

        public QueueTests()
        {
            // Every property's current value is stored by name before anything changes, so Dispose
            // can restore each one.
            foreach (SettingsProperty property in settings.Properties)
                saved[property.Name] = settings[property.Name];
            // Without a sound device Mono's player spins on a pool thread for ever.
            settings.PlaySoundWhenComplete = settings.AlarmWhenVerificationFails = false;
            // Makes the test binaries' folder the current one, so relative paths opened by the
            // program resolve there.
            Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;

            // Card/a.bin, Card/sub/b.bin, Card/sub/deeper/c.txt
            card = Path.Combine(dir, "src", "Card");
            // Creating the deepest folder also creates Card and sub.
            Directory.CreateDirectory(Path.Combine(card, "sub", "deeper"));
            // A fixed seed gives the same sizes and contents on every run.
            Random random = new Random(6);
            foreach (string file in new[] { "a.bin", Path.Combine("sub", "b.bin"), Path.Combine("sub", "deeper", "c.txt") })
            {
                // Next(50000) returns 0 to 49999, so each file holds between 100000 and 149999
                // random bytes.
                byte[] bytes = new byte[100000 + random.Next(50000)];
                random.NextBytes(bytes);
                File.WriteAllBytes(Path.Combine(card, file), bytes);
            }
            // Both databases point at the temporary folder before the preset is saved, so the
            // preset and the offload history are kept in this test's folder.
            SPPresetDatabase.InitializeDatabase(dir);
            SPOffloadDatabase.InitializeDatabase(dir);

            // "Shoot" + a number from 7, copied to destA and destB
            SPPreset preset = new SPPreset();
            // A custom base text plus a consecutive suffix starting at 7 gives the folder name
            // Shoot007 for the first offload, as the tests below expect.
            preset.OriginalName.Convention = NamingConvention.CUSTOM;
            preset.OriginalName.CustomText = "Shoot";
            preset.SuffixName = new SPPresetSubname("", 7, NamingConvention.CONSECUTIVE, true);
            // The default destinations are cleared so the preset copies only to destA and destB,
            // each created before it is added.
            preset.DestinationRoots.Clear();
            foreach (string dest in new[] { "destA", "destB" })
            {
                Directory.CreateDirectory(Path.Combine(dir, dest));
                preset.AddDestination(Path.Combine(dir, dest));
            }
            SPPresetDatabase.SharedInstance.SavePreset(preset);

            // The window is made after the preset is saved, so its preset panel holds this preset;
            // it is shown because the tests click its buttons.
            form = new SPMainForm(new ActivationOptions(TelveNor.SHOTPUT_PRO, false));
            form.Show();
        }

        public void Dispose()
        {
            // The window is disposed first, before the settings are written back and the folder it
            // used is deleted.
            form.Dispose();
            foreach (KeyValuePair<string, object> setting in saved)
                settings[setting.Key] = setting.Value;
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// Searches the whole control tree by name and takes the first match; a name that is not
        /// found throws IndexOutOfRangeException, which fails the test.
        /// </summary>
        static T Find<T>(Control root, string name) where T : Control
        {
            return (T)root.Controls.Find(name, true)[0];
        }

        /// <summary>
        /// The queue rows are the SPMainQueueControl children of queuePanel, in panel order.
        /// </summary>
        List<SPMainQueueControl> Queue()
        {
            return Find<FlowLayoutPanel>(form, "queuePanel").Controls.OfType<SPMainQueueControl>().ToList();
        }

        /// <summary>
        /// Starts the queue and pumps the window's messages until the row has ended and told the
        /// main window.
        /// </summary>
        static void RunToEnd(SPMainForm form, SPMainQueueControl item)
        {
            // The loop runs at most 1500 rounds of 20 ms, about 30 seconds. It ends early once the
            // row is finished and its cancel button has been disabled, which the summary takes as
            // the sign that the main window has been told.
            form.StartQueue();
            for (int i = 0; i < 1500 && !(item.IsFinished && !Find<Button>(item, "cancelButton").Enabled); i++)
            {
                // DoEvents lets the UI thread handle the updates the offload posts; without it the
                // row would not change while this thread sleeps.
                Application.DoEvents();
                Thread.Sleep(20);
            }
            // When the time runs out the loop just stops, and this assertion reports the
            // unfinished row.
            Assert.True(item.IsFinished);
        }

        /// <summary>
        /// Answers the next folder dialog with OK, the given folder chosen (none when null).
        /// </summary>
        internal static System.Windows.Forms.Timer AnswerFolderDialog(string folder)
        {
            // A WinForms timer ticks on the UI thread inside the dialog's own message loop, so it
            // can press OK while ShowDialog blocks the caller; it looks every 200 ms.
            System.Windows.Forms.Timer answer = new System.Windows.Forms.Timer { Interval = 200 };
            answer.Tick += (s, e) =>
            {
                // A folder dialog is found as an open form holding a TreeView; the list is copied
                // first because clicking OK closes the form and changes OpenForms.
                foreach (TreeView tree in Application.OpenForms.Cast<Form>().SelectMany(box => box.Controls.OfType<TreeView>()).ToList())
                {
                    // Stopping at the first dialog found leaves any later dialog alone.
                    answer.Stop();
                    if (folder != null)
                        ((FolderBrowserDialog)tree.GetType().GetField("parentDialog", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(tree)).SelectedPath = folder;
                    tree.Parent.Controls.OfType<Button>().Single(button => button.Text == "OK").PerformClick();
                }
            };
            answer.Start();
            // Callers dispose the timer in a using block once the call that opened the dialog
            // returns, which also stops it if no dialog appeared.
            return answer;
        }

        /// <summary>
        /// Answers each message box shown meanwhile with its button whose text holds the answer.
        /// </summary>
        internal static System.Windows.Forms.Timer AnswerMessageBox(string answer)
        {
            // Unlike the folder answer, this timer keeps running and presses every matching button
            // on each tick until the caller disposes it.
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                // Buttons are matched with Contains, so an answer of "Yes" also presses any button
                // whose text merely includes it.
                foreach (Button button in Application.OpenForms.Cast<Form>().SelectMany(box => box.Controls.OfType<Button>()).Where(button => button.Text.Contains(answer)).ToList())
                    button.PerformClick();
            };
            timer.Start();
            return timer;
        }

        /// <summary>
        /// Imitates a left click 5 pixels inside the first cell of the row by calling the grid's
        /// protected mouse handlers through reflection, so the grid's own selection code runs as it
        /// would for a real click.
        /// </summary>
        static void Click(DataGridView grid, int row)
        {
            System.Drawing.Rectangle cell = grid.GetCellDisplayRectangle(0, row, false);
            MouseEventArgs click = new MouseEventArgs(MouseButtons.Left, 1, cell.X + 5, cell.Y + 5, 0);
            foreach (string handler in new[] { "OnMouseDown", "OnMouseUp" })
                typeof(DataGridView).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(grid, new object[] { click });
            // Pumps messages so that handlers posted by the selection change run before the caller
            // checks the grids.
            Application.DoEvents();
        }

        [Fact]
        public void AddSourceWithNoFolderChosenQueuesNothing()
        {
            using (AnswerFolderDialog(null))
                Find<Button>(form, "addSourceButton").PerformClick();
            Assert.Empty(Queue());
        }

        [Fact]
        public void QueuedFolderIsOffloadedIntoEveryPresetFolderAndVerified()
        {
            // Index 1 is the option that PreferenceTests maps to SHA256, the hash computed below.
            settings.VerificationOptionIndex = 1;
            // QueueSources returns the new row, which waits IN_QUEUE until StartQueue.
            SPMainQueueControl item = form.QueueSources(new List<string> { card });
            Assert.Equal(ReplicationStatus.IN_QUEUE, item.StatusValue);

            RunToEnd(form, item);

            Assert.Equal(ReplicationStatus.FILE_VERIFIED, item.StatusValue);
            Assert.Equal(100, item.PercentComplete);
            Assert.Equal(3, item.TotalFileCount);
            Assert.Equal(item.BytesAtSource, item.BytesCopied);
            foreach (GalveVioNode file in item.AllFiles)
            {
                byte[] bytes = File.ReadAllBytes(file.FullPath);
                // The stored source checksum must equal a lowercase hex SHA-256 of the file, with
                // the dashes of BitConverter's output removed.
                Assert.Equal(BitConverter.ToString(SHA256.Create().ComputeHash(bytes)).Replace("-", "").ToLower(), file.SourceChecksumValue);
                // Cutting at the card's parent keeps Card in the relative path, so a.bin is
                // expected at destA/Shoot007/Card/a.bin.
                string relative = file.FullPath.Substring(Path.GetDirectoryName(card).Length + 1);
                foreach (string dest in new[] { "destA", "destB" })
                    Assert.Equal(bytes, File.ReadAllBytes(Path.Combine(dir, dest, "Shoot007", relative)));
            }
            // One offload moves the preset's counter from 7 to 8, so the next folder name is
            // Shoot008.
            Assert.Equal("Shoot008", SPPresetDatabase.SharedInstance.LoadPresets().Single().CompleteFolderPath(card));
        }

        /// <summary>
        /// With size-only verification the checksum columns show sizes under a "Size" header; every
        /// file has its row, and picking a file shows its copies in both destinations.
        /// </summary>
        [Fact]
        public void OffloadWindowShowsEveryFileAndTheCopiesOfTheSelectedOne()
        {
            // Index 5 is the size-only verification named in the summary, which puts byte counts
            // in the checksum columns.
            settings.VerificationOptionIndex = 5;
            SPMainQueueControl item = form.QueueSources(new List<string> { card });
            RunToEnd(form, item);

            Find<Button>(item, "detailsButton").PerformClick();
            // Single fails if Details opened no window or more than one; using closes the window
            // afterwards.
            using (SPOffloadWindow window = Application.OpenForms.OfType<SPOffloadWindow>().Single())
                CheckOffloadWindow(window, item);
        }

        void CheckOffloadWindow(SPOffloadWindow window, SPMainQueueControl item)
        {
            Assert.Same(form, window.Owner);
            DataGridView files = Find<DataGridView>(window, "dataSourceView");
            DataGridView copies = Find<DataGridView>(window, "dataDestinationView");

            Assert.Equal("Size", files.Columns[2].HeaderText);
            Assert.Equal("Size", copies.Columns[2].HeaderText);
            // Row n of the grid is checked against AllFiles[n], so the grid must keep the row's
            // file order.
            Assert.Equal(3, files.Rows.Count);
            for (int row = 0; row < 3; row++)
            {
                Assert.Equal(item.AllFiles[row].NodeName, files.Rows[row].Cells[0].Value);
                Assert.Equal("Verified", files.Rows[row].Cells[1].Value);
                Assert.Equal(item.AllFiles[row].FileSize + " Bytes", files.Rows[row].Cells[2].Value);
            }

            // a click on the third file
            Click(files, 2);
            // One copy row for each destination, destA then destB, so row 1 is the copy in destB.
            Assert.Equal(2, copies.Rows.Count);
            Assert.Equal(item.AllFiles[2].NodeName, copies.Rows[1].Cells[0].Value);
            Assert.Equal(item.AllFiles[2].FileSize + " Bytes", copies.Rows[1].Cells[2].Value);
            Assert.Equal("Verified", copies.Rows[1].Cells[1].Value);
        }

        /// <summary>
        /// These bind to the C library by name, which needs a Unix-like system where libc can be
        /// loaded.
        /// </summary>
        [DllImport("libc")] static extern int dup(int fd);
        [DllImport("libc")] static extern int dup2(int fd, int fd2);
        [DllImport("libc")] static extern int creat(string path, int mode);

        /// <summary>
        /// A click on a copy, then Show In Explorer: the Explorer stand-in, which inherits this
        /// process's standard output (put into a file for the while), lists the copy's folder with
        /// the copy marked.
        /// </summary>
        [Fact]
        public void ShowInExplorerShowsTheClickedCopy()
        {
            SPMainQueueControl item = form.QueueSources(new List<string> { card });
            RunToEnd(form, item);
            Find<Button>(item, "detailsButton").PerformClick();
            string shown = Path.Combine(dir, "shown.txt");
            using (SPOffloadWindow window = Application.OpenForms.OfType<SPOffloadWindow>().Single())
            {
                DataGridView copies = Find<DataGridView>(window, "dataDestinationView");
                Click(copies, 1);
                Assert.Single(copies.SelectedRows);
                // dup keeps a copy of descriptor 1; creat makes shown.txt and dup2 puts it on
                // descriptor 1, so a process started by the click inherits the file as its output.
                // The finally block puts the saved descriptor back even if the click throws.
                int stdout = dup(1);
                dup2(creat(shown, 420), 1);
                try { Find<Button>(window, "buttonShowInExplorer").PerformClick(); }
                finally { dup2(stdout, 1); }
            }
            // The started process writes on its own time, so the test polls at most 250 times 20
            // ms, about 5 seconds, for the marked a.bin line.
            for (int i = 0; i < 250 && !File.ReadAllText(shown).Contains("> a.bin"); i++)
                Thread.Sleep(20);
            // The first line is the folder of the clicked copy, destB/Shoot007/Card.
            Assert.StartsWith(Path.Combine(dir, "destB", "Shoot007", "Card") + Environment.NewLine, File.ReadAllText(shown));
            Assert.Contains("> a.bin", File.ReadAllText(shown));
        }

        [Fact]
        public void SourceWithoutAnActiveDestinationIsRefused()
        {
            // Turning off the one preset leaves no active destination.
            Find<FlowLayoutPanel>(form, "presetPanel").Controls.OfType<SPPresetControl>().Single().Preset.IsActive = false;
            // Closes every form but the main window and records that one appeared, since
            // QueueSources shows a message before refusing.
            System.Windows.Forms.Timer closer = new System.Windows.Forms.Timer { Interval = 200 };
            bool asked = false;
            closer.Tick += (s, e) =>
            {
                foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f != form).ToList())
                {
                    asked = true;
                    box.Close();
                }
            };
            closer.Start();

            Assert.Null(form.QueueSources(new List<string> { card }));

            closer.Stop();
            Assert.True(asked);
            Assert.Empty(Queue());
            // The counter is still 7 because nothing was copied.
            Assert.Equal("Shoot007", SPPresetDatabase.SharedInstance.LoadPresets().Single().CompleteFolderPath(card));
        }

        /// <summary>
        /// Dropped items make one row, or one row each; active presets can't be edited while a row
        /// waits, and a waiting row can be canceled.
        /// </summary>
        [Theory]
        [InlineData(true, 1)]
        [InlineData(false, 2)]
        public void DroppedItemsAreBundledAsChosen(bool bundle, int rows)
        {
            settings.BundleDraggedItems = bundle;
            // A file and a folder are dropped; together they hold all three files of the card.
            form.QueueDroppedItems(new[] { Path.Combine(card, "a.bin"), Path.Combine(card, "sub") });

            Assert.Equal(rows, Queue().Count);
            Assert.Equal(3, Queue().Sum(item => item.TotalFileCount));
            SPPresetControl preset = Find<FlowLayoutPanel>(form, "presetPanel").Controls.OfType<SPPresetControl>().Single();
            // verifyEditOkay is false while a row waits, which is what keeps active presets from
            // being edited.
            Assert.False(preset.verifyEditOkay());
            foreach (SPMainQueueControl item in Queue())
                item.CancelReplication();
            // After every row is canceled, the first shows CANCELED and editing is allowed again.
            Assert.Equal(ReplicationStatus.CANCELED, Queue()[0].StatusValue);
            Assert.True(preset.verifyEditOkay());
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void CopiesKeepTheSourceDatesWhenChosen(bool retain)
        {
            settings.RetainSourceDates = retain;
            // The file's modification time is set to a fixed whole second, so the copy matches it
            // only when the date is carried over.
            DateTime old = new DateTime(2020, 3, 4, 5, 6, 7);
            File.SetLastWriteTime(Path.Combine(card, "a.bin"), old);

            RunToEnd(form, form.QueueSources(new List<string> { card }));

            Assert.Equal(retain, File.GetLastWriteTime(Path.Combine(dir, "destB", "Shoot007", "Card", "a.bin")) == old);
        }
    }
}
