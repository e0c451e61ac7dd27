/*
 * Describes Sony XDCAM EX volumes and reads clip metadata from the M01.XML file beside each MP4. A
 * file matches when its path holds \BPAV\CLPR\ and ends in .MP4. Reformatting targets the BPAV
 * folder at the drive root. The start timecode and the frame rate both come from the same XML
 * file: ExXmlFileForVideoFile builds its path and passes it to the XDCAM base's LTC reader or to
 * the XDCAM HD frame-rate reader. JVC MP4 subclasses this type and adds its own folder level.
 */
using System;
using System.IO;

namespace PriteNor
{
    /// <summary>
    /// Sony XDCAM EX cards: each clip has its own folder under BPAV\CLPR holding the MP4 file and
    /// its M01.XML metadata file, e.g. BPAV\CLPR\339_0001_01\339_0001_01M01.XML.
    /// </summary>
    public class SonyXDCAMExUtilities : SonyXDCAMUtilities
    {
        public SonyXDCAMExUtilities()
        {
        }

        public static new SonyXDCAMExUtilities Utility()
        {
            return new SonyXDCAMExUtilities();
        }

        public override string VolumeTitle
        {
            get
            {
                return "Sony XDCAM EX";
            }
        }

        public override VolumeType VolumeType
        {
            get
            {
                return VolumeType.SONY_XDCAM_EX;
            }
        }

        public override bool VolumeDriveHasVideoFiles(string drivePath)
        {
            return DirectoryUtilities.RemovableDriveHasFilesContainingSubPath(drivePath, "\\BPAV\\CLPR\\", false, ".MP4");
        }

        public override bool FilePathMatchesVolumeStructure(string filePath)
        {
            // Upper-casing and turning separators into backslashes makes the test work for
            // lower-case names and for '/' separators on systems that use them.
            string upperPath = filePath.ToUpper().Replace(Path.DirectorySeparatorChar, '\\');
            return upperPath.Contains("\\BPAV\\CLPR\\") && upperPath.EndsWith(".MP4");
        }

        public override bool DriveMatchesVolumeStructure(DriveInfo drive)
        {
            return VolumeUtilities.IsDriveXDCAMEx(drive);
        }

        /// <summary>
        /// Deletes the BPAV folder with all its clips.
        /// </summary>
        public override bool ReformatDrivePath(string drivePath)
        {
            return VolumeUtilities.DeleteFormatFolder(Path.Combine(drivePath, "BPAV"));
        }

        public static bool ReformatSonyEX(DriveInfo drive)
        {
            return SonyXDCAMExUtilities.Utility().ReformatDrivePath(drive.Name);
        }

        private static FileInfo ExXmlFileForVideoFile(FileInfo videoFile)
        {
            // The XML name is the video's name without its extension plus M01.XML, in the same
            // folder. ...\339_0001_01\339_0001_01.MP4 gives ...\339_0001_01\339_0001_01M01.XML.
            // The file is not checked here; when it cannot be read, the timecode reader returns
            // null through its catch.
            return new FileInfo(Path.Combine(videoFile.DirectoryName, FileUtilities.FileNameSansFileExtension(videoFile) + "M01.XML"));
        }

        public static string ExStartTimeCodeFromVideoFile(FileInfo videoFile)
        {
            return SonyXDCAMUtilities.FindStartTimeCodeFromXmlFile(ExXmlFileForVideoFile(videoFile));
        }

        public static int ViewingFrameRateFromVideoFile(FileInfo videoFile)
        {
            // The frame-rate reading is done in the XDCAM HD class; this only supplies the EX XML
            // path.
            return SonyXDCAMHDUtilities.ViewingFrameRateFromXmlFile(ExXmlFileForVideoFile(videoFile));
        }
    }
}
