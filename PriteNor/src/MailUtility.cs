using System;

using System.Collections.Generic;
using System.Net;
using System.Net.Mail;
using Microsoft.VisualBasic;
using Outlook = Microsoft.Office.Interop.Outlook;


namespace PriteNor
{
    /// <summary>
    /// One email message: set the members, then SendEmail. It goes through the SMTP server at SMTP
    /// and Port, or, when UseOutlook, through the Outlook installed on this computer, which sends
    /// from its own account (Sender, SMTP, Port, Username and Password are then not used).
    /// </summary>
    public class MailUtility
    {
        public string Sender { get; set; } = "";
        public List<string> Receivers { get; } = new List<string>();
        public string Subject { get; set; } = "";
        public string Body { get; set; } = "";
        /// <summary>
        /// Paths of the files sent with the message.
        /// </summary>
        public List<string> Attachments { get; } = new List<string>();

        public bool UseOutlook { get; set; }
        public string SMTP { get; set; } = "";
        public int Port { get; set; } = 25;
        public string Username { get; set; } = "";
        public string Password { get; set; } = "";


        /// <summary>
        /// False when the message could not be handed to the server or to Outlook.
        /// </summary>
        public bool SendEmail()
        {
            try
            {
                if (UseOutlook)
                    SendThroughOutlook();
                else
                    SendThroughSMTP();
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }


        /// <summary>
        /// With a username the login goes over an encrypted connection (STARTTLS), as mail
        /// servers require; without one the message is sent in the clear.
        /// </summary>
        private void SendThroughSMTP()
        {
            using (MailMessage message = new MailMessage())
            using (SmtpClient client = new SmtpClient(SMTP, Port))
            {
                message.From = new MailAddress(Sender);
                foreach (string receiver in Receivers)
                    message.To.Add(receiver);
                message.Subject = Subject;
                message.Body = Body;
                foreach (string path in Attachments)
                    message.Attachments.Add(new Attachment(path));

                if (!Username.Equals(""))
                {
                    client.EnableSsl = true;
                    client.Credentials = new NetworkCredential(Username, Password);
                }
                client.Send(message);
            }
        }


        private void SendThroughOutlook()
        {
            Outlook.Application outlook = (Outlook.Application)Interaction.CreateObject("Outlook.Application");
            Outlook.MailItem mail = (Outlook.MailItem)outlook.CreateItem(Outlook.OlItemType.olMailItem);

            mail.Subject = Subject;
            mail.Body = Body;
            foreach (string receiver in Receivers)
            {
                if (!mail.Recipients.Add(receiver).Resolve())
                    throw new ArgumentException("Outlook does not know the address " + receiver);
            }
            foreach (string path in Attachments)
                mail.Attachments.Add(path, Type.Missing, Type.Missing, Type.Missing);
            mail.Send();
        }
    }
}
