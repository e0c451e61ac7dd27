// Stand-in for Microsoft Outlook, the host program that PriteNor's MailUtility reaches by the
// ProgId "Outlook.Application" (Microsoft.VisualBasic's CreateObject finds this class under Mono).
// It implements the interop types of PriteNor's OUTLOOK.cs that MailUtility calls, and is compiled
// into PriteNor because those embedded types cannot be seen from another assembly. Send keeps each
// message as a text file in the folder SentItemsFolder instead of handing it to a mail server.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.Office.Interop.Outlook;

namespace OutlookStandIn
{
    [ProgId("Outlook.Application")]
    public class OutlookApplication : Application
    {
        /// <summary>
        /// Outlook/Sent Items in the user's local application data folder.
        /// </summary>
        public static string SentItemsFolder
        {
            get
            {
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                    "Outlook", "Sent Items");
            }
        }

        public object CreateItem(OlItemType ItemType)
        {
            if (ItemType != OlItemType.olMailItem)
                throw new COMException("Only mail items can be made.");
            return new OutlookMailItem();
        }
    }

    class OutlookMailItem : MailItem
    {
        readonly OutlookList recipients = new OutlookList();
        readonly OutlookList attachments = new OutlookList();

        public string Subject { get; set; } = "";
        public string Body { get; set; } = "";
        public Recipients Recipients { get { return recipients; } }
        public Attachments Attachments { get { return attachments; } }

        public void Send()
        {
            if (recipients.Names.Count == 0)
                throw new COMException("Outlook does not recognize one or more names.");

            StringBuilder text = new StringBuilder();
            text.Append("To: " + string.Join("; ", recipients.Names) + "\r\n");
            text.Append("Subject: " + Subject + "\r\n");
            foreach (string path in attachments.Names)
                text.Append("Attachment: " + Path.GetFileName(path) + " (" + new FileInfo(path).Length + " bytes)\r\n");
            text.Append("\r\n" + Body + "\r\n");

            Directory.CreateDirectory(OutlookApplication.SentItemsFolder);
            string name = DateTime.Now.ToString("yyyyMMdd-HHmmss-fff") + "-" + Guid.NewGuid().ToString("N").Substring(0, 8) + ".txt";
            File.WriteAllText(Path.Combine(OutlookApplication.SentItemsFolder, name), text.ToString());
        }
    }

    /// <summary>
    /// The recipients or the attachments of one item: the names or paths added to it.
    /// </summary>
    class OutlookList : Recipients, Attachments, Recipient, Attachment
    {
        public readonly List<string> Names = new List<string>();
        string lastAdded = "";

        public Recipient Add(string Name)
        {
            Names.Add(Name);
            lastAdded = Name;
            return this;
        }

        public Attachment Add(object Source, object Type, object Position, object DisplayName)
        {
            if (!File.Exists((string)Source))
                throw new COMException("Cannot find this file: " + Source);
            Names.Add((string)Source);
            return this;
        }

        /// <summary>
        /// An address book here knows every name that has the form of an email address.
        /// </summary>
        public bool Resolve()
        {
            int at = lastAdded.IndexOf('@');
            return at > 0 && at < lastAdded.Length - 1;
        }

        public IEnumerator GetEnumerator()
        {
            return Names.GetEnumerator();
        }
    }
}
