namespace ShotPut_Pro_5
{
    partial class SPPreferenceEmail
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.groupBox10 = new IMGInterfaceLibrary.IMGGroupBox();
            this.textBox4 = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.radioButtonCustom = new System.Windows.Forms.RadioButton();
            this.radioButtonOutlook = new System.Windows.Forms.RadioButton();
            this.label5 = new System.Windows.Forms.Label();
            this.textBoxPort = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.textBoxPassword = new System.Windows.Forms.TextBox();
            this.textBoxUsername = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.textBoxSMTP = new System.Windows.Forms.TextBox();
            this.testEmailButton = new IMGInterfaceLibrary.IMGButton();
            this.attachOffloadLogsToMessage = new System.Windows.Forms.CheckBox();
            this.checkBoxSendEmail = new System.Windows.Forms.CheckBox();
            this.textBox2 = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.groupBox1 = new IMGInterfaceLibrary.IMGGroupBox();
            this.label11 = new System.Windows.Forms.Label();
            this.labelVerificationStatus = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.buttonVerificationCode = new IMGInterfaceLibrary.IMGButton();
            this.label8 = new System.Windows.Forms.Label();
            this.textBoxVerification = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.textBoxCellNumber = new System.Windows.Forms.TextBox();
            this.comboBoxCarrier = new IMGInterfaceLibrary.IMGComboBox();
            this.comboBoxCountry = new IMGInterfaceLibrary.IMGComboBox();
            this.checkBoxSendText = new System.Windows.Forms.CheckBox();
            this.groupBox10.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox10
            // 
            this.groupBox10.Controls.Add(this.textBox4);
            this.groupBox10.Controls.Add(this.label6);
            this.groupBox10.Controls.Add(this.radioButtonCustom);
            this.groupBox10.Controls.Add(this.radioButtonOutlook);
            this.groupBox10.Controls.Add(this.label5);
            this.groupBox10.Controls.Add(this.textBoxPort);
            this.groupBox10.Controls.Add(this.label3);
            this.groupBox10.Controls.Add(this.label1);
            this.groupBox10.Controls.Add(this.textBoxPassword);
            this.groupBox10.Controls.Add(this.textBoxUsername);
            this.groupBox10.Controls.Add(this.label2);
            this.groupBox10.Controls.Add(this.textBoxSMTP);
            this.groupBox10.Controls.Add(this.testEmailButton);
            this.groupBox10.Controls.Add(this.attachOffloadLogsToMessage);
            this.groupBox10.Controls.Add(this.checkBoxSendEmail);
            this.groupBox10.Controls.Add(this.textBox2);
            this.groupBox10.Controls.Add(this.label4);
            this.groupBox10.Location = new System.Drawing.Point(3, 3);
            this.groupBox10.Name = "groupBox10";
            this.groupBox10.Size = new System.Drawing.Size(315, 271);
            this.groupBox10.TabIndex = 4;
            this.groupBox10.TabStop = false;
            this.groupBox10.Text = "Email";
            // 
            // textBox4
            // 
            this.textBox4.DataBindings.Add(new System.Windows.Forms.Binding("Text", global::ShotPut_Pro_5.Properties.Settings.Default, "EmailSender", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.textBox4.Location = new System.Drawing.Point(43, 114);
            this.textBox4.Name = "textBox4";
            this.textBox4.Size = new System.Drawing.Size(266, 20);
            this.textBox4.TabIndex = 18;
            this.textBox4.Text = global::ShotPut_Pro_5.Properties.Settings.Default.EmailSender;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(6, 117);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(30, 13);
            this.label6.TabIndex = 17;
            this.label6.Text = "From";
            // 
            // radioButtonCustom
            // 
            this.radioButtonCustom.AutoSize = true;
            this.radioButtonCustom.Location = new System.Drawing.Point(99, 140);
            this.radioButtonCustom.Name = "radioButtonCustom";
            this.radioButtonCustom.Size = new System.Drawing.Size(144, 17);
            this.radioButtonCustom.TabIndex = 16;
            this.radioButtonCustom.TabStop = true;
            this.radioButtonCustom.Text = "Use Other Email Account";
            this.radioButtonCustom.UseVisualStyleBackColor = true;
            // 
            // radioButtonOutlook
            // 
            this.radioButtonOutlook.AutoSize = true;
            this.radioButtonOutlook.Checked = global::ShotPut_Pro_5.Properties.Settings.Default.EmailUsingOutlook;
            this.radioButtonOutlook.DataBindings.Add(new System.Windows.Forms.Binding("Checked", global::ShotPut_Pro_5.Properties.Settings.Default, "EmailUsingOutlook", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.radioButtonOutlook.Location = new System.Drawing.Point(9, 140);
            this.radioButtonOutlook.Name = "radioButtonOutlook";
            this.radioButtonOutlook.Size = new System.Drawing.Size(84, 17);
            this.radioButtonOutlook.TabIndex = 15;
            this.radioButtonOutlook.TabStop = true;
            this.radioButtonOutlook.Text = "Use Outlook";
            this.radioButtonOutlook.UseVisualStyleBackColor = true;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(7, 245);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(26, 13);
            this.label5.TabIndex = 14;
            this.label5.Text = "Port";
            // 
            // textBoxPort
            // 
            this.textBoxPort.Location = new System.Drawing.Point(65, 241);
            this.textBoxPort.Name = "textBoxPort";
            this.textBoxPort.Size = new System.Drawing.Size(84, 20);
            this.textBoxPort.TabIndex = 13;
            this.textBoxPort.TextChanged += new System.EventHandler(this.textBoxPort_TextChanged);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(7, 218);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(53, 13);
            this.label3.TabIndex = 11;
            this.label3.Text = "Password";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(7, 192);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(55, 13);
            this.label1.TabIndex = 7;
            this.label1.Text = "Username";
            // 
            // textBoxPassword
            // 
            this.textBoxPassword.DataBindings.Add(new System.Windows.Forms.Binding("Text", global::ShotPut_Pro_5.Properties.Settings.Default, "EmailAccountPassword", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.textBoxPassword.Location = new System.Drawing.Point(65, 215);
            this.textBoxPassword.Name = "textBoxPassword";
            this.textBoxPassword.PasswordChar = '*';
            this.textBoxPassword.Size = new System.Drawing.Size(244, 20);
            this.textBoxPassword.TabIndex = 12;
            this.textBoxPassword.Text = global::ShotPut_Pro_5.Properties.Settings.Default.EmailAccountPassword;
            // 
            // textBoxUsername
            // 
            this.textBoxUsername.DataBindings.Add(new System.Windows.Forms.Binding("Text", global::ShotPut_Pro_5.Properties.Settings.Default, "EmailAccountUsername", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.textBoxUsername.Location = new System.Drawing.Point(65, 189);
            this.textBoxUsername.Name = "textBoxUsername";
            this.textBoxUsername.Size = new System.Drawing.Size(244, 20);
            this.textBoxUsername.TabIndex = 10;
            this.textBoxUsername.Text = global::ShotPut_Pro_5.Properties.Settings.Default.EmailAccountUsername;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(7, 166);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(37, 13);
            this.label2.TabIndex = 8;
            this.label2.Text = "SMTP";
            // 
            // textBoxSMTP
            // 
            this.textBoxSMTP.DataBindings.Add(new System.Windows.Forms.Binding("Text", global::ShotPut_Pro_5.Properties.Settings.Default, "SMTPAddress", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.textBoxSMTP.Location = new System.Drawing.Point(65, 163);
            this.textBoxSMTP.Name = "textBoxSMTP";
            this.textBoxSMTP.Size = new System.Drawing.Size(244, 20);
            this.textBoxSMTP.TabIndex = 9;
            this.textBoxSMTP.Text = global::ShotPut_Pro_5.Properties.Settings.Default.SMTPAddress;
            // 
            // testEmailButton
            // 
            this.testEmailButton.Location = new System.Drawing.Point(214, 240);
            this.testEmailButton.Name = "testEmailButton";
            this.testEmailButton.Size = new System.Drawing.Size(95, 23);
            this.testEmailButton.TabIndex = 4;
            this.testEmailButton.Text = "Send Test Email";
            this.testEmailButton.UseVisualStyleBackColor = true;
            this.testEmailButton.Click += new System.EventHandler(this.testEmailButton_Click);
            // 
            // attachOffloadLogsToMessage
            // 
            this.attachOffloadLogsToMessage.AutoSize = true;
            this.attachOffloadLogsToMessage.Checked = global::ShotPut_Pro_5.Properties.Settings.Default.AttachLogsToEmail;
            this.attachOffloadLogsToMessage.DataBindings.Add(new System.Windows.Forms.Binding("Checked", global::ShotPut_Pro_5.Properties.Settings.Default, "AttachLogsToEmail", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.attachOffloadLogsToMessage.Location = new System.Drawing.Point(10, 42);
            this.attachOffloadLogsToMessage.Name = "attachOffloadLogsToMessage";
            this.attachOffloadLogsToMessage.Size = new System.Drawing.Size(198, 17);
            this.attachOffloadLogsToMessage.TabIndex = 2;
            this.attachOffloadLogsToMessage.Text = "Attach offload logs to each message";
            this.attachOffloadLogsToMessage.UseVisualStyleBackColor = true;
            // 
            // checkBoxSendEmail
            // 
            this.checkBoxSendEmail.AutoSize = true;
            this.checkBoxSendEmail.Checked = global::ShotPut_Pro_5.Properties.Settings.Default.SendEmailAfterOffload;
            this.checkBoxSendEmail.DataBindings.Add(new System.Windows.Forms.Binding("Checked", global::ShotPut_Pro_5.Properties.Settings.Default, "SendEmailAfterOffload", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.checkBoxSendEmail.Location = new System.Drawing.Point(10, 19);
            this.checkBoxSendEmail.Name = "checkBoxSendEmail";
            this.checkBoxSendEmail.Size = new System.Drawing.Size(275, 17);
            this.checkBoxSendEmail.TabIndex = 3;
            this.checkBoxSendEmail.Text = "Send an email message after each offload completes";
            this.checkBoxSendEmail.UseVisualStyleBackColor = true;
            // 
            // textBox2
            // 
            this.textBox2.DataBindings.Add(new System.Windows.Forms.Binding("Text", global::ShotPut_Pro_5.Properties.Settings.Default, "EmailRecipient", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.textBox2.Location = new System.Drawing.Point(43, 88);
            this.textBox2.Name = "textBox2";
            this.textBox2.Size = new System.Drawing.Size(266, 20);
            this.textBox2.TabIndex = 0;
            this.textBox2.Text = global::ShotPut_Pro_5.Properties.Settings.Default.EmailRecipient;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(6, 91);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(23, 13);
            this.label4.TabIndex = 0;
            this.label4.Text = "To:";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.label11);
            this.groupBox1.Controls.Add(this.labelVerificationStatus);
            this.groupBox1.Controls.Add(this.label10);
            this.groupBox1.Controls.Add(this.label9);
            this.groupBox1.Controls.Add(this.buttonVerificationCode);
            this.groupBox1.Controls.Add(this.label8);
            this.groupBox1.Controls.Add(this.textBoxVerification);
            this.groupBox1.Controls.Add(this.label7);
            this.groupBox1.Controls.Add(this.textBoxCellNumber);
            this.groupBox1.Controls.Add(this.comboBoxCarrier);
            this.groupBox1.Controls.Add(this.comboBoxCountry);
            this.groupBox1.Controls.Add(this.checkBoxSendText);
            this.groupBox1.Location = new System.Drawing.Point(324, 3);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(324, 271);
            this.groupBox1.TabIndex = 7;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "SMS Text Message";
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(6, 66);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(255, 13);
            this.label11.TabIndex = 11;
            this.label11.Text = "Do not enter your country code. Only use area code.";
            // 
            // labelVerificationStatus
            // 
            this.labelVerificationStatus.AutoSize = true;
            this.labelVerificationStatus.Location = new System.Drawing.Point(8, 165);
            this.labelVerificationStatus.Name = "labelVerificationStatus";
            this.labelVerificationStatus.Size = new System.Drawing.Size(41, 13);
            this.labelVerificationStatus.TabIndex = 10;
            this.labelVerificationStatus.Text = "label11";
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(6, 117);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(37, 13);
            this.label10.TabIndex = 9;
            this.label10.Text = "Carrier";
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(6, 92);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(43, 13);
            this.label9.TabIndex = 8;
            this.label9.Text = "Country";
            // 
            // buttonVerificationCode
            // 
            this.buttonVerificationCode.Location = new System.Drawing.Point(214, 139);
            this.buttonVerificationCode.Name = "buttonVerificationCode";
            this.buttonVerificationCode.Size = new System.Drawing.Size(104, 23);
            this.buttonVerificationCode.TabIndex = 7;
            this.buttonVerificationCode.Text = "Send New Code";
            this.buttonVerificationCode.UseVisualStyleBackColor = true;
            this.buttonVerificationCode.Click += new System.EventHandler(this.buttonVerificationCode_Click);
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(6, 144);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(87, 13);
            this.label8.TabIndex = 6;
            this.label8.Text = "Verification Code";
            // 
            // textBoxVerification
            // 
            this.textBoxVerification.Location = new System.Drawing.Point(99, 141);
            this.textBoxVerification.MaxLength = 6;
            this.textBoxVerification.Name = "textBoxVerification";
            this.textBoxVerification.Size = new System.Drawing.Size(109, 20);
            this.textBoxVerification.TabIndex = 5;
            this.textBoxVerification.TextChanged += new System.EventHandler(this.textBoxVerification_TextChanged);
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(6, 43);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(98, 13);
            this.label7.TabIndex = 4;
            this.label7.Text = "Cell Phone Number";
            // 
            // textBoxCellNumber
            // 
            this.textBoxCellNumber.DataBindings.Add(new System.Windows.Forms.Binding("Text", global::ShotPut_Pro_5.Properties.Settings.Default, "CellPhoneNumber", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.textBoxCellNumber.Location = new System.Drawing.Point(110, 40);
            this.textBoxCellNumber.Name = "textBoxCellNumber";
            this.textBoxCellNumber.Size = new System.Drawing.Size(121, 20);
            this.textBoxCellNumber.TabIndex = 3;
            this.textBoxCellNumber.Text = global::ShotPut_Pro_5.Properties.Settings.Default.CellPhoneNumber;
            this.textBoxCellNumber.TextChanged += new System.EventHandler(this.textBoxCellNumber_TextChanged);
            // 
            // comboBoxCarrier
            // 
            this.comboBoxCarrier.FormattingEnabled = true;
            this.comboBoxCarrier.Location = new System.Drawing.Point(55, 114);
            this.comboBoxCarrier.Name = "comboBoxCarrier";
            this.comboBoxCarrier.Size = new System.Drawing.Size(139, 21);
            this.comboBoxCarrier.TabIndex = 2;
            this.comboBoxCarrier.SelectedIndexChanged += new System.EventHandler(this.comboBoxCarrier_SelectedIndexChanged);
            // 
            // comboBoxCountry
            // 
            this.comboBoxCountry.FormattingEnabled = true;
            this.comboBoxCountry.Location = new System.Drawing.Point(55, 89);
            this.comboBoxCountry.Name = "comboBoxCountry";
            this.comboBoxCountry.Size = new System.Drawing.Size(139, 21);
            this.comboBoxCountry.TabIndex = 1;
            this.comboBoxCountry.SelectedIndexChanged += new System.EventHandler(this.comboBoxCountry_SelectedIndexChanged);
            // 
            // checkBoxSendText
            // 
            this.checkBoxSendText.AutoSize = true;
            this.checkBoxSendText.Checked = global::ShotPut_Pro_5.Properties.Settings.Default.SendTextAfterOffload;
            this.checkBoxSendText.DataBindings.Add(new System.Windows.Forms.Binding("Checked", global::ShotPut_Pro_5.Properties.Settings.Default, "SendTextAfterOffload", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.checkBoxSendText.Location = new System.Drawing.Point(9, 23);
            this.checkBoxSendText.Name = "checkBoxSendText";
            this.checkBoxSendText.Size = new System.Drawing.Size(262, 17);
            this.checkBoxSendText.TabIndex = 0;
            this.checkBoxSendText.Text = "Send a text message after each offload completes";
            this.checkBoxSendText.UseVisualStyleBackColor = true;
            // 
            // SPPreferenceEmail
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(73)))), ((int)(((byte)(73)))), ((int)(((byte)(73)))));
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.groupBox10);
            this.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            this.Name = "SPPreferenceEmail";
            this.Size = new System.Drawing.Size(651, 277);
            this.groupBox10.ResumeLayout(false);
            this.groupBox10.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
        private IMGInterfaceLibrary.IMGGroupBox groupBox10;
        private IMGInterfaceLibrary.IMGButton testEmailButton;
        private System.Windows.Forms.CheckBox attachOffloadLogsToMessage;
        private System.Windows.Forms.TextBox textBox2;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.CheckBox checkBoxSendEmail;
        private System.Windows.Forms.RadioButton radioButtonCustom;
        private System.Windows.Forms.RadioButton radioButtonOutlook;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox textBoxPort;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox textBoxPassword;
        private System.Windows.Forms.TextBox textBoxUsername;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox textBoxSMTP;
        private IMGInterfaceLibrary.IMGGroupBox groupBox1;
        private System.Windows.Forms.TextBox textBox4;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.CheckBox checkBoxSendText;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.TextBox textBoxCellNumber;
        private IMGInterfaceLibrary.IMGComboBox comboBoxCarrier;
        private IMGInterfaceLibrary.IMGComboBox comboBoxCountry;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Label label9;
        private IMGInterfaceLibrary.IMGButton buttonVerificationCode;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.TextBox textBoxVerification;
        private System.Windows.Forms.Label labelVerificationStatus;
        private System.Windows.Forms.Label label11;
    }
}
