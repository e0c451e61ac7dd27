/*
 * Tests drive polling, card checks, queueing and manual verification in ShotPut Pro 5 against
 * folders in a temporary directory. xUnit builds a new instance for each test, so each test gets
 * its own directory, and Dispose deletes it. Drive turns a folder into a DriveInfo through
 * reflection, so CompareDrives, IsCardWithoutVideoFiles and the queue can be fed drives without
 * real media. The queue test saves the global settings it changes and puts them back in finally.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using PriteNor;
using ShotPut_Pro_5;
using ShotPut_Pro_5.DriveDetection;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Cards, and manual verify. This host has no removable drives, so each drive
    /// here is a folder made into a DriveInfo the way Mono makes one from its mount list.
    /// </summary>
    public class CardAndVerifyTests : IDisposable
    {
        readonly string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "cards" + Guid.NewGuid().ToString("N"))).FullName;

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        DriveInfo Drive(string name, params string[] folders)
        {
            // Calling again with the same name reuses the folder and gives an equal Name.
            string root = Path.Combine(dir, name) + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(root);
            foreach (string folder in folders)
                Directory.CreateDirectory(Path.Combine(root, folder));
            // Calls DriveInfo's non-public constructor that takes a root path and a file-system
            // type string; this works only where the runtime has that constructor.
            return (DriveInfo)Activator.CreateInstance(typeof(DriveInfo), BindingFlags.NonPublic | BindingFlags.Instance, null, new object[] { root, "vfat" }, null);
        }

        [Fact]
        public void PollFindsTheNewDrivesAndForgetsTheRemovedOnes()
        {
            List<DriveInfo> last = new List<DriveInfo> { Drive("A"), Drive("B") };
            List<DriveInfo> now = new List<DriveInfo> { Drive("B"), Drive("C") };

            // last {A, B} against now {B, C}: C is the only new drive, and now becomes the current
            // list.
            SPP5DriveDetectionItem detection = SPMainForm.CompareDrives(last, now);
            Assert.True(detection.DrivesHaveChanged);
            Assert.Equal(new[] { now[1].Name }, detection.NewDrives.Select(drive => drive.Name));
            Assert.Equal(now, detection.CurrentDrives);

            // Fresh DriveInfo objects for the same folders count as unchanged, so drives are not
            // compared by reference.
            Assert.False(SPMainForm.CompareDrives(now, new List<DriveInfo> { Drive("B"), Drive("C") }).DrivesHaveChanged);
            // Dropping B reports a change but no new drives.
            detection = SPMainForm.CompareDrives(now, new List<DriveInfo> { Drive("C") });
            Assert.True(detection.DrivesHaveChanged);
            Assert.Empty(detection.NewDrives);
            // Going back from {C} to {A, B} lists A first among the new drives.
            Assert.Equal(last[0].Name, SPMainForm.CompareDrives(detection.CurrentDrives, last).NewDrives.First().Name);
        }

        [Fact]
        public void OnlyACardOfAKnownFormatWithoutVideoIsRefused()
        {
            Assert.True(SPMainForm.IsCardWithoutVideoFiles(Drive("EOS", "DCIM", "MISC")));
            Assert.False(SPMainForm.IsCardWithoutVideoFiles(Drive("USB", "DCIM", "Documents")));
        }

        class PollingForm : SPMainForm
        {
            public PollingForm() : base(new ActivationOptions(TelveNor.SHOTPUT_PRO, false)) { }

            public int QueueRowsAfterPoll(DriveInfo drive)
            {
                // Comparing against an empty list makes the drive new, as on the first poll that
                // sees it.
                QueueNewDrives(CompareDrives(new List<DriveInfo>(), new List<DriveInfo> { drive }));
                return Controls.Find("queuePanel", true)[0].Controls.Count;
            }
        }

        [Fact]
        public void NewDriveIsQueuedOnlyWhenChosen()
        {
            ShotPut_Pro_5.Properties.Settings settings = ShotPut_Pro_5.Properties.Settings.Default;
            // Both settings are global, so they are saved here and restored in finally.
            bool autoQueue = settings.AutoQueueDrives, begin = settings.BeginOffloadsImmediately;
            // Both databases are pointed at the test folder, and a preset with one destination is
            // saved, before the form is built.
            SPPresetDatabase.InitializeDatabase(dir);
            SPOffloadDatabase.InitializeDatabase(dir);
            SPPreset preset = new SPPreset();
            preset.DestinationRoots.Clear();
            preset.AddDestination(Directory.CreateDirectory(Path.Combine(dir, "dest")).FullName);
            SPPresetDatabase.SharedInstance.SavePreset(preset);
            try
            {
                settings.BeginOffloadsImmediately = false;
                using (PollingForm form = new PollingForm())
                {
                    settings.AutoQueueDrives = false;
                    // The same folder is offered on both polls: no row with auto-queue off, one
                    // row with it on.
                    Assert.Equal(0, form.QueueRowsAfterPoll(Drive("USB", "Documents")));
                    settings.AutoQueueDrives = true;
                    Assert.Equal(1, form.QueueRowsAfterPoll(Drive("USB", "Documents")));
                }
            }
            finally
            {
                settings.AutoQueueDrives = autoQueue;
                settings.BeginOffloadsImmediately = begin;
            }
        }

        string Write(string name, string text)
        {
            string path = Path.Combine(dir, name);
            File.WriteAllText(path, text);
            return path;
        }

        [Fact]
        public void EachAlgorithmGivesTheKnownDigest()
        {
            SPManualVerifyMethods verify = new SPManualVerifyMethods(Write("a", "123456789"));
            // Lower-case hex digests of the check string "123456789"; cbf43926 is the usual CRC-32
            // check value.
            Assert.Equal("25f9e794323b453885f5181f1b624d0b", verify.MD5HashFromFile());
            Assert.Equal("cbf43926", verify.CRCHashFromFile());
            Assert.Equal("15e2b0d3c33891ebb0f1ef609ec419420c20e320ce94c65fbc8c3312448eb225", verify.SHA256HashFromFile());
            Assert.Equal("d9e6762dd1c8eaf6d61b3c6192fc408d4d6d5f1176d0c29169bc24e71c3f274ad27fcd5811b313d681f7e55ec02d73d499c95455b6b5bb503acf574fba8ffe85", verify.SHA512HashFromFile());
        }

        /// <summary>
        /// The second file is "12345678", then the given last character, then the given number of
        /// zero bytes.
        /// </summary>
        [Theory]
        [InlineData('9', 0, true)]
        [InlineData('0', 0, false)]
        [InlineData('9', 1, false)]
        public void FilesAreEqualOnlyWithTheSameBytesAndLength(char last, int zerosAdded, bool equal)
        {
            SPManualVerifyMethods verify = new SPManualVerifyMethods(Write("a", "123456789"));
            // Cases: identical bytes; same length with a different last byte; same bytes plus one
            // trailing zero byte, so only the length differs.
            Assert.Equal(equal, verify.AreFilesEqualUsingByteByByte(Write("b", "12345678" + last + new string('\0', zerosAdded))));
        }

        /// <summary>
        /// A read that fails (the first bytes of /proc/self/mem can't be read) gives no hash, and
        /// the file is closed again.
        /// </summary>
        [Fact]
        public void FileIsClosedWhenReadingItFails()
        {
            const string unreadable = "/proc/self/mem";
            // The failed read comes back as this text rather than as an exception.
            Assert.Equal("Error! Could not read file.", new SPManualVerifyMethods(unreadable).MD5HashFromFile());
            // Asks for sole access, which is expected to succeed only if the failed read left no
            // handle open.
            new FileStream(unreadable, FileMode.Open, FileAccess.Read, FileShare.None).Close();
        }
    }
}
