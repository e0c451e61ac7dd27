namespace ShotPut_Pro_5
{
	partial class SPPresetControl
	{
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		private void InitializeComponent()
		{
			this.selectCheckbox = new System.Windows.Forms.CheckBox();
			this.editPresetButton = new System.Windows.Forms.Button();
			this.presetNameLabel = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// selectCheckbox
			// 
			this.selectCheckbox.AutoSize = true;
			this.selectCheckbox.ForeColor = System.Drawing.SystemColors.ControlLightLight;
			this.selectCheckbox.Location = new System.Drawing.Point(3, 4);
			this.selectCheckbox.Name = "selectCheckbox";
			this.selectCheckbox.Size = new System.Drawing.Size(15, 14);
			this.selectCheckbox.TabIndex = 0;
			this.selectCheckbox.UseVisualStyleBackColor = true;
			this.selectCheckbox.CheckedChanged += new System.EventHandler(this.selectCheckbox_CheckedChanged);
			// 
			// editPresetButton
			// 
			this.editPresetButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
			this.editPresetButton.FlatAppearance.BorderSize = 0;
			this.editPresetButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.editPresetButton.Location = new System.Drawing.Point(128, 0);
			this.editPresetButton.Name = "editPresetButton";
			this.editPresetButton.Size = new System.Drawing.Size(32, 24);
			this.editPresetButton.TabIndex = 1;
			this.editPresetButton.UseVisualStyleBackColor = true;
			this.editPresetButton.MouseClick += new System.Windows.Forms.MouseEventHandler(this.editPresetButton_MouseClick);
			// 
			// presetNameLabel
			// 
			this.presetNameLabel.AllowDrop = true;
			this.presetNameLabel.ForeColor = System.Drawing.SystemColors.ControlLightLight;
			this.presetNameLabel.Location = new System.Drawing.Point(21, 4);
			this.presetNameLabel.Name = "presetNameLabel";
			this.presetNameLabel.Size = new System.Drawing.Size(101, 14);
			this.presetNameLabel.TabIndex = 2;
			this.presetNameLabel.Text = "label1";
			this.presetNameLabel.DragDrop += new System.Windows.Forms.DragEventHandler(this.SPPresetControl_DragDrop);
			this.presetNameLabel.DragEnter += new System.Windows.Forms.DragEventHandler(this.SPPresetControl_DragEnter);
			this.presetNameLabel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.SPPresetControl_MouseDown);
			// 
			// SPPresetControl
			// 
			this.AllowDrop = true;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.FromArgb(73, 73, 73);
			this.Controls.Add(this.presetNameLabel);
			this.Controls.Add(this.editPresetButton);
			this.Controls.Add(this.selectCheckbox);
			this.Margin = new System.Windows.Forms.Padding(0);
			this.Name = "SPPresetControl";
			this.Size = new System.Drawing.Size(160, 24);
			this.DragDrop += new System.Windows.Forms.DragEventHandler(this.SPPresetControl_DragDrop);
			this.DragEnter += new System.Windows.Forms.DragEventHandler(this.SPPresetControl_DragEnter);
			this.MouseClick += new System.Windows.Forms.MouseEventHandler(this.SPPresetControl_MouseClick);
			this.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.SPPresetControl_MouseDoubleClick);
			this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.SPPresetControl_MouseDown);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		private System.Windows.Forms.CheckBox selectCheckbox;
		private System.Windows.Forms.Button editPresetButton;
		private System.Windows.Forms.Label presetNameLabel;
	}
}
