/*
 * Lets the user choose how the program starts (buy, activate or run as a demo) and records the
 * result in the option field and two launch flags that the caller reads once the dialog has
 * closed. Activating and deactivating both need Windows administrator rights. A non-administrator
 * process restarts its own executable with elevation and exits. The restarted instance, marked by
 * the relaunched flag, runs activation or deactivation from Load depending on whether the product
 * is already activated. Demo counts are read and updated through DemoDatabaseInterface.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Security.Cryptography;

namespace PriteNor
{
    public partial class ActivationOptions : Form
    {
        /// <summary>
        /// Set in the constructor; it picks the window icons and decides whether an elevated
        /// relaunch passes its command-line argument.
        /// </summary>
        TelveNor application;
        LaunchOptions option;
        ActivationForm activateWindow;
        DemoDatabaseInterface demoInterface;
        /// <summary>
        /// These flags are exposed through LaunchAsDemo and LaunchAsFull, and FormClosing checks
        /// them to decide whether closing the dialog should end the application.
        /// </summary>
        bool launchAsDemo = false;
        bool launchAsFull = false;
        /// <summary>
        /// True when this instance was started by the elevation relaunch; it makes Load act at once
        /// and adds a warning when rights are still missing.
        /// </summary>
        bool relaunched = false;

        public ActivationOptions(TelveNor app, bool relaunchedByApp)
        {
            InitializeComponent();
            application = app;
            activateWindow = new ActivationForm(app);
            demoInterface = new DemoDatabaseInterface(app);
            relaunched = relaunchedByApp;
            option = LaunchOptions.LAUNCH_NO_OPTION;
            // The icon file is loaded by a relative path, so a missing or unreadable file is
            // swallowed and the form keeps its default icon.
            try
            {
                switch (app)
                {
                    case TelveNor.SHOTPUT_PRO:
                        activateWindow.Icon = new Icon("ShotPutPro.ico");
                        this.Icon = new Icon("ShotPutPro.ico");
                        break;
                }
            }
            catch { }
        }

        /// <summary>
        /// Returns -1 on any failure, so callers cannot tell a failure from a count. Only a socket
        /// error also shows a message to the user.
        /// </summary>
        public int GetNumberOfDemosLeft()
        {
            try
            {
                if (!demoInterface.TestDatabaseConnection())
                {
                    demoInterface.KillNonConnectedApp();
                }
                return demoInterface.RemainingDemosAllowed();
            }
            catch (System.Net.Sockets.SocketException)
            {
                MessageBox.Show("Unable to get internet connection, demo mode may only be run with an internet connection.");
                return -1;
            }
            catch (Exception)
            {
                return -1;
            }
        }

        /// <summary>
        /// Unlike GetNumberOfDemosLeft, this has no catch, so database or network exceptions reach
        /// the caller.
        /// </summary>
        public void IncrementDemosBy(int num)
        {
            if (!demoInterface.TestDatabaseConnection())
            {
                demoInterface.KillNonConnectedApp();
            }
            demoInterface.IncrementCompletedDemos(num);
        }

        /// <summary>
        /// With administrator rights, this deactivates using the hidden serial number and then
        /// confirms by checking activation again. Without them, it restarts itself elevated and
        /// exits.
        /// </summary>
        public void attemptToDeactivateProgram()
        {
            if(IsAnAdministrator())
            {   
                activateWindow.AutoDeactivateTheProgram(activateWindow.Activator.HiddenSerialNumber());
                if (!ProductIsAlreadyActivated())    //check to see if deactivation succeeded
                {
                    launchAsFull = false;
                    launchAsDemo = false;
                    Application.Exit();
                }
                else
                {
                    MessageBox.Show("Error deactivating, make sure this user has administrative privilages");
                }        
            }            
            else
            {
                // Still lacking rights after a relaunch means elevation did not grant
                // administrator membership, so the user is warned before another attempt.
                if (relaunched)
                {
                    MessageBox.Show("To deactivate ShotPut Pro you must run as an administrator!");
                }
                try
                {
                    System.Diagnostics.ProcessStartInfo proc = new System.Diagnostics.ProcessStartInfo(Application.ExecutablePath);
                    if (application == TelveNor.SHOTPUT_PRO)
                    {
                        proc.Arguments = "RelaunchedFromSPP";
                    }
                    // The "runas" verb asks Windows to start the process elevated. If the user
                    // declines the prompt, Process.Start throws and the catch below shows the
                    // message.
                    proc.Verb = "runas";
                    System.Diagnostics.Process.Start(proc);
                    // The current instance exits so that only the elevated copy keeps running.
                    Application.Exit();
                }
                catch
                {
                    MessageBox.Show("To deactivate ShotPut Pro you must run as an administrator!");            
                }
            }
        }

        public LaunchOptions Option
        {
            get { return option; }
            set { option = value; }
        }

        public bool LaunchAsDemo
        {
            get { return launchAsDemo; }
        }

        public bool LaunchAsFull
        {
            get { return launchAsFull; }
        }

        /// <summary>
        /// Maps the checked radio button to a LaunchOptions value and then acts on it. The radio
        /// buttons share one group box, so at most one is checked.
        /// </summary>
        private void buttonNext_Click(object sender, EventArgs e)
        {
            if (this.radioButtonAutoActivate.Checked)
            {
                option = LaunchOptions.LAUNCH_AUTO_ACTIVATE;
            }
            else if (this.radioButtonBuyNow.Checked)
            {
                option = LaunchOptions.LAUNCH_BUY;
            }
            else if (this.radioButtonDemoMode.Checked)
            {
                option = LaunchOptions.LAUNCH_DEMO;
            }
            else if (this.radioButtonManual.Checked)
            {
                option = LaunchOptions.LAUNCH_MANUAL_ACTIVATE;
            }
            else
            {
                option = LaunchOptions.LAUNCH_NO_OPTION;
            }

            switch (option)
            {
                // Both activation choices take the same path; the activation window handles any
                // difference between them.
                case LaunchOptions.LAUNCH_AUTO_ACTIVATE:
                case LaunchOptions.LAUNCH_MANUAL_ACTIVATE:

                    attemptToActivate();

                    break;
                case LaunchOptions.LAUNCH_BUY:
                    System.Diagnostics.Process proc = new System.Diagnostics.Process();

                    // The browser is started by the executable path read from the registry, with
                    // the shop URL passed as its argument.
                    proc.StartInfo.FileName = GetDefaultBrowserPath();
                    proc.StartInfo.Arguments = "http://www.shop.example/index.php?main_page=product_info&cPath=2&products_id=33";
                    proc.Start();
                    break;
                case LaunchOptions.LAUNCH_DEMO:

                    // Only the branch with demos remaining sets launchAsDemo before Close. For
                    // example, with 3 left the user sees "3" and the program continues as a demo.
                    // With 0 left the message is shown and the dialog stays open.
                    if (demoInterface.TestDatabaseConnection())
                    {
                        if (demoInterface.RemainingDemosAllowed() > 0)
                        {
                            string messageBoxText = String.Format("You have {0} demo offloads remaining", demoInterface.RemainingDemosAllowed());
                            MessageBox.Show(messageBoxText);
                            launchAsDemo = true;
                            Close();
                        }
                        else
                        {
                            string messageBoxText = String.Format("The alloted number of demos has been exceeded.\nTo purchase a full version of use the link above");
                            MessageBox.Show(messageBoxText);
                        }
                    }
                    else
                    {
                        MessageBox.Show("No internet connection detected, internet connection is required for demo mode!");
                    }
                    break; 
                // LAUNCH_NO_OPTION falls through here and leaves the dialog unchanged.
                default: return;
            }
        }

        /// <summary>
        /// Shows the activation window modally. Only a successful activation sets launchAsFull and
        /// closes this dialog, so FormClosing lets the program continue. Otherwise the dialog stays
        /// open for another choice.
        /// </summary>
        private void attemptToActivate()
        {
            if (IsAnAdministrator())
            {
                activateWindow.ShowDialog();
                if (activateWindow.ActivationSucceeded)
                {
                    launchAsFull = true;
                    launchAsDemo = false;
                    Close();
                }
            }
            else
            {
                if (relaunched)
                {
                    MessageBox.Show("To activate ShotPut Pro you must run as and administrator!");
                }
                try
                {
                    System.Diagnostics.ProcessStartInfo proc = new System.Diagnostics.ProcessStartInfo(Application.ExecutablePath);
                    if (application == TelveNor.SHOTPUT_PRO)
                    {
                        proc.Arguments = "RelaunchedFromSPP";
                    }
                    proc.Verb = "runas";
                    System.Diagnostics.Process.Start(proc);
                    Application.Exit();
                }
                catch
                {
                    MessageBox.Show("To activate ShotPut Pro you must run as an administrator!");
                }
            }
        }

        /// <summary>
        /// Checks whether the current process token is in the built-in Administrators role. Under
        /// UAC, a process that is not elevated gets false even for an administrator account.
        /// </summary>
        private bool IsAnAdministrator()
        {
            System.Security.Principal.WindowsIdentity identity = System.Security.Principal.WindowsIdentity.GetCurrent();
            System.Security.Principal.WindowsPrincipal principal = new System.Security.Principal.WindowsPrincipal(identity);
            return principal.IsInRole(System.Security.Principal.WindowsBuiltInRole.Administrator);
        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
            Application.Exit();
        }

        private void ActivationOptions_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Closing this dialog ends the whole application unless a launch mode was chosen
            // first, so every Close() that continues into the program must set launchAsDemo or
            // launchAsFull before it. A close that Application.Exit itself raises is not exited again.
            if (!launchAsDemo && !launchAsFull && e.CloseReason != CloseReason.ApplicationExitCall)
            {
                Application.Exit();
            }
        }

        /// <summary>
        /// Any exception counts as not activated, which steers Load and GetSerialNumber toward
        /// activation.
        /// </summary>
        public bool ProductIsAlreadyActivated()
        {
            try
            {
                return activateWindow.Activator.RegisteredByOtherProfile();
            }
            catch { }//we don't always care about exceptions
            return false;
        }

        /// <summary>
        /// Returns an empty string when the product is not activated, and the hidden serial number
        /// when it is.
        /// </summary>
        public string GetSerialNumber()
        {
            string sn = "";
            if (ProductIsAlreadyActivated())
            {
                return activateWindow.Activator.HiddenSerialNumber();
            }
            return sn;
        }

        /// <summary>
        /// Reads the default command of the htmlfile class from HKEY_CLASSES_ROOT. For a value such
        /// as "\"C:\\b\\br.exe\" -url %1", splitting on quotes gives index 1 = C:\\b\\br.exe, the
        /// quoted executable path.
        /// </summary>
        private static string GetDefaultBrowserPath()
        {
            string key = @"htmlfile\shell\open\command";
            Microsoft.Win32.RegistryKey registryKey =
                Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(key, false);
            return ((string)registryKey.GetValue(null, null)).Split('"')[1];
        }

        /// <summary>
        /// In a relaunched instance, the activation state decides the action. An unactivated
        /// product goes to activation, and an activated one goes to deactivation, because the
        /// elevated restart carries no other record of what was asked.
        /// </summary>
        private void ActivationOptions_Load(object sender, EventArgs e)
        {
            //first see if we were relaunched do to lack of admin privillages
            if (relaunched && !ProductIsAlreadyActivated())
            {
                // to activate
                attemptToActivate();
            }
            else if (relaunched && ProductIsAlreadyActivated())
            {
                attemptToDeactivateProgram();
            }
        }
    }
}
