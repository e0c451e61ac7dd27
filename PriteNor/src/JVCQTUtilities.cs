/*
 * Describes JVC QuickTime volumes, built on the plain QuickTime rules. Detection looks for .MOV
 * files under JVC\CQAV\CLIP. A file matches only when it sits directly in a JVC\CQAV\CLIP folder
 * and ends in .MOV. Reformatting targets PRIVATE\JVC\CQAV. StartTimecodeFromVideoFile asks
 * FFmpegUtilities for the clip's reported timecode and keeps only its HH:MM:SS:FF part.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;

namespace PriteNor
{
    /// <summary>
    /// JVC cards in QuickTime mode: .MOV clips in PRIVATE\JVC\CQAV\CLIP.
    /// </summary>
    public class JVCQTUtilities : QuicktimeUtilities
    {
        public JVCQTUtilities()
        {
        }

        public static new JVCQTUtilities Utility()
        {
            return new JVCQTUtilities();
        }

        public override string VolumeTitle
        {
            get
            {
                return "JVC-QuickTime";
            }
        }

        public override VolumeType VolumeType
        {
            get
            {
                return VolumeType.JVC_QT;
            }
        }

        public override bool VolumeDriveHasVideoFiles(string drivePath)
        {
            return DirectoryUtilities.RemovableDriveHasFilesContainingSubPath(drivePath, "\\JVC\\CQAV\\CLIP", true, ".MOV");
        }

        public override bool FilePathMatchesVolumeStructure(string filePath)
        {
            FileInfo file = new FileInfo(filePath);
            // FullName turns a relative path into an absolute one before it is upper-cased and its
            // separators are turned into backslashes.
            string upperPath = file.FullName.ToUpper().Replace(Path.DirectorySeparatorChar, '\\');
            // Putting the file's own name right after CLIP\ means the file must sit directly in
            // CLIP, not in a subfolder. ...\JVC\CQAV\CLIP\A001.MOV matches, while
            // ...\JVC\CQAV\CLIP\SUB\A001.MOV does not.
            return upperPath.Contains(string.Format("\\JVC\\CQAV\\CLIP\\{0}", file.Name.ToUpper())) && upperPath.EndsWith(".MOV");
        }

        public override bool DriveMatchesVolumeStructure(DriveInfo drive)
        {
            return VolumeUtilities.IsDriveJVCQT(drive);
        }

        /// <summary>
        /// Deletes PRIVATE\JVC\CQAV with all its clips.
        /// </summary>
        public override bool ReformatDrivePath(string drivePath)
        {
            return VolumeUtilities.DeleteFormatFolder(Path.Combine(drivePath, "PRIVATE", "JVC", "CQAV"));
        }

        public static bool ReformatJVCQT(DriveInfo drive)
        {
            return JVCQTUtilities.Utility().ReformatDrivePath(drive.Name);
        }

        /// <summary>
        /// The start of the clip's timecode track, as FFmpeg reports it ("timecode : 01:00:00:00");
        /// null when FFmpeg reports none.
        /// </summary>
        public static string StartTimecodeFromVideoFile(FileInfo videoFile)
        {
            string reported = FFmpegUtilities.FFmpegFileValueForCriteria(videoFile, "timecode");
            // No reported timecode means no start timecode. Passing null to Regex.Match would
            // throw.
            if (reported == null)
            {
                return null;
            }
            // Takes the first HH:MM:SS:FF group in the text. The last separator may be ';', as
            // drop-frame timecode is written, so "timecode : 01:00:00;00" gives "01:00:00;00".
            Match timecode = Regex.Match(reported, @"\d\d:\d\d:\d\d[:;]\d\d");
            // Text without such a group also gives null.
            return timecode.Success ? timecode.Value : null;
        }
    }
}
