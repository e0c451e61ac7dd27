using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using OutlookStandIn;
using PriteNor;
using Xunit;

namespace Tests
{
    /// <summary>
    /// An SMTP server on 127.0.0.1 that accepts every message and keeps what the client sent.
    /// </summary>
    class SmtpSink : IDisposable
    {
        /// <summary>
        /// Port 0 lets the OS choose a free port, which is read back after Start.
        /// </summary>
        readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        readonly List<string> lines = new List<string>();
        public readonly int Port;

        public SmtpSink()
        {
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            // A background thread, so a blocked accept cannot keep the test process alive.
            new Thread(Serve) { IsBackground = true }.Start();
        }

        void Serve()
        {
            // Stopping the listener makes AcceptTcpClient throw, and the empty catch lets the
            // thread end quietly; any other error ends it the same way.
            try
            {
                // Serves one client at a time, one after another, until the listener stops.
                while (true)
                {
                    using (TcpClient client = listener.AcceptTcpClient())
                    {
                        StreamReader reader = new StreamReader(client.GetStream());
                        // SMTP lines end in CRLF, and AutoFlush sends each reply at once.
                        StreamWriter writer = new StreamWriter(client.GetStream()) { NewLine = "\r\n", AutoFlush = true };
                        // True while the message body is coming in.
                        bool data = false;
                        string line;
                        writer.WriteLine("220 sink");
                        while ((line = reader.ReadLine()) != null)
                        {
                            // Locked because Text reads the list from the test's thread.
                            lock (lines) lines.Add(line);
                            if (data)
                            {
                                // A line holding only "." ends the body and gets 250; body lines
                                // get no reply.
                                data = line != ".";
                                if (!data) writer.WriteLine("250 kept");
                                continue;
                            }
                            // DATA gets 354 and switches to body mode. Every other command, QUIT
                            // included, gets 250, and QUIT then closes the connection.
                            data = line.StartsWith("DATA", StringComparison.OrdinalIgnoreCase);
                            writer.WriteLine(data ? "354 go on" : "250 ok");
                            if (line.StartsWith("QUIT", StringComparison.OrdinalIgnoreCase)) break;
                        }
                    }
                }
            }
            catch (Exception) { }
        }

        public string Text
        {
            // Lines are joined with \n; tests only search the result with Contains.
            get { lock (lines) return string.Join("\n", lines); }
        }

        public void Dispose()
        {
            listener.Stop();
        }
    }

    /// <summary>
    /// Email through SMTP or Outlook, and text messages through the carrier's gateway.
    /// </summary>
    public class MailTests
    {
        /// <summary>
        /// Points the mailer at the sink's loopback port with a fixed sender, subject and body;
        /// callers add the receivers.
        /// </summary>
        static MailUtility Mailer(SmtpSink sink)
        {
            MailUtility mailer = new MailUtility();
            mailer.Sender = "offload@example.com";
            mailer.SMTP = "127.0.0.1";
            mailer.Port = sink.Port;
            mailer.Subject = "Offload done";
            mailer.Body = "All files verified.";
            return mailer;
        }

        [Fact]
        public void EmailWithAnAttachmentReachesTheSmtpServer()
        {
            string log = Path.Combine(Path.GetTempPath(), "offload" + Guid.NewGuid().ToString("N") + ".txt");
            File.WriteAllText(log, "log text");
            using (SmtpSink sink = new SmtpSink())
            {
                MailUtility mailer = Mailer(sink);
                mailer.Receivers.Add("producer@example.com");
                mailer.Attachments.Add(log);

                Assert.True(mailer.SendEmail());
                Assert.Contains("MAIL FROM:<offload@example.com>", sink.Text);
                Assert.Contains("RCPT TO:<producer@example.com>", sink.Text);
                Assert.Contains("Subject: Offload done", sink.Text);
                Assert.Contains("All files verified.", sink.Text);
                Assert.Contains(Path.GetFileName(log), sink.Text);
                // The attachment must appear both by its file name and as the base64 of its bytes.
                Assert.Contains(Convert.ToBase64String(File.ReadAllBytes(log)), sink.Text);
            }
            File.Delete(log);
            // Nothing listens on loopback port 1, so the send is expected to fail with false.
            Assert.False(new MailUtility { Sender = "a@example.com", SMTP = "127.0.0.1", Port = 1 }.SendEmail());
        }

        [Fact]
        public void OutlookKeepsTheSentMessage()
        {
            // The GUID in the subject makes the saved message unique, so Single finds exactly this
            // test's file.
            MailUtility mailer = new MailUtility { UseOutlook = true, Subject = "Outlook test " + Guid.NewGuid(), Body = "body" };
            mailer.Receivers.Add("producer@example.com");
            Assert.True(mailer.SendEmail());

            string sent = Directory.GetFiles(OutlookApplication.SentItemsFolder)
                .Single(f => File.ReadAllText(f).Contains(mailer.Subject));
            Assert.Contains("To: producer@example.com", File.ReadAllText(sent));
            File.Delete(sent);
            // With a bare word as the receiver, SendEmail must return false.
            mailer.Receivers[0] = "nobody";
            Assert.False(mailer.SendEmail());
        }

        [Fact]
        public void TextGoesToTheNumberAtTheCarriersGateway()
        {
            SMSUtility utility = new SMSUtility();
            Assert.Equal("United States", utility.Countries()["US"]);
            ArrayList verizon = (ArrayList)utility.Carriers("US")["VERIZON"];
            Assert.Equal("Verizon", verizon[0]);
            // An unknown country code gives an empty table rather than null.
            Assert.Empty(utility.Carriers("XX"));
            Assert.Matches("^[0-9]{6}$", utility.GenerateVerificationCode());

            using (SmtpSink sink = new SmtpSink())
            {
                utility.CountryCode = "US";
                utility.CarrierCode = "VERIZON";
                utility.ReceiverNumber = "5551234567";
                // Message is the configured MailUtility that carries the text through the sink.
                utility.Message = Mailer(sink);
                // Only a test message goes to a number that is not verified.
                Assert.False(utility.SendMessage());
                // No RCPT line reached the sink, so the refusal came before any recipient was
                // sent.
                Assert.DoesNotContain("RCPT", sink.Text);
                utility.IsTest = true;
                Assert.True(utility.SendMessage());
                // The recipient is the number at the carrier's gateway domain, which is the second
                // entry in the carrier's row.
                Assert.Contains("RCPT TO:<5551234567@" + verizon[1] + ">", sink.Text);
                // A carrier code that the country's table does not list makes the send fail.
                utility.CarrierCode = "BELL";
                Assert.False(utility.SendMessage());
            }
        }
    }
}
