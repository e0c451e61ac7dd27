using System;
using System.Collections.Generic;
using System.IO;

namespace PriteNor
{
    /// <summary>
    /// Panasonic P2 cards: video in CONTENTS\VIDEO (0001AB.MXF), one audio file per channel in
    /// CONTENTS\AUDIO (0001AB00.MXF, 0001AB01.MXF...) and the clip's XML in CONTENTS\CLIP
    /// (0001AB.XML), which holds its FrameRate and StartTimecode.
    /// </summary>
    public class PanasonicP2Utilities : VolumeUtilities
    {
        public PanasonicP2Utilities()
        {
        }

        public static new PanasonicP2Utilities Utility()
        {
            return new PanasonicP2Utilities();
        }

        public override string VolumeTitle
        {
            get
            {
                return "Panasonic P2";
            }
        }

        public override VolumeType VolumeType
        {
            get
            {
                return VolumeType.PANASONIC_P2;
            }
        }

        public override bool VolumeDriveHasVideoFiles(string drivePath)
        {
            return DirectoryUtilities.RemovableDriveHasFilesContainingSubPath(drivePath, "\\CONTENTS\\VIDEO", true, ".MXF");
        }

        public override bool FilePathMatchesVolumeStructure(string filePath)
        {
            return VolumeUtilities.IsFileP2(filePath);
        }

        public override bool DriveMatchesVolumeStructure(DriveInfo drive)
        {
            return VolumeUtilities.IsDriveP2(drive);
        }

        /// <summary>
        /// Deletes the CONTENTS folder with all its clips.
        /// </summary>
        public override bool ReformatDrivePath(string drivePath)
        {
            return VolumeUtilities.DeleteFormatFolder(Path.Combine(drivePath, "CONTENTS"));
        }

        public static new bool ReformatDrive(DriveInfo drive)
        {
            return PanasonicP2Utilities.Utility().ReformatDrivePath(drive.Name);
        }

        /// <summary>
        /// Returns null when the clip has no XML file.
        /// </summary>
        public static string FindP2XmlFile(FileInfo videoFile)
        {
            string xmlPath = Path.Combine(videoFile.Directory.Parent.FullName, "CLIP", FileUtilities.FileNameSansFileExtension(videoFile) + ".XML");
            if (!File.Exists(xmlPath))
            {
                return null;
            }
            return xmlPath;
        }

        /// <summary>
        /// The clip's audio files in channel order; an empty list when there are none.
        /// </summary>
        public static List<FileInfo> FindP2AudioFiles(FileInfo videoFile)
        {
            List<FileInfo> audioFiles = new List<FileInfo>();
            DirectoryInfo audioDirectory = new DirectoryInfo(Path.Combine(videoFile.Directory.Parent.FullName, "AUDIO"));
            if (audioDirectory.Exists)
            {
                audioFiles.AddRange(audioDirectory.GetFiles(FileUtilities.FileNameSansFileExtension(videoFile) + "??.MXF"));
                audioFiles.Sort((file1, file2) => string.CompareOrdinal(file1.Name, file2.Name));
            }
            return audioFiles;
        }

        public static string StartTimecodeFromVideoFile(FileInfo videoFile)
        {
            return FFmpegUtilities.FindStartTimeCode(PanasonicP2Utilities.FindP2XmlFile(videoFile));
        }

        /// <summary>
        /// FrameRate rounded, so "29.97p" gives 30; 30 when it cannot be read.
        /// </summary>
        public static int ViewingFrameRateFromVideoFile(FileInfo videoFile)
        {
            try
            {
                string rateString = XmlUtilities.FindXmlTagInnerText(PanasonicP2Utilities.FindP2XmlFile(videoFile), "FrameRate");
                return (int)Math.Round(StringUtilities.RemoveNonNumericsFromStringWithDecimalPlace(rateString));
            }
            catch
            {
            }
            return 30;
        }
    }
}
