/*
 * Backs the email and SMS notification preferences panel. Most email fields and the two "after
 * offload" checkboxes are bound to Properties.Settings.Default and write through as they change,
 * so this code reads those settings directly. It handles the port, the country and carrier lists
 * and phone-number verification. LoadInterface must run first: it fills the country list, which
 * fills the carrier list, and sets formLoading so restoring saved values does not clear
 * verification. Verification sends a generated code through SMSUtility using a MailUtility built
 * from the email settings and stores it. Typing the matching digits marks the number verified, and
 * changing the number, country or carrier clears that state.
 */
using PriteNor;
using System;
using System.Collections.Generic;
using System.Collections;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace ShotPut_Pro_5
{
    public partial class SPPreferenceEmail : UserControl, SPPreferenceInterface
    {
        /// <summary>
        /// True only while LoadInterface runs. Several handlers check it so that restoring saved
        /// selections does not call InvalidateCellNumber and wipe a verified number.
        /// </summary>
        private bool formLoading;
        public SPPreferenceEmail()
        {
            InitializeComponent();
        }

        public void LoadInterface()
        {
            // Set before any control is touched, because assigning Text, DataSource, SelectedValue
            // or SelectedItem below raises the handlers that check this flag.
            formLoading = true;
            string countryCode, carrierCode;
            countryCode = Properties.Settings.Default.TextMessageCountryCode;
            carrierCode = Properties.Settings.Default.TextMessageCarrierCode;

            // email stuff
            textBoxPort.Text = Properties.Settings.Default.EmailAccountPort.ToString();
            // Only the Outlook radio button is bound, so the other button is checked by hand when
            // Outlook is off; checking it unchecks its sibling in the same group box.
            if(!Properties.Settings.Default.EmailUsingOutlook)
            {
                radioButtonCustom.Checked = true;
            }

            SMSUtility utility;
            utility = new SMSUtility();
            // Items are KeyValuePair<string, object> entries: the value is displayed and the key
            // is used as the country code, which comboBoxCountry_SelectedIndexChanged reads back
            // by casting SelectedItem.
            comboBoxCountry.DataSource = new BindingSource(utility.Countries(), null);
            comboBoxCountry.DisplayMember = "Value";
            comboBoxCountry.ValueMember = "Key";

            if (!countryCode.Equals(""))
            {
                comboBoxCountry.SelectedValue = countryCode;
                // Called directly so the carrier list is rebuilt for the saved country even if
                // assigning SelectedValue raised no change event.
                comboBoxCountry_SelectedIndexChanged(this, null);
            }

            if (!carrierCode.Equals(""))
            {
                CarrierItem defCarrier;

                defCarrier = null;
                // Linear search by carrier key, because carrier items are plain objects added
                // without a ValueMember.
                foreach (CarrierItem carrier in comboBoxCarrier.Items)
                {
                    if (carrier.key.Equals(carrierCode))
                    {
                        defCarrier = carrier;
                        break;
                    }
                }
                comboBoxCarrier.SelectedItem = defCarrier;
            }

            // A saved verified flag puts the stored code back in the verification box; otherwise
            // the box and label are reset without clearing the stored code.
            if (Properties.Settings.Default.CellNumberVerified)
            {
                ValidateCellNumber();
            }
            else
            {
                labelVerificationStatus.Text = "Your phone number is NOT verified.";
                textBoxVerification.Text = "";
            }
            formLoading = false;
        }
     
        /// <summary>
        /// Only the port needs saving here, since the bound fields already wrote their values into
        /// the settings as they changed.
        /// </summary>
        public void SavePreferences()
        {
            int port;
            // An empty box, or a number too large for Int32, leaves the stored port unchanged.
            if(Int32.TryParse(textBoxPort.Text, out port))
            {
                Properties.Settings.Default.EmailAccountPort = port;
            }
        }

        /// <summary>
        /// Reads every value from the settings rather than the controls, which works because the
        /// bindings update the settings on each property change.
        /// </summary>
        private void testEmailButton_Click(object sender, EventArgs e)
        {
            MailUtility mailer;
            bool sent;

            mailer = new MailUtility();
            mailer.Sender = Properties.Settings.Default.EmailSender;
            mailer.Receivers.Add(Properties.Settings.Default.EmailRecipient);
            mailer.Subject = "ShotPut Pro Test Email";
            mailer.Body = "This is a test email from ShotPut Pro. If you received this, " +
                "then your settings are set up properly.";

            mailer.UseOutlook = Properties.Settings.Default.EmailUsingOutlook;
            mailer.SMTP = Properties.Settings.Default.SMTPAddress;
            mailer.Port = Properties.Settings.Default.EmailAccountPort;
            mailer.Username = Properties.Settings.Default.EmailAccountUsername;
            mailer.Password = Properties.Settings.Default.EmailAccountPassword;

            sent = mailer.SendEmail();

            if(!sent)
            {
                MessageBox.Show("The email could not be sent. Please check your settings and try again",
                    "Could Not Send");
            }
            else
            {
                MessageBox.Show("The test email has been sent. Please check your inbox to confirm delivery.",
                    "Email Sent");
            }
        }      

        /// <summary>
        /// Strips every non-digit and writes the result back, e.g. "25a" becomes "25". A value too
        /// large for Int32 fails TryParse and leaves the stored port as it was.
        /// </summary>
        private void textBoxPort_TextChanged(object sender, EventArgs e)
        {
            string newStr;
            int port;
            newStr = textBoxPort.Text;
            newStr = Regex.Replace(newStr, @"[^0-9]", "");

            textBoxPort.Text = newStr;
            if (Int32.TryParse(newStr, out port))
            {
                Properties.Settings.Default.EmailAccountPort = port;
            }
        }

        /// <summary>
        /// Invalidates any verification first, then stores the country key and rebuilds the carrier
        /// list. Each carrier value is an ArrayList whose first element becomes the display name.
        /// Clearing Items drops the carrier selection, while the stored carrier code is only
        /// replaced when a carrier is chosen.
        /// </summary>
        private void comboBoxCountry_SelectedIndexChanged(object sender, EventArgs e)
        {
            string key;
            SMSUtility utility;
            Dictionary<string, object> carriers;
            ArrayList carrierInfo;
            if(!formLoading)
            {
                InvalidateCellNumber();
            }
            key = ((KeyValuePair<string, object>)comboBoxCountry.SelectedItem).Key;
            utility = new SMSUtility();
            Properties.Settings.Default.TextMessageCountryCode = key;

            carriers = utility.Carriers(key);
            comboBoxCarrier.Items.Clear();
            foreach (KeyValuePair<string, object> carrier in carriers)
            {
                carrierInfo = (ArrayList)carrier.Value;
                comboBoxCarrier.Items.Add(new CarrierItem(carrier.Key,
                    (string)carrierInfo[0]));
            }

            
        }

        /// <summary>
        /// Stores the chosen carrier's key, and a user change here also clears verification.
        /// </summary>
        private void comboBoxCarrier_SelectedIndexChanged(object sender, EventArgs e)
        {
            string carrier;
            if(!formLoading)
            {
                InvalidateCellNumber();
            }
            
            carrier = ((CarrierItem)comboBoxCarrier.SelectedItem).key;

            Properties.Settings.Default.TextMessageCarrierCode = carrier;
        }

        private void buttonVerificationCode_Click(object sender, EventArgs e)
        {
            bool go;
            SMSUtility utility;
            string code;
            MailUtility mailer;

            go = true;

            // When Outlook is not used, both a sender and an SMTP address are required. When
            // Outlook is used, neither setting is checked.
            if (Properties.Settings.Default.EmailSender.Equals("") &&
                !Properties.Settings.Default.EmailUsingOutlook)
            {
                go = false;
            }

            if (Properties.Settings.Default.SMTPAddress.Equals("") &&
                    !Properties.Settings.Default.EmailUsingOutlook)
            {
                go = false;
            }

            if (!go)
            {
                MessageBox.Show("You must have a valid email account set up in order to send text messages. " +
                    "Please configure a working email account, then set up SMS alerts.", "Need Valid Email Account");

                return;
            }

            // build SMSUtility from settings
            utility = new SMSUtility();
            utility.CountryCode = Properties.Settings.Default.TextMessageCountryCode;
            utility.CarrierCode = Properties.Settings.Default.TextMessageCarrierCode;
            utility.IsTest = true;
            utility.NumberVerified = false;

            // The number comes from the settings, which textBoxCellNumber_TextChanged keeps up to
            // date outside of loading.
            utility.ReceiverNumber = Properties.Settings.Default.CellPhoneNumber;

            // make code
            code = utility.GenerateVerificationCode();

            // make mailer
            mailer = new MailUtility();
            mailer.Sender = Properties.Settings.Default.EmailSender;
            mailer.UseOutlook = Properties.Settings.Default.EmailUsingOutlook;
            mailer.SMTP = Properties.Settings.Default.SMTPAddress;
            mailer.Port = Properties.Settings.Default.EmailAccountPort;
            mailer.Username = Properties.Settings.Default.EmailAccountUsername;
            mailer.Password = Properties.Settings.Default.EmailAccountPassword;

            // set up body
            mailer.Subject = "SPP Msg";
            mailer.Body = "Your verification code is " + code;

            // The text is delivered through this mailer, so it shares the email account settings
            // set just above.
            utility.Message = mailer;

            if (utility.SendMessage())
            {
                // InvalidateCellNumber clears VerificationCode, so the new code must be stored
                // after it. Reversing these two steps would erase the code just sent.
                InvalidateCellNumber();

                Properties.Settings.Default.VerificationCode = code;


                MessageBox.Show("Your verification code has been sent. " +
                    "Please enter the code in the box labeled \"Verifcation Code\" " +
                    "to start receiving texts about completed offloads.", 
                    "Verification Code Sent");
            }
            else // problem sending SMS, likely
            {
                MessageBox.Show("The message was unable to be sent. " +
                    "Please check your email and SMS settings, and then try again.",
                    "Could Not Send SMS");
            }
        }

        /// <summary>
        /// Resets the verified flag, the stored code, the entry box and the status label together
        /// so they stay consistent.
        /// </summary>
        private void InvalidateCellNumber()
        {
            Properties.Settings.Default.CellNumberVerified = false;
            Properties.Settings.Default.VerificationCode = "";
            textBoxVerification.Text = "";
            labelVerificationStatus.Text = "Your phone number is NOT verified.";
        }

        /// <summary>
        /// Called only from LoadInterface, to show the saved verified state again.
        /// </summary>
        private void ValidateCellNumber()
        {
            Properties.Settings.Default.CellNumberVerified = true;
            labelVerificationStatus.Text = "Your phone number has been verified.";
            textBoxVerification.Text = Properties.Settings.Default.VerificationCode;
        }

        /// <summary>
        /// Non-digits are removed as with the port. An empty stored code never counts as a match,
        /// so an empty box cannot verify. A mismatch leaves the current flag unchanged.
        /// </summary>
        private void textBoxVerification_TextChanged(object sender, EventArgs e)
        {
            string newStr;
            newStr = textBoxVerification.Text;
            newStr = Regex.Replace(newStr, @"[^0-9]", "");

            textBoxVerification.Text = newStr;

            if(!Properties.Settings.Default.VerificationCode.Equals("") &&
                newStr.Equals(Properties.Settings.Default.VerificationCode))
            {
                Properties.Settings.Default.CellNumberVerified = true;
                labelVerificationStatus.Text = "Your phone number has been verified.";
            }

        }

        /// <summary>
        /// Digits only, e.g. "(555) 123" becomes "555123". Any user edit clears verification, so a
        /// new code must be sent and entered again.
        /// </summary>
        private void textBoxCellNumber_TextChanged(object sender, EventArgs e)
        {
            string newStr;
            newStr = textBoxCellNumber.Text;
            newStr = Regex.Replace(newStr, @"[^0-9]", "");

            textBoxCellNumber.Text = newStr;

            if (!formLoading)
            {
                Properties.Settings.Default.CellPhoneNumber = newStr; // we have to set this separately because binding has to "walk" through country and carrier codes.
                InvalidateCellNumber();
            }
        }

        /// <summary>
        /// Carrier entry for comboBoxCarrier. Its ToString returns the display name, which the
        /// combo box shows, while key holds the carrier code saved to settings.
        /// </summary>
        private class CarrierItem
        {
            public string key;
            public string value;

            public CarrierItem(string key, string value)
            {
                this.key = key;
                this.value = value;
            }

            public override string ToString()
            {
                return value;
            }
        }
    }
}
