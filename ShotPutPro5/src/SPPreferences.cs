/*
 * Shows one of four preference pages at a time inside settingsPanel, with `current` tracking the
 * page on screen. Switching pages saves the outgoing page, loads the incoming one, then puts it in
 * the panel. Closing saves all four pages, persists Settings.Default and calls onCloseFunction. A
 * user close is cancelled and the window hidden instead, so the same instance can be shown again.
 */
using System;
using System.Windows.Forms;
using ShotPut_Pro_5.Properties;

namespace ShotPut_Pro_5
{
    public partial class SPPreferences : IMGInterfaceLibrary.IMGForm
    {
        /// <summary>
        /// Invoked at the end of every FormClosing, after settings are saved; null means no
        /// callback.
        /// </summary>
        public RefreshMainUIOnFormCloseDelegate onCloseFunction;
        
        protected SPPreferenceGeneral general;
        protected SPPreferenceLogs logs;
        protected SPPreferenceEmail email;
        protected SPPreferenceAdvanced advanced;

        /// <summary>
        /// Null until Load assigns the general page.
        /// </summary>
        protected SPPreferenceInterface current;

        public SPPreferences()
        {
            InitializeComponent();

            general = new SPPreferenceGeneral();
            logs = new SPPreferenceLogs();
            email = new SPPreferenceEmail();
            advanced = new SPPreferenceAdvanced();

            this.KeyPreview = true;
            this.KeyPress += new KeyPressEventHandler(keyPressed);
        }



        /// <summary>
        /// logs exists from the constructor on, so this can be called any time after construction.
        /// </summary>
        public void setPurgeDelegate(Action del)
        {
            logs.purgeListFunction = del;
        }
        
        /// <summary>
        /// Because `new` hides rather than overrides, only assignments through an SPPreferences
        /// reference reload the page; Show() and base-typed references bypass this.
        /// </summary>
        public new bool Visible
        {
            get { return base.Visible; }
            set
            { 
                base.Visible = value;
                if (value) { current.LoadInterface(); }
            }
        }

        private void keyPressed(object o, KeyPressEventArgs e)
        {
            // KeyPreview makes the form see Escape before the focused control. Close goes through
            // FormClosing, so the window hides.
            if (e.KeyChar == (char)Keys.Escape) { this.Close(); } 
        }

        private void SPPreferences_Load(object sender, EventArgs e)
        {
            current = general;
            current.LoadInterface();
            settingsPanel.Controls.Add(general);
        }

        /// <summary>
        /// Clicking the button of the page already shown does nothing. Otherwise the old page is
        /// saved before current changes so its edits aren't lost; the other three buttons follow
        /// the same order.
        /// </summary>
        private void buttonGeneral_Click(object sender, EventArgs e)
        {
            if (current != general)
            {
                settingsPanel.Controls.Clear();
                current.SavePreferences();
                current = general;
                current.LoadInterface();
                settingsPanel.Controls.Add(general);
            }
        }

        private void buttonLogs_Click(object sender, EventArgs e)
        {
            if (current != logs)
            {
                settingsPanel.Controls.Clear();
                current.SavePreferences();
                current = logs;
                current.LoadInterface();
                settingsPanel.Controls.Add(logs);
            }
        }

        private void buttonEmail_Click(object sender, EventArgs e)
        {
            if (current != email)
            {
                settingsPanel.Controls.Clear();
                current.SavePreferences();
                current = email;
                current.LoadInterface();
                settingsPanel.Controls.Add(email);
            }
        }

        private void buttonAdvanced_Click(object sender, EventArgs e)
        {
            if (current != advanced)
            {
                settingsPanel.Controls.Clear();
                current.SavePreferences();
                current = advanced;
                current.LoadInterface();
                settingsPanel.Controls.Add(advanced);
            }
        }

        private void SPPreferences_FormClosing(object sender, FormClosingEventArgs e)
        {
            general.SavePreferences();
            logs.SavePreferences();
            email.SavePreferences();
            advanced.SavePreferences();
            
            // Only a user close is cancelled; other reasons still save and close.
            if (e.CloseReason == CloseReason.UserClosing) { e.Cancel = true; Hide(); }

            // Runs after every page has saved its values, so they are all written.
            Settings.Default.Save();

            if (onCloseFunction != null)  { onCloseFunction(); }
        }


        public delegate void RefreshMainUIOnFormCloseDelegate();

    }
}
