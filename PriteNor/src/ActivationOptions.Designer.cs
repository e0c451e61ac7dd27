namespace PriteNor
{
    partial class ActivationOptions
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
            this.radioButtonBuyNow = new System.Windows.Forms.RadioButton();
            this.radioButtonAutoActivate = new System.Windows.Forms.RadioButton();
            this.radioButtonManual = new System.Windows.Forms.RadioButton();
            this.radioButtonDemoMode = new System.Windows.Forms.RadioButton();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.cancelButton = new System.Windows.Forms.Button();
            this.buttonNext = new System.Windows.Forms.Button();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // radioButtonBuyNow
            // 
            this.radioButtonBuyNow.AutoSize = true;
            this.radioButtonBuyNow.Checked = true;
            this.radioButtonBuyNow.Location = new System.Drawing.Point(10, 19);
            this.radioButtonBuyNow.Name = "radioButtonBuyNow";
            this.radioButtonBuyNow.Size = new System.Drawing.Size(68, 17);
            this.radioButtonBuyNow.TabIndex = 0;
            this.radioButtonBuyNow.TabStop = true;
            this.radioButtonBuyNow.Text = "Buy Now";
            this.radioButtonBuyNow.UseVisualStyleBackColor = true;
            // 
            // radioButtonAutoActivate
            // 
            this.radioButtonAutoActivate.AutoSize = true;
            this.radioButtonAutoActivate.Location = new System.Drawing.Point(10, 42);
            this.radioButtonAutoActivate.Name = "radioButtonAutoActivate";
            this.radioButtonAutoActivate.Size = new System.Drawing.Size(123, 17);
            this.radioButtonAutoActivate.TabIndex = 1;
            this.radioButtonAutoActivate.Text = "Activate Shotput Pro";
            this.radioButtonAutoActivate.UseVisualStyleBackColor = true;
            // 
            // radioButtonManual
            // 
            this.radioButtonManual.AutoSize = true;
            this.radioButtonManual.Location = new System.Drawing.Point(10, 111);
            this.radioButtonManual.Name = "radioButtonManual";
            this.radioButtonManual.Size = new System.Drawing.Size(307, 17);
            this.radioButtonManual.TabIndex = 2;
            this.radioButtonManual.Text = "Manually Activate (for users with Firewall/ Internet problems)";
            this.radioButtonManual.UseVisualStyleBackColor = true;
            this.radioButtonManual.Visible = false;
            // 
            // radioButtonDemoMode
            // 
            this.radioButtonDemoMode.AutoSize = true;
            this.radioButtonDemoMode.Location = new System.Drawing.Point(10, 65);
            this.radioButtonDemoMode.Name = "radioButtonDemoMode";
            this.radioButtonDemoMode.Size = new System.Drawing.Size(118, 17);
            this.radioButtonDemoMode.TabIndex = 3;
            this.radioButtonDemoMode.Text = "Run In Demo Mode";
            this.radioButtonDemoMode.UseVisualStyleBackColor = true;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.radioButtonBuyNow);
            this.groupBox1.Controls.Add(this.radioButtonDemoMode);
            this.groupBox1.Controls.Add(this.radioButtonAutoActivate);
            this.groupBox1.Controls.Add(this.radioButtonManual);
            this.groupBox1.Location = new System.Drawing.Point(12, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(361, 140);
            this.groupBox1.TabIndex = 4;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Options";
            // 
            // cancelButton
            // 
            this.cancelButton.Location = new System.Drawing.Point(13, 168);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 23);
            this.cancelButton.TabIndex = 5;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
            // 
            // buttonNext
            // 
            this.buttonNext.Location = new System.Drawing.Point(113, 168);
            this.buttonNext.Name = "buttonNext";
            this.buttonNext.Size = new System.Drawing.Size(75, 23);
            this.buttonNext.TabIndex = 6;
            this.buttonNext.Text = "Next";
            this.buttonNext.UseVisualStyleBackColor = true;
            this.buttonNext.Click += new System.EventHandler(this.buttonNext_Click);
            // 
            // ActivationOptions
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(413, 203);
            this.Controls.Add(this.buttonNext);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.groupBox1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ActivationOptions";
            this.Text = "Activation Options";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ActivationOptions_FormClosing);
            this.Load += new System.EventHandler(this.ActivationOptions_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.RadioButton radioButtonBuyNow;
        private System.Windows.Forms.RadioButton radioButtonAutoActivate;
        private System.Windows.Forms.RadioButton radioButtonManual;
        private System.Windows.Forms.RadioButton radioButtonDemoMode;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.Button buttonNext;
    }
}
