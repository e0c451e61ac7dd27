/*
 * Shows and edits the general preferences, with most check boxes data-bound to Settings.Default so
 * that each toggle writes its setting at once. Event handlers cover what binding does not: the
 * verification combo box, the two play-sound radios, and the date-format text box, which is
 * checked as the user types and restored to its last good value when left invalid. The constructor
 * fills the combo box from the VerificationType enum, LoadInterface sets the radios and date text
 * from settings, and SavePreferences writes the combo box choice back.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Management;
using GalveVio;
using ShotPut_Pro_5.Properties;

namespace ShotPut_Pro_5
{
	public class SPPreferenceGeneral : UserControl, SPPreferenceInterface
    {
        private IContainer components;
        private IMGInterfaceLibrary.IMGGroupBox groupBox11;
        private IMGInterfaceLibrary.IMGButton dateHelpButton;
        private Label dateFormatExampleLabel;
        private IMGInterfaceLibrary.IMGButton resetDateDefualtButton;
        private Label label8;
        private TextBox dateFormatTextBox;
        private CheckBox customDateCheckbox;
        private IMGInterfaceLibrary.IMGGroupBox groupBox3;
        private CheckBox checkBox3;
        private IMGInterfaceLibrary.IMGGroupBox groupBox2;
        private CheckBox checkBox2;
        private CheckBox checkBox1;
        private IMGInterfaceLibrary.IMGComboBox comboBoxVerification;
        private IMGInterfaceLibrary.IMGGroupBox groupBox9;
        private CheckBox checkBox14;
        private CheckBox checkBox11;
        private IMGInterfaceLibrary.IMGGroupBox groupBox1;
        private CheckBox checkBoxAddDrivesToQueue;
        private CheckBox checkBoxBeginImmediately;
        private IMGInterfaceLibrary.IMGGroupBox groupBox6;
        private CheckBox checkBoxSortCompleteToBottom;
        private RadioButton radioPlaySoundLastOnly;
        private RadioButton radioPlaySoundForEach;
        private CheckBox checkBoxWarnBeforeFormat;
        private TextBox textBoxRenameDrive;
        private CheckBox checkBoxRenameDrive;
        private CheckBox checkBoxReformatDrive;
        private CheckBox checkBoxPlaySound;
        private CheckBox checkboxBundleDraggedItems;
        /// <summary>
        /// Last format that passed SPDateFormatter.isDateStringValid, restored into the text box
        /// when the user leaves it holding invalid text.
        /// </summary>
        private string previousValidDate;

        public SPPreferenceGeneral()
		{
			this.InitializeComponent();

            // This becomes the selected index for the verification methods
            // Don't include MHL as it is added automatically
            foreach (VerificationType verificationType in System.Enum.GetValues(typeof(VerificationType))) {
                // Skipping this member shifts every later enum entry down one combo position, so
                // VerificationOptionIndex stores a list position, not an enum value.
                if (verificationType.ToString() != "MediaHashList") {
                    this.comboBoxVerification.Items.Add(GalveVioVerifier.VerificationDescription(verificationType));
                }
            }

            int selectedIndex = Settings.Default.VerificationOptionIndex;
            // A stored index of -1, or one past the end of the filtered list, falls back to the
            // first entry.
            if (selectedIndex >= 0 && selectedIndex < this.comboBoxVerification.Items.Count)
            {
                this.comboBoxVerification.SelectedIndex = selectedIndex;
            }
            else
            {
                this.comboBoxVerification.SelectedIndex = 0;
            }
		}

        public void LoadInterface() {
            // This only disables the radios; checkBoxPlaySound_CheckedChanged enables them again
            // when sound is switched on.
            if (!Settings.Default.PlaySoundWhenComplete) {
                this.radioPlaySoundForEach.Enabled = false;
                this.radioPlaySoundLastOnly.Enabled = false;
            }

            // Checking a radio runs its handler, which writes PlaySoundForEach back with the same
            // value and unchecks the other radio.
            this.radioPlaySoundForEach.Checked = Settings.Default.PlaySoundForEach;
            this.radioPlaySoundLastOnly.Checked = !Settings.Default.PlaySoundForEach;

            // Date formatter; the Date Format window can change DateFormatEnabled meanwhile.
            this.customDateCheckbox.Checked = Settings.Default.DateFormatEnabled;
            this.previousValidDate = Settings.Default.DateFormat;
            // Setting Text fires TextChanged, which validates the format and fills the example
            // label.
            this.dateFormatTextBox.Text = this.previousValidDate;
        }

        /// <summary>
        /// Bound settings are written as each control changes, so only the combo box position has
        /// to be copied here.
        /// </summary>
        public void SavePreferences() {
            // VerificationOptionIndex is stored in Settings
            Settings.Default.VerificationOptionIndex = this.comboBoxVerification.SelectedIndex;
        }

        private void checkBoxPlaySound_CheckedChanged(object sender, EventArgs e)
        {
            bool enabled = checkBoxPlaySound.Checked;
            radioPlaySoundForEach.Enabled = enabled;
            radioPlaySoundLastOnly.Enabled = enabled;
        }

        private void radioPlaySoundForEach_CheckedChanged(object sender, EventArgs e)
        {
            // The handler fires on uncheck as well as check. Returning early lets only the newly
            // checked radio write the setting, and stops the re-entry caused by unchecking the
            // other radio.
            if (!this.radioPlaySoundForEach.Checked) {
                return;
            }
            Settings.Default.PlaySoundForEach = true;
            this.radioPlaySoundLastOnly.Checked = false;
        }

        private void radioPlaySoundLastOnly_CheckedChanged(object sender, EventArgs e)
        {
            if (!this.radioPlaySoundLastOnly.Checked) {
                return;
            }
            Settings.Default.PlaySoundForEach = false;
            this.radioPlaySoundForEach.Checked = false;
        }

        private void dateFormatTextBox_Leave(object sender, EventArgs e)
        {
            this.dateFormatTextBoxDone(false);
        }

        /// <summary>
        /// When textChanging is true (typing), invalid text only marks the label so the user can
        /// keep editing. When it is false (leaving the box), a message box appears and the last
        /// valid format is put back, which fires TextChanged again with valid text and refreshes
        /// the label.
        /// </summary>
        private void dateFormatTextBoxDone(bool textChanging) {
            TextBox textBox = this.dateFormatTextBox;

            if (SPDateFormatter.isDateStringValid(textBox.Text)) {
                Settings.Default.DateFormat = textBox.Text;
                this.previousValidDate = textBox.Text;
                this.dateFormatExampleLabel.Text = SPDateFormatter.DateGivenStringAndTime(DateTime.Now, this.previousValidDate);
            } else if (!textChanging) {
                MessageBox.Show("Invalid Date. Please see documentation for examples of proper date formats.", "Invalid Date");
                textBox.Text = this.previousValidDate;
            } else {
                this.dateFormatExampleLabel.Text = "Invalid Date";
            }
        }

        private void resetDateDefualtButton_Click(object sender, EventArgs e)
        {
            // Setting Text below re-runs validation, which writes the same value again and updates
            // the example label.
            Settings.Default.DateFormat = "d MMM yyyy";
            this.previousValidDate = "d MMM yyyy";
            this.dateFormatTextBox.Text = "d MMM yyyy";
       }

        private void dateFormatTextBox_TextChanged(object sender, EventArgs e)
        {
            this.dateFormatTextBoxDone(true);
        }

        private void dateHelpButton_Click(object sender, EventArgs e)
        {
            SPDateFormatterHelpForm helpForm = new SPDateFormatterHelpForm();
            helpForm.Show();
        }

        private void checkBoxRenameDrive_CheckedChanged(object sender, EventArgs e)
        {
            // Visibility is also bound to RenameDriveAfterOffload, so the box follows the check
            // box either way.
            this.textBoxRenameDrive.Visible = this.checkBoxRenameDrive.Checked;
        }

        private void checkBoxAddDrivesToQueue_CheckedChanged(object sender, EventArgs e)
        {
            // Turning on auto-queue also forces begin-immediately, both in settings and on its
            // check box. Turning it off leaves BeginOffloadsImmediately unchanged.
            if (this.checkBoxAddDrivesToQueue.Checked) {
                Settings.Default.BeginOffloadsImmediately = true;
                this.checkBoxBeginImmediately.Checked = true;
                Settings.Default.AutoQueueDrives = true;
            } else {
                Settings.Default.AutoQueueDrives = false;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout and bindings; each binding uses OnPropertyChanged, so Settings.Default
        /// changes the moment a control does.
        /// </summary>
        private void InitializeComponent()
        {
            this.groupBox11 = new IMGInterfaceLibrary.IMGGroupBox();
            this.dateHelpButton = new IMGInterfaceLibrary.IMGButton();
            this.dateFormatExampleLabel = new System.Windows.Forms.Label();
            this.resetDateDefualtButton = new IMGInterfaceLibrary.IMGButton();
            this.label8 = new System.Windows.Forms.Label();
            this.dateFormatTextBox = new System.Windows.Forms.TextBox();
            this.customDateCheckbox = new System.Windows.Forms.CheckBox();
            this.groupBox3 = new IMGInterfaceLibrary.IMGGroupBox();
            this.checkBox3 = new System.Windows.Forms.CheckBox();
            this.groupBox2 = new IMGInterfaceLibrary.IMGGroupBox();
            this.checkBox2 = new System.Windows.Forms.CheckBox();
            this.checkBox1 = new System.Windows.Forms.CheckBox();
            this.comboBoxVerification = new IMGInterfaceLibrary.IMGComboBox();
            this.groupBox9 = new IMGInterfaceLibrary.IMGGroupBox();
            this.checkBox14 = new System.Windows.Forms.CheckBox();
            this.checkBox11 = new System.Windows.Forms.CheckBox();
            this.groupBox1 = new IMGInterfaceLibrary.IMGGroupBox();
            this.checkboxBundleDraggedItems = new System.Windows.Forms.CheckBox();
            this.checkBoxAddDrivesToQueue = new System.Windows.Forms.CheckBox();
            this.checkBoxBeginImmediately = new System.Windows.Forms.CheckBox();
            this.groupBox6 = new IMGInterfaceLibrary.IMGGroupBox();
            this.checkBoxSortCompleteToBottom = new System.Windows.Forms.CheckBox();
            this.radioPlaySoundLastOnly = new System.Windows.Forms.RadioButton();
            this.radioPlaySoundForEach = new System.Windows.Forms.RadioButton();
            this.checkBoxWarnBeforeFormat = new System.Windows.Forms.CheckBox();
            this.textBoxRenameDrive = new System.Windows.Forms.TextBox();
            this.checkBoxRenameDrive = new System.Windows.Forms.CheckBox();
            this.checkBoxReformatDrive = new System.Windows.Forms.CheckBox();
            this.checkBoxPlaySound = new System.Windows.Forms.CheckBox();
            this.groupBox11.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox9.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.groupBox6.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox11
            // 
            this.groupBox11.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(73)))), ((int)(((byte)(73)))), ((int)(((byte)(73)))));
            this.groupBox11.Controls.Add(this.dateHelpButton);
            this.groupBox11.Controls.Add(this.dateFormatExampleLabel);
            this.groupBox11.Controls.Add(this.resetDateDefualtButton);
            this.groupBox11.Controls.Add(this.label8);
            this.groupBox11.Controls.Add(this.dateFormatTextBox);
            this.groupBox11.Controls.Add(this.customDateCheckbox);
            this.groupBox11.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBox11.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            this.groupBox11.Location = new System.Drawing.Point(328, 199);
            this.groupBox11.Name = "groupBox11";
            this.groupBox11.Size = new System.Drawing.Size(321, 77);
            this.groupBox11.TabIndex = 13;
            this.groupBox11.TabStop = false;
            this.groupBox11.Text = "Date Format";
            // 
            // dateHelpButton
            // 
            this.dateHelpButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.dateHelpButton.Location = new System.Drawing.Point(263, 15);
            this.dateHelpButton.Name = "dateHelpButton";
            this.dateHelpButton.Size = new System.Drawing.Size(52, 23);
            this.dateHelpButton.TabIndex = 3;
            this.dateHelpButton.Text = "Help";
            this.dateHelpButton.UseVisualStyleBackColor = true;
            this.dateHelpButton.Click += new System.EventHandler(this.dateHelpButton_Click);
            // 
            // dateFormatExampleLabel
            // 
            this.dateFormatExampleLabel.AutoSize = true;
            this.dateFormatExampleLabel.Location = new System.Drawing.Point(146, 20);
            this.dateFormatExampleLabel.Name = "dateFormatExampleLabel";
            this.dateFormatExampleLabel.Size = new System.Drawing.Size(29, 13);
            this.dateFormatExampleLabel.TabIndex = 5;
            this.dateFormatExampleLabel.Text = "label";
            // 
            // resetDateDefualtButton
            // 
            this.resetDateDefualtButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.resetDateDefualtButton.Location = new System.Drawing.Point(216, 42);
            this.resetDateDefualtButton.Name = "resetDateDefualtButton";
            this.resetDateDefualtButton.Size = new System.Drawing.Size(99, 23);
            this.resetDateDefualtButton.TabIndex = 2;
            this.resetDateDefualtButton.Text = "Reset To Default";
            this.resetDateDefualtButton.UseVisualStyleBackColor = true;
            this.resetDateDefualtButton.Click += new System.EventHandler(this.resetDateDefualtButton_Click);
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(16, 47);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(42, 13);
            this.label8.TabIndex = 4;
            this.label8.Text = "Format:";
            // 
            // dateFormatTextBox
            // 
            this.dateFormatTextBox.Location = new System.Drawing.Point(64, 42);
            this.dateFormatTextBox.Name = "dateFormatTextBox";
            this.dateFormatTextBox.Size = new System.Drawing.Size(145, 20);
            this.dateFormatTextBox.TabIndex = 1;
            this.dateFormatTextBox.TextChanged += new System.EventHandler(this.dateFormatTextBox_TextChanged);
            this.dateFormatTextBox.Leave += new System.EventHandler(this.dateFormatTextBox_Leave);
            // 
            // customDateCheckbox
            // 
            this.customDateCheckbox.AutoSize = true;
            this.customDateCheckbox.Checked = global::ShotPut_Pro_5.Properties.Settings.Default.DateFormatEnabled;
            this.customDateCheckbox.DataBindings.Add(new System.Windows.Forms.Binding("Checked", global::ShotPut_Pro_5.Properties.Settings.Default, "DateFormatEnabled", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.customDateCheckbox.Location = new System.Drawing.Point(11, 19);
            this.customDateCheckbox.Name = "customDateCheckbox";
            this.customDateCheckbox.Size = new System.Drawing.Size(129, 17);
            this.customDateCheckbox.TabIndex = 0;
            this.customDateCheckbox.Text = "Custom Date Enabled";
            this.customDateCheckbox.UseVisualStyleBackColor = true;
            // 
            // groupBox3
            // 
            this.groupBox3.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(73)))), ((int)(((byte)(73)))), ((int)(((byte)(73)))));
            this.groupBox3.Controls.Add(this.checkBox3);
            this.groupBox3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBox3.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            this.groupBox3.Location = new System.Drawing.Point(328, 142);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(321, 51);
            this.groupBox3.TabIndex = 11;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Volume Integrity Verification";
            // 
            // checkBox3
            // 
            this.checkBox3.AutoSize = true;
            this.checkBox3.Checked = global::ShotPut_Pro_5.Properties.Settings.Default.EnsureCardsHaveVideoFiles;
            this.checkBox3.DataBindings.Add(new System.Windows.Forms.Binding("Checked", global::ShotPut_Pro_5.Properties.Settings.Default, "EnsureCardsHaveVideoFiles", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.checkBox3.Location = new System.Drawing.Point(11, 21);
            this.checkBox3.Name = "checkBox3";
            this.checkBox3.Size = new System.Drawing.Size(230, 17);
            this.checkBox3.TabIndex = 0;
            this.checkBox3.Text = "Ensure source HD cards contain video files";
            this.checkBox3.UseVisualStyleBackColor = true;
            // 
            // groupBox2
            // 
            this.groupBox2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(73)))), ((int)(((byte)(73)))), ((int)(((byte)(73)))));
            this.groupBox2.Controls.Add(this.checkBox2);
            this.groupBox2.Controls.Add(this.checkBox1);
            this.groupBox2.Controls.Add(this.comboBoxVerification);
            this.groupBox2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBox2.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            this.groupBox2.Location = new System.Drawing.Point(1, 163);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(321, 113);
            this.groupBox2.TabIndex = 12;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "File Verification Preferences";
            // 
            // checkBox2
            // 
            this.checkBox2.AutoSize = true;
            this.checkBox2.Checked = global::ShotPut_Pro_5.Properties.Settings.Default.AlarmWhenVerificationFails;
            this.checkBox2.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBox2.DataBindings.Add(new System.Windows.Forms.Binding("Checked", global::ShotPut_Pro_5.Properties.Settings.Default, "AlarmWhenVerificationFails", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.checkBox2.Location = new System.Drawing.Point(11, 69);
            this.checkBox2.Name = "checkBox2";
            this.checkBox2.Size = new System.Drawing.Size(193, 17);
            this.checkBox2.TabIndex = 2;
            this.checkBox2.Text = "Alarm sounds when verification fails";
            this.checkBox2.UseVisualStyleBackColor = true;
            // 
            // checkBox1
            // 
            this.checkBox1.AutoSize = true;
            this.checkBox1.Checked = global::ShotPut_Pro_5.Properties.Settings.Default.CancelOffloadOnFailure;
            this.checkBox1.DataBindings.Add(new System.Windows.Forms.Binding("Checked", global::ShotPut_Pro_5.Properties.Settings.Default, "CancelOffloadOnFailure", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.checkBox1.Location = new System.Drawing.Point(11, 46);
            this.checkBox1.Name = "checkBox1";
            this.checkBox1.Size = new System.Drawing.Size(189, 17);
            this.checkBox1.TabIndex = 1;
            this.checkBox1.Text = "Cancel offload when failure occurs";
            this.checkBox1.UseVisualStyleBackColor = true;
            // 
            // comboBoxVerification
            // 
            this.comboBoxVerification.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxVerification.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.comboBoxVerification.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.comboBoxVerification.FormattingEnabled = true;
            this.comboBoxVerification.Location = new System.Drawing.Point(11, 19);
            this.comboBoxVerification.Name = "comboBoxVerification";
            this.comboBoxVerification.Size = new System.Drawing.Size(247, 23);
            this.comboBoxVerification.TabIndex = 0;
            // 
            // groupBox9
            // 
            this.groupBox9.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(73)))), ((int)(((byte)(73)))), ((int)(((byte)(73)))));
            this.groupBox9.Controls.Add(this.checkBox14);
            this.groupBox9.Controls.Add(this.checkBox11);
            this.groupBox9.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBox9.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            this.groupBox9.Location = new System.Drawing.Point(1, 89);
            this.groupBox9.Name = "groupBox9";
            this.groupBox9.Size = new System.Drawing.Size(321, 65);
            this.groupBox9.TabIndex = 9;
            this.groupBox9.TabStop = false;
            this.groupBox9.Text = "File Options";
            // 
            // checkBox14
            // 
            this.checkBox14.AutoSize = true;
            this.checkBox14.Checked = global::ShotPut_Pro_5.Properties.Settings.Default.RetainSourceDates;
            this.checkBox14.DataBindings.Add(new System.Windows.Forms.Binding("Checked", global::ShotPut_Pro_5.Properties.Settings.Default, "RetainSourceDates", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.checkBox14.Location = new System.Drawing.Point(11, 42);
            this.checkBox14.Name = "checkBox14";
            this.checkBox14.Size = new System.Drawing.Size(242, 17);
            this.checkBox14.TabIndex = 2;
            this.checkBox14.Text = "Retain source creation and modification dates";
            this.checkBox14.UseVisualStyleBackColor = true;
            // 
            // checkBox11
            // 
            this.checkBox11.AutoSize = true;
            this.checkBox11.Checked = global::ShotPut_Pro_5.Properties.Settings.Default.RemoveReadOnlyRestrictions;
            this.checkBox11.DataBindings.Add(new System.Windows.Forms.Binding("Checked", global::ShotPut_Pro_5.Properties.Settings.Default, "RemoveReadOnlyRestrictions", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.checkBox11.Location = new System.Drawing.Point(11, 19);
            this.checkBox11.Name = "checkBox11";
            this.checkBox11.Size = new System.Drawing.Size(231, 17);
            this.checkBox11.TabIndex = 1;
            this.checkBox11.Text = "Remove read only restriction on files copied";
            this.checkBox11.UseVisualStyleBackColor = true;
            // 
            // groupBox1
            // 
            this.groupBox1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(73)))), ((int)(((byte)(73)))), ((int)(((byte)(73)))));
            this.groupBox1.Controls.Add(this.checkboxBundleDraggedItems);
            this.groupBox1.Controls.Add(this.checkBoxAddDrivesToQueue);
            this.groupBox1.Controls.Add(this.checkBoxBeginImmediately);
            this.groupBox1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBox1.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            this.groupBox1.Location = new System.Drawing.Point(1, 0);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(321, 83);
            this.groupBox1.TabIndex = 8;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Offload Preferences";
            // 
            // checkboxBundleDraggedItems
            // 
            this.checkboxBundleDraggedItems.AutoSize = true;
            this.checkboxBundleDraggedItems.Checked = global::ShotPut_Pro_5.Properties.Settings.Default.BundleDraggedItems;
            this.checkboxBundleDraggedItems.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkboxBundleDraggedItems.DataBindings.Add(new System.Windows.Forms.Binding("Checked", global::ShotPut_Pro_5.Properties.Settings.Default, "BundleDraggedItems", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.checkboxBundleDraggedItems.Location = new System.Drawing.Point(11, 60);
            this.checkboxBundleDraggedItems.Name = "checkboxBundleDraggedItems";
            this.checkboxBundleDraggedItems.Size = new System.Drawing.Size(241, 17);
            this.checkboxBundleDraggedItems.TabIndex = 4;
            this.checkboxBundleDraggedItems.Text = "Bundle items dragged into the queue together";
            this.checkboxBundleDraggedItems.UseVisualStyleBackColor = true;
            // 
            // checkBoxAddDrivesToQueue
            // 
            this.checkBoxAddDrivesToQueue.AutoSize = true;
            this.checkBoxAddDrivesToQueue.Checked = global::ShotPut_Pro_5.Properties.Settings.Default.AutoQueueDrives;
            this.checkBoxAddDrivesToQueue.DataBindings.Add(new System.Windows.Forms.Binding("Checked", global::ShotPut_Pro_5.Properties.Settings.Default, "AutoQueueDrives", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.checkBoxAddDrivesToQueue.Location = new System.Drawing.Point(11, 16);
            this.checkBoxAddDrivesToQueue.Name = "checkBoxAddDrivesToQueue";
            this.checkBoxAddDrivesToQueue.Size = new System.Drawing.Size(230, 17);
            this.checkBoxAddDrivesToQueue.TabIndex = 3;
            this.checkBoxAddDrivesToQueue.Text = "Automatically add attached drives to queue";
            this.checkBoxAddDrivesToQueue.UseVisualStyleBackColor = true;
            this.checkBoxAddDrivesToQueue.CheckedChanged += new System.EventHandler(this.checkBoxAddDrivesToQueue_CheckedChanged);
            // 
            // checkBoxBeginImmediately
            // 
            this.checkBoxBeginImmediately.AutoSize = true;
            this.checkBoxBeginImmediately.Checked = global::ShotPut_Pro_5.Properties.Settings.Default.BeginOffloadsImmediately;
            this.checkBoxBeginImmediately.DataBindings.Add(new System.Windows.Forms.Binding("Checked", global::ShotPut_Pro_5.Properties.Settings.Default, "BeginOffloadsImmediately", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.checkBoxBeginImmediately.Location = new System.Drawing.Point(11, 39);
            this.checkBoxBeginImmediately.Name = "checkBoxBeginImmediately";
            this.checkBoxBeginImmediately.Size = new System.Drawing.Size(186, 17);
            this.checkBoxBeginImmediately.TabIndex = 2;
            this.checkBoxBeginImmediately.Text = "Begin offload upon entry to queue";
            this.checkBoxBeginImmediately.UseVisualStyleBackColor = true;
            // 
            // groupBox6
            // 
            this.groupBox6.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox6.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(73)))), ((int)(((byte)(73)))), ((int)(((byte)(73)))));
            this.groupBox6.Controls.Add(this.checkBoxSortCompleteToBottom);
            this.groupBox6.Controls.Add(this.radioPlaySoundLastOnly);
            this.groupBox6.Controls.Add(this.radioPlaySoundForEach);
            this.groupBox6.Controls.Add(this.checkBoxWarnBeforeFormat);
            this.groupBox6.Controls.Add(this.textBoxRenameDrive);
            this.groupBox6.Controls.Add(this.checkBoxRenameDrive);
            this.groupBox6.Controls.Add(this.checkBoxReformatDrive);
            this.groupBox6.Controls.Add(this.checkBoxPlaySound);
            this.groupBox6.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBox6.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            this.groupBox6.Location = new System.Drawing.Point(328, 0);
            this.groupBox6.Name = "groupBox6";
            this.groupBox6.Size = new System.Drawing.Size(321, 140);
            this.groupBox6.TabIndex = 14;
            this.groupBox6.TabStop = false;
            this.groupBox6.Text = "Post-Offload Preferences";
            // 
            // checkBoxSortCompleteToBottom
            // 
            this.checkBoxSortCompleteToBottom.AutoSize = true;
            this.checkBoxSortCompleteToBottom.Checked = global::ShotPut_Pro_5.Properties.Settings.Default.SortCompleteToBottom;
            this.checkBoxSortCompleteToBottom.DataBindings.Add(new System.Windows.Forms.Binding("Checked", global::ShotPut_Pro_5.Properties.Settings.Default, "SortCompleteToBottom", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.checkBoxSortCompleteToBottom.Location = new System.Drawing.Point(11, 112);
            this.checkBoxSortCompleteToBottom.Name = "checkBoxSortCompleteToBottom";
            this.checkBoxSortCompleteToBottom.Size = new System.Drawing.Size(216, 17);
            this.checkBoxSortCompleteToBottom.TabIndex = 7;
            this.checkBoxSortCompleteToBottom.Text = "Sort completed items to bottom of queue";
            this.checkBoxSortCompleteToBottom.UseVisualStyleBackColor = true;
            // 
            // radioPlaySoundLastOnly
            // 
            this.radioPlaySoundLastOnly.AutoSize = true;
            this.radioPlaySoundLastOnly.Location = new System.Drawing.Point(30, 89);
            this.radioPlaySoundLastOnly.Name = "radioPlaySoundLastOnly";
            this.radioPlaySoundLastOnly.Size = new System.Drawing.Size(238, 17);
            this.radioPlaySoundLastOnly.TabIndex = 6;
            this.radioPlaySoundLastOnly.Text = "Play sound only when last offload is complete";
            this.radioPlaySoundLastOnly.UseVisualStyleBackColor = true;
            this.radioPlaySoundLastOnly.CheckedChanged += new System.EventHandler(this.radioPlaySoundLastOnly_CheckedChanged);
            // 
            // radioPlaySoundForEach
            // 
            this.radioPlaySoundForEach.AutoSize = true;
            this.radioPlaySoundForEach.Checked = true;
            this.radioPlaySoundForEach.Location = new System.Drawing.Point(30, 66);
            this.radioPlaySoundForEach.Name = "radioPlaySoundForEach";
            this.radioPlaySoundForEach.Size = new System.Drawing.Size(206, 17);
            this.radioPlaySoundForEach.TabIndex = 5;
            this.radioPlaySoundForEach.TabStop = true;
            this.radioPlaySoundForEach.Text = "Play sound for each completed offload";
            this.radioPlaySoundForEach.UseVisualStyleBackColor = true;
            this.radioPlaySoundForEach.CheckedChanged += new System.EventHandler(this.radioPlaySoundForEach_CheckedChanged);
            // 
            // checkBoxWarnBeforeFormat
            // 
            this.checkBoxWarnBeforeFormat.AutoSize = true;
            this.checkBoxWarnBeforeFormat.Checked = global::ShotPut_Pro_5.Properties.Settings.Default.WarnBeforeReformat;
            this.checkBoxWarnBeforeFormat.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxWarnBeforeFormat.DataBindings.Add(new System.Windows.Forms.Binding("Checked", global::ShotPut_Pro_5.Properties.Settings.Default, "WarnBeforeReformat", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.checkBoxWarnBeforeFormat.Location = new System.Drawing.Point(115, 43);
            this.checkBoxWarnBeforeFormat.Name = "checkBoxWarnBeforeFormat";
            this.checkBoxWarnBeforeFormat.Size = new System.Drawing.Size(132, 17);
            this.checkBoxWarnBeforeFormat.TabIndex = 4;
            this.checkBoxWarnBeforeFormat.Text = "Warn Before Reformat";
            this.checkBoxWarnBeforeFormat.UseVisualStyleBackColor = true;
            // 
            // textBoxRenameDrive
            // 
            this.textBoxRenameDrive.DataBindings.Add(new System.Windows.Forms.Binding("Text", global::ShotPut_Pro_5.Properties.Settings.Default, "RenameDriveText", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.textBoxRenameDrive.DataBindings.Add(new System.Windows.Forms.Binding("Visible", global::ShotPut_Pro_5.Properties.Settings.Default, "RenameDriveAfterOffload", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.textBoxRenameDrive.Location = new System.Drawing.Point(215, 16);
            this.textBoxRenameDrive.Name = "textBoxRenameDrive";
            this.textBoxRenameDrive.Size = new System.Drawing.Size(100, 20);
            this.textBoxRenameDrive.TabIndex = 3;
            this.textBoxRenameDrive.Text = global::ShotPut_Pro_5.Properties.Settings.Default.RenameDriveText;
            this.textBoxRenameDrive.Visible = global::ShotPut_Pro_5.Properties.Settings.Default.RenameDriveAfterOffload;
            // 
            // checkBoxRenameDrive
            // 
            this.checkBoxRenameDrive.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.checkBoxRenameDrive.AutoSize = true;
            this.checkBoxRenameDrive.Checked = global::ShotPut_Pro_5.Properties.Settings.Default.RenameDriveAfterOffload;
            this.checkBoxRenameDrive.DataBindings.Add(new System.Windows.Forms.Binding("Checked", global::ShotPut_Pro_5.Properties.Settings.Default, "RenameDriveAfterOffload", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.checkBoxRenameDrive.Location = new System.Drawing.Point(115, 18);
            this.checkBoxRenameDrive.Name = "checkBoxRenameDrive";
            this.checkBoxRenameDrive.Size = new System.Drawing.Size(91, 17);
            this.checkBoxRenameDrive.TabIndex = 2;
            this.checkBoxRenameDrive.Text = "Rename Card";
            this.checkBoxRenameDrive.UseVisualStyleBackColor = true;
            this.checkBoxRenameDrive.CheckedChanged += new System.EventHandler(this.checkBoxRenameDrive_CheckedChanged);
            // 
            // checkBoxReformatDrive
            // 
            this.checkBoxReformatDrive.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.checkBoxReformatDrive.AutoSize = true;
            this.checkBoxReformatDrive.Checked = global::ShotPut_Pro_5.Properties.Settings.Default.FormatDriveAfterOffload;
            this.checkBoxReformatDrive.DataBindings.Add(new System.Windows.Forms.Binding("Checked", global::ShotPut_Pro_5.Properties.Settings.Default, "FormatDriveAfterOffload", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.checkBoxReformatDrive.Location = new System.Drawing.Point(11, 18);
            this.checkBoxReformatDrive.Name = "checkBoxReformatDrive";
            this.checkBoxReformatDrive.Size = new System.Drawing.Size(83, 17);
            this.checkBoxReformatDrive.TabIndex = 1;
            this.checkBoxReformatDrive.Text = "Format Card";
            this.checkBoxReformatDrive.UseVisualStyleBackColor = true;
            // 
            // checkBoxPlaySound
            // 
            this.checkBoxPlaySound.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.checkBoxPlaySound.AutoSize = true;
            this.checkBoxPlaySound.Checked = global::ShotPut_Pro_5.Properties.Settings.Default.PlaySoundWhenComplete;
            this.checkBoxPlaySound.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxPlaySound.DataBindings.Add(new System.Windows.Forms.Binding("Checked", global::ShotPut_Pro_5.Properties.Settings.Default, "PlaySoundWhenComplete", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.checkBoxPlaySound.Location = new System.Drawing.Point(11, 43);
            this.checkBoxPlaySound.Name = "checkBoxPlaySound";
            this.checkBoxPlaySound.Size = new System.Drawing.Size(80, 17);
            this.checkBoxPlaySound.TabIndex = 0;
            this.checkBoxPlaySound.Text = "Play Sound";
            this.checkBoxPlaySound.UseVisualStyleBackColor = true;
            this.checkBoxPlaySound.CheckedChanged += new System.EventHandler(this.checkBoxPlaySound_CheckedChanged);
            // 
            // SPPreferenceGeneral
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(73)))), ((int)(((byte)(73)))), ((int)(((byte)(73)))));
            this.Controls.Add(this.groupBox6);
            this.Controls.Add(this.groupBox11);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox9);
            this.Controls.Add(this.groupBox1);
            this.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            this.Name = "SPPreferenceGeneral";
            this.Size = new System.Drawing.Size(651, 277);
            this.groupBox11.ResumeLayout(false);
            this.groupBox11.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox9.ResumeLayout(false);
            this.groupBox9.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox6.ResumeLayout(false);
            this.groupBox6.PerformLayout();
            this.ResumeLayout(false);

		}
	}
}
