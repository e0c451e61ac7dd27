/*
 * Lets the user edit the date format in the application settings. Each change of the text is
 * checked. A valid text is written to Settings.Default.DateFormat at once and shown as the current
 * time in that format. An invalid text leaves the stored format unchanged and shows "Invalid
 * Date". The checkbox is bound to DateFormatEnabled and updates it on each change. Every close
 * saves all settings and then calls onCloseFunction when one is set.
 */
using System;
using System.Windows.Forms;
using IMGInterfaceLibrary;
using ShotPut_Pro_5.Properties;

namespace ShotPut_Pro_5
{
    /// <summary>
    /// Edits the date format that TODAY, CREATION_DATE and MODIFY_DATE folder names use, opened
    /// from the preset editor. A valid format is stored as it is typed; the settings are saved
    /// when the window closes, then onCloseFunction refreshes the caller.
    /// </summary>
    public class SPDateFormatEditor : IMGForm
    {
        public delegate void RefreshMainUIOnFormCloseDelegate();
        public RefreshMainUIOnFormCloseDelegate onCloseFunction;

        private CheckBox customDateCheckbox;
        private Label label1;
        private TextBox dateFormatTextBox;
        private Label dateFormatExampleLabel;
        private IMGButton dateHelpButton;
        private IMGButton doneButton;

        public SPDateFormatEditor()
        {
            InitializeComponent();
            // A non-empty stored format raises TextChanged here, which fills the example label.
            this.dateFormatTextBox.Text = Settings.Default.DateFormat;
        }

        private void dateFormatTextBox_TextChanged(object sender, EventArgs e)
        {
            // Only a valid format reaches the settings, so the last valid text stays stored while
            // the field holds an invalid one.
            if (SPDateFormatter.isDateStringValid(dateFormatTextBox.Text))
            {
                Settings.Default.DateFormat = dateFormatTextBox.Text;
                dateFormatExampleLabel.Text = SPDateFormatter.DateGivenStringAndTime(DateTime.Now, dateFormatTextBox.Text);
            }
            else
            {
                dateFormatExampleLabel.Text = "Invalid Date";
            }
        }

        private void dateHelpButton_Click(object sender, EventArgs e)
        {
            new SPDateFormatterHelpForm().Show();
        }

        private void doneButton_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void SPDateFormatEditor_FormClosing(object sender, FormClosingEventArgs e)
        {
            // FormClosing runs on every close, the title-bar close included, so settings are saved
            // even when Done is not pressed.
            Settings.Default.Save();
            if (onCloseFunction != null)
            {
                onCloseFunction();
            }
        }

        private void InitializeComponent()
        {
            this.customDateCheckbox = new System.Windows.Forms.CheckBox();
            this.label1 = new System.Windows.Forms.Label();
            this.dateFormatTextBox = new System.Windows.Forms.TextBox();
            this.dateFormatExampleLabel = new System.Windows.Forms.Label();
            this.dateHelpButton = new IMGInterfaceLibrary.IMGButton();
            this.doneButton = new IMGInterfaceLibrary.IMGButton();
            this.SuspendLayout();
            // 
            // customDateCheckbox
            // 
            this.customDateCheckbox.AutoSize = true;
            this.customDateCheckbox.Checked = Settings.Default.DateFormatEnabled;
            this.customDateCheckbox.DataBindings.Add(new System.Windows.Forms.Binding("Checked", Settings.Default, "DateFormatEnabled", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.customDateCheckbox.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            this.customDateCheckbox.Location = new System.Drawing.Point(12, 12);
            this.customDateCheckbox.Name = "customDateCheckbox";
            this.customDateCheckbox.TabIndex = 0;
            this.customDateCheckbox.Text = "Custom Date Enabled";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            this.label1.Location = new System.Drawing.Point(12, 44);
            this.label1.Name = "label1";
            this.label1.Text = "Format:";
            // 
            // dateFormatTextBox
            // 
            this.dateFormatTextBox.Location = new System.Drawing.Point(70, 41);
            this.dateFormatTextBox.Name = "dateFormatTextBox";
            this.dateFormatTextBox.Size = new System.Drawing.Size(160, 20);
            this.dateFormatTextBox.TabIndex = 1;
            this.dateFormatTextBox.TextChanged += new System.EventHandler(this.dateFormatTextBox_TextChanged);
            // 
            // dateHelpButton
            // 
            this.dateHelpButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.dateHelpButton.Location = new System.Drawing.Point(236, 39);
            this.dateHelpButton.Name = "dateHelpButton";
            this.dateHelpButton.Size = new System.Drawing.Size(24, 23);
            this.dateHelpButton.TabIndex = 2;
            this.dateHelpButton.Text = "?";
            this.dateHelpButton.UseVisualStyleBackColor = true;
            this.dateHelpButton.Click += new System.EventHandler(this.dateHelpButton_Click);
            // 
            // dateFormatExampleLabel
            // 
            this.dateFormatExampleLabel.AutoSize = true;
            this.dateFormatExampleLabel.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            this.dateFormatExampleLabel.Location = new System.Drawing.Point(70, 68);
            this.dateFormatExampleLabel.Name = "dateFormatExampleLabel";
            // 
            // doneButton
            // 
            this.doneButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.doneButton.Location = new System.Drawing.Point(185, 92);
            this.doneButton.Name = "doneButton";
            this.doneButton.Size = new System.Drawing.Size(75, 23);
            this.doneButton.TabIndex = 3;
            this.doneButton.Text = "Done";
            this.doneButton.UseVisualStyleBackColor = true;
            this.doneButton.Click += new System.EventHandler(this.doneButton_Click);
            // 
            // SPDateFormatEditor
            // 
            this.ClientSize = new System.Drawing.Size(272, 127);
            this.Controls.Add(this.customDateCheckbox);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.dateFormatTextBox);
            this.Controls.Add(this.dateHelpButton);
            this.Controls.Add(this.dateFormatExampleLabel);
            this.Controls.Add(this.doneButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "SPDateFormatEditor";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Date Format";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.SPDateFormatEditor_FormClosing);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
