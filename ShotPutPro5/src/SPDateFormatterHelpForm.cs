/*
 * A fixed-size tool window, centered on screen, whose single label fills it with a monospaced
 * table of date format codes and examples.
 */
using System.Windows.Forms;
using IMGInterfaceLibrary;

namespace ShotPut_Pro_5
{
    /// <summary>
    /// Lists the codes that a date format may hold, with examples, for the date format fields.
    /// </summary>
    public class SPDateFormatterHelpForm : IMGForm
    {
        private Label helpLabel;

        public SPDateFormatterHelpForm()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.helpLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // helpLabel
            // 
            this.helpLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.helpLabel.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            this.helpLabel.Name = "helpLabel";
            this.helpLabel.Padding = new System.Windows.Forms.Padding(10);
            this.helpLabel.Text = "A date format is made of codes such as these; other characters,\n" +
                "and text in single quotes, are written as they are. A folder\n" +
                "name cannot hold \\ / : * ? \" < > |\n\n" +
                "d      day of the month, 1 to 31\n" +
                "dd     day of the month, 01 to 31\n" +
                "ddd    abbreviated day name, e.g. Mon\n" +
                "dddd   full day name, e.g. Monday\n" +
                "M      month, 1 to 12\n" +
                "MM     month, 01 to 12\n" +
                "MMM    abbreviated month name, e.g. Jan\n" +
                "MMMM   full month name, e.g. January\n" +
                "yy     year, two digits\n" +
                "yyyy   year, four digits\n" +
                "HH     hour, 00 to 23\n" +
                "mm     minute, 00 to 59\n\n" +
                "\"d MMM yyyy\" gives 5 Mar 2024\n" +
                "\"yyyy-MM-dd\" gives 2024-03-05\n" +
                "\"'Day' dd\" gives Day 05";
            // 
            // SPDateFormatterHelpForm
            // 
            this.ClientSize = new System.Drawing.Size(500, 300);
            this.Controls.Add(this.helpLabel);
            this.Font = new System.Drawing.Font("Courier New", 9F);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "SPDateFormatterHelpForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Date Format Help";
            this.ResumeLayout(false);
        }
    }
}
