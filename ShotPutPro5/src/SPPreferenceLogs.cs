/*
 * Shows the log preferences page, where every option is bound to a property of Settings.Default
 * with OnPropertyChanged updates, so a change to a control writes to the setting straight away.
 * The constructor builds the controls and then fills in a default common log folder. LoadInterface
 * must be called after construction. It checks the radio buttons that have no binding and shows or
 * hides the controls for the chosen log location. The purge button first calls the host-supplied
 * purgeListFunction, then clears the offload database's logs on a thread-pool thread.
 */
namespace ShotPut_Pro_5
{
    using System;
    using System.Drawing;
    using System.IO;
    using System.Runtime.CompilerServices;
    using System.Threading;
    using System.Windows.Forms;
    using IMGInterfaceLibrary;
    using ShotPut_Pro_5.Properties;

    public class SPPreferenceLogs : UserControl, SPPreferenceInterface
    {
        /// <summary>
        /// Optional callback run on the UI thread when a purge is confirmed; when it is null, only
        /// the database purge runs.
        /// </summary>
        public Action purgeListFunction;
        private System.ComponentModel.IContainer components = null;
        private IMGButton buttonBrowseForCommonLogFolder;
        private IMGButton buttonPurge;
        private IMGGroupBox groupBox1;
        private IMGGroupBox groupBox4;
        private IMGGroupBox groupBox5;
        private IMGGroupBox groupBox7;
        private IMGGroupBox groupBox8;
        private IMGGroupBox imgGroupBox1;
        private CheckBox checkBox1;
        private CheckBox checkBox12;
        private CheckBox checkBox2;
        private CheckBox checkBox4;
        private CheckBox checkBox5;
        private CheckBox checkBox6;
        private CheckBox checkBox7;
        private CheckBox checkBox9;
        private CheckBox checkBoxAutoDeleteLogs;
        private CheckBox checkBoxAutomaticlySaveLogs;
        private CheckBox checkBoxLogWithOffloadOwnFolder;
        private TextBox commonOffloadTextBox;
        private Label label1;
        private NumericUpDown numericUpDownOffloadLimit;
        private RadioButton radioButtonCommonFolder;
        private RadioButton radioButtonLogWithOffload;
        private RadioButton radioButtonMinimal;
        private RadioButton radioButtonVerbose;
        private RichTextBox richTextBox1;

        public SPPreferenceLogs()
        {
            this.InitializeComponent();
            // An empty stored location is replaced by "ShotPut Pro Logs" under the user's Personal
            // folder. This happens after InitializeComponent has already copied the setting into
            // the text box.
            if (Settings.Default.CustomLogSaveLocation.Equals(""))
            {
                Settings.Default.CustomLogSaveLocation = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\ShotPut Pro Logs";
            }
        }

        private void buttonBrowseForCommonLogFolder_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog dialog = new FolderBrowserDialog {
                ShowNewFolderButton = true,
                Description = "Select a Directory to Save Logs"
            };
            // Cancelling the dialog leaves both the setting and the text box unchanged.
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                Settings.Default.CustomLogSaveLocation = dialog.SelectedPath;
                this.commonOffloadTextBox.Text = dialog.SelectedPath;
            }
        }

        private void buttonPurge_Click(object sender, EventArgs e)
        {
            DialogResult result = MessageBox.Show("Are you sure you want to permanently delete all log history currently in ShotPut's database? This action cannot be undone.", "Permanently Delete All Logs?", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);
            if (result.Equals(DialogResult.Yes))
            {
                if (this.purgeListFunction != null)
                {
                    this.purgeListFunction();
                }
                // The database purge is queued on the thread pool, so the click handler returns
                // before the logs are removed.
                ThreadPool.QueueUserWorkItem(delegate (object o) {
                    SPOffloadDatabase.SharedInstance().PurgeAllLogs();
                });
            }
        }

        private void checkBox12_CheckedChanged(object sender, EventArgs e)
        {
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.groupBox8 = new IMGGroupBox();
            this.checkBox12 = new CheckBox();
            this.richTextBox1 = new RichTextBox();
            this.checkBox9 = new CheckBox();
            this.groupBox5 = new IMGGroupBox();
            this.checkBox2 = new CheckBox();
            this.checkBoxLogWithOffloadOwnFolder = new CheckBox();
            this.commonOffloadTextBox = new TextBox();
            this.buttonBrowseForCommonLogFolder = new IMGButton();
            this.radioButtonLogWithOffload = new RadioButton();
            this.checkBoxAutomaticlySaveLogs = new CheckBox();
            this.radioButtonCommonFolder = new RadioButton();
            this.groupBox7 = new IMGGroupBox();
            this.radioButtonVerbose = new RadioButton();
            this.radioButtonMinimal = new RadioButton();
            this.groupBox4 = new IMGGroupBox();
            this.checkBox7 = new CheckBox();
            this.checkBox6 = new CheckBox();
            this.checkBox5 = new CheckBox();
            this.checkBox4 = new CheckBox();
            this.groupBox1 = new IMGGroupBox();
            this.checkBox1 = new CheckBox();
            this.buttonPurge = new IMGButton();
            this.imgGroupBox1 = new IMGGroupBox();
            this.label1 = new Label();
            this.numericUpDownOffloadLimit = new NumericUpDown();
            this.checkBoxAutoDeleteLogs = new CheckBox();
            this.groupBox8.SuspendLayout();
            this.groupBox5.SuspendLayout();
            this.groupBox7.SuspendLayout();
            this.groupBox4.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.imgGroupBox1.SuspendLayout();
            this.numericUpDownOffloadLimit.BeginInit();
            base.SuspendLayout();
            this.groupBox8.BackColor = Color.FromArgb(0x49, 0x49, 0x49);
            this.groupBox8.Controls.Add(this.checkBox12);
            this.groupBox8.Controls.Add(this.richTextBox1);
            this.groupBox8.Controls.Add(this.checkBox9);
            this.groupBox8.Font = new Font("Microsoft Sans Serif", 8.25f);
            this.groupBox8.ForeColor = SystemColors.ControlLightLight;
            this.groupBox8.Location = new Point(0x148, 3);
            this.groupBox8.Name = "groupBox8";
            this.groupBox8.Size = new Size(320, 0xb5);
            this.groupBox8.TabIndex = 11;
            this.groupBox8.TabStop = false;
            this.groupBox8.Text = "Additional Information";
            this.checkBox12.AutoSize = true;
            this.checkBox12.Checked = Settings.Default.AppendDestNameToLogName;
            this.checkBox12.CheckState = CheckState.Checked;
            this.checkBox12.DataBindings.Add(new Binding("Checked", Settings.Default, "AppendDestNameToLogName", true, DataSourceUpdateMode.OnPropertyChanged));
            this.checkBox12.Location = new Point(12, 0x2b);
            this.checkBox12.Name = "checkBox12";
            this.checkBox12.Size = new Size(0xc9, 0x11);
            this.checkBox12.TabIndex = 2;
            this.checkBox12.Text = "Append offload name to log file name";
            this.checkBox12.UseVisualStyleBackColor = true;
            this.checkBox12.CheckedChanged += new EventHandler(this.checkBox12_CheckedChanged);
            this.richTextBox1.DataBindings.Add(new Binding("Text", Settings.Default, "Notes", true, DataSourceUpdateMode.OnPropertyChanged));
            this.richTextBox1.Location = new Point(12, 0x42);
            this.richTextBox1.Name = "richTextBox1";
            this.richTextBox1.Size = new Size(0x128, 0x66);
            this.richTextBox1.TabIndex = 3;
            this.richTextBox1.Text = Settings.Default.Notes;
            this.checkBox9.AutoSize = true;
            this.checkBox9.Checked = Settings.Default.AppendNotes;
            this.checkBox9.DataBindings.Add(new Binding("Checked", Settings.Default, "AppendNotes", true, DataSourceUpdateMode.OnPropertyChanged));
            this.checkBox9.Location = new Point(12, 20);
            this.checkBox9.Name = "checkBox9";
            this.checkBox9.Size = new Size(0x67, 0x11);
            this.checkBox9.TabIndex = 1;
            this.checkBox9.Text = "Add notes to log";
            this.checkBox9.UseVisualStyleBackColor = true;
            this.groupBox5.BackColor = Color.FromArgb(0x49, 0x49, 0x49);
            this.groupBox5.Controls.Add(this.checkBox2);
            this.groupBox5.Controls.Add(this.checkBoxLogWithOffloadOwnFolder);
            this.groupBox5.Controls.Add(this.commonOffloadTextBox);
            this.groupBox5.Controls.Add(this.buttonBrowseForCommonLogFolder);
            this.groupBox5.Controls.Add(this.radioButtonLogWithOffload);
            this.groupBox5.Controls.Add(this.checkBoxAutomaticlySaveLogs);
            this.groupBox5.Controls.Add(this.radioButtonCommonFolder);
            this.groupBox5.Font = new Font("Microsoft Sans Serif", 8.25f);
            this.groupBox5.ForeColor = SystemColors.ControlLightLight;
            this.groupBox5.Location = new Point(3, 0x6c);
            this.groupBox5.Name = "groupBox5";
            this.groupBox5.Size = new Size(320, 0x76);
            this.groupBox5.TabIndex = 12;
            this.groupBox5.TabStop = false;
            this.groupBox5.Text = "Output Location";
            this.checkBox2.AutoSize = true;
            this.checkBox2.Checked = Settings.Default.SaveDetailsAboutAllDestinations;
            this.checkBox2.DataBindings.Add(new Binding("Checked", Settings.Default, "SaveDetailsAboutAllDestinations", true, DataSourceUpdateMode.OnPropertyChanged));
            this.checkBox2.Location = new Point(12, 0x5b);
            this.checkBox2.Name = "checkBox2";
            this.checkBox2.Size = new Size(0xf1, 0x11);
            this.checkBox2.TabIndex = 8;
            this.checkBox2.Text = "Save details about all destinations in each log";
            this.checkBox2.UseVisualStyleBackColor = true;
            this.checkBoxLogWithOffloadOwnFolder.AutoSize = true;
            this.checkBoxLogWithOffloadOwnFolder.Checked = Settings.Default.SaveLogInOwnFolder;
            this.checkBoxLogWithOffloadOwnFolder.CheckState = CheckState.Checked;
            this.checkBoxLogWithOffloadOwnFolder.DataBindings.Add(new Binding("Checked", Settings.Default, "SaveLogInOwnFolder", true, DataSourceUpdateMode.OnPropertyChanged));
            this.checkBoxLogWithOffloadOwnFolder.Location = new Point(12, 0x2b);
            this.checkBoxLogWithOffloadOwnFolder.Name = "checkBoxLogWithOffloadOwnFolder";
            this.checkBoxLogWithOffloadOwnFolder.Size = new Size(0x90, 0x11);
            this.checkBoxLogWithOffloadOwnFolder.TabIndex = 3;
            this.checkBoxLogWithOffloadOwnFolder.Text = "Save log in its own folder";
            this.checkBoxLogWithOffloadOwnFolder.UseVisualStyleBackColor = true;
            this.commonOffloadTextBox.DataBindings.Add(new Binding("Text", Settings.Default, "CustomLogSaveLocation", true, DataSourceUpdateMode.OnPropertyChanged));
            this.commonOffloadTextBox.Location = new Point(12, 0x2a);
            this.commonOffloadTextBox.Name = "commonOffloadTextBox";
            this.commonOffloadTextBox.ReadOnly = true;
            this.commonOffloadTextBox.Size = new Size(0xd7, 20);
            this.commonOffloadTextBox.TabIndex = 2;
            this.commonOffloadTextBox.Text = Settings.Default.CustomLogSaveLocation;
            this.commonOffloadTextBox.Visible = false;
            this.buttonBrowseForCommonLogFolder.FlatStyle = FlatStyle.System;
            this.buttonBrowseForCommonLogFolder.Location = new Point(0xe9, 40);
            this.buttonBrowseForCommonLogFolder.Name = "buttonBrowseForCommonLogFolder";
            this.buttonBrowseForCommonLogFolder.Size = new Size(0x4b, 0x17);
            this.buttonBrowseForCommonLogFolder.TabIndex = 4;
            this.buttonBrowseForCommonLogFolder.Text = "Browse";
            this.buttonBrowseForCommonLogFolder.UseVisualStyleBackColor = true;
            this.buttonBrowseForCommonLogFolder.Visible = false;
            this.buttonBrowseForCommonLogFolder.Click += new EventHandler(this.buttonBrowseForCommonLogFolder_Click);
            this.radioButtonLogWithOffload.AutoSize = true;
            this.radioButtonLogWithOffload.Checked = Settings.Default.SaveLogsWithOffload;
            this.radioButtonLogWithOffload.DataBindings.Add(new Binding("Checked", Settings.Default, "SaveLogsWithOffload", true, DataSourceUpdateMode.OnPropertyChanged));
            this.radioButtonLogWithOffload.Location = new Point(0xb2, 0x13);
            this.radioButtonLogWithOffload.Name = "radioButtonLogWithOffload";
            this.radioButtonLogWithOffload.Size = new Size(130, 0x11);
            this.radioButtonLogWithOffload.TabIndex = 1;
            this.radioButtonLogWithOffload.TabStop = true;
            this.radioButtonLogWithOffload.Text = "Save Log with Offload";
            this.radioButtonLogWithOffload.UseVisualStyleBackColor = true;
            this.radioButtonLogWithOffload.CheckedChanged += new EventHandler(this.radioButtonLogWithOffload_CheckedChanged);
            this.checkBoxAutomaticlySaveLogs.AutoSize = true;
            this.checkBoxAutomaticlySaveLogs.Checked = Settings.Default.AutoSaveLogs;
            this.checkBoxAutomaticlySaveLogs.DataBindings.Add(new Binding("Checked", Settings.Default, "AutoSaveLogs", true, DataSourceUpdateMode.OnPropertyChanged));
            this.checkBoxAutomaticlySaveLogs.Location = new Point(12, 0x44);
            this.checkBoxAutomaticlySaveLogs.Name = "checkBoxAutomaticlySaveLogs";
            this.checkBoxAutomaticlySaveLogs.Size = new Size(0xde, 0x11);
            this.checkBoxAutomaticlySaveLogs.TabIndex = 7;
            this.checkBoxAutomaticlySaveLogs.Text = "Automatically save logs after each offload";
            this.checkBoxAutomaticlySaveLogs.UseVisualStyleBackColor = true;
            this.radioButtonCommonFolder.AutoSize = true;
            this.radioButtonCommonFolder.Location = new Point(12, 0x13);
            this.radioButtonCommonFolder.Name = "radioButtonCommonFolder";
            this.radioButtonCommonFolder.Size = new Size(0x9f, 0x11);
            this.radioButtonCommonFolder.TabIndex = 0;
            this.radioButtonCommonFolder.Text = "Save Log to Common Folder";
            this.radioButtonCommonFolder.UseVisualStyleBackColor = true;
            this.radioButtonCommonFolder.CheckedChanged += new EventHandler(this.radioButtonCommonFolder_CheckedChanged);
            this.groupBox7.BackColor = Color.FromArgb(0x49, 0x49, 0x49);
            this.groupBox7.Controls.Add(this.radioButtonVerbose);
            this.groupBox7.Controls.Add(this.radioButtonMinimal);
            this.groupBox7.Font = new Font("Microsoft Sans Serif", 8.25f);
            this.groupBox7.ForeColor = SystemColors.ControlLightLight;
            this.groupBox7.Location = new Point(3, 3);
            this.groupBox7.Name = "groupBox7";
            this.groupBox7.Size = new Size(320, 0x2e);
            this.groupBox7.TabIndex = 9;
            this.groupBox7.TabStop = false;
            this.groupBox7.Text = "Log Type";
            this.radioButtonVerbose.AutoSize = true;
            this.radioButtonVerbose.Checked = Settings.Default.DetailedLogging;
            this.radioButtonVerbose.DataBindings.Add(new Binding("Checked", Settings.Default, "DetailedLogging", true, DataSourceUpdateMode.OnPropertyChanged));
            this.radioButtonVerbose.Location = new Point(6, 0x13);
            this.radioButtonVerbose.Name = "radioButtonVerbose";
            this.radioButtonVerbose.Size = new Size(0x99, 0x11);
            this.radioButtonVerbose.TabIndex = 0;
            this.radioButtonVerbose.TabStop = true;
            this.radioButtonVerbose.Text = "Verbose Logging (Detailed)";
            this.radioButtonVerbose.UseVisualStyleBackColor = true;
            this.radioButtonMinimal.AutoSize = true;
            this.radioButtonMinimal.Location = new Point(0xb5, 0x13);
            this.radioButtonMinimal.Name = "radioButtonMinimal";
            this.radioButtonMinimal.Size = new Size(0x65, 0x11);
            this.radioButtonMinimal.TabIndex = 1;
            this.radioButtonMinimal.Text = "Minimal Logging";
            this.radioButtonMinimal.UseVisualStyleBackColor = true;
            this.groupBox4.BackColor = Color.FromArgb(0x49, 0x49, 0x49);
            this.groupBox4.Controls.Add(this.checkBox7);
            this.groupBox4.Controls.Add(this.checkBox6);
            this.groupBox4.Controls.Add(this.checkBox5);
            this.groupBox4.Controls.Add(this.checkBox4);
            this.groupBox4.Font = new Font("Microsoft Sans Serif", 8.25f);
            this.groupBox4.ForeColor = SystemColors.ControlLightLight;
            this.groupBox4.Location = new Point(3, 0x37);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new Size(320, 0x2f);
            this.groupBox4.TabIndex = 10;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "Output Formats";
            this.checkBox7.AutoSize = true;
            this.checkBox7.Checked = Settings.Default.CSVLog;
            this.checkBox7.DataBindings.Add(new Binding("Checked", Settings.Default, "CSVLog", true, DataSourceUpdateMode.OnPropertyChanged));
            this.checkBox7.Location = new Point(0xa9, 0x13);
            this.checkBox7.Name = "checkBox7";
            this.checkBox7.Size = new Size(0x2f, 0x11);
            this.checkBox7.TabIndex = 2;
            this.checkBox7.Text = "CSV";
            this.checkBox7.UseVisualStyleBackColor = true;
            this.checkBox6.AutoSize = true;
            this.checkBox6.Checked = Settings.Default.HTMLLog;
            this.checkBox6.DataBindings.Add(new Binding("Checked", Settings.Default, "HTMLLog", true, DataSourceUpdateMode.OnPropertyChanged));
            this.checkBox6.Location = new Point(0xfc, 0x13);
            this.checkBox6.Name = "checkBox6";
            this.checkBox6.Size = new Size(0x38, 0x11);
            this.checkBox6.TabIndex = 3;
            this.checkBox6.Text = "HTML";
            this.checkBox6.UseVisualStyleBackColor = true;
            this.checkBox5.AutoSize = true;
            this.checkBox5.Checked = Settings.Default.XMLLog;
            this.checkBox5.DataBindings.Add(new Binding("Checked", Settings.Default, "XMLLog", true, DataSourceUpdateMode.OnPropertyChanged));
            this.checkBox5.Location = new Point(0x58, 0x13);
            this.checkBox5.Name = "checkBox5";
            this.checkBox5.Size = new Size(0x30, 0x11);
            this.checkBox5.TabIndex = 1;
            this.checkBox5.Text = "XML";
            this.checkBox5.UseVisualStyleBackColor = true;
            this.checkBox4.AutoSize = true;
            this.checkBox4.Checked = Settings.Default.TXTLog;
            this.checkBox4.CheckState = CheckState.Checked;
            this.checkBox4.DataBindings.Add(new Binding("Checked", Settings.Default, "TXTLog", true, DataSourceUpdateMode.OnPropertyChanged));
            this.checkBox4.Location = new Point(6, 0x13);
            this.checkBox4.Name = "checkBox4";
            this.checkBox4.Size = new Size(0x2f, 0x11);
            this.checkBox4.TabIndex = 0;
            this.checkBox4.Text = "TXT";
            this.checkBox4.UseVisualStyleBackColor = true;
            this.groupBox1.BackColor = Color.FromArgb(0x49, 0x49, 0x49);
            this.groupBox1.Controls.Add(this.checkBox1);
            this.groupBox1.Font = new Font("Microsoft Sans Serif", 8.25f);
            this.groupBox1.ForeColor = SystemColors.ControlLightLight;
            this.groupBox1.Location = new Point(3, 0xe8);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new Size(320, 0x2a);
            this.groupBox1.TabIndex = 13;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Checksum File";
            this.checkBox1.AutoSize = true;
            this.checkBox1.Checked = Settings.Default.SaveChecksumFile;
            this.checkBox1.DataBindings.Add(new Binding("Checked", Settings.Default, "SaveChecksumFile", true, DataSourceUpdateMode.OnPropertyChanged));
            this.checkBox1.Location = new Point(12, 0x13);
            this.checkBox1.Name = "checkBox1";
            this.checkBox1.Size = new Size(0xb9, 0x11);
            this.checkBox1.TabIndex = 0;
            this.checkBox1.Text = "Save Checksum File With Offload";
            this.checkBox1.UseVisualStyleBackColor = true;
            this.buttonPurge.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.buttonPurge.FlatStyle = FlatStyle.System;
            this.buttonPurge.Location = new Point(12, 0x37);
            this.buttonPurge.Name = "buttonPurge";
            this.buttonPurge.Size = new Size(110, 0x17);
            this.buttonPurge.TabIndex = 14;
            this.buttonPurge.Text = "Purge All Logs";
            this.buttonPurge.UseVisualStyleBackColor = true;
            this.buttonPurge.Click += new EventHandler(this.buttonPurge_Click);
            this.imgGroupBox1.BackColor = Color.FromArgb(0x49, 0x49, 0x49);
            this.imgGroupBox1.Controls.Add(this.label1);
            this.imgGroupBox1.Controls.Add(this.numericUpDownOffloadLimit);
            this.imgGroupBox1.Controls.Add(this.checkBoxAutoDeleteLogs);
            this.imgGroupBox1.Controls.Add(this.buttonPurge);
            this.imgGroupBox1.Font = new Font("Microsoft Sans Serif", 8.25f);
            this.imgGroupBox1.ForeColor = SystemColors.ControlLightLight;
            this.imgGroupBox1.Location = new Point(0x148, 190);
            this.imgGroupBox1.Name = "imgGroupBox1";
            this.imgGroupBox1.Size = new Size(320, 0x54);
            this.imgGroupBox1.TabIndex = 15;
            this.imgGroupBox1.TabStop = false;
            this.imgGroupBox1.Text = "Log History";
            this.label1.AutoSize = true;
            this.label1.Location = new Point(0x10c, 20);
            this.label1.Name = "label1";
            this.label1.Size = new Size(0x2e, 13);
            this.label1.TabIndex = 0x11;
            this.label1.Text = "Offloads";
            this.numericUpDownOffloadLimit.DataBindings.Add(new Binding("Value", Settings.Default, "LogRetentionLimit", true, DataSourceUpdateMode.OnPropertyChanged));
            this.numericUpDownOffloadLimit.Location = new Point(0xe0, 0x12);
            this.numericUpDownOffloadLimit.Maximum = new decimal(new int[] { 200, 0, 0, 0 });
            this.numericUpDownOffloadLimit.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.numericUpDownOffloadLimit.Name = "numericUpDownOffloadLimit";
            this.numericUpDownOffloadLimit.Size = new Size(0x29, 20);
            this.numericUpDownOffloadLimit.TabIndex = 0x10;
            this.numericUpDownOffloadLimit.Value = Settings.Default.LogRetentionLimit;
            this.checkBoxAutoDeleteLogs.AutoSize = true;
            this.checkBoxAutoDeleteLogs.Checked = Settings.Default.AutoDeleteOldestLogs;
            this.checkBoxAutoDeleteLogs.CheckState = CheckState.Checked;
            this.checkBoxAutoDeleteLogs.DataBindings.Add(new Binding("Checked", Settings.Default, "AutoDeleteOldestLogs", true, DataSourceUpdateMode.OnPropertyChanged));
            this.checkBoxAutoDeleteLogs.Location = new Point(12, 0x13);
            this.checkBoxAutoDeleteLogs.Name = "checkBoxAutoDeleteLogs";
            this.checkBoxAutoDeleteLogs.Size = new Size(0xce, 0x11);
            this.checkBoxAutoDeleteLogs.TabIndex = 15;
            this.checkBoxAutoDeleteLogs.Text = "Automatically Delete Oldest Logs After";
            this.checkBoxAutoDeleteLogs.UseVisualStyleBackColor = true;
            base.AutoScaleDimensions = new SizeF(6f, 13f);
            base.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.FromArgb(0x49, 0x49, 0x49);
            base.Controls.Add(this.imgGroupBox1);
            base.Controls.Add(this.groupBox1);
            base.Controls.Add(this.groupBox8);
            base.Controls.Add(this.groupBox5);
            base.Controls.Add(this.groupBox7);
            base.Controls.Add(this.groupBox4);
            this.ForeColor = SystemColors.ControlLightLight;
            base.Name = "SPPreferenceLogs";
            base.Size = new Size(0x28b, 0x115);
            this.groupBox8.ResumeLayout(false);
            this.groupBox8.PerformLayout();
            this.groupBox5.ResumeLayout(false);
            this.groupBox5.PerformLayout();
            this.groupBox7.ResumeLayout(false);
            this.groupBox7.PerformLayout();
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.imgGroupBox1.ResumeLayout(false);
            this.imgGroupBox1.PerformLayout();
            this.numericUpDownOffloadLimit.EndInit();
            base.ResumeLayout(false);
        }

        /// <summary>
        /// Only the Verbose and Log-with-Offload radio buttons are bound. Checking their unbound
        /// partners here unchecks the bound button in the same group box, and the binding then
        /// writes false back to the setting.
        /// </summary>
        public void LoadInterface()
        {
            // Example: with DetailedLogging false, Minimal becomes checked and Verbose stays
            // unchecked.
            if (!Settings.Default.DetailedLogging)
            {
                this.radioButtonMinimal.Checked = true;
            }
            // The common-folder text box and Browse button are shown only when logs are not saved
            // with the offload. The own-folder option is shown only in the other case.
            if (!Settings.Default.SaveLogsWithOffload)
            {
                this.radioButtonCommonFolder.Checked = true;
                this.commonOffloadTextBox.Show();
                this.buttonBrowseForCommonLogFolder.Show();
                this.checkBoxLogWithOffloadOwnFolder.Hide();
            }
            else
            {
                this.commonOffloadTextBox.Hide();
                this.buttonBrowseForCommonLogFolder.Hide();
                this.checkBoxLogWithOffloadOwnFolder.Show();
            }
        }

        /// <summary>
        /// Runs on every change of this button's Checked state, in either direction, and shows the
        /// common-folder controls each time.
        /// </summary>
        private void radioButtonCommonFolder_CheckedChanged(object sender, EventArgs e)
        {
            this.commonOffloadTextBox.Show();
            this.buttonBrowseForCommonLogFolder.Show();
            this.checkBoxLogWithOffloadOwnFolder.Hide();
        }

        private void radioButtonLogWithOffload_CheckedChanged(object sender, EventArgs e)
        {
            this.commonOffloadTextBox.Hide();
            this.buttonBrowseForCommonLogFolder.Hide();
            this.checkBoxLogWithOffloadOwnFolder.Show();
        }

        /// <summary>
        /// Has no steps, because the bindings store each value in Settings.Default as soon as it
        /// changes.
        /// </summary>
        public void SavePreferences()
        {
        }
    }
}
