using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using PriteNor;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Under Xvfb: the licensing stand-in refuses and the demo server cannot be reached.
    /// Under Mono, Application.Exit (Cancel) closes every open form of the process, so tests that
    /// show forms share this collection and do not run beside it.
    /// </summary>
    [Collection("Windows Forms")]
    public class PriteNorActivationTests
    {
        // The text a message box or window shows; Mono's message box keeps it in msgbox_text.
        static string TextOf(Form form)
        {
            FieldInfo field = form.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
            if (field != null)
            {
                return (string)field.GetValue(form);
            }
            return string.Join(" ", form.Controls.Cast<Control>().Select(control => control.Text));
        }

        [Fact]
        public void DemoAndActivateAreRefusedAndCancelEndsTheDialog()
        {
            List<string> shown = new List<string>();
            ActivationOptions dialog = null;
            Exception error = null;
            Thread ui = new Thread(() =>
            {
                try
                {
                    dialog = new ActivationOptions(TelveNor.SHOTPUT_PRO, false);
                    string[] choices = { "radioButtonDemoMode", "radioButtonAutoActivate", "cancelButton" };
                    int step = 0;
                    // Mono does not fire a timer again while its tick is still running, so one timer
                    // makes the choices and another closes each window a choice opens.
                    System.Windows.Forms.Timer chooser = new System.Windows.Forms.Timer();
                    System.Windows.Forms.Timer closer = new System.Windows.Forms.Timer();
                    chooser.Interval = closer.Interval = 300;
                    chooser.Tick += (sender, e) =>
                    {
                        if (step < choices.Length)
                        {
                            string choice = choices[step++];
                            if (choice.StartsWith("radio"))
                            {
                                ((RadioButton)dialog.Controls.Find(choice, true)[0]).Checked = true;
                                choice = "buttonNext";
                            }
                            ((Button)dialog.Controls.Find(choice, true)[0]).PerformClick();
                        }
                    };
                    closer.Tick += (sender, e) =>
                    {
                        foreach (Form opened in Application.OpenForms.Cast<Form>().Where(form => form != dialog && form.Visible).ToList())
                        {
                            shown.Add(TextOf(opened));
                            opened.Close();
                        }
                    };
                    chooser.Start();
                    closer.Start();
                    dialog.ShowDialog();
                    chooser.Stop();
                    closer.Stop();
                }
                catch (Exception e)
                {
                    error = e;
                }
            });
            ui.SetApartmentState(ApartmentState.STA);
            ui.Start();
            Assert.True(ui.Join(60000));
            Assert.Null(error);
            Assert.Equal(2, shown.Count);
            Assert.Contains("No internet connection detected", shown[0]);
            Assert.Contains("ShotPut Pro cannot be activated", shown[1]);
            Assert.Equal(LaunchOptions.LAUNCH_AUTO_ACTIVATE, dialog.Option);
            Assert.False(dialog.LaunchAsDemo);
            Assert.False(dialog.LaunchAsFull);
            Assert.False(dialog.ProductIsAlreadyActivated());
            Assert.Equal("", dialog.GetSerialNumber());
            Assert.Equal(0, new DemoDatabaseInterface(TelveNor.SHOTPUT_PRO).RemainingDemosAllowed());
        }
    }
}
