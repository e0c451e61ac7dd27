namespace ShotPut_Pro_5
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using GalveVio;
    using IMGInterfaceLibrary;
    using ShotPut_Pro_5.Properties;

    /// <summary>
    /// Preferences page for how files are copied: hidden files, and the replicator's buffer size
    /// (one of ELBEROFileReplicator's sizes). The queue item reads both for each offload.
    /// </summary>
    public class SPPreferenceAdvanced : UserControl, SPPreferenceInterface
    {
        /// <summary>
        /// Combo positions follow this order. LoadInterface and SavePreferences both map an index
        /// to a position here, so reordering changes which size a saved choice gives.
        /// </summary>
        private static readonly int[] bufferSizes = { ELBEROFileReplicator.SMALL, ELBEROFileReplicator.MEDIUM,
            ELBEROFileReplicator.LARGE, ELBEROFileReplicator.EXTRA_LARGE };
        private IMGGroupBox groupBoxCopying;
        private CheckBox checkBoxCopyHidden;
        private Label labelBufferSize;
        private IMGComboBox comboBoxBufferSize;

        public SPPreferenceAdvanced()
        {
            this.InitializeComponent();
            foreach (int size in bufferSizes)
            {
                // Integer division, so 65536 shows as "64 KB". A size that is not a whole number
                // of kilobytes is rounded down in the label only.
                this.comboBoxBufferSize.Items.Add((size / 1024) + " KB");
            }
            // Selected here too, since the Preferences close saves this page even if it was never shown.
            this.LoadInterface();
        }

        private void InitializeComponent()
        {
            this.groupBoxCopying = new IMGGroupBox();
            this.checkBoxCopyHidden = new CheckBox();
            this.labelBufferSize = new Label();
            this.comboBoxBufferSize = new IMGComboBox();
            this.groupBoxCopying.SuspendLayout();
            base.SuspendLayout();
            this.groupBoxCopying.BackColor = Color.FromArgb(0x49, 0x49, 0x49);
            this.groupBoxCopying.Controls.Add(this.checkBoxCopyHidden);
            this.groupBoxCopying.Controls.Add(this.labelBufferSize);
            this.groupBoxCopying.Controls.Add(this.comboBoxBufferSize);
            this.groupBoxCopying.Font = new Font("Microsoft Sans Serif", 8.25f);
            this.groupBoxCopying.ForeColor = SystemColors.ControlLightLight;
            this.groupBoxCopying.Location = new Point(3, 3);
            this.groupBoxCopying.Name = "groupBoxCopying";
            this.groupBoxCopying.Size = new Size(320, 0x4a);
            this.groupBoxCopying.TabIndex = 0;
            this.groupBoxCopying.TabStop = false;
            this.groupBoxCopying.Text = "Copying";
            this.checkBoxCopyHidden.AutoSize = true;
            this.checkBoxCopyHidden.Checked = Settings.Default.CopyHidden;
            this.checkBoxCopyHidden.DataBindings.Add(new Binding("Checked", Settings.Default, "CopyHidden", true, DataSourceUpdateMode.OnPropertyChanged));
            this.checkBoxCopyHidden.Location = new Point(12, 0x13);
            this.checkBoxCopyHidden.Name = "checkBoxCopyHidden";
            this.checkBoxCopyHidden.Size = new Size(0x7d, 0x11);
            this.checkBoxCopyHidden.TabIndex = 0;
            this.checkBoxCopyHidden.Text = "Copy Hidden Files";
            this.checkBoxCopyHidden.UseVisualStyleBackColor = true;
            this.labelBufferSize.AutoSize = true;
            this.labelBufferSize.Location = new Point(12, 0x30);
            this.labelBufferSize.Name = "labelBufferSize";
            this.labelBufferSize.Size = new Size(0x3a, 13);
            this.labelBufferSize.TabIndex = 1;
            this.labelBufferSize.Text = "Buffer Size";
            this.comboBoxBufferSize.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxBufferSize.Location = new Point(0x58, 0x2d);
            this.comboBoxBufferSize.Name = "comboBoxBufferSize";
            this.comboBoxBufferSize.Size = new Size(0x5a, 0x15);
            this.comboBoxBufferSize.TabIndex = 2;
            base.AutoScaleDimensions = new SizeF(6f, 13f);
            base.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.FromArgb(0x49, 0x49, 0x49);
            base.Controls.Add(this.groupBoxCopying);
            this.ForeColor = SystemColors.ControlLightLight;
            base.Name = "SPPreferenceAdvanced";
            base.Size = new Size(0x28b, 0x115);
            this.groupBoxCopying.ResumeLayout(false);
            this.groupBoxCopying.PerformLayout();
            base.ResumeLayout(false);
        }

        /// <summary>
        /// A stored size that is none of the replicator's sizes shows as the replicator's default.
        /// </summary>
        public void LoadInterface()
        {
            int index = Array.IndexOf(bufferSizes, Settings.Default.BufferSize);
            this.comboBoxBufferSize.SelectedIndex = (index >= 0) ? index : Array.IndexOf(bufferSizes, ELBEROFileReplicator.MEDIUM);
        }

        /// <summary>
        /// The hidden files box is bound to Settings.Default; only the buffer size is copied here.
        /// </summary>
        public void SavePreferences()
        {
            // LoadInterface, run by the constructor, always selects an entry, so the index is not
            // -1 here.
            Settings.Default.BufferSize = bufferSizes[this.comboBoxBufferSize.SelectedIndex];
        }
    }
}
