namespace ShotPut_Pro_5
{
    partial class SPPreferences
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

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SPPreferences));
            this.settingsPanel = new System.Windows.Forms.Panel();
            this.buttonGeneral = new IMGInterfaceLibrary.IMGButton();
            this.buttonLogs = new IMGInterfaceLibrary.IMGButton();
            this.buttonEmail = new IMGInterfaceLibrary.IMGButton();
            this.buttonAdvanced = new IMGInterfaceLibrary.IMGTransparentButton();
            this.SuspendLayout();
            // 
            // settingsPanel
            // 
            this.settingsPanel.Location = new System.Drawing.Point(12, 63);
            this.settingsPanel.Name = "settingsPanel";
            this.settingsPanel.Size = new System.Drawing.Size(651, 277);
            this.settingsPanel.TabIndex = 3;
            // 
            // buttonGeneral
            // 
            this.buttonGeneral.ForeColor = System.Drawing.SystemColors.ControlText;
            this.buttonGeneral.Image = global::ShotPut_Pro_5.Properties.Resources.settings_button;
            this.buttonGeneral.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.buttonGeneral.Location = new System.Drawing.Point(12, 5);
            this.buttonGeneral.Name = "buttonGeneral";
            this.buttonGeneral.Size = new System.Drawing.Size(52, 52);
            this.buttonGeneral.TabIndex = 0;
            this.buttonGeneral.Text = "General";
            this.buttonGeneral.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.buttonGeneral.UseVisualStyleBackColor = true;
            this.buttonGeneral.Click += new System.EventHandler(this.buttonGeneral_Click);
            // 
            // buttonLogs
            // 
            this.buttonLogs.ForeColor = System.Drawing.SystemColors.ControlText;
            this.buttonLogs.Image = global::ShotPut_Pro_5.Properties.Resources.logs_button;
            this.buttonLogs.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.buttonLogs.Location = new System.Drawing.Point(70, 5);
            this.buttonLogs.Name = "buttonLogs";
            this.buttonLogs.Size = new System.Drawing.Size(52, 52);
            this.buttonLogs.TabIndex = 4;
            this.buttonLogs.Text = "Logs";
            this.buttonLogs.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.buttonLogs.UseVisualStyleBackColor = true;
            this.buttonLogs.Click += new System.EventHandler(this.buttonLogs_Click);
            // 
            // buttonEmail
            // 
            this.buttonEmail.ForeColor = System.Drawing.SystemColors.ControlText;
            this.buttonEmail.Image = global::ShotPut_Pro_5.Properties.Resources.email_button;
            this.buttonEmail.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.buttonEmail.Location = new System.Drawing.Point(128, 5);
            this.buttonEmail.Name = "buttonEmail";
            this.buttonEmail.Size = new System.Drawing.Size(52, 52);
            this.buttonEmail.TabIndex = 5;
            this.buttonEmail.Text = "Email";
            this.buttonEmail.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.buttonEmail.UseVisualStyleBackColor = true;
            this.buttonEmail.Click += new System.EventHandler(this.buttonEmail_Click);
            // 
            // buttonAdvanced
            // 
            this.buttonAdvanced.BackColor = System.Drawing.Color.Transparent;
            this.buttonAdvanced.FlatAppearance.BorderSize = 0;
            this.buttonAdvanced.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonAdvanced.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            this.buttonAdvanced.Image = global::ShotPut_Pro_5.Properties.Resources.browse;
            this.buttonAdvanced.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.buttonAdvanced.Location = new System.Drawing.Point(595, 5);
            this.buttonAdvanced.Name = "buttonAdvanced";
            this.buttonAdvanced.Size = new System.Drawing.Size(68, 52);
            this.buttonAdvanced.TabIndex = 6;
            this.buttonAdvanced.Text = "Advanced";
            this.buttonAdvanced.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.buttonAdvanced.UseVisualStyleBackColor = true;
            this.buttonAdvanced.Click += new System.EventHandler(this.buttonAdvanced_Click);
            // 
            // SPPreferences
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(675, 351);
            this.Controls.Add(this.buttonAdvanced);
            this.Controls.Add(this.buttonEmail);
            this.Controls.Add(this.buttonLogs);
            this.Controls.Add(this.settingsPanel);
            this.Controls.Add(this.buttonGeneral);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SPPreferences";
            this.Text = "Preferences";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.SPPreferences_FormClosing);
            this.Load += new System.EventHandler(this.SPPreferences_Load);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Panel settingsPanel;
        private IMGInterfaceLibrary.IMGButton buttonGeneral;
        private IMGInterfaceLibrary.IMGButton buttonLogs;
        private IMGInterfaceLibrary.IMGButton buttonEmail;
        private IMGInterfaceLibrary.IMGTransparentButton buttonAdvanced;
    }
}
