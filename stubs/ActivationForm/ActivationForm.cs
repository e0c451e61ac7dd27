// Stand-in for the maker's licensing component (the activation window behind PriteNor's
// ActivationOptions), which cannot be had. It always refuses: the product is never activated,
// activation never succeeds and there is no serial number. It is compiled into PriteNor.
using System.Drawing;
using System.Windows.Forms;

namespace PriteNor
{
    public class ActivationForm : Form
    {
        private ProductActivator activator = new ProductActivator();

        public ActivationForm(TelveNor app)
        {
            Label refusalLabel = new Label();
            refusalLabel.Text = string.Format("{0} cannot be activated on this computer.", TelveNors.ApplicationTitle(app));
            refusalLabel.Location = new Point(12, 12);
            refusalLabel.Size = new Size(300, 40);
            Button closeButton = new Button();
            closeButton.Text = "Close";
            closeButton.Location = new Point(12, 60);
            closeButton.DialogResult = DialogResult.Cancel;
            this.Controls.Add(refusalLabel);
            this.Controls.Add(closeButton);
            this.CancelButton = closeButton;
            this.ClientSize = new Size(330, 95);
            this.Text = "Activation";
        }

        public bool ActivationSucceeded
        {
            get { return false; }
        }

        public ProductActivator Activator
        {
            get { return activator; }
        }

        /// <summary>
        /// Nothing is ever activated, so there is nothing to deactivate.
        /// </summary>
        public void AutoDeactivateTheProgram(string serialNumber)
        {
        }
    }

    public class ProductActivator
    {
        public string HiddenSerialNumber()
        {
            return "";
        }

        public bool RegisteredByOtherProfile()
        {
            return false;
        }
    }
}
