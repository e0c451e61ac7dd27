using System;
using System.Collections.Generic;
using System.Configuration;
using System.Windows.Forms;
using ShotPut_Pro_5;
using Xunit;
using Settings = ShotPut_Pro_5.Properties.Settings;

namespace Tests
{
    /// <summary>
    /// Jobs A7 (preferences) and A8 (the Email page's code check). Every setting is put back, and
    /// saved again, when a test ends.
    /// </summary>
    public class PreferenceTests : IDisposable
    {
        readonly Dictionary<string, object> saved = new Dictionary<string, object>();

        public PreferenceTests()
        {
            foreach (SettingsProperty property in Settings.Default.Properties)
                saved[property.Name] = Settings.Default[property.Name];
        }

        public void Dispose()
        {
            foreach (KeyValuePair<string, object> setting in saved)
                Settings.Default[setting.Key] = setting.Value;
            Settings.Default.Save();
        }

        static T Find<T>(Control root, string name) where T : Control
        {
            return (T)root.Controls.Find(name, true)[0];
        }

        /// <summary>
        /// A wrong code leaves the number unverified, the code sent verifies it; a port too large
        /// for Int32 leaves the stored port as it was.
        /// </summary>
        [Fact]
        public void EmailPageChecksTheCodeAndKeepsTheLastValidPort()
        {
            Settings.Default.EmailAccountPort = 2525;
            Settings.Default.VerificationCode = "123456";
            Settings.Default.CellNumberVerified = false;
            using (Form form = new Form())
            {
                SPPreferenceEmail page = new SPPreferenceEmail();
                form.Controls.Add(page);
                form.Show();
                page.LoadInterface();

                Find<TextBox>(page, "textBoxVerification").Text = "654321";
                Assert.False(Settings.Default.CellNumberVerified);
                Find<TextBox>(page, "textBoxVerification").Text = "123456";
                Assert.True(Settings.Default.CellNumberVerified);

                Find<TextBox>(page, "textBoxPort").Text = "99999999999";
                page.SavePreferences();
                Assert.Equal(2525, Settings.Default.EmailAccountPort);
            }
        }
    }
}
