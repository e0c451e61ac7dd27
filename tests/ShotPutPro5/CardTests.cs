using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using ShotPut_Pro_5;
using ShotPut_Pro_5.DriveDetection;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Job A9, cards. This host has no removable drives, so each drive here is a folder made into
    /// a DriveInfo the way Mono makes one from its mount list.
    /// </summary>
    public class CardTests : IDisposable
    {
        readonly string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "cards" + Guid.NewGuid().ToString("N"))).FullName;

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        DriveInfo Drive(string name, params string[] folders)
        {
            string root = Path.Combine(dir, name) + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(root);
            foreach (string folder in folders)
                Directory.CreateDirectory(Path.Combine(root, folder));
            return (DriveInfo)Activator.CreateInstance(typeof(DriveInfo), BindingFlags.NonPublic | BindingFlags.Instance, null, new object[] { root, "vfat" }, null);
        }

        [Fact]
        public void PollFindsTheNewDrivesAndForgetsTheRemovedOnes()
        {
            List<DriveInfo> last = new List<DriveInfo> { Drive("A"), Drive("B") };
            List<DriveInfo> now = new List<DriveInfo> { Drive("B"), Drive("C") };

            SPP5DriveDetectionItem detection = SPMainForm.CompareDrives(last, now);
            Assert.True(detection.DrivesHaveChanged);
            Assert.Equal(new[] { now[1].Name }, detection.NewDrives.Select(drive => drive.Name));
            Assert.Equal(now, detection.CurrentDrives);

            Assert.False(SPMainForm.CompareDrives(now, new List<DriveInfo> { Drive("B"), Drive("C") }).DrivesHaveChanged);
            detection = SPMainForm.CompareDrives(now, new List<DriveInfo> { Drive("C") });
            Assert.True(detection.DrivesHaveChanged);
            Assert.Empty(detection.NewDrives);
            Assert.Equal(last[0].Name, SPMainForm.CompareDrives(detection.CurrentDrives, last).NewDrives.First().Name);
        }

        [Fact]
        public void OnlyACardOfAKnownFormatWithoutVideoIsRefused()
        {
            Assert.True(SPMainForm.IsCardWithoutVideoFiles(Drive("EOS", "DCIM", "MISC")));
            Assert.False(SPMainForm.IsCardWithoutVideoFiles(Drive("USB", "DCIM", "Documents")));
        }
    }
}
