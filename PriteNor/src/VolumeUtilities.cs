/*
 * Base class for per-format card handling, whose virtual members give neutral defaults such as no
 * timecode, no data file, folder-based grouping and modification-date ordering, which format
 * subclasses like AVCHDUtilities override. The static half classifies media: a whole drive by
 * testing for each format's folder layout, or a single file by matching its upper-cased path. It
 * then dispatches on the resulting VolumeType to format-specific reformat and start-timecode
 * routines. Title helpers map types to display strings and back, and genericTimecode is the shared
 * fallback whenever a timecode cannot be read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace PriteNor
{
    public class VolumeUtilities
    {
        /// <summary>
        /// Public and mutable; StartingTimeCodeForVideoFile returns this value for unknown types
        /// and whenever a format reader yields null.
        /// </summary>
        public static string genericTimecode = "00:00:00:00";
        
        public static string defaultFrameRate = "29.97";

        public VolumeUtilities()
        {

        }

        /// <summary>
        /// Each call builds a fresh instance; subclasses hide this with their own new static
        /// Utility, so a call written against VolumeUtilities yields the base defaults.
        /// </summary>
        public static VolumeUtilities Utility()
        {
            return new VolumeUtilities();
        }

        public virtual string VolumeTitle {
            get
            {
                return "Volume";
            }
        }

        public virtual string RootOfUniquePathIdentifier
        {
            get
            {
                return null;
            }
        }

        public virtual VolumeType VolumeType
        {
            get
            {
                return VolumeType.UNDEFINED;
            }
        }

        public virtual List<string> SortSpannedClipSeries(List<string> unsortedSeries)
        {
            return unsortedSeries;
        }

        public virtual bool VolumeDriveHasVideoFiles(string drivePath)
        {
            return false;
        }

        public virtual bool FilePathMatchesVolumeStructure(string filePath)
        {
            return false;
        }

        public virtual bool DriveMatchesVolumeStructure(DriveInfo drive)
        {
            return false;
        }

        public virtual bool ClipSpanningSupported
        {
            get
            {
                return false;
            }
        }

        public virtual bool FileIsInASpannedSeries(string videoFilePath)
        {
            return false;
        }

        public virtual string SpanPartnerIdentifierForPath(string filePath)
        {
            return null;
        }

        public virtual bool FilesArePartOfTheSameSpanSeries(string videoFilePath1, string videoFilePath2)
        {
            return false;
        }
        
        public virtual bool ReformatDrivePath(string drivePath)
        {
            return false;
        }

        public virtual string FrameRateForVideoFile(string videoFilePath)
        {
            return FrameRateForVideoFile(videoFilePath, FrameRateType.VIEWING);
        }

        /// <summary>
        /// The base ignores rateType and asks FFmpegUtilities for the file's rate, so the VIEWING
        /// default of the one-argument overload only matters in subclasses that override this.
        /// </summary>
        public virtual string FrameRateForVideoFile(string videoFilePath, FrameRateType rateType)
        {
            return FFmpegUtilities.FFmpegFrameRateForFile(new FileInfo(videoFilePath)).ToString();
        }

        public virtual string StartTimecodeForVideoFile(string videoFilePath)
        {
            return null;
        }

        public virtual List<string> AudioFilesForMoviePath(string videoFilePath)
        {
            return null;
        }

        public virtual string DataFilePathForVideoFile(string videoFilePath)
        {
            return null;
        }
        public virtual string XmlFileForPath(string videoFilePath)
        {
            return null;
        }

        /// <summary>
        /// Only the file name with its extension is used, e.g. E:\A\00001.MTS gives 00001.MTS, so
        /// equal names in different folders get the same identifier unless a subclass overrides
        /// this.
        /// </summary>
        public virtual string UniqueIdentifierForVideoFile(string videoFilePath)
        {
            FileInfo file = new FileInfo(videoFilePath);
            return file.Name;
        }

        public virtual bool VideoFileIsDropFrame(string videoFilePath)
        {
            return false;
        }

        public virtual List<FileInfo> OrderVolumeVideoFiles(List<FileInfo> videoFiles)
        {
            // for a Bin Volume, we return the files in order by modification date, ascending
            return FileUtilities.OrderFilePathsByModificationDate(videoFiles);
        }

        public virtual bool FilesArePartOfTheSameVolume(FileInfo videoPath1, FileInfo videoPath2)
        {
            DirectoryInfo folder1 = videoPath1.Directory; // might return null
            DirectoryInfo folder2 = videoPath2.Directory; // might return null
            // string.Equals here is ordinal and case-sensitive, so paths differing only in letter
            // case count as different volumes.
            if (folder1.FullName.Equals(folder2.FullName))
            {
                return true;
            }
            return false;
        }

        public virtual string VolumePartnerIdentifierForFile(FileInfo file)
        {
            // Matches the comparison in FilesArePartOfTheSameVolume: two files get equal
            // identifiers exactly when that method reports them on the same volume.
            return file.Directory.FullName;
        }

        public virtual GraphFilter VideoFileSourceFilter()
        {
            // this should be overridden by subclasses
            return null;
        }

        public virtual List<GraphFilter> FiltersForVideoPlayback()
        {
            // this should be overridden by subclasses
            return new List<GraphFilter>();
        }

        public virtual List<GraphFilter> FiltersForAudioPlayback()
        {
            // this should be overridden by subclasses
            return null;
        }

        public static List<string> DirectShowSourceFileFilters()
        {
            return new List<string>();
        }
        
        #region Volume Utilities
        /// <summary>
        /// Only removable drives are touched; the card is then wiped the same way as AVCHD, by
        /// deleting every top-level folder.
        /// </summary>
        public static bool ReformatREDOne(DriveInfo drive)
        {
            if (!drive.DriveType.Equals(DriveType.Removable))
            {
                return false;
            }
            return AVCHDUtilities.ReformatAVCHD(drive);
        }

        /// <summary>
        /// Deletes a format's folder on the card with everything in it; false when it is missing
        /// or cannot be deleted.
        /// </summary>
        protected static bool DeleteFormatFolder(string folderPath)
        {
            try
            {
                Directory.Delete(folderPath, true);
            }
            catch
            {
                return false;
            }
            return true;
        }

        #region CANON

        /// <summary>
        /// Collects every file on the drive first, then deletes those whose separator-normalised
        /// path contains \DCIM\ (case-sensitive), keeping all folders. If the listing fails nothing
        /// is deleted, but a failure mid-loop leaves earlier deletions in place; both cases return
        /// false.
        /// </summary>
        public static bool reformatCanonMark5(DriveInfo drive)
        {
            try
            {
                DirectoryInfo dir = new DirectoryInfo(drive.Name);
                string[] files = System.IO.Directory.GetFiles(dir.FullName, "*.*", System.IO.SearchOption.AllDirectories);
                foreach (string file in files)
                {
                    if (file.Replace(Path.DirectorySeparatorChar, '\\').IndexOf("\\DCIM\\") != -1)
                    {
                        System.IO.File.Delete(file);
                    }
                }
            }
            catch
            {
                return false;
            }

            return true;
        }

        #endregion


        /// <summary>
        /// Checking for a removable drive before FindTypeOfDrive keeps fixed disks out of format
        /// detection and deletion entirely. Each detected type goes to its format's reformat
        /// routine, while UNDEFINED and any type without a branch return false without touching the
        /// drive.
        /// </summary>
        public static bool ReformatDrive(DriveInfo drive)
        {
            if (!drive.DriveType.Equals(DriveType.Removable))
            {
                return false;
            }

            VolumeType type = FindTypeOfDrive(drive);

            if (type == VolumeType.UNDEFINED)
            {
                return false;
            }

            if (type == VolumeType.PANASONIC_P2)
            {
                return PanasonicP2Utilities.ReformatDrive(drive);
            }

            if ((type == VolumeType.PANASONIC_AVCHD) || (type == VolumeType.CANON_AVCHD))
            {
                return AVCHDUtilities.ReformatAVCHD(drive);
            }

            if (type == VolumeType.JVC_MP4)
            {
                return JVCMP4Utilities.ReformatJVCMP4(drive);
            }

            if (type == VolumeType.JVC_QT)
            {
                return JVCQTUtilities.ReformatJVCQT(drive);
            }

            if (type == VolumeType.CANON_5D)
            {
                return reformatCanonMark5(drive);
            }

            if (type == VolumeType.SONY_XDCAM_EX)
            {
                return SonyXDCAMExUtilities.ReformatSonyEX(drive);
            }

            if (type == VolumeType.RED_ONE)
            {
                return ReformatREDOne(drive);
            }

            return false;
        }

        #region Getting Timecode info

        // Return the starting timecode value for the specified video file
        // This value is read from the camcorder-generated video file, so it
        // will not always work. There is some catching in place, so even when
        // it doesn't work, we return a default which is '00:00:00:00'
        public static string StartingTimeCodeForVideoFile(FileInfo videoFile, bool generateTimecodeFromFileDate)
        {
            // The type comes from the file's path alone, not from the drive; types with no branch
            // below, such as APPLE_QUICKTIME, keep the generic timecode.
            VolumeType type = VolumeUtilities.FindTypeOfFile(videoFile);
            string startTimecode = VolumeUtilities.genericTimecode;

            if (type == VolumeType.UNDEFINED)
            {
                startTimecode = VolumeUtilities.genericTimecode;
            }
            else if (type == VolumeType.PANASONIC_P2)
            {
                startTimecode = PanasonicP2Utilities.StartTimecodeFromVideoFile(videoFile);
            }
            else if ((type == VolumeType.PANASONIC_AVCHD) || (type == VolumeType.CANON_AVCHD))
            {
                startTimecode = PanasonicAVCHDUtilities.StartTimeCodeFromVideoFile(videoFile);
            }
            else if ((type == VolumeType.SONY_XDCAM_EX) || (type == VolumeType.JVC_MP4))
            {
                startTimecode = SonyXDCAMExUtilities.ExStartTimeCodeFromVideoFile(videoFile);
            }
            else if (type == VolumeType.SONY_XDCAM_HD)
            {
                startTimecode = SonyXDCAMHDUtilities.HDStartTimeCodeFromVideoFile(videoFile);
            }
            else if (type == VolumeType.JVC_QT)
            {
                startTimecode = JVCQTUtilities.StartTimecodeFromVideoFile(videoFile);
            }
            else if (type == VolumeType.CANON_5D)
            {
                startTimecode = Canon5DUtilities.StartTimecodeFromVideoFile(videoFile);
            }

            // A format reader may return null, and that null is replaced by genericTimecode here.
            if (startTimecode == null)
            {
                return VolumeUtilities.genericTimecode;
            }

            return startTimecode;
        }
        #endregion

        #region Drive Validation Methods

        /// <summary>
        /// Tests run in a fixed order and the first match wins, so a card holding both
        /// CONTENTS\VIDEO and PRIVATE\AVCHD\BDMV\STREAM reports PANASONIC_P2. Any AVCHD layout is
        /// reported as PANASONIC_AVCHD. The RED test, which lists every file on the drive, runs
        /// only after all the folder tests fail.
        /// </summary>
        public static VolumeType FindTypeOfDrive(DriveInfo drive)
        {
            if (VolumeUtilities.IsDriveP2(drive))
            {
                return VolumeType.PANASONIC_P2;
            }

            if (VolumeUtilities.IsDriveAVCHD(drive))
            {
                return VolumeType.PANASONIC_AVCHD;
            }

            if (VolumeUtilities.IsDriveJVCMP4(drive))
            {
                return VolumeType.JVC_MP4;
            }

            if (VolumeUtilities.IsDriveJVCQT(drive))
            {
                return VolumeType.JVC_QT;
            }

            if (VolumeUtilities.IsDriveCanon5D(drive))
            {
                return VolumeType.CANON_5D;
            }

            if (VolumeUtilities.IsDriveXDCAMEx(drive))
            {
                return VolumeType.SONY_XDCAM_EX;
            }

            if (VolumeUtilities.IsDriveRedOne(drive))
            {
                return VolumeType.RED_ONE;
            }

            return VolumeType.UNDEFINED;
        }

        #endregion

        #region Common Methods For Validating File System Paths

        public static bool IsFileAVCHD(string filePath)
        {
            FileInfo file = new FileInfo(filePath);
            // Unlike IsFileP2, the raw path is tested without normalising separators or case, so
            // it matches only backslash paths with upper-case folder names; any extension passes,
            // e.g. E:\PRIVATE\AVCHD\BDMV\STREAM\00001.MTS is true.
            if (filePath.Contains(string.Format("\\PRIVATE\\AVCHD\\BDMV\\STREAM\\{0}", file.Name)))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public static bool IsDriveAVCHD(DriveInfo drive)
        {
            // Only the STREAM folder is required, a looser test than
            // AVCHDUtilities.DriveMatchesVolumeStructure.
            if (System.IO.Directory.Exists(Path.Combine(drive.Name, "PRIVATE\\AVCHD\\BDMV\\STREAM")))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        
        public static bool IsFileP2(string filePath)
        {
            FileInfo file = new FileInfo(filePath);
            // Separators are normalised but case is not, so the folders must be upper case and the
            // name must contain .MXF in upper case somewhere, not only as its extension.
            if (filePath.Replace(Path.DirectorySeparatorChar, '\\').Contains(string.Format("\\CONTENTS\\VIDEO\\{0}", file.Name)) && file.Name.Contains(".MXF"))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public static bool IsDriveP2(DriveInfo drive)
        {
            if (!System.IO.Directory.Exists(Path.Combine(drive.Name, "CONTENTS\\VIDEO")))
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        public static bool IsFileCanon5D(string filePath)
        {
            FileInfo file = new FileInfo(filePath);
            // Returns false for every path the FileInfo constructor accepts; FindTypeOfFile
            // applies its own \DCIM\ and .MOV test for this format.
            return false;
        }

        public static bool IsDriveCanon5D(DriveInfo drive)
        {
            // Both DCIM and MISC must sit at the drive root.
            if (!System.IO.Directory.Exists(Path.Combine(drive.Name, "DCIM")))
            {
                return false;
            }
            if (!System.IO.Directory.Exists(Path.Combine(drive.Name, "MISC")))
            {
                return false;
            }
            return true;
        }

        public static bool IsDriveXDCAMEx(DriveInfo drive)
        {
            // The card qualifies only with the CLPR and TAKR folders plus both CUEUP.XML and
            // MEDIAPRO.XML under a root-level BPAV; IsDriveJVCMP4 checks the same four entries
            // under PRIVATE\JVC\BPAV instead.
            if (!System.IO.Directory.Exists(Path.Combine(drive.Name, "BPAV\\CLPR")))
            {
                return false;
            }
            if (!System.IO.Directory.Exists(Path.Combine(drive.Name, "BPAV\\TAKR")))
            {
                return false;
            }
            if (!System.IO.File.Exists(Path.Combine(drive.Name, "BPAV\\CUEUP.XML")))
            {
                return false;
            }
            if (!System.IO.File.Exists(Path.Combine(drive.Name, "BPAV\\MEDIAPRO.XML")))
            {
                return false;
            }
            return true;
        }

        public static bool IsDriveJVCMP4(DriveInfo drive)
        {
            if (!System.IO.Directory.Exists(Path.Combine(drive.Name, "PRIVATE\\JVC\\BPAV\\CLPR")))
            {
                return false;
            }
            if (!System.IO.Directory.Exists(Path.Combine(drive.Name, "PRIVATE\\JVC\\BPAV\\TAKR")))
            {
                return false;
            }
            if (!System.IO.File.Exists(Path.Combine(drive.Name, "PRIVATE\\JVC\\BPAV\\CUEUP.XML")))
            {
                return false;
            }
            if (!System.IO.File.Exists(Path.Combine(drive.Name, "PRIVATE\\JVC\\BPAV\\MEDIAPRO.XML")))
            {
                return false;
            }
            return true;
        }

        public static bool IsDriveJVCQT(DriveInfo drive)
        {
            // Requires the CLIP and INFO folders plus both MEDIAINF.BAK and MEDIAINF.XML under
            // PRIVATE\JVC\CQAV.
            if (!System.IO.Directory.Exists(Path.Combine(drive.Name, "PRIVATE\\JVC\\CQAV\\CLIP")))
            {
                return false;
            }
            if (!System.IO.Directory.Exists(Path.Combine(drive.Name, "PRIVATE\\JVC\\CQAV\\INFO")))
            {
                return false;
            }
            if (!System.IO.File.Exists(Path.Combine(drive.Name, "PRIVATE\\JVC\\CQAV\\MEDIAINF.BAK")))
            {
                return false;
            }
            if (!System.IO.File.Exists(Path.Combine(drive.Name, "PRIVATE\\JVC\\CQAV\\MEDIAINF.XML")))
            {
                return false;
            }
            return true;
        }

        public static bool IsDriveRedOne(DriveInfo drive)
        {
            try
            {
                DirectoryInfo dir = new DirectoryInfo(drive.Name);
                // Lists every file on the drive recursively; any exception during the listing,
                // such as an unreadable folder, ends in false through the catch below.
                FileInfo[] files = dir.GetFiles("*.*", System.IO.SearchOption.AllDirectories);
                List<FileInfo> rFiles = new List<FileInfo>();
                foreach (FileInfo file in files)
                {
                    // The extension comparison is case-sensitive, so only upper-case .R3D files
                    // count.
                    if (file.Extension.Equals(".R3D"))
                    {
                        rFiles.Add(file);
                    }
                }
                if (rFiles.Count == 0)
                {
                    return false;
                }
                // OK, we found some valid RED files
                // let's check for a .RDM folder
                bool hasRdmFolder = false;
                foreach (FileInfo file in rFiles)
                {                    
                    // A clip counts only inside the nesting .RDM\.RDC\file; e.g.
                    // E:\A001.RDM\A001_C001.RDC\A001_C001_001.R3D makes the drive RED, while a
                    // loose .R3D at the root does not.
                    if (file.DirectoryName.EndsWith(".RDC"))
                    {
                        if ((new DirectoryInfo(file.DirectoryName)).Parent.FullName.EndsWith(".RDM"))
                        {
                            hasRdmFolder = true;
                            break;
                        }
                    }
                }
                return hasRdmFolder;
            }
            catch
            {
            }
            return false;
        }

        #endregion


        public static string VolumeTitleForType(VolumeType type)
        {
            // Every listed type has its own title; UNDEFINED and any unlisted value fall through
            // to Unknown.
            switch (type)
            {
                case VolumeType.PANASONIC_P2:
                    return "Panasonic P2";
                case VolumeType.PANASONIC_AVCHD:
                    return "Panasonic AVCHD";
                case VolumeType.RED_ONE:
                    return "RED";
                case VolumeType.SONY_XDCAM_EX:
                    return "Sony XDCAM EX";
                case VolumeType.SONY_XDCAM_HD:
                    return "Sony XDCAM HD";
                case VolumeType.JVC_MP4:
                    return "JVC-MP4";
                case VolumeType.JVC_QT:
                    return "JVC-QuickTime";
                case VolumeType.CANON_5D:
                    return "Canon EOS";
                case VolumeType.CANON_AVCHD:
                    return "Canon AVCHD";
                case VolumeType.CANON_XF:
                    return "Canon XF";
                case VolumeType.SONY_NXCAM_AVCHD:
                    return "Sony AVCHD";
                case VolumeType.APPLE_QUICKTIME:
                    return "Apple QuickTime";
                case VolumeType.GO_PRO:
                    return "GoPro";
            }

            return "Unknown";
        }

        public static VolumeType VolumeTypeForTitle(string title)
        {
            // Compares case-insensitively, under the current culture, against the title of each
            // type in VolumeTypes, so panasonic p2 gives PANASONIC_P2. Unknown matches nothing in
            // that list and gives UNDEFINED, and a null title throws. Because all titles differ,
            // each listed type survives a round trip through VolumeTitleForType and back.
            List<VolumeType> types = VolumeTypes();
            foreach (VolumeType type in types)
            {
                if (title.Equals(VolumeTitleForType(type), StringComparison.CurrentCultureIgnoreCase))
                {
                    return type;
                }
            }
            return VolumeType.UNDEFINED;
        }

        public static List<VolumeType> VolumeTypes()
        {
            // Builds a new list of thirteen types, without UNDEFINED, on each call, so callers may
            // change it freely.
            List<VolumeType> types = new List<VolumeType>();
            types.Add(VolumeType.APPLE_QUICKTIME);
            types.Add(VolumeType.CANON_AVCHD);
            types.Add(VolumeType.CANON_5D);
            types.Add(VolumeType.CANON_XF);
            types.Add(VolumeType.GO_PRO);
            types.Add(VolumeType.JVC_MP4);
            types.Add(VolumeType.JVC_QT);
            types.Add(VolumeType.PANASONIC_AVCHD);
            types.Add(VolumeType.PANASONIC_P2);
            types.Add(VolumeType.RED_ONE);
            types.Add(VolumeType.SONY_NXCAM_AVCHD);
            types.Add(VolumeType.SONY_XDCAM_EX);
            types.Add(VolumeType.SONY_XDCAM_HD);
           
            return types;
        }

        public static List<string> TitlesForVolumes(List<VolumeType> types)
        {
            // Titles come back in the same order as the given types, one per entry, duplicates
            // included.
            List<string> returnValue = new List<string>();
            foreach (VolumeType type in types)
            {
                returnValue.Add(VolumeTitleForType(type));
            }
            return returnValue;
        }

        #region File Types and Paths

        public static VolumeType FindTypeOfFile(FileInfo videoFileInfo)
        {
            // Passes the full path and the bare name, which the string overload needs separately.
            return FindTypeOfFile(videoFileInfo.FullName, videoFileInfo.Name);
        }

        public static VolumeType FindTypeOfFile(string filePath, string fileName)
        {
            // Only the path is upper-cased and fileName is used as given, so checks that embed
            // fileName in the pattern match only names already in upper case. E.g.
            // E:\PRIVATE\AVCHD\BDMV\STREAM\00001.mts becomes ...\STREAM\00001.MTS, which does not
            // contain \STREAM\00001.mts, so the file falls through to UNDEFINED.
            string upperPath = filePath.ToUpper().Replace(Path.DirectorySeparatorChar, '\\');
            // File names starting with '.' (AppleDouble "._" files) return UNDEFINED; an empty name
            // throws an index exception here.
            if (fileName[0] == '.')
            {
                // Filter out AppleFiles for playback!
                return VolumeType.UNDEFINED;
            }
            // Order matters where patterns overlap: an .MXF under CONTENTS\VIDEO is P2 before the
            // XDCAM HD \CLIP\ test is reached, and a JVC\BPAV\CLPR file is JVC_MP4 before the
            // broader \BPAV\CLPR\ test for SONY_XDCAM_EX.
            if (upperPath.Contains(string.Format("\\CONTENTS\\VIDEO\\{0}", fileName)) && (fileName.Contains(".MXF")))
            {
                return VolumeType.PANASONIC_P2;
            }
            if ((upperPath.Contains("\\JVC\\BPAV\\CLPR\\")) && (fileName.Contains(".MP4")))
            {
                return VolumeType.JVC_MP4;
            }
            if (upperPath.Contains(string.Format("\\JVC\\CQAV\\CLIP\\{0}", fileName)))
            {
                return VolumeType.JVC_QT;
            }
            // Every AVCHD stream file is labelled CANON_AVCHD here, while FindTypeOfDrive labels
            // AVCHD drives PANASONIC_AVCHD; AreVolumeTypesEqual treats the two as the same.
            if (upperPath.Contains(string.Format("\\PRIVATE\\AVCHD\\BDMV\\STREAM\\{0}", fileName)))
            {
                return VolumeType.CANON_AVCHD;
            }
            if (upperPath.Contains("\\BPAV\\CLPR\\") && (upperPath.Contains(".MP4")))
            {
                return VolumeType.SONY_XDCAM_EX;
            }
            // This is the one pattern that upper-cases fileName, so XDCAM HD names match in any
            // case.
            if (upperPath.Contains(string.Format("\\CLIP\\{0}", fileName.ToUpper())) && (upperPath.Contains(".MXF")))
            {
                return VolumeType.SONY_XDCAM_HD;
            }
            if (upperPath.Contains("\\DCIM\\") && (upperPath.EndsWith(".MOV", StringComparison.CurrentCultureIgnoreCase)))
            {
                return VolumeType.CANON_5D;
            }

            // Any remaining .mov, in any case, is treated as plain QuickTime; everything else is
            // UNDEFINED.
            if (fileName.EndsWith(".mov", StringComparison.CurrentCultureIgnoreCase))
            {
                return VolumeType.APPLE_QUICKTIME;
            }

            return VolumeType.UNDEFINED; 
        }

         /// <summary>
         /// Starts with the file's own folder name. For P2, XDCAM HD and AVCHD or JVC QuickTime
         /// files, it replaces that with the name of the folder holding the card's top format
         /// folder. E.g. E:\Shoot1\PRIVATE\AVCHD\BDMV\STREAM\00001.MTS is CANON_AVCHD, the text
         /// before PRIVATE is E:\Shoot1\, and the result is Shoot1.
         /// </summary>
         public static string ParentFolderForFile(string filePath)
        {
            FileInfo fileInfo = new FileInfo(filePath);
            VolumeType type = FindTypeOfFile(fileInfo);
            string name = fileInfo.Directory.Name;

            if (type != VolumeType.UNDEFINED)
            {
                string targetFolder = null;
                switch (type)
                {
                    case VolumeType.PANASONIC_P2:
                        targetFolder = "CONTENTS";
                        break;

                    case VolumeType.SONY_XDCAM_HD:
                        // The mixed-case Clip only matches paths written that way; an upper-case
                        // CLIP folder leaves the immediate folder name in place.
                        targetFolder = "Clip";
                        break;

                    case VolumeType.PANASONIC_AVCHD:
                    case VolumeType.JVC_QT:
                    case VolumeType.CANON_AVCHD:
                        targetFolder = "PRIVATE";
                        break;

                }
                if (targetFolder != null)
                {
                    try
                    {
                        // IndexOf is case-sensitive and takes the first occurrence anywhere in the
                        // path, even inside a longer folder name. If the target is absent,
                        // Substring throws and the catch keeps the file's own folder name; the
                        // same happens when the target sits at index 0, since the empty path is
                        // rejected.
                        int index = filePath.IndexOf(targetFolder);
                        string folderPath = filePath.Substring(0, index);
                        DirectoryInfo folderInfo = new DirectoryInfo(folderPath);
                        name = folderInfo.Name;
                    }
                    catch
                    {
                    }
                }
            }
            return name;
        }

        public static bool AreVolumeTypesEqual(VolumeType type1, VolumeType type2)
        {
            if (type1 == type2)
            {
                return true;
            }
            // Past the equality test the two types differ, so both flags being true means one is
            // PANASONIC_AVCHD and the other CANON_AVCHD; every other pair of different types is
            // unequal.
            bool eitherIsPanasonicFormat = ((type1 == VolumeType.PANASONIC_AVCHD) || (type2 == VolumeType.PANASONIC_AVCHD));
            bool eitherIsCanonFormat = ((type1 == VolumeType.CANON_AVCHD) || (type2 == VolumeType.CANON_AVCHD));
            
            if (eitherIsCanonFormat)
            {
                if (eitherIsPanasonicFormat)
                {
                    return true;
                }
            }
            return false;
        }

        #endregion

        #endregion
    }
}
