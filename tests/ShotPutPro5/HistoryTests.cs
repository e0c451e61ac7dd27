using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using GalveVio;
using ShotPut_Pro_5;
using Xunit;

namespace Tests
{
    /// <summary>
    /// After an offload, and the offload history, on the queue tests' card and preset.
    /// </summary>
    public partial class QueueTests
    {
        /// <summary>
        /// The ended offload is saved and reloaded by the row's ID with its files and both copies;
        /// each destination gets its four logs, naming only itself, in their own folder, and a
        /// checksum file with one line per file relative to the copied folder; the email carries
        /// one log of each format, and the text goes to the verified number's gateway.
        /// </summary>
        [Fact]
        public void EndedOffloadIsSavedLoggedBesideEachCopyAndMailed()
        {
            foreach (string name in new[] { "AutoSaveLogs", "TXTLog", "CSVLog", "XMLLog", "HTMLLog", "SaveLogsWithOffload", "SaveLogInOwnFolder",
                "SaveChecksumFile", "AppendNotes", "DetailedLogging", "SendEmailAfterOffload", "AttachLogsToEmail", "SendTextAfterOffload", "CellNumberVerified" })
                settings[name] = true;
            settings.VerificationOptionIndex = 0;
            settings.SaveDetailsAboutAllDestinations = false;
            settings.Notes = "Roll 7";
            settings.CellPhoneNumber = "5551234567";
            settings.TextMessageCountryCode = "US";
            settings.TextMessageCarrierCode = "VERIZON";
            using (SmtpSink sink = MailSink())
            {
                SPMainQueueControl item = form.QueueSources(new List<string> { card });
                RunToEnd(form, item);

                SPLoggableOffloadInstance saved = SPOffloadDatabase.SharedInstance().LoadInstance(item.LoggableInstance.ID);
                Assert.Equal(card, saved.Sources.Single().Path);
                Assert.Equal("Roll 7", saved.Notes);
                List<SPLoggableOffloadSource> files = SPLoggableOffloadSource.AllFileNodesForNode(saved.Sources[0]);
                Assert.Equal(item.AllFiles.Select(file => file.SourceChecksumValue), files.Select(file => file.Checksum));
                Assert.All(files, file => Assert.Equal(new[] { file.Checksum, file.Checksum }, file.Destinations.Select(copy => copy.Checksum)));
                string[] folders = { Path.Combine(dir, "destA", "Shoot007"), Path.Combine(dir, "destB", "Shoot007") };
                Assert.Equal(folders, saved.Destinations.Keys);

                for (int i = 0; i < 2; i++)
                {
                    string logs = Path.Combine(folders[i], "ShotPut Pro Logs");
                    Assert.Equal(new[] { ".csv", ".html", ".txt", ".xml" }, Directory.GetFiles(logs).Select(Path.GetExtension).OrderBy(ending => ending));
                    string text = File.ReadAllText(Path.Combine(logs, "Offload Log - Card.txt"));
                    Assert.Contains(folders[i], text);
                    Assert.DoesNotContain(folders[1 - i], text);
                    Assert.Contains("Notes: Roll 7", text);
                    string[] lines = File.ReadAllLines(Path.Combine(folders[i], "Card", "Checksums for Card.md5")).Where(line => line != "" && !line.StartsWith("#")).ToArray();
                    Assert.Equal(item.AllFiles.Select(file => file.SourceChecksumValue + "  " + file.FullPath.Substring(card.Length + 1).Replace('/', '\\')), lines);
                }
                Assert.Equal(4, sink.Text.Split('\n').Count(line => line.Contains("filename=\"Offload Log - Card.")));
                Assert.Contains("RCPT TO:<crew@example.com>", sink.Text);
                Assert.Contains("RCPT TO:<5551234567@", sink.Text);
            }
        }

        /// <summary>
        /// A local SMTP sink, the one the email after an offload goes to.
        /// </summary>
        SmtpSink MailSink()
        {
            SmtpSink sink = new SmtpSink();
            settings.SMTPAddress = "127.0.0.1";
            settings.EmailAccountPort = sink.Port;
            settings.EmailSender = "spp@example.com";
            settings.EmailRecipient = "crew@example.com";
            return sink;
        }

        /// <summary>
        /// Logs that are not saved are written to the temporary folder for the email: one of each
        /// chosen format is attached.
        /// </summary>
        [Fact]
        public void LogsNotSavedAreStillAttached()
        {
            settings.AutoSaveLogs = false;
            settings.TXTLog = settings.CSVLog = settings.XMLLog = settings.HTMLLog = settings.SendEmailAfterOffload = settings.AttachLogsToEmail = true;
            using (SmtpSink sink = MailSink())
            {
                RunToEnd(form, form.QueueSources(new List<string> { card }));
                Assert.Equal(4, sink.Text.Split('\n').Count(line => line.Contains("filename=\"Offload Log - Card")));
            }
            foreach (string log in Directory.GetFiles(Path.GetTempPath(), "Offload Log - Card*"))
                File.Delete(log);
        }

        /// <summary>
        /// With one destination's folder name taken by a file, the other destination still gets
        /// its log and checksum file, and the next row starts.
        /// </summary>
        [Fact]
        public void UnwritableDestinationStopsNeitherTheOtherLogsNorTheQueue()
        {
            settings.AutoSaveLogs = settings.TXTLog = settings.SaveLogsWithOffload = settings.SaveChecksumFile = true;
            settings.SaveLogInOwnFolder = false;
            settings.VerificationOptionIndex = 0;
            File.WriteAllText(Path.Combine(dir, "destB", "Shoot007"), "");
            SPMainQueueControl first = form.QueueSources(new List<string> { card });
            SPMainQueueControl next = form.QueueSources(new List<string> { card });
            RunToEnd(form, first);
            Assert.NotEqual(ReplicationStatus.IN_QUEUE, next.StatusValue);
            RunToEnd(form, next);
            Assert.True(File.Exists(Path.Combine(dir, "destA", "Shoot007", "Offload Log - Card.txt")));
            Assert.True(File.Exists(Path.Combine(dir, "destA", "Shoot007", "Card", "Checksums for Card.md5")));
        }

        /// <summary>
        /// With notes, the HTML log's Buffer Size value is a plain cell, and every table is closed.
        /// </summary>
        [Fact]
        public void HtmlLogWithNotesKeepsBufferSizeAValueAndClosesItsTables()
        {
            settings.AutoSaveLogs = settings.HTMLLog = settings.AppendNotes = true;
            settings.SaveLogsWithOffload = false;
            settings.CustomLogSaveLocation = Path.Combine(dir, "logs");
            RunToEnd(form, form.QueueSources(new List<string> { card }));

            string html = File.ReadAllText(Path.Combine(dir, "logs", "Offload Log - Card.html"));
            Assert.Contains("<TD CLASS=\"summaryHeader\">Buffer Size</TD><TD>" + settings.BufferSize + "</TD>", html);
            Assert.Equal(Regex.Matches(html, "<TABLE>").Count, Regex.Matches(html, "</TABLE>").Count);
        }

        /// <summary>
        /// Logs in the common folder name every destination; the HTML log's corner classes sit on
        /// the cells of the last file row and of the Buffer Size row.
        /// </summary>
        [Fact]
        public void CommonFolderLogsNameEveryDestination()
        {
            settings.AutoSaveLogs = settings.TXTLog = settings.HTMLLog = settings.DetailedLogging = true;
            settings.SaveLogsWithOffload = settings.AppendNotes = false;
            settings.CustomLogSaveLocation = Path.Combine(dir, "logs");
            RunToEnd(form, form.QueueSources(new List<string> { card }));

            string text = File.ReadAllText(Path.Combine(dir, "logs", "Offload Log - Card.txt"));
            Assert.Contains(Path.Combine(dir, "destA", "Shoot007"), text);
            Assert.Contains(Path.Combine(dir, "destB", "Shoot007"), text);
            string html = File.ReadAllText(Path.Combine(dir, "logs", "Offload Log - Card.html"));
            Assert.Contains("<TR>" + Environment.NewLine + "<TD CLASS=\"cat-leftBot\">" + Path.Combine(card, "sub", "deeper", "c.txt"), html);
            Assert.Contains("<TD CLASS=\"summaryHeaderBotRight\">" + settings.BufferSize + "</TD>", html);
        }

        /// <summary>
        /// Only the newest offloads up to the retention limit stay, listed newest first; View Log
        /// shows the chosen one with its own notes; Purge All Logs empties the history and the list.
        /// </summary>
        [Fact]
        public void HistoryKeepsTheNewestShowsTheirLogsAndPurges()
        {
            settings.AutoDeleteOldestLogs = settings.AppendNotes = true;
            settings.LogRetentionLimit = 2;
            for (int i = 1; i <= 3; i++)
            {
                settings.Notes = "offload " + i;
                RunToEnd(form, form.QueueSources(new List<string> { card }));
            }
            settings.Notes = "now";

            ListBox history = Find<ListBox>(form, "historyList");
            List<KeyValuePair<int, DateTime>> listed = history.Items.Cast<KeyValuePair<int, DateTime>>().ToList();
            Assert.Equal(SPOffloadDatabase.SharedInstance().LoadAllInstanceIdentifiers(), listed);
            Assert.Equal(new[] { 3, 2 }, listed.Select(offload => offload.Key));
            Assert.True(listed[0].Value > listed[1].Value);
            history.SelectedIndex = 0;
            Find<Button>(form, "viewLogButton").PerformClick();
            using (SPOffloadLogViewer viewer = Application.OpenForms.OfType<SPOffloadLogViewer>().Single())
                Assert.Contains("Notes: offload 3", Find<TextBox>(viewer, "logTextBox").Text);

            Find<Button>(form, "preferencesButton").PerformClick();
            using (AnswerMessageBox("Yes"))
            using (SPPreferences preferences = Application.OpenForms.OfType<SPPreferences>().Single())
            {
                Find<Button>(preferences, "buttonLogs").PerformClick();
                Find<Button>(preferences, "buttonPurge").PerformClick();
            }
            for (int i = 0; i < 100 && SPOffloadDatabase.SharedInstance().LoadAllInstanceIdentifiers().Count > 0; i++)
                System.Threading.Thread.Sleep(20);
            Assert.Empty(SPOffloadDatabase.SharedInstance().LoadAllInstanceIdentifiers());
            Assert.Empty(history.Items);
        }

        /// <summary>
        /// A history file that still opens but whose pages are damaged is purged, after a message,
        /// and made anew.
        /// </summary>
        [Fact]
        public void DamagedHistoryIsMadeAnew()
        {
            SPOffloadDatabase.SharedInstance().SaveOffloadInstance(new SPLoggableOffloadInstance());
            string file = Path.Combine(dir, SPOffloadDatabase.DATABASE_NAME);
            byte[] bytes = File.ReadAllBytes(file);
            // The first cell pointer of each page after the first, which holds the schema.
            int pageSize = bytes[16] << 8 | bytes[17];
            for (int page = pageSize; page < bytes.Length; page += pageSize)
                bytes[page + 8] = bytes[page + 9] = 0xFF;
            File.WriteAllBytes(file, bytes);

            using (AnswerMessageBox("OK"))
                SPOffloadDatabase.InitializeDatabase(dir);
            Assert.Empty(SPOffloadDatabase.SharedInstance().LoadAllInstanceIdentifiers());
        }

        /// <summary>
        /// Logs named after the source of an offload that has none are written under the plain
        /// name, and the offload's own notes give way to the saved ones again.
        /// </summary>
        [Fact]
        public void LogsOfAnOffloadWithoutSourcesGiveTheNotesBack()
        {
            settings.AppendDestNameToLogName = settings.TXTLog = true;
            settings.Notes = "Roll 7";
            SPOffloadLogGenerator logs = SPOffloadLogGenerator.SharedInstance();
            int writing = logs.ThreadsWritingFiles;
            logs.UseTemporaryNotes("Roll 1");
            logs.WriteLogs(new SPLoggableOffloadInstance(), new List<string> { dir });

            Assert.Equal("Roll 7", settings.Notes);
            Assert.Equal(writing, logs.ThreadsWritingFiles);
            Assert.True(File.Exists(Path.Combine(dir, "Offload Log.txt")));
        }

        /// <summary>
        /// A purge rebuilds the history even when a table is missing.
        /// </summary>
        [Fact]
        public void PurgeRebuildsAMissingTable()
        {
            using (SQLiteConnection connection = new SQLiteConnection("Data Source=" + Path.Combine(dir, SPOffloadDatabase.DATABASE_NAME)))
            {
                connection.Open();
                new SQLiteCommand("DROP TABLE " + SPOffloadDatabase.OFFLOAD_RAW_XML_TABLE, connection).ExecuteNonQuery();
            }
            SPOffloadDatabase.SharedInstance().PurgeAllLogs();
            SPLoggableOffloadInstance offload = new SPLoggableOffloadInstance();
            SPOffloadDatabase.SharedInstance().SaveOffloadInstance(offload);
            Assert.NotNull(SPOffloadDatabase.SharedInstance().LoadInstance(offload.ID));
        }

        /// <summary>
        /// Two destinations in one folder make one destination of the saved and reloaded offload.
        /// </summary>
        [Fact]
        public void DestinationsSharingAFolderAreOneDestination()
        {
            string folder = Path.Combine(dir, "destA", "Same");
            SPMainQueueControl item = new SPMainQueueControl(new List<string> { card }, new List<string> { folder, folder });
            SPLoggableOffloadInstance offload = SPOffloadLogGenerator.LoggableInstance(item);
            SPOffloadDatabase.SharedInstance().SaveOffloadInstance(offload);

            Assert.Equal(new[] { folder }, offload.Destinations.Keys);
            Assert.Equal(new[] { folder }, SPOffloadDatabase.SharedInstance().LoadInstance(offload.ID).Destinations.Keys);
        }
    }
}
