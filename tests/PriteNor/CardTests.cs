/*
 * Builds camera-card folder layouts under a temporary folder and checks how the volume helpers
 * classify, order, reformat and read timing from them. xUnit makes a new instance of the class for
 * each test, so every test gets its own card folder, and Dispose deletes it afterwards. Files are
 * created through Clip, which also makes any missing folders on the way. Recognition is checked
 * through both the file-based and the drive-based lookups; the drive-based ones get their
 * DriveInfo from Mounted. The timecode and side-file tests write small side files next to each
 * clip, and the expected values depend on their content.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using PriteNor;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Camera card folders that each test lays out in a temporary folder. This host
    /// has no removable drives, so the drive-based members get the folder as a mounted drive
    /// (Mounted) or are reached where they lead to the path-based ones.
    /// </summary>
    public class PriteNorCardTests : IDisposable
    {
        /// <summary>
        /// The GUID in "N" form (32 hex digits, no dashes) keeps card folders of different test
        /// instances apart. The folder itself only comes into being when Clip first creates a
        /// folder inside it.
        /// </summary>
        readonly string card = Path.Combine(Path.GetTempPath(), "card" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            // The recursive delete also removes folders left empty by a reformat. Directory.Delete
            // throws on a missing folder, which is why every test here calls Clip at least once.
            Directory.Delete(card, true);
        }

        /// <summary>
        /// Writes a file at a path relative to the card folder and returns it. The default text
        /// keeps clips non-empty; side-file tests pass XML or other content instead.
        /// </summary>
        FileInfo Clip(string relativePath, string text = "clip")
        {
            string path = Path.Combine(card, relativePath);
            // CreateDirectory makes all missing parents and does nothing for a folder that exists,
            // so several clips can share one folder.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
            return new FileInfo(path);
        }

        /// <summary>
        /// The card folder made into a DriveInfo as Mono makes one from its mount list: named by
        /// the mount path, with no trailing separator.
        /// </summary>
        DriveInfo Mounted()
        {
            // Activator picks the non-public instance constructor whose parameters fit two
            // strings: the mount path and a file-system type. If no such constructor exists, the
            // call throws MissingMethodException and the test fails.
            return (DriveInfo)Activator.CreateInstance(typeof(DriveInfo), BindingFlags.NonPublic | BindingFlags.Instance, null, new object[] { card, "vfat" }, null);
        }

        // first and second are two clips of one card, first with the lower number and the later
        // date: numbered formats give first, second; the others go by date, second first.
        [Theory]
        [InlineData("CONTENTS/VIDEO/0002AB.MXF", "CONTENTS/VIDEO/0010AB.MXF", VolumeType.PANASONIC_P2, VolumeType.PANASONIC_P2, VolumeType.PANASONIC_P2, false)]
        [InlineData("PRIVATE/JVC/BPAV/CLPR/JVC00002/JVC00002.MP4", "PRIVATE/JVC/BPAV/CLPR/JVC00010/JVC00010.MP4", VolumeType.JVC_MP4, VolumeType.JVC_MP4, VolumeType.JVC_MP4, false)]
        [InlineData("PRIVATE/JVC/CQAV/CLIP/CLIP0002.MOV", "PRIVATE/JVC/CQAV/CLIP/CLIP0010.MOV", VolumeType.JVC_QT, VolumeType.JVC_QT, VolumeType.JVC_QT, false)]
        [InlineData("BPAV/CLPR/339_0002_01/339_0002_01.MP4", "BPAV/CLPR/339_0010_01/339_0010_01.MP4", VolumeType.SONY_XDCAM_EX, VolumeType.SONY_XDCAM_EX, VolumeType.SONY_XDCAM_EX, false)]
        [InlineData("Clip/C0002.MXF", "Clip/C0010.MXF", VolumeType.SONY_XDCAM_HD, VolumeType.SONY_XDCAM_HD, VolumeType.SONY_XDCAM_HD, true)]
        [InlineData("AVCHD/BDMV/STREAM/00002.MTS", "AVCHD/BDMV/STREAM/00010.MTS", VolumeType.SONY_NXCAM_AVCHD, VolumeType.SONY_NXCAM_AVCHD, VolumeType.UNDEFINED, true)]
        [InlineData("PRIVATE/AVCHD/BDMV/STREAM/00002.MTS", "PRIVATE/AVCHD/BDMV/STREAM/00010.MTS", VolumeType.PANASONIC_AVCHD, VolumeType.CANON_AVCHD, VolumeType.CANON_AVCHD, true)]
        [InlineData("DCIM/100CANON/MVI_0002.MOV", "DCIM/100CANON/MVI_0010.MOV", VolumeType.CANON_5D, VolumeType.CANON_5D, VolumeType.CANON_5D, true)]
        [InlineData("CONTENTS/CLIPS001/XF0002/XF000201.MXF", "CONTENTS/CLIPS001/XF0010/XF001001.MXF", VolumeType.CANON_XF, VolumeType.CANON_XF, VolumeType.UNDEFINED, false)]
        [InlineData("Movies/Trip2.mov", "Movies/Trip10.mov", VolumeType.APPLE_QUICKTIME, VolumeType.APPLE_QUICKTIME, VolumeType.APPLE_QUICKTIME, false)]
        [InlineData("DCIM/100GOPRO/GOPR0002.MP4", "DCIM/100GOPRO/GOPR0010.MP4", VolumeType.GO_PRO, VolumeType.GO_PRO, VolumeType.UNDEFINED, true)]
        [InlineData("Documents/notes2.txt", "Documents/notes10.txt", VolumeType.UNDEFINED, VolumeType.UNDEFINED, VolumeType.UNDEFINED, false)]
        public void FormatsAreRecognisedAndOrdered(string first, string second, VolumeType utilityType, VolumeType fileType, VolumeType olderType, bool numbered)
        {
            FileInfo firstClip = Clip(first);
            FileInfo secondClip = Clip(second);
            // Backdating the higher-numbered clip by an hour makes the two possible orders
            // disagree. Sorting by number puts first before second, while sorting by date puts the
            // older second clip in front.
            secondClip.LastWriteTime = DateTime.Now.AddHours(-1);
            // Refresh reloads each FileInfo's cached attributes from disk, so the ordering code
            // reads the write times the files actually have.
            firstClip.Refresh();
            secondClip.Refresh();

            // Three classifiers are compared: the utility chosen for the file, VolumeTypeForFile,
            // and FindTypeOfFile. The rows record where they differ. For example, the
            // PRIVATE/AVCHD row gets one type from the utility and another from the file lookup,
            // and several rows expect UNDEFINED from FindTypeOfFile.
            VolumeUtilities utility = HDUtilities.UtilityForFile(firstClip);
            Assert.Equal(utilityType, utility.VolumeType);
            Assert.Equal(fileType, HDUtilities.VolumeTypeForFile(firstClip));
            // Compared through AreVolumeTypesEqual rather than Assert.Equal, so FindTypeOfFile
            // only has to match by that method's notion of equality.
            Assert.True(VolumeUtilities.AreVolumeTypesEqual(olderType, VolumeUtilities.FindTypeOfFile(firstClip)));
            if (utilityType != VolumeType.UNDEFINED)
            {
                // Uses fileType, not utilityType, so in the row where the two differ, the utility
                // of the file-derived type must also accept the path.
                Assert.True(HDUtilities.UtilityForType(fileType).FilePathMatchesVolumeStructure(firstClip.FullName));
                // The title is checked both ways: the utility's title leads back to its type, and
                // the static table gives that same title.
                Assert.Equal(utilityType, HDUtilities.VolumeTypeFromTitle(utility.VolumeTitle));
                Assert.Equal(utility.VolumeTitle, VolumeUtilities.VolumeTitleForType(utilityType));
            }
            // Runs for every row, including UNDEFINED, so the title table must also map the
            // undefined type to a title that maps back to it.
            Assert.Equal(utilityType, VolumeUtilities.VolumeTypeForTitle(VolumeUtilities.VolumeTitleForType(utilityType)));
            // Only removable drives are searched for clips.
            Assert.False(utility.VolumeDriveHasVideoFiles(card));

            // The clips are passed in reverse-number order, second first. A numbered sort has to
            // move firstClip to the front, while a date sort keeps the older secondClip in front.
            List<FileInfo> ordered = utility.OrderVolumeVideoFiles(new List<FileInfo> { secondClip, firstClip });
            string[] expected = numbered ? new[] { firstClip.Name, secondClip.Name } : new[] { secondClip.Name, firstClip.Name };
            Assert.Equal(expected, ordered.Select(file => file.Name));
        }

        [Theory]
        [InlineData(VolumeType.PANASONIC_P2, VolumeType.PANASONIC_P2, "CONTENTS/VIDEO/0001AB.MXF")]
        [InlineData(VolumeType.JVC_MP4, VolumeType.JVC_MP4, "PRIVATE/JVC/BPAV/CLPR/JVC00001/JVC00001.MP4", "PRIVATE/JVC/BPAV/TAKR/JVC00001.SMI", "PRIVATE/JVC/BPAV/CUEUP.XML", "PRIVATE/JVC/BPAV/MEDIAPRO.XML")]
        [InlineData(VolumeType.JVC_QT, VolumeType.JVC_QT, "PRIVATE/JVC/CQAV/CLIP/CLIP0001.MOV", "PRIVATE/JVC/CQAV/INFO/INFO.XML", "PRIVATE/JVC/CQAV/MEDIAINF.BAK", "PRIVATE/JVC/CQAV/MEDIAINF.XML")]
        [InlineData(VolumeType.SONY_XDCAM_EX, VolumeType.SONY_XDCAM_EX, "BPAV/CLPR/339_0001_01/339_0001_01.MP4", "BPAV/TAKR/339_0001.SMI", "BPAV/CUEUP.XML", "BPAV/MEDIAPRO.XML")]
        [InlineData(VolumeType.PANASONIC_AVCHD, VolumeType.PANASONIC_AVCHD, "PRIVATE/AVCHD/BDMV/STREAM/00001.MTS", "PRIVATE/AVCHD/BDMV/PLAYLIST/00000.MPL", "PRIVATE/AVCHD/BDMV/CLIPINF/00001.CPI", "PRIVATE/AVCHD/BDMV/INDEX.BDM", "PRIVATE/AVCHD/BDMV/MOVIEOBJ.BDM")]
        [InlineData(VolumeType.CANON_5D, VolumeType.CANON_5D, "DCIM/100CANON/MVI_0001.MOV", "MISC/AUTXFER.MRK")]
        [InlineData(VolumeType.CANON_XF, VolumeType.UNDEFINED, "CONTENTS/CLIPS001/XF0001/XF000101.MXF")]
        public void MountedCardsAreRecognised(VolumeType type, VolumeType olderType, params string[] files)
        {
            // Each row writes its clip first and then the side files that a card of that format
            // carries, so recognition sees a complete card.
            foreach (string file in files)
                Clip(file);
            // Mounted is called once per lookup, so each lookup gets its own DriveInfo for the
            // same folder. The last row expects FindTypeOfDrive to give UNDEFINED where
            // VolumeTypeFromDrive still names a type.
            Assert.Equal(type, HDUtilities.VolumeTypeFromDrive(Mounted()));
            Assert.Equal(olderType, VolumeUtilities.FindTypeOfDrive(Mounted()));
        }

        [Fact]
        public void GoProChaptersFollowTheirClip()
        {
            // GP010001 is a chapter whose trailing digits match the first clip. The ordering must
            // put it straight after GOPR0001 and before GOPR0002, although it is passed out of
            // order.
            List<FileInfo> clips = new[] { "GOPR0001.MP4", "GP010001.MP4", "GOPR0002.MP4" }.Select(name => Clip("DCIM/100GOPRO/" + name)).ToList();
            // FileInfo does not override Equals, so this element-by-element comparison uses
            // reference equality: the ordered list must hold the very objects passed in.
            Assert.Equal(clips, HDUtilities.UtilityForFile(clips[0]).OrderVolumeVideoFiles(new List<FileInfo> { clips[2], clips[1], clips[0] }));
        }

        [Fact]
        public void CanonReformatOfAMountedCardDeletesItsClips()
        {
            FileInfo clip = Clip("DCIM/100CANON/MVI_0001.MOV");
            // The marker file under MISC has to survive. This reformat deletes the clip under
            // DCIM, leaves MISC alone and returns true.
            FileInfo marker = Clip("MISC/AUTXFER.MRK");
            Assert.True(VolumeUtilities.reformatCanonMark5(Mounted()));
            Assert.False(File.Exists(clip.FullName));
            Assert.True(File.Exists(marker.FullName));
        }

        [Fact]
        public void AppleDoubleFilesHaveNoType()
        {
            // The "._" prefixed copy of a clip name sits in a real clip folder, yet it must get no
            // type.
            Assert.Equal(VolumeType.UNDEFINED, VolumeUtilities.FindTypeOfFile(Clip("DCIM/100CANON/._MVI_0001.MOV")));
        }

        [Theory]
        [InlineData(VolumeType.PANASONIC_P2, "CONTENTS/VIDEO/0001AB.MXF", "CONTENTS/CLIP/0001AB.XML")]
        [InlineData(VolumeType.SONY_XDCAM_EX, "BPAV/CLPR/339_0001_01/339_0001_01.MP4", "BPAV/MEDIAPRO.XML")]
        [InlineData(VolumeType.JVC_MP4, "PRIVATE/JVC/BPAV/CLPR/JVC00001/JVC00001.MP4", "PRIVATE/JVC/BPAV/CUEUP.XML")]
        [InlineData(VolumeType.JVC_QT, "PRIVATE/JVC/CQAV/CLIP/CLIP0001.MOV", "PRIVATE/JVC/CQAV/MEDIAINF.XML")]
        public void ReformatEmptiesTheCardAndLeavesOtherFoldersAlone(VolumeType type, string clip, string sideFile)
        {
            VolumeUtilities utility = HDUtilities.UtilityForType(type);
            // The first half passes a folder holding only an unrelated document. The reformat must
            // refuse with false and leave the file in place.
            FileInfo notes = Clip("other/Documents/notes.txt");
            Assert.False(utility.ReformatDrivePath(notes.Directory.Parent.FullName));
            Assert.True(File.Exists(notes.FullName));

            // cardRoot is a "card" subfolder of the temporary folder, so the successful reformat
            // only acts on that subtree.
            string cardRoot = Path.Combine(card, "card");
            Clip(Path.Combine("card", clip));
            Clip(Path.Combine("card", sideFile));
            // The DriveInfo-based ReformatDrive returns false for this folder and leaves the files
            // in place; the path-based call that follows is the one that empties it.
            Assert.False(HDUtilities.ReformatDrive(new DriveInfo(cardRoot)));
            Assert.True(utility.ReformatDrivePath(cardRoot));
            // After the reformat no file remains at any depth, clip and side file alike. Only
            // files are counted, so empty folders may remain.
            Assert.Empty(Directory.GetFiles(cardRoot, "*", SearchOption.AllDirectories));
        }

        [Fact]
        public void StartTimecodeAndFrameRateComeFromTheClipSideFiles()
        {
            FileInfo sony = Clip("Clip/C0001.MXF");
            // The XML side file is named after the clip with an M01 suffix. LtcChange carries the
            // start value and tcFps the timecode rate, while VideoFrame carries captureFps.
            Clip("Clip/C0001M01.XML", "<?xml version=\"1.0\"?><NonRealTimeMeta><LtcChangeTable tcFps=\"25\">"
                + "<LtcChange frameCount=\"0\" value=\"15102001\" status=\"increment\"/></LtcChangeTable>"
                + "<VideoFormat><VideoRecPort port=\"DIRECT\"/><VideoFrame videoCodec=\"HD\" captureFps=\"50i\"/></VideoFormat></NonRealTimeMeta>");
            FileInfo p2 = Clip("CONTENTS/VIDEO/0001AB.MXF");
            // This clip's XML sits in a sibling CLIP folder under the clip's base name and holds
            // the frame rate and start timecode as plain text.
            Clip("CONTENTS/CLIP/0001AB.XML", "<P2Main><ClipContent><EssenceList><Video><FrameRate>25p</FrameRate>"
                + "<StartTimecode>10:00:00:00</StartTimecode></Video></EssenceList></ClipContent></P2Main>");
            FileInfo canon = Clip("DCIM/100CANON/MVI_0001.MOV");
            // The THM side file shares the MOV's base name and folder; its time stamp text is
            // where the expected timecode comes from.
            Clip("DCIM/100CANON/MVI_0001.THM", "\u00ff\u00d8Exif\0Canon\02008:05:16 08:56:58\0\0\0");

            // The LtcChange value "15102001" is expected as 01:20:10:15, which is its digit pairs
            // read in reverse order.
            Assert.Equal("01:20:10:15", VolumeUtilities.StartingTimeCodeForVideoFile(sony, false));
            // The expected 25 equals tcFps, while the recorded rate on the next line, 50, equals
            // the number in captureFps="50i".
            Assert.Equal(25, FFmpegUtilities.FindVideoFrameRate(VolumeType.SONY_XDCAM_HD, sony));
            Assert.Equal(50, SonyXDCAMHDUtilities.RecordedFrameRateFromVideoFile(sony));
            // Both timecode paths are expected to return StartTimecode as written, and the frame
            // rate 25 matches the "25p" FrameRate text.
            Assert.Equal("10:00:00:00", VolumeUtilities.StartingTimeCodeForVideoFile(p2, false));
            Assert.Equal("10:00:00:00", FFmpegUtilities.FindStartTimeCode(VolumeType.PANASONIC_P2, p2));
            Assert.Equal(25, FFmpegUtilities.FindVideoFrameRate(VolumeType.PANASONIC_P2, p2));
            // Both timecode paths turn the THM's time of day into hours, minutes and seconds, with
            // 00 as the frame field.
            Assert.Equal("08:56:58:00", VolumeUtilities.StartingTimeCodeForVideoFile(canon, false));
            Assert.Equal("08:56:58:00", FFmpegUtilities.FindStartTimeCode(VolumeType.CANON_5D, canon));
            Assert.Equal("MVI_0001.THM", HDUtilities.DataFileForVideoFile(canon).Name);
            // A clip whose side file is missing gets the generic timecode.
            Assert.Equal("00:00:00:00", VolumeUtilities.StartingTimeCodeForVideoFile(Clip("Clip/C0002.MXF"), false));
        }

        [Fact]
        public void SideFilesAreFoundBesideTheClip()
        {
            // The XML is named after the clip's folder, XF0001, not after the clip file, XF000101,
            // and DataFileForVideoFile still has to find it.
            FileInfo xf = Clip("CONTENTS/CLIPS001/XF0001/XF000101.MXF");
            FileInfo xfXml = Clip("CONTENTS/CLIPS001/XF0001/XF0001.XML");
            FileInfo sony = Clip("Clip/C0001.MXF");
            // The proxy lives in Sub with an S01 suffix, while its full-resolution clip lives in
            // Clip.
            FileInfo proxy = Clip("Sub/C0001S01.MP4");
            FileInfo p2 = Clip("CONTENTS/VIDEO/0001AB.MXF");
            FileInfo audio1 = Clip("CONTENTS/AUDIO/0001AB01.MXF");
            FileInfo audio0 = Clip("CONTENTS/AUDIO/0001AB00.MXF");
            // An audio file of another clip is written as well, so the search must match this
            // clip's own name and not just the folder.
            Clip("CONTENTS/AUDIO/0002AB00.MXF");

            Assert.Equal(xfXml.FullName, HDUtilities.DataFileForVideoFile(xf).FullName);
            Assert.Equal(proxy.FullName, SonyXDCAMHDUtilities.Utility().ProxyPathForFullResolutionFile(sony.FullName));
            // The files are expected in channel order, 00 before 01, although 01 was written
            // first.
            Assert.Equal(new[] { audio0.FullName, audio1.FullName }, PanasonicP2Utilities.FindP2AudioFiles(p2).Select(file => file.FullName));
            // A clip outside the VIDEO/AUDIO layout gives an empty result rather than an error.
            Assert.Empty(PanasonicP2Utilities.FindP2AudioFiles(xf));
        }
    }
}
