// Stand-in for the maker's interface control library, which cannot be had. Each control is a
// plain subclass of the Windows Forms control that the program uses it as; the form only gives
// the dark background that the program's white labels are drawn on.
using System.Drawing;
using System.Windows.Forms;

namespace IMGInterfaceLibrary
{
    public class IMGForm : Form
    {
        public IMGForm()
        {
            BackColor = Color.FromArgb(53, 53, 53);
        }
    }

    public class IMGButton : Button { }

    public class IMGTransparentButton : Button { }

    public class IMGComboBox : ComboBox { }

    public class IMGGroupBox : GroupBox { }

    public class IMGTable : DataGridView { }
}
