using System;
using System.Windows.Forms;

namespace ShotPut_Pro_5
{
    /// <summary>
    /// The field beside a naming convention choice in the preset editor: a text box for CUSTOM, a
    /// number box for CONSECUTIVE and nothing for the other conventions. An edit is written to
    /// the Subname at once, then onFieldUpdate is called so the editor refreshes its sample.
    /// </summary>
    public class SPNamingConventionPanel : UserControl
    {
        public delegate void UpdateSampleForChangedField();
        public UpdateSampleForChangedField onFieldUpdate;

        protected SPPresetSubname subname;

        private TextBox customNameTextBox;
        private NumericUpDown startValueUpDown;

        public SPNamingConventionPanel()
        {
            InitializeComponent();
            // Both fields start hidden until a convention is chosen.
            ChangeNamingConvention(NamingConvention.NONE);
        }

        public string CustomName
        {
            get { return customNameTextBox.Text; }
            set { customNameTextBox.Text = value; }
        }

        public int StartValue
        {
            // The cast cannot overflow because Maximum is set to int.MaxValue in
            // InitializeComponent.
            get { return (int)startValueUpDown.Value; }
            // NumericUpDown throws when the value is outside Minimum to Maximum. Minimum is left
            // at its default of 0, so a negative start value throws.
            set { startValueUpDown.Value = value; }
        }

        /// <summary>
        /// The subname is kept before the fields are filled, because their change handlers write
        /// into it.
        /// </summary>
        public SPPresetSubname Subname
        {
            get { return subname; }
            set
            {
                subname = value;
                if (subname != null)
                {
                    // These assignments can fire the change handlers, which write the same values
                    // back into subname and call onFieldUpdate.
                    CustomName = subname.CustomText;
                    StartValue = subname.ConsecutiveNumberingStart;
                }
            }
        }

        public void ChangeNamingConvention(NamingConvention convention)
        {
            // Only visibility changes. The hidden field keeps its value, and the subname keeps
            // what was written to it.
            customNameTextBox.Visible = (convention == NamingConvention.CUSTOM);
            startValueUpDown.Visible = (convention == NamingConvention.CONSECUTIVE);
        }

        private void customNameTextBox_TextChanged(object sender, EventArgs e)
        {
            if (subname != null)
            {
                subname.CustomText = customNameTextBox.Text;
            }
            if (onFieldUpdate != null)
            {
                onFieldUpdate();
            }
        }

        private void startValueUpDown_ValueChanged(object sender, EventArgs e)
        {
            if (subname != null)
            {
                subname.ConsecutiveNumberingStart = (int)startValueUpDown.Value;
            }
            if (onFieldUpdate != null)
            {
                onFieldUpdate();
            }
        }

        private void InitializeComponent()
        {
            this.customNameTextBox = new System.Windows.Forms.TextBox();
            this.startValueUpDown = new System.Windows.Forms.NumericUpDown();
            ((System.ComponentModel.ISupportInitialize)(this.startValueUpDown)).BeginInit();
            this.SuspendLayout();
            // 
            // customNameTextBox
            // 
            this.customNameTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.customNameTextBox.Location = new System.Drawing.Point(0, 0);
            this.customNameTextBox.Name = "customNameTextBox";
            this.customNameTextBox.Size = new System.Drawing.Size(265, 22);
            this.customNameTextBox.TabIndex = 0;
            this.customNameTextBox.TextChanged += new System.EventHandler(this.customNameTextBox_TextChanged);
            // 
            // startValueUpDown
            // 
            this.startValueUpDown.Location = new System.Drawing.Point(0, 0);
            this.startValueUpDown.Maximum = int.MaxValue;
            this.startValueUpDown.Name = "startValueUpDown";
            this.startValueUpDown.Size = new System.Drawing.Size(100, 22);
            this.startValueUpDown.TabIndex = 1;
            this.startValueUpDown.ValueChanged += new System.EventHandler(this.startValueUpDown_ValueChanged);
            // 
            // SPNamingConventionPanel
            // 
            this.Controls.Add(this.customNameTextBox);
            this.Controls.Add(this.startValueUpDown);
            this.Name = "SPNamingConventionPanel";
            this.Size = new System.Drawing.Size(265, 25);
            ((System.ComponentModel.ISupportInitialize)(this.startValueUpDown)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
