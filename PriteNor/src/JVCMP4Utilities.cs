/*
 * Describes JVC MP4 volumes by reusing the XDCAM EX rules and adding the JVC folder level. A file
 * matches only when it passes the XDCAM EX test (path under BPAV\CLPR, ending in .MP4) and its
 * path also holds \JVC\BPAV\CLPR\. Reformatting targets PRIVATE\JVC\BPAV rather than a root BPAV
 * folder. ReformatJVCMP4 works through a fresh instance from Utility.
 */
using System;
using System.IO;

namespace PriteNor
{
    /// <summary>
    /// JVC cards in MP4 mode use the XDCAM EX layout nested under PRIVATE\JVC.
    /// </summary>
    public class JVCMP4Utilities : SonyXDCAMExUtilities
    {
        public JVCMP4Utilities()
        {
        }

        /// <summary>
        /// The new keyword hides the base class's static Utility, so JVCMP4Utilities.Utility()
        /// returns this type rather than an XDCAM EX one.
        /// </summary>
        public static new JVCMP4Utilities Utility()
        {
            return new JVCMP4Utilities();
        }

        public override string VolumeTitle
        {
            get
            {
                return "JVC-MP4";
            }
        }

        public override VolumeType VolumeType
        {
            get
            {
                return VolumeType.JVC_MP4;
            }
        }

        public override bool VolumeDriveHasVideoFiles(string drivePath)
        {
            // This is the XDCAM EX call except that the sub-path searched for includes the JVC
            // level.
            return DirectoryUtilities.RemovableDriveHasFilesContainingSubPath(drivePath, "\\JVC\\BPAV\\CLPR\\", false, ".MP4");
        }

        public override bool FilePathMatchesVolumeStructure(string filePath)
        {
            // E:\private\jvc\bpav\clpr\c1\c1.mp4 matches after upper-casing.
            // E:\BPAV\CLPR\C1\C1.MP4 passes the base test but lacks \JVC\, so it fails here.
            return base.FilePathMatchesVolumeStructure(filePath) && filePath.ToUpper().Replace(Path.DirectorySeparatorChar, '\\').Contains("\\JVC\\BPAV\\CLPR\\");
        }

        public override bool DriveMatchesVolumeStructure(DriveInfo drive)
        {
            return VolumeUtilities.IsDriveJVCMP4(drive);
        }

        /// <summary>
        /// Deletes PRIVATE\JVC\BPAV with all its clips.
        /// </summary>
        public override bool ReformatDrivePath(string drivePath)
        {
            return VolumeUtilities.DeleteFormatFolder(Path.Combine(drivePath, "PRIVATE", "JVC", "BPAV"));
        }

        public static bool ReformatJVCMP4(DriveInfo drive)
        {
            // drive.Name is the root, e.g. "E:\", so the folder targeted is E:\PRIVATE\JVC\BPAV.
            return JVCMP4Utilities.Utility().ReformatDrivePath(drive.Name);
        }
    }
}
