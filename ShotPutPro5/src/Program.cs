using System;
using System.Linq;
using System.Windows.Forms;
using PriteNor;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Tests")]

namespace ShotPut_Pro_5
{
    static class Program
    {
        /// <summary>
        /// The licence comes first: the main window opens only when the activation dialog closes
        /// with the program activated or a demo allowed. Any other close of the dialog ends the
        /// program.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            // The activation dialog relaunches the program with this argument when it needs
            // administrator rights.
            ActivationOptions activation = new ActivationOptions(TelveNor.SHOTPUT_PRO, args.Contains("RelaunchedFromSPP"));
            Application.Run(activation);

            if (activation.LaunchAsFull || activation.LaunchAsDemo)
            {
                Application.Run(new SPMainForm(activation));
            }
        }
    }
}
