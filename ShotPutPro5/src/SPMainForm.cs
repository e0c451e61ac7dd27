/*
 * Runs the offload workflow around two panels whose child controls are the live lists: presetPanel
 * holds the presets loaded from SPPresetDatabase, and queuePanel holds the queue rows. Sources
 * come from the Add Source button, from drops and from the drive timer, and all of them go through
 * QueueSources. QueueSources turns every active preset's active destinations into one
 * SPMainQueueControl row. StartQueue runs at most one row at a time, and each ended row calls back
 * QueueItemFinished. QueueItemFinished runs AfterOffload (history, logs, messages, sound, card
 * rename and wipe) before starting the next waiting row. driveDetection carries the drives of the
 * previous two-second poll into the next, so only drives that appear between polls are queued
 * automatically.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Media;
using System.Windows.Forms;
using GalveVio;
using IMGInterfaceLibrary;
using PriteNor;
using ShotPut_Pro_5.DriveDetection;

namespace ShotPut_Pro_5
{
    /// <summary>
    /// The main window. On the left the presets, one SPPresetControl per stored preset, with the
    /// buttons to add, delete, export and import one; on the right the offload queue, one
    /// SPMainQueueControl per queued source; under the presets the offload history; at the bottom
    /// the Preferences button; the rest of the window is kept for manual verify.
    /// </summary>
    public class SPMainForm : IMGForm
    {
        /// <summary>
        /// The licence dialog that let the program start; demo offloads are counted through it.
        /// </summary>
        protected ActivationOptions activationOptions;
        /// <summary>
        /// Copied once from LaunchAsDemo in the constructor. While it is true, every ended queue
        /// row, whether verified, failed or canceled, adds one demo use through activationOptions.
        /// </summary>
        protected bool isDemo;

        /// <summary>
        /// The preset row last clicked, the one that delete and export act on.
        /// </summary>
        protected SPPresetControl selectedPresetControl;

        private IMGGroupBox presetGroupBox;
        /// <summary>
        /// The controls of this panel are the preset list itself; the loops over it cast each child
        /// to SPPresetControl, so adding any other kind of control here would throw when it is
        /// enumerated.
        /// </summary>
        private FlowLayoutPanel presetPanel;
        private IMGTransparentButton addPresetButton;
        private IMGTransparentButton removePresetButton;
        private IMGButton exportPresetButton;
        private IMGButton importPresetButton;
        private IMGButton verifyButton;
        private IMGGroupBox queueGroupBox;
        /// <summary>
        /// The child order of this panel is the queue order: StartQueue takes the first waiting row
        /// in it, and SortCompleteToBottom moves ended rows to the end.
        /// </summary>
        private FlowLayoutPanel queuePanel;
        private IMGButton addSourceButton;
        private IMGButton startQueueButton;
        private IMGButton clearQueueButton;

        /// <summary>
        /// The one offload window, filled from the queue row whose Details was clicked.
        /// </summary>
        protected SPOffloadWindow offloadWindow;

        private IMGButton preferencesButton;

        /// <summary>
        /// The one Preferences window, made when first asked for; closing it only hides it.
        /// </summary>
        protected SPPreferences preferences;
        /// <summary>
        /// The drives seen at the last poll of the drive timer.
        /// </summary>
        protected SPP5DriveDetectionItem driveDetection = new SPP5DriveDetectionItem();
        /// <summary>
        /// A Windows Forms timer, so each Tick runs on the UI thread; its interval is 2000 ms, and
        /// it is started only at the end of the constructor.
        /// </summary>
        private System.Windows.Forms.Timer driveTimer;

        private IMGGroupBox historyGroupBox;
        /// <summary>
        /// Its items are KeyValuePair&lt;int, DateTime&gt;: the Value is shown through
        /// DisplayMember and FormatString, and the Key is the offload ID that View Log reads back.
        /// </summary>
        private ListBox historyList;
        private IMGButton viewLogButton;

        public SPMainForm(ActivationOptions activationOptions)
        {
            // This must run first, because it creates the panels, the list and the timer that the
            // rest of the constructor uses.
            InitializeComponent();

            this.activationOptions = activationOptions;
            this.isDemo = activationOptions.LaunchAsDemo;

            // Each stored preset becomes one row, in the order LoadPresets returns them; nothing
            // is saved back here.
            foreach (SPPreset preset in SPPresetDatabase.SharedInstance.LoadPresets())
            {
                AddPresetControl(preset);
            }
            LoadHistory();

            // Seeding the list before the timer starts means that drives already attached at
            // launch do not count as new on the first tick, so they are never auto-queued.
            driveDetection.CurrentDrives = GetAttachedDrives();
            driveTimer.Start();
        }

        protected override void Dispose(bool disposing)
        {
            // The timer is not a child control, so disposing the form's controls does not reach
            // it; it is disposed here only on an explicit dispose.
            if (disposing)
                driveTimer.Dispose();
            base.Dispose(disposing);
        }

        public bool IsDemo
        {
            get { return isDemo; }
        }

        #region Presets

        /// <summary>
        /// Wires the row's click and edit-check callbacks back to this form and appends it at the
        /// bottom of the list. Saving the preset to the database is left to the caller.
        /// </summary>
        protected SPPresetControl AddPresetControl(SPPreset preset)
        {
            SPPresetControl control = new SPPresetControl(preset);
            control.onSingleClickFunction = new SPPresetControl.SelectWhenClicked(this.SelectPresetControl);
            control.verifyEditOkay = new SPPresetControl.VerifyEditOkayFunction(this.PresetEditOkay);
            presetPanel.Controls.Add(control);
            return control;
        }

        protected void SelectPresetControl(SPPresetControl clicked)
        {
            // All rows are cleared before the clicked row is highlighted, so at most one row shows
            // as selected at a time.
            foreach (SPPresetControl control in presetPanel.Controls)
            {
                control.TransparentBackground();
            }
            clicked.HighlightBackground();
            selectedPresetControl = clicked;
        }

        /// <summary>
        /// Active presets may not be edited while an offload in the queue is waiting or running.
        /// </summary>
        protected bool PresetEditOkay()
        {
            // Any row that has not ended refuses the edit, whether it is waiting or running and
            // whichever presets built it. An empty queue always allows edits.
            foreach (SPMainQueueControl item in queuePanel.Controls)
            {
                if (!item.IsFinished)
                    return false;
            }
            return true;
        }

        private void addPresetButton_Click(object sender, EventArgs e)
        {
            SPPreset preset = new SPPreset();
            // The new, default preset is stored before its editor opens, so it is already in the
            // database even if the editor is closed without changes.
            SPPresetDatabase.SharedInstance.SavePreset(preset);
            SPPresetControl control = AddPresetControl(preset);
            SelectPresetControl(control);
            control.EditPreset();
        }

        private void removePresetButton_Click(object sender, EventArgs e)
        {
            if (selectedPresetControl == null)
                return;

            DialogResult result = MessageBox.Show("Are you sure you want to delete the preset \"" + selectedPresetControl.Preset.PresetName + "\"?",
                "Delete Preset?", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            if (result == DialogResult.Yes)
            {
                // The preset is removed from the database, then its row is removed from the panel
                // and disposed. Clearing the field afterwards keeps Delete and Export from acting
                // on a disposed row.
                SPPresetDatabase.SharedInstance.DeletePreset(selectedPresetControl.Preset);
                presetPanel.Controls.Remove(selectedPresetControl);
                selectedPresetControl.Dispose();
                selectedPresetControl = null;
            }
        }

        private void exportPresetButton_Click(object sender, EventArgs e)
        {
            if (selectedPresetControl == null)
                return;

            SaveFileDialog dialog = new SaveFileDialog();
            dialog.Filter = "Preset (*.xml)|*.xml";
            dialog.FileName = selectedPresetControl.Preset.PresetName + ".xml";
            // The && means the export runs only after OK. A canceled dialog shows nothing, and the
            // failure message appears only when ExportPresetToLocation returns false.
            if (dialog.ShowDialog() == DialogResult.OK && !SPPreset.ExportPresetToLocation(selectedPresetControl.Preset, dialog.FileName))
            {
                MessageBox.Show("The preset could not be exported.", "Export Failed");
            }
        }

        private void importPresetButton_Click(object sender, EventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Filter = "Preset (*.xml)|*.xml";
            if (dialog.ShowDialog() != DialogResult.OK)
                return;

            // A null result means the file could not be read as a preset; in that case nothing is
            // saved or added.
            SPPreset preset = SPPreset.ImportPresetFromLocation(dialog.FileName);
            if (preset == null)
            {
                MessageBox.Show("The file is not a preset.", "Import Failed");
                return;
            }
            SPPresetDatabase.SharedInstance.SavePreset(preset);
            SelectPresetControl(AddPresetControl(preset));
        }

        /// <summary>
        /// A preset's checkbox changes only the preset in memory, so every preset is saved when
        /// the window closes.
        /// </summary>
        private void SPMainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Every row is saved, changed or not, while the rows still exist, because FormClosing
            // runs before the form's controls are disposed.
            foreach (SPPresetControl control in presetPanel.Controls)
            {
                SPPresetDatabase.SharedInstance.SavePreset(control.Preset);
            }
        }

        #endregion
        #region Queue

        /// <summary>
        /// Queues the sources as one row, copied to every active destination of every active
        /// preset, each joined with that preset's folder name for the first source; each preset
        /// used then counts on. Without any such destination nothing is queued and null returned.
        /// </summary>
        public SPMainQueueControl QueueSources(List<string> sources)
        {
            // Worked example: preset A is active with destinations D:\ and E:\, and preset B is
            // active with F:\. If each CompleteFolderPath returns X, this row gets D:\X, E:\X and
            // F:\X, and both presets count on once.
            List<string> destinations = new List<string>();
            List<SPPreset> usedPresets = new List<SPPreset>();
            foreach (SPPresetControl control in presetPanel.Controls)
            {
                SPPreset preset = control.Preset;
                // Inactive presets, and active presets with no active destination, add nothing and
                // are not counted on.
                if (!preset.IsActive || preset.ActiveDestinations.Count == 0)
                    continue;
                // Only the first source names the folder, so sources must hold at least one path
                // whenever some preset qualifies; a bundle of several sources shares that one
                // folder name.
                string folderName = preset.CompleteFolderPath(sources[0]);
                foreach (string root in preset.ActiveDestinations)
                {
                    destinations.Add(Path.Combine(root, folderName));
                }
                usedPresets.Add(preset);
            }
            // When nothing qualifies, no row is made and no preset count changes.
            if (destinations.Count == 0)
            {
                MessageBox.Show("There is no active preset with an active destination. Check a preset that has a destination before adding a source to the queue.", "No Destination");
                return null;
            }

            SPMainQueueControl item = new SPMainQueueControl(sources, destinations);
            item.onDetailsFunction = new SPMainQueueControl.QueueControlFunction(this.ShowOffloadWindow);
            item.onFinishedFunction = new SPMainQueueControl.QueueControlFunction(this.QueueItemFinished);
            queuePanel.Controls.Add(item);
            // Counts change only once the row is in the queue. They are saved straight away,
            // unlike checkbox changes, which wait for the window to close.
            foreach (SPPreset preset in usedPresets)
            {
                preset.IncrementCountIfNecessary();
                SPPresetDatabase.SharedInstance.SavePreset(preset);
            }

            // StartQueue starts nothing while another row is copying or verifying, so the new row
            // may still wait its turn.
            if (Properties.Settings.Default.BeginOffloadsImmediately)
                StartQueue();
            return item;
        }

        /// <summary>
        /// Several dropped items make one queue row when BundleDraggedItems is set, else one row
        /// each.
        /// </summary>
        public void QueueDroppedItems(string[] paths)
        {
            // Example: dropping three folders with bundling on gives one row named after the first
            // folder; with bundling off it gives three rows, and each row counts the used presets
            // on separately.
            if (Properties.Settings.Default.BundleDraggedItems)
            {
                QueueSources(new List<string>(paths));
                return;
            }
            foreach (string path in paths)
            {
                QueueSources(new List<string> { path });
            }
        }

        /// <summary>
        /// Starts the first waiting row unless a row is running: offloads run one at a time.
        /// </summary>
        public void StartQueue()
        {
            // Example: rows [verified, waiting A, waiting B] start A. Rows [waiting A, copying B]
            // set next to A, then return at B, so nothing starts until B ends.
            SPMainQueueControl next = null;
            foreach (SPMainQueueControl item in queuePanel.Controls)
            {
                if (item.StatusValue == ReplicationStatus.FILE_COPYING || item.StatusValue == ReplicationStatus.FILE_VERIFYING)
                    return;
                if (next == null && item.StatusValue == ReplicationStatus.IN_QUEUE)
                    next = item;
            }
            if (next != null)
                next.StartReplication();
        }

        /// <summary>
        /// Runs on the UI thread when a started queue row has ended, verified, failed or canceled;
        /// then the next waiting row starts.
        /// </summary>
        protected void QueueItemFinished(SPMainQueueControl item)
        {
            // AfterOffload runs before StartQueue, so its queueDone check still sees the next row
            // as waiting, and the next copy begins only after this row's logs, messages and card
            // wipe.
            AfterOffload(item);
            StartQueue();
        }

        protected void ShowOffloadWindow(SPMainQueueControl item)
        {
            // The window is created on first use, owned by this form, and refilled from whichever
            // row asks, so only one offload window ever exists.
            if (offloadWindow == null)
            {
                offloadWindow = new SPOffloadWindow();
                offloadWindow.Owner = this;
                offloadWindow.viewLogDelegate = new SPOffloadWindow.ViewSelectedLogDelegate(this.ShowLog);
            }
            offloadWindow.FillFormWithQueueControl(item);
            offloadWindow.Show();
            offloadWindow.BringToFront();
        }

        private void addSourceButton_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog dialog = new FolderBrowserDialog();
            dialog.Description = "Choose a folder or card to offload.";
            // Only a folder that still exists when the dialog closes is queued, as a single
            // one-source row.
            if (dialog.ShowDialog() == DialogResult.OK && Directory.Exists(dialog.SelectedPath))
                QueueSources(new List<string> { dialog.SelectedPath });
        }

        private void startQueueButton_Click(object sender, EventArgs e)
        {
            StartQueue();
        }

        private void clearQueueButton_Click(object sender, EventArgs e)
        {
            // ToList takes a snapshot first, because removing controls while enumerating the live
            // collection would change it mid-loop. Waiting and running rows stay.
            foreach (SPMainQueueControl item in queuePanel.Controls.OfType<SPMainQueueControl>().Where(item => item.IsFinished).ToList())
            {
                queuePanel.Controls.Remove(item);
                item.Dispose();
            }
        }

        private void queue_DragEnter(object sender, DragEventArgs e)
        {
            // Only file drops get the Copy effect; any other data leaves the effect at None, so
            // the drop is refused. The same handlers are wired on the form, the queue box and the
            // queue panel.
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
                e.Effect = DragDropEffects.Copy;
        }

        private void queue_DragDrop(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
                QueueDroppedItems((string[])e.Data.GetData(DataFormats.FileDrop));
        }

        #endregion
        #region After an offload

        /// <summary>
        /// An ended row is saved to the history, which gives the ID its View Log uses; then, as set
        /// in Preferences, its logs and checksum files are written, the email and text message sent,
        /// a sound played, a card source renamed and wiped, and the row sorted to the bottom.
        /// </summary>
        protected void AfterOffload(SPMainQueueControl item)
        {
            Properties.Settings settings = Properties.Settings.Default;
            SPLoggableOffloadInstance instance = SPOffloadLogGenerator.LoggableInstance(item);
            SPOffloadDatabase.SharedInstance().SaveOffloadInstance(instance);
            // The row keeps its saved instance, so its details can point at this history entry.
            item.LoggableInstance = instance;
            // Reloaded after the save so the history list shows the new entry.
            LoadHistory();

            if (settings.AutoSaveLogs)
                SPOffloadLogGenerator.SharedInstance().WriteLogs(instance, LogFolders(instance));
            if (settings.SaveChecksumFile)
                SPOffloadLogGenerator.SharedInstance().WriteChecksumFiles(instance);
            SendMessages(instance);

            // True when no row is waiting. It is computed before the next row is started, so it is
            // true only for the last row of the queue.
            bool queueDone = !queuePanel.Controls.OfType<SPMainQueueControl>().Any(row => row.StatusValue == ReplicationStatus.IN_QUEUE);
            // A failed verify with the alarm on plays only the alarm. Otherwise, with
            // PlaySoundForEach off and two rows queued, the first row plays nothing and the second
            // plays the completion sound.
            if (instance.Status == ReplicationStatus.FILE_ERROR && settings.AlarmWhenVerificationFails)
                SystemSounds.Hand.Play();
            else if (settings.PlaySoundWhenComplete && (settings.PlaySoundForEach || queueDone))
                SystemSounds.Asterisk.Play();

            // Only a verified offload touches its cards; failed and canceled rows leave every
            // source as it was.
            if (instance.Status == ReplicationStatus.FILE_VERIFIED)
                RenameAndWipeCards(item);
            if (settings.SortCompleteToBottom)
                queuePanel.Controls.SetChildIndex(item, queuePanel.Controls.Count - 1);
            if (isDemo)
                activationOptions.IncrementDemosBy(1);
        }

        /// <summary>
        /// The common log folder, or the folder of each destination (one deeper with
        /// SaveLogInOwnFolder): the folders the log writers know as the offload's destinations.
        /// </summary>
        protected static List<string> LogFolders(SPLoggableOffloadInstance instance)
        {
            Properties.Settings settings = Properties.Settings.Default;
            if (!settings.SaveLogsWithOffload)
                return new List<string> { settings.CustomLogSaveLocation };
            // Example: with destinations D:\X and E:\X and SaveLogInOwnFolder on, this gives
            // D:\X\ShotPut Pro Logs and E:\X\ShotPut Pro Logs; with SaveLogsWithOffload off it
            // gives only the custom folder.
            return instance.Destinations.Keys.Select(folder => settings.SaveLogInOwnFolder ? Path.Combine(folder, "ShotPut Pro Logs") : folder).ToList();
        }

        /// <summary>
        /// The email carries the text log, and one log of each format when AttachLogsToEmail,
        /// written to the temporary folder when the logs were not saved; the text message goes
        /// only to a verified number.
        /// </summary>
        protected void SendMessages(SPLoggableOffloadInstance instance)
        {
            Properties.Settings settings = Properties.Settings.Default;
            // Example: sources E:\ and F:\ give "ShotPut Pro Offload <status description>: E:\,
            // F:\", which is used as the email subject and as the text message body.
            string status = "ShotPut Pro Offload " + ELBEROFileSystemCopyNode.StatusDescription(instance.Status) + ": " + string.Join(", ", instance.Sources.Select(source => source.Path));
            if (settings.SendEmailAfterOffload)
            {
                MailUtility mailer = MailerFromSettings(status, SPOffloadLogGenerator.SharedInstance().TextLog(instance));
                // MailerFromSettings leaves the receiver list empty, so the one recipient is added
                // here.
                mailer.Receivers.Add(settings.EmailRecipient);
                if (settings.AttachLogsToEmail && !settings.AutoSaveLogs)
                    SPOffloadLogGenerator.SharedInstance().WriteLogs(instance, new List<string> { Path.GetTempPath() });
                if (settings.AttachLogsToEmail)
                    mailer.Attachments.AddRange(instance.SavedLogs.GroupBy(Path.GetExtension).Select(logs => logs.First()));
                mailer.SendEmail();
            }
            if (settings.SendTextAfterOffload)
            {
                SMSUtility text = new SMSUtility();
                text.CountryCode = settings.TextMessageCountryCode;
                text.CarrierCode = settings.TextMessageCarrierCode;
                text.ReceiverNumber = settings.CellPhoneNumber;
                text.NumberVerified = settings.CellNumberVerified;
                // The text message is carried by a MailUtility built from the same account
                // settings, with the subject "SPP Msg" and the status line as its body.
                text.Message = MailerFromSettings("SPP Msg", status);
                text.SendMessage();
            }
        }

        protected static MailUtility MailerFromSettings(string subject, string body)
        {
            Properties.Settings settings = Properties.Settings.Default;
            // Built from the current settings on every call, so a change in Preferences applies to
            // the next offload without a restart.
            return new MailUtility
            {
                Sender = settings.EmailSender, UseOutlook = settings.EmailUsingOutlook, SMTP = settings.SMTPAddress,
                Port = settings.EmailAccountPort, Username = settings.EmailAccountUsername, Password = settings.EmailAccountPassword,
                Subject = subject, Body = body
            };
        }

        /// <summary>
        /// A source that is a drive's root is renamed when its label can be written, and wiped
        /// through its card format (removable drives only), asking first when WarnBeforeReformat.
        /// </summary>
        protected void RenameAndWipeCards(SPMainQueueControl item)
        {
            Properties.Settings settings = Properties.Settings.Default;
            // Both separators are trimmed before comparing, so a root "E:\" and a source "E:\"
            // both become "E:". A source such as "E:\DCIM" matches no root and is skipped, so a
            // folder on a card is never renamed or wiped.
            char[] separators = { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar };
            foreach (GalveVioNode source in item.ReplicationBundle.NodesToReplicate)
            {
                DriveInfo drive = GetAttachedDrives().FirstOrDefault(d => d.RootDirectory.FullName.TrimEnd(separators) == source.FullPath.TrimEnd(separators));
                if (drive == null)
                    continue;
                // A drive that DriveProtected reports as protected keeps its label, but it can
                // still be reformatted below.
                if (settings.RenameDriveAfterOffload && !HardwareUtilities.DriveProtected(drive))
                    drive.VolumeLabel = settings.RenameDriveText;
                // Short-circuiting means that with WarnBeforeReformat off no question is asked;
                // with it on, only Yes reformats, and each matched card is asked about separately.
                if (settings.FormatDriveAfterOffload && (!settings.WarnBeforeReformat || MessageBox.Show("The card " + drive.Name + " has been offloaded and verified. Reformat it now? Its clips will be deleted.",
                    "Reformat Card?", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes))
                    HDUtilities.ReformatDrive(drive);
            }
        }

        #endregion
        #region History

        /// <summary>
        /// Lists the saved offloads, newest first, by the time each ended.
        /// </summary>
        protected void LoadHistory()
        {
            // The list is cleared first, so calling this after every offload does not duplicate
            // entries.
            historyList.Items.Clear();
            foreach (KeyValuePair<int, DateTime> offload in SPOffloadDatabase.SharedInstance().LoadAllInstanceIdentifiers())
            {
                historyList.Items.Add(offload);
            }
        }

        /// <summary>
        /// Preferences > Logs empties the history database; the list goes with it.
        /// </summary>
        protected void ClearHistory()
        {
            historyList.Items.Clear();
        }

        /// <summary>
        /// Opens the log of a saved offload, from the history or from the offload window.
        /// </summary>
        public void ShowLog(int offloadID)
        {
            SPLoggableOffloadInstance instance = SPOffloadDatabase.SharedInstance().LoadInstance(offloadID);
            // A missing or unreadable entry shows a message instead of opening an empty viewer.
            if (instance == null)
            {
                MessageBox.Show("The log of this offload could not be read from the history.", "Log Not Found");
                return;
            }
            // Each call opens a new viewer owned by this form, so several logs can be open at
            // once.
            SPOffloadLogViewer viewer = new SPOffloadLogViewer(instance);
            viewer.Owner = this;
            viewer.Show();
        }

        private void viewLogButton_Click(object sender, EventArgs e)
        {
            // Nothing selected does nothing; the cast matches the pairs that LoadHistory puts in
            // the list.
            if (historyList.SelectedItem != null)
                ShowLog(((KeyValuePair<int, DateTime>)historyList.SelectedItem).Key);
        }

        #endregion
        #region Preferences

        /// <summary>
        /// Shown through SPPreferences.Visible, which reloads the page on show.
        /// </summary>
        private void preferencesButton_Click(object sender, EventArgs e)
        {
            // The window is created once, with its close and purge callbacks wired only then;
            // later clicks reuse it.
            if (preferences == null)
            {
                preferences = new SPPreferences();
                preferences.onCloseFunction = new SPPreferences.RefreshMainUIOnFormCloseDelegate(this.PreferencesClosed);
                preferences.setPurgeDelegate(this.ClearHistory);
            }
            preferences.Visible = true;
            preferences.BringToFront();
        }

        /// <summary>
        /// The date format set in Preferences goes into the sample folder name of an open preset
        /// editor.
        /// </summary>
        protected void PreferencesClosed()
        {
            // The editor is reached through static members of SPPresetControl, so it is checked
            // for being open before its sample is refreshed.
            if (SPPresetControl.EditPresetForm.IsOpen)
                SPPresetControl.EditPresetForm.UpdateSample();
        }

        #endregion
        #region Cards

        private void driveTimer_Tick(object sender, EventArgs e)
        {
            // Example: the last poll saw [C:, D:] and this one sees [C:, D:, E:], so NewDrives is
            // [E:] and E: is queued. On the next tick both lists match and nothing happens.
            driveDetection = CompareDrives(driveDetection.CurrentDrives, GetAttachedDrives());
            QueueNewDrives(driveDetection);
        }

        /// <summary>
        /// With AutoQueueDrives each new drive is queued as a source, and started when
        /// BeginOffloadsImmediately is on; with EnsureCardsHaveVideoFiles a card of a known camera
        /// format that holds no video files is not queued.
        /// </summary>
        protected void QueueNewDrives(SPP5DriveDetectionItem detection)
        {
            // Drives that arrive while AutoQueueDrives is off are still recorded in CurrentDrives,
            // so they are not queued later when the setting is turned on.
            if (!detection.DrivesHaveChanged || !Properties.Settings.Default.AutoQueueDrives)
                return;
            foreach (DriveInfo drive in detection.NewDrives)
            {
                if (Properties.Settings.Default.EnsureCardsHaveVideoFiles && IsCardWithoutVideoFiles(drive))
                    MessageBox.Show("The card " + drive.Name + " holds no video files, so it was not added to the queue.", "No Video Files");
                else
                    QueueSources(new List<string> { drive.RootDirectory.FullName });
            }
        }

        #endregion
        #region Manual Verify

        /// <summary>
        /// One file picked shows its checksum in the algorithm chosen in Preferences > General
        /// (MD5 where that is none of MD5, CRC 32, SHA 256 and SHA 512); two files picked are
        /// compared byte by byte.
        /// </summary>
        private void verifyButton_Click(object sender, EventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Title = "Choose a file to checksum, or two files to compare";
            dialog.Multiselect = true;
            // Canceling, or picking more than two files, returns silently.
            if (dialog.ShowDialog() != DialogResult.OK || dialog.FileNames.Length > 2)
                return;

            // The hashing runs on the UI thread, so the window does not respond until the message
            // box appears.
            Cursor = Cursors.WaitCursor;
            SPManualVerifyMethods verify = new SPManualVerifyMethods(dialog.FileNames[0]);
            string message;
            if (dialog.FileNames.Length == 2)
            {
                message = verify.AreFilesEqualUsingByteByByte(dialog.FileNames[1]) ? "The files are equal." : "The files are different.";
            }
            else
            {
                // The stored index is cast straight to the enum. Any value other than the three
                // checked here falls to MD5, and type is reset so that the label matches the hash
                // shown.
                VerificationType type = (VerificationType)Properties.Settings.Default.VerificationOptionIndex;
                if (type == VerificationType.CRC)
                    message = verify.CRCHashFromFile();
                else if (type == VerificationType.SHA256)
                    message = verify.SHA256HashFromFile();
                else if (type == VerificationType.SHA512)
                    message = verify.SHA512HashFromFile();
                else
                {
                    type = VerificationType.MD5;
                    message = verify.MD5HashFromFile();
                }
                message = GalveVioVerifier.VerificationDescription(type) + ": " + message;
            }
            Cursor = Cursors.Default;
            // The title lists the picked files by name only, without their folders.
            MessageBox.Show(message, "Verify " + string.Join(", ", Array.ConvertAll(dialog.FileNames, Path.GetFileName)));
        }

        #endregion
        #region Class Methods

        /// <summary>
        /// Returns a new image of the given size; with preserveAspectRatio the picture keeps its
        /// shape and fits inside width x height.
        /// </summary>
        public static Image ResizeImage(Image image, int width, int height, bool preserveAspectRatio)
        {
            if (preserveAspectRatio)
            {
                // Example: a 400x200 image fit into 100x100 gives scale = min(0.25, 0.5) = 0.25,
                // so the result is 100x50. Casting truncates, and Math.Max keeps each side at
                // least 1 pixel for very thin images.
                float scale = Math.Min((float)width / image.Width, (float)height / image.Height);
                width = Math.Max(1, (int)(image.Width * scale));
                height = Math.Max(1, (int)(image.Height * scale));
            }
            return ImageUtilities.ScaleImage(image, width, height);
        }

        /// <summary>
        /// The date as it goes into a folder name: the user's date format when it is enabled,
        /// else year-month-day, which holds no path separator.
        /// </summary>
        public static string StringForDate(DateTime date)
        {
            if (Properties.Settings.Default.DateFormatEnabled)
                return SPDateFormatter.DateGivenStringAndTime(date, Properties.Settings.Default.DateFormat);
            // Four-digit year, two-digit month and two-digit day, joined by hyphens.
            return date.ToString("yyyy-MM-dd");
        }

        /// <summary>
        /// The drives that are ready to be read.
        /// </summary>
        public static List<DriveInfo> GetAttachedDrives()
        {
            List<DriveInfo> drives = new List<DriveInfo>();
            foreach (DriveInfo drive in DriveInfo.GetDrives())
            {
                // A drive with no media, such as an empty card reader, is not ready and is left
                // out, so it counts as new once a card is inserted.
                if (drive.IsReady)
                    drives.Add(drive);
            }
            return drives;
        }

        /// <summary>
        /// Compares the drives attached now with those of the last poll: CurrentDrives becomes the
        /// attached drives, NewDrives those among them that were not there, and DrivesHaveChanged
        /// tells whether any came or went. A removed drive so leaves the lists, and is new again
        /// when it comes back.
        /// </summary>
        public static SPP5DriveDetectionItem CompareDrives(List<DriveInfo> lastDrives, List<DriveInfo> attachedDrives)
        {
            SPP5DriveDetectionItem detection = new SPP5DriveDetectionItem();
            detection.CurrentDrives = attachedDrives;
            // Drives are matched by Name, such as "E:\", so swapping one card for another between
            // two polls under the same letter is not seen as new.
            detection.NewDrives = attachedDrives.FindAll(drive => !lastDrives.Exists(last => last.Name == drive.Name));
            // A removal alone sets DrivesHaveChanged with an empty NewDrives, so QueueNewDrives
            // queues nothing.
            detection.DrivesHaveChanged = detection.NewDrives.Count > 0 || lastDrives.Exists(last => !attachedDrives.Exists(drive => drive.Name == last.Name));
            return detection;
        }

        /// <summary>
        /// A card of a camera format that PriteNor knows, which holds no video files.
        /// </summary>
        public static bool IsCardWithoutVideoFiles(DriveInfo drive)
        {
            VolumeType type = HDUtilities.VolumeTypeFromDrive(drive);
            // An unrecognized volume type returns false, so such drives are queued, and
            // UtilityForType is never called for UNDEFINED.
            return type != VolumeType.UNDEFINED && !HDUtilities.UtilityForType(type).VolumeDriveHasVideoFiles(drive.Name);
        }

        #endregion

        /// <summary>
        /// Designer layout code: the drive timer polls every 2000 ms, and the drag handlers are
        /// attached to the form, the queue box and the queue panel, so a drop anywhere in the
        /// window queues it.
        /// </summary>
        private void InitializeComponent()
        {
            this.presetGroupBox = new IMGInterfaceLibrary.IMGGroupBox();
            this.presetPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.addPresetButton = new IMGInterfaceLibrary.IMGTransparentButton();
            this.removePresetButton = new IMGInterfaceLibrary.IMGTransparentButton();
            this.exportPresetButton = new IMGInterfaceLibrary.IMGButton();
            this.importPresetButton = new IMGInterfaceLibrary.IMGButton();
            this.verifyButton = new IMGInterfaceLibrary.IMGButton();
            this.driveTimer = new System.Windows.Forms.Timer();
            this.queueGroupBox = new IMGInterfaceLibrary.IMGGroupBox();
            this.queuePanel = new System.Windows.Forms.FlowLayoutPanel();
            this.addSourceButton = new IMGInterfaceLibrary.IMGButton();
            this.startQueueButton = new IMGInterfaceLibrary.IMGButton();
            this.clearQueueButton = new IMGInterfaceLibrary.IMGButton();
            this.preferencesButton = new IMGInterfaceLibrary.IMGButton();
            this.historyGroupBox = new IMGInterfaceLibrary.IMGGroupBox();
            this.historyList = new System.Windows.Forms.ListBox();
            this.viewLogButton = new IMGInterfaceLibrary.IMGButton();
            this.presetGroupBox.SuspendLayout();
            this.queueGroupBox.SuspendLayout();
            this.historyGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // presetGroupBox
            // 
            this.presetGroupBox.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(73)))), ((int)(((byte)(73)))), ((int)(((byte)(73)))));
            this.presetGroupBox.Controls.Add(this.presetPanel);
            this.presetGroupBox.Controls.Add(this.addPresetButton);
            this.presetGroupBox.Controls.Add(this.removePresetButton);
            this.presetGroupBox.Controls.Add(this.exportPresetButton);
            this.presetGroupBox.Controls.Add(this.importPresetButton);
            this.presetGroupBox.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            this.presetGroupBox.Location = new System.Drawing.Point(12, 12);
            this.presetGroupBox.Name = "presetGroupBox";
            this.presetGroupBox.Size = new System.Drawing.Size(222, 300);
            this.presetGroupBox.TabIndex = 0;
            this.presetGroupBox.TabStop = false;
            this.presetGroupBox.Text = "Presets";
            // 
            // presetPanel
            // 
            this.presetPanel.AutoScroll = true;
            this.presetPanel.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.presetPanel.Location = new System.Drawing.Point(6, 19);
            this.presetPanel.Name = "presetPanel";
            this.presetPanel.Size = new System.Drawing.Size(210, 242);
            this.presetPanel.TabIndex = 0;
            this.presetPanel.WrapContents = false;
            // 
            // addPresetButton
            // 
            this.addPresetButton.FlatAppearance.BorderSize = 0;
            this.addPresetButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.addPresetButton.Location = new System.Drawing.Point(6, 267);
            this.addPresetButton.Name = "addPresetButton";
            this.addPresetButton.Size = new System.Drawing.Size(32, 23);
            this.addPresetButton.TabIndex = 1;
            this.addPresetButton.Text = "+";
            this.addPresetButton.Click += new System.EventHandler(this.addPresetButton_Click);
            // 
            // removePresetButton
            // 
            this.removePresetButton.FlatAppearance.BorderSize = 0;
            this.removePresetButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.removePresetButton.Location = new System.Drawing.Point(38, 267);
            this.removePresetButton.Name = "removePresetButton";
            this.removePresetButton.Size = new System.Drawing.Size(32, 23);
            this.removePresetButton.TabIndex = 2;
            this.removePresetButton.Text = "-";
            this.removePresetButton.Click += new System.EventHandler(this.removePresetButton_Click);
            // 
            // exportPresetButton
            // 
            this.exportPresetButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.exportPresetButton.Location = new System.Drawing.Point(108, 267);
            this.exportPresetButton.Name = "exportPresetButton";
            this.exportPresetButton.Size = new System.Drawing.Size(52, 23);
            this.exportPresetButton.TabIndex = 3;
            this.exportPresetButton.Text = "Export";
            this.exportPresetButton.UseVisualStyleBackColor = true;
            this.exportPresetButton.Click += new System.EventHandler(this.exportPresetButton_Click);
            // 
            // importPresetButton
            // 
            this.importPresetButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.importPresetButton.Location = new System.Drawing.Point(164, 267);
            this.importPresetButton.Name = "importPresetButton";
            this.importPresetButton.Size = new System.Drawing.Size(52, 23);
            this.importPresetButton.TabIndex = 4;
            this.importPresetButton.Text = "Import";
            this.importPresetButton.UseVisualStyleBackColor = true;
            this.importPresetButton.Click += new System.EventHandler(this.importPresetButton_Click);
            // 
            // queueGroupBox
            // 
            this.queueGroupBox.AllowDrop = true;
            this.queueGroupBox.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(73)))), ((int)(((byte)(73)))), ((int)(((byte)(73)))));
            this.queueGroupBox.Controls.Add(this.queuePanel);
            this.queueGroupBox.Controls.Add(this.addSourceButton);
            this.queueGroupBox.Controls.Add(this.startQueueButton);
            this.queueGroupBox.Controls.Add(this.clearQueueButton);
            this.queueGroupBox.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            this.queueGroupBox.Location = new System.Drawing.Point(246, 12);
            this.queueGroupBox.Name = "queueGroupBox";
            this.queueGroupBox.Size = new System.Drawing.Size(502, 458);
            this.queueGroupBox.TabIndex = 1;
            this.queueGroupBox.TabStop = false;
            this.queueGroupBox.Text = "Offload Queue";
            this.queueGroupBox.DragDrop += new System.Windows.Forms.DragEventHandler(this.queue_DragDrop);
            this.queueGroupBox.DragEnter += new System.Windows.Forms.DragEventHandler(this.queue_DragEnter);
            // 
            // queuePanel
            // 
            this.queuePanel.AllowDrop = true;
            this.queuePanel.AutoScroll = true;
            this.queuePanel.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.queuePanel.Location = new System.Drawing.Point(6, 19);
            this.queuePanel.Name = "queuePanel";
            this.queuePanel.Size = new System.Drawing.Size(490, 400);
            this.queuePanel.TabIndex = 0;
            this.queuePanel.WrapContents = false;
            this.queuePanel.DragDrop += new System.Windows.Forms.DragEventHandler(this.queue_DragDrop);
            this.queuePanel.DragEnter += new System.Windows.Forms.DragEventHandler(this.queue_DragEnter);
            // 
            // addSourceButton
            // 
            this.addSourceButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.addSourceButton.Location = new System.Drawing.Point(6, 425);
            this.addSourceButton.Name = "addSourceButton";
            this.addSourceButton.Size = new System.Drawing.Size(100, 23);
            this.addSourceButton.TabIndex = 1;
            this.addSourceButton.Text = "Add Source...";
            this.addSourceButton.UseVisualStyleBackColor = true;
            this.addSourceButton.Click += new System.EventHandler(this.addSourceButton_Click);
            // 
            // startQueueButton
            // 
            this.startQueueButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.startQueueButton.Location = new System.Drawing.Point(314, 425);
            this.startQueueButton.Name = "startQueueButton";
            this.startQueueButton.Size = new System.Drawing.Size(88, 23);
            this.startQueueButton.TabIndex = 2;
            this.startQueueButton.Text = "Start";
            this.startQueueButton.UseVisualStyleBackColor = true;
            this.startQueueButton.Click += new System.EventHandler(this.startQueueButton_Click);
            // 
            // clearQueueButton
            // 
            this.clearQueueButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.clearQueueButton.Location = new System.Drawing.Point(408, 425);
            this.clearQueueButton.Name = "clearQueueButton";
            this.clearQueueButton.Size = new System.Drawing.Size(88, 23);
            this.clearQueueButton.TabIndex = 3;
            this.clearQueueButton.Text = "Clear";
            this.clearQueueButton.UseVisualStyleBackColor = true;
            this.clearQueueButton.Click += new System.EventHandler(this.clearQueueButton_Click);
            // 
            // preferencesButton
            // 
            this.preferencesButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.preferencesButton.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            this.preferencesButton.Location = new System.Drawing.Point(12, 485);
            this.preferencesButton.Name = "preferencesButton";
            this.preferencesButton.Size = new System.Drawing.Size(90, 23);
            this.preferencesButton.TabIndex = 2;
            this.preferencesButton.Text = "Preferences";
            this.preferencesButton.UseVisualStyleBackColor = true;
            this.preferencesButton.Click += new System.EventHandler(this.preferencesButton_Click);
            // verifyButton
            // 
            this.verifyButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.verifyButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.verifyButton.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            this.verifyButton.Location = new System.Drawing.Point(673, 485);
            this.verifyButton.Name = "verifyButton";
            this.verifyButton.Size = new System.Drawing.Size(75, 23);
            this.verifyButton.TabIndex = 4;
            this.verifyButton.Text = "Verify";
            this.verifyButton.UseVisualStyleBackColor = true;
            this.verifyButton.Click += new System.EventHandler(this.verifyButton_Click);
            // 
            // driveTimer
            // 
            this.driveTimer.Interval = 2000;
            this.driveTimer.Tick += new System.EventHandler(this.driveTimer_Tick);
            // 
            // historyGroupBox
            // 
            this.historyGroupBox.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(73)))), ((int)(((byte)(73)))), ((int)(((byte)(73)))));
            this.historyGroupBox.Controls.Add(this.historyList);
            this.historyGroupBox.Controls.Add(this.viewLogButton);
            this.historyGroupBox.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            this.historyGroupBox.Location = new System.Drawing.Point(12, 320);
            this.historyGroupBox.Name = "historyGroupBox";
            this.historyGroupBox.Size = new System.Drawing.Size(222, 158);
            this.historyGroupBox.TabIndex = 3;
            this.historyGroupBox.TabStop = false;
            this.historyGroupBox.Text = "Offload History";
            // 
            // historyList
            // 
            this.historyList.DisplayMember = "Value";
            this.historyList.FormatString = "yyyy-MM-dd h:mm:ss tt";
            this.historyList.FormattingEnabled = true;
            this.historyList.Location = new System.Drawing.Point(6, 19);
            this.historyList.Name = "historyList";
            this.historyList.Size = new System.Drawing.Size(210, 102);
            this.historyList.TabIndex = 0;
            // 
            // viewLogButton
            // 
            this.viewLogButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.viewLogButton.Location = new System.Drawing.Point(128, 127);
            this.viewLogButton.Name = "viewLogButton";
            this.viewLogButton.Size = new System.Drawing.Size(88, 23);
            this.viewLogButton.TabIndex = 1;
            this.viewLogButton.Text = "View Log";
            this.viewLogButton.UseVisualStyleBackColor = true;
            this.viewLogButton.Click += new System.EventHandler(this.viewLogButton_Click);
            // 
            // SPMainForm
            // 
            this.AllowDrop = true;
            this.ClientSize = new System.Drawing.Size(760, 520);
            this.Controls.Add(this.presetGroupBox);
            this.Controls.Add(this.queueGroupBox);
            this.Controls.Add(this.preferencesButton);
            this.Controls.Add(this.verifyButton);
            this.Controls.Add(this.historyGroupBox);
            this.Name = "SPMainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "ShotPut Pro";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.SPMainForm_FormClosing);
            this.DragDrop += new System.Windows.Forms.DragEventHandler(this.queue_DragDrop);
            this.DragEnter += new System.Windows.Forms.DragEventHandler(this.queue_DragEnter);
            this.presetGroupBox.ResumeLayout(false);
            this.queueGroupBox.ResumeLayout(false);
            this.historyGroupBox.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
