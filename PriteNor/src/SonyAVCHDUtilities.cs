/*
 * Tells Sony AVCHD volumes apart from the other AVCHD layouts. A file must pass the shared AVCHD
 * test and must not lie under PRIVATE\AVCHD. A drive counts only when AVCHD\BDMV\STREAM and
 * AVCHD\BDMV\INDEX.BDM both exist at its root.
 */
using System;
using System.IO;

namespace PriteNor
{
    /// <summary>
    /// Sony AVCHD volumes that keep AVCHD at the root (AVCHD\BDMV\STREAM) rather than under
    /// PRIVATE, as the Panasonic and Canon cards do.
    /// </summary>
    public class SonyAVCHDUtilities : AVCHDUtilities
    {
        public SonyAVCHDUtilities()
        {
        }

        public static new SonyAVCHDUtilities Utility()
        {
            return new SonyAVCHDUtilities();
        }

        public override string VolumeTitle
        {
            get
            {
                return "Sony AVCHD";
            }
        }

        public override VolumeType VolumeType
        {
            get
            {
                return VolumeType.SONY_NXCAM_AVCHD;
            }
        }

        public override bool FilePathMatchesVolumeStructure(string filePath)
        {
            // The exclusion keeps a clip under PRIVATE\AVCHD from being taken as Sony. The path is
            // upper-cased with backslash separators before the test.
            return base.FilePathMatchesVolumeStructure(filePath) && !filePath.ToUpper().Replace(Path.DirectorySeparatorChar, '\\').Contains("\\PRIVATE\\AVCHD\\");
        }

        public override bool DriveMatchesVolumeStructure(DriveInfo drive)
        {
            string bdmvPath = Path.Combine(drive.Name, "AVCHD", "BDMV");
            // Both the STREAM folder and the index file are needed. A drive with only one of them
            // is not Sony AVCHD.
            return Directory.Exists(Path.Combine(bdmvPath, "STREAM")) && File.Exists(Path.Combine(bdmvPath, "INDEX.BDM"));
        }
    }
}
