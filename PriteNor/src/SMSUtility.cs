using System;

using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;


namespace PriteNor
{
    /// <summary>
    /// Text messages sent as email to the carrier's email-to-text gateway (number@gateway). The
    /// countries and carriers come from SMSCarriers.xml beside the program. Message is a
    /// MailUtility set up with the account, subject and body; SendMessage addresses and sends it.
    /// </summary>
    public class SMSUtility
    {
        public const string CarriersFileName = "SMSCarriers.xml";

        public string CountryCode { get; set; } = "";
        public string CarrierCode { get; set; } = "";
        public string ReceiverNumber { get; set; } = "";
        /// <summary>
        /// A verification message, which may go to a number not verified yet.
        /// </summary>
        public bool IsTest { get; set; }
        public bool NumberVerified { get; set; }
        public MailUtility Message { get; set; }

        private static readonly Random random = new Random();


        /// <summary>
        /// Country code to country name, in the file's order.
        /// </summary>
        public Dictionary<string, object> Countries()
        {
            Dictionary<string, object> countries = new Dictionary<string, object>();

            foreach (XmlNode country in CarriersDocument().SelectNodes("/Countries/Country"))
                countries.Add(country.Attributes["Code"].Value, country.Attributes["Name"].Value);
            return countries;
        }


        /// <summary>
        /// Carrier code to an ArrayList of the carrier's name and its gateway domain; empty for
        /// an unknown country.
        /// </summary>
        public Dictionary<string, object> Carriers(string countryCode)
        {
            Dictionary<string, object> carriers = new Dictionary<string, object>();

            foreach (XmlNode country in CarriersDocument().SelectNodes("/Countries/Country"))
            {
                if (!country.Attributes["Code"].Value.Equals(countryCode))
                    continue;
                foreach (XmlNode carrier in country.SelectNodes("Carrier"))
                {
                    carriers.Add(carrier.Attributes["Code"].Value,
                        new ArrayList { carrier.Attributes["Name"].Value, carrier.Attributes["Gateway"].Value });
                }
            }
            return carriers;
        }


        /// <summary>
        /// Six random digits.
        /// </summary>
        public string GenerateVerificationCode()
        {
            lock (random)
            {
                return random.Next(0, 1000000).ToString("000000");
            }
        }


        /// <summary>
        /// The address the message goes to, or "" when the number is empty or the country has no
        /// such carrier.
        /// </summary>
        private string ReceiverAddress()
        {
            Dictionary<string, object> carriers = Carriers(CountryCode);

            if (ReceiverNumber.Equals("") || !carriers.ContainsKey(CarrierCode))
                return "";
            return ReceiverNumber + "@" + (string)((ArrayList)carriers[CarrierCode])[1];
        }


        /// <summary>
        /// Sends Message to the receiver's gateway address. Only a test message goes to a number
        /// that is not verified.
        /// </summary>
        public bool SendMessage()
        {
            string address = ReceiverAddress();

            if (Message == null || address.Equals("") || !(IsTest || NumberVerified))
                return false;

            Message.Receivers.Clear();
            Message.Receivers.Add(address);
            return Message.SendEmail();
        }


        private static XmlDocument CarriersDocument()
        {
            XmlDocument document = new XmlDocument();
            document.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, CarriersFileName));
            return document;
        }
    }
}
