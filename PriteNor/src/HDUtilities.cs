/*
 * Dispatches to the camera-specific VolumeUtilities subclasses. AllHDUtilities builds a fresh
 * instance of each, and the lookups by type, title, drive or file scan that list in order and take
 * the first match. When nothing matches, they fall back to a base VolumeUtilities rather than
 * null. Because several camera formats share folder layouts, list order decides ties, and
 * VolumeTypeForFile re-tests some first matches against more specific utilities.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DirectShowLib;

namespace PriteNor
{
    public class HDUtilities
    {
        #region Volume detection/structure validation functions

        /// <summary>
        /// Falls back to the base utility's title when no utility has the given type.
        /// </summary>
        private string VolumeTitleForType(VolumeType type)
        {
            //find utility for type
            foreach (VolumeUtilities util in HDUtilities.AllHDUtilities())
            {
                if (util.VolumeType == type)
                {
                    return util.VolumeTitle;
                }
            }
            return VolumeUtilities.Utility().VolumeTitle;
        }

        /// <summary>
        /// The list holds 13 volume types, in a fixed display order.
        /// </summary>
        public static List<VolumeType> VolumeTypes()
        {
            List<VolumeType> types = new List<VolumeType>();
            types.Add(VolumeType.PANASONIC_P2);
            types.Add(VolumeType.PANASONIC_AVCHD);
            types.Add(VolumeType.RED_ONE);
            types.Add(VolumeType.SONY_XDCAM_EX);
            types.Add(VolumeType.SONY_XDCAM_HD);
            types.Add(VolumeType.SONY_NXCAM_AVCHD);
            types.Add(VolumeType.JVC_MP4);
            types.Add(VolumeType.JVC_QT);
            types.Add(VolumeType.CANON_5D);
            types.Add(VolumeType.CANON_AVCHD);
            types.Add(VolumeType.CANON_XF);
            types.Add(VolumeType.APPLE_QUICKTIME);
            types.Add(VolumeType.GO_PRO);
            return types;
        }

        public static List<VolumeUtilities> AllHDUtilities()
        {
            // List order is priority order: a scan that stops at the first match gives earlier
            // entries precedence.
            List<VolumeUtilities> utilities = new List<VolumeUtilities>();
            utilities.Add(PanasonicP2Utilities.Utility());
            utilities.Add(JVCMP4Utilities.Utility());
            utilities.Add(JVCQTUtilities.Utility());
            utilities.Add(SonyXDCAMExUtilities.Utility());
            utilities.Add(SonyXDCAMHDUtilities.Utility());
            utilities.Add(SonyAVCHDUtilities.Utility());
            utilities.Add(PanasonicAVCHDUtilities.Utility());
            utilities.Add(CanonAVCHDUtilities.Utility());
            utilities.Add(Canon5DUtilities.Utility());
            utilities.Add(CanonXFUtilities.Utility());
            utilities.Add(SonyAVCHDUtilities.Utility());
            utilities.Add(QuicktimeUtilities.Utility());
            utilities.Add(GoProUtilities.Utility());
            return utilities;
        }

        public static VolumeUtilities UtilityForFile(FileInfo file)
        {
            return HDUtilities.UtilityForFile(file.FullName);
        }

        /// <summary>
        /// The result is never null; a file that no utility claims gets a plain VolumeUtilities
        /// instance.
        /// </summary>
        public static VolumeUtilities UtilityForFile(string filePath)
        {
            foreach (VolumeUtilities util in HDUtilities.AllHDUtilities())
            {
                if (util.FilePathMatchesVolumeStructure(filePath))
                {
                    return util;
                }
            }
            return new VolumeUtilities();
        }

        public static VolumeUtilities UtilityForType(VolumeType type)
        {
            foreach (VolumeUtilities util in HDUtilities.AllHDUtilities())
            {
                if (util.VolumeType == type)
                {
                    return util;
                }
            }
            return VolumeUtilities.Utility();
        }

        /// <summary>
        /// Non-removable drives are refused with false. The type is detected from the drive's
        /// contents, and the matching utility does the formatting.
        /// </summary>
        public static bool ReformatDrive(DriveInfo drive)
        {
            if (drive.DriveType != DriveType.Removable)
            {
                return false;
            }
            return HDUtilities.UtilityForType(HDUtilities.VolumeTypeFromDrive(drive)).ReformatDrivePath(drive.Name);
        }

        public static FileInfo DataFileForVideoFile(FileInfo videoFile)
        {
            // Null is returned when the utility reports no data file path for the clip.
            string dataFilePath = HDUtilities.UtilityForFile(videoFile).DataFilePathForVideoFile(videoFile.FullName);
            if (dataFilePath != null)
            {
                return new FileInfo(dataFilePath);
            }
            return null;
        }

        public static bool FileMatchesVolumeType(FileInfo file, VolumeType type)
        {
            if (HDUtilities.VolumeTypeForFile(file) != type)
            {
                return false;
            }
            return true;
        }

        public static bool VolumeTypeDoesSpannedClips(VolumeType type)
        {
            // Delegates to the utility for the type, or to the base utility when no type matches.
            return HDUtilities.UtilityForType(type).ClipSpanningSupported;
        }
        //Check if volume utility type
        public static VolumeType VolumeTypeFromTitle(string title)
        {
            // Exact, case-sensitive match on the display title, for example "GoPro" gives GO_PRO;
            // unknown titles give UNDEFINED.
            foreach (VolumeUtilities util in HDUtilities.AllHDUtilities())
            {
                if (util.VolumeTitle.Equals(title))
                {
                    return util.VolumeType;
                }
            }
            return VolumeType.UNDEFINED;
        }
        //Check if volume structure/files match volume type
        public static VolumeType VolumeTypeFromDrive(DriveInfo drive)
        {
            // A card that fits several layouts gets the type of the earliest matching utility in
            // AllHDUtilities.
            foreach (VolumeUtilities util in HDUtilities.AllHDUtilities())
            {
                if (util.DriveMatchesVolumeStructure(drive))
                {
                    return util.VolumeType;
                }
            }
            return VolumeUtilities.Utility().VolumeType;
        }

        public static VolumeType VolumeTypeForFile(FileInfo file)
        {
            return HDUtilities.VolumeTypeForFile(file.FullName);
        }

        public static VolumeType VolumeTypeForFile(string filePath)
        {
            // The base utility's type is the result when no utility claims the path.
            VolumeType type = VolumeUtilities.Utility().VolumeType;
            foreach (VolumeUtilities util in HDUtilities.AllHDUtilities())
            {
                if (util.FilePathMatchesVolumeStructure(filePath))
                {
                    type = util.VolumeType;
                    break;
                }
            }
            // A first match of Panasonic or generic AVCHD is re-tested against Canon and then Sony
            // AVCHD. XDCAM EX is re-tested against JVC MP4, and QuickTime against JVC QuickTime
            // and then Canon 5D. For example, a path first matched as Panasonic AVCHD that also
            // fits the Canon layout ends up as the Canon AVCHD type.
            if (type == PanasonicAVCHDUtilities.Utility().VolumeType || type == AVCHDUtilities.Utility().VolumeType)
            {
                if (CanonAVCHDUtilities.Utility().FilePathMatchesVolumeStructure(filePath))
                {
                    type = CanonAVCHDUtilities.Utility().VolumeType;
                }
                else if (SonyAVCHDUtilities.Utility().FilePathMatchesVolumeStructure(filePath))
                {
                    type = SonyAVCHDUtilities.Utility().VolumeType;
                }
            }
            else if (type == SonyXDCAMExUtilities.Utility().VolumeType)
            {
                if (JVCMP4Utilities.Utility().FilePathMatchesVolumeStructure(filePath))
                {
                    type = JVCMP4Utilities.Utility().VolumeType;
                }
            }
            else if (type == QuicktimeUtilities.Utility().VolumeType)
            {
                if (JVCQTUtilities.Utility().FilePathMatchesVolumeStructure(filePath))
                {
                    type = JVCQTUtilities.Utility().VolumeType;
                }
                else if (Canon5DUtilities.Utility().FilePathMatchesVolumeStructure(filePath))
                {
                    type = Canon5DUtilities.Utility().VolumeType;
                }
            }
            return type;
        }
        #endregion
    }
}
