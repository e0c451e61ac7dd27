/*
 * Describes GoPro cards to the shared volume framework. A card is recognised by a DCIM folder
 * holding .MP4 files, and a file by a GO-prefixed name under DCIM. Clips are ordered by clip
 * number, then chapter, and the filter methods name the DirectShow filters used for playback.
 * Utility() uses "new" to hide the base factory, so callers get a GoProUtilities only when they
 * call it through this type.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using DirectShowLib;

namespace PriteNor
{
    public class GoProUtilities : VolumeUtilities
    {
        #region Volume Detection/validation functions

        public GoProUtilities()
        {
        }

        public static new GoProUtilities Utility()
        {
            return new GoProUtilities();
        }

        public override string VolumeTitle
        {
            get
            {
                return "GoPro";
            }
        }

        public override string RootOfUniquePathIdentifier
        {
            get
            {
                return "DCIM";
            }
        }

        public override VolumeType VolumeType
        {
            get
            {
                return PriteNor.VolumeType.GO_PRO;
            }
        }

        /// <summary>
        /// Any path on the card works, because only its drive root is tested; "E:\DCIM\100GOPRO"
        /// tests "E:\".
        /// </summary>
        public override bool VolumeDriveHasVideoFiles(string drivePath)
        {
            DirectoryInfo rootDirectory = new DirectoryInfo(drivePath);
            GoProUtilities utility = new GoProUtilities();
            return utility.DriveMatchesVolumeStructure(new DriveInfo(rootDirectory.Root.Name));
        }

        /// <summary>
        /// Three tests must pass. The name must start with uppercase "GO". The path must contain
        /// \DCIM\, the parent folder and the name. The extension must end in MP4, in any case.
        /// </summary>
        public override bool FilePathMatchesVolumeStructure(string filePath)
        {
            FileInfo info = new FileInfo(filePath);
            DirectoryInfo directory = info.Directory;
            if (!info.Name.StartsWith("GO"))
            {
                return false;
            }
            // Separators are turned into backslashes first, so that
            // "E:\DCIM\100GOPRO\GOPR0001.MP4" matches "\DCIM\100GOPRO\GOPR0001.MP4" whichever
            // separator the input used.
            if (!filePath.Replace(Path.DirectorySeparatorChar, '\\').Contains(string.Format("\\DCIM\\{0}\\{1}", directory.Name, info.Name)))
            {
                return false;
            }
            if (info.Extension.ToUpper().EndsWith("MP4"))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The numeric sort runs first, and OrderBy is stable, so names with the same key keep
        /// numeric order. "GOPR0012.MP4" (124) and "GP010012.MP4" (100124) share the key
        /// "0012.MP4", so the clip comes before its chapter.
        /// </summary>
        public override List<FileInfo> OrderVolumeVideoFiles(List<FileInfo> videoFiles)
        {
            // Chapters GPnnxxxx follow their clip GOPRxxxx: by clip number xxxx, then chapter nn.
            return FileUtilities.OrderFilePathsByAscendingNumericValue(videoFiles).OrderBy(file => file.Name.Substring(4)).ToList();
        }

        public override bool DriveMatchesVolumeStructure(DriveInfo drive)
        {
            // A cheap check for the DCIM folder runs before the costlier search for .MP4 files
            // under it.
            if (!Directory.Exists(Path.Combine(drive.Name, "DCIM\\")))
            {
                return false;
            }

            return DirectoryUtilities.RemovableDriveHasFilesContainingSubPath(drive.Name, "\\DCIM\\", false, ".MP4");
        }
        #endregion

        #region Video/audio conversion handling
        /// <summary>
        /// Each GraphFilter built here creates the named DirectShow filter to read its pins, so
        /// every call to these methods instantiates the filters again.
        /// </summary>
        public override GraphFilter VideoFileSourceFilter()
        {
            return new GraphFilter(FilterCategory.LegacyAmFilterCategory, "Panasonic MXF Source Filter");
        }

        public override List<GraphFilter> FiltersForVideoPlayback()
        {
            List<GraphFilter> filters = new List<GraphFilter>();
            filters.Add(new GraphFilter(FilterCategory.LegacyAmFilterCategory, "Panasonic MXF Source Filter"));
            filters.Add(new GraphFilter(FilterCategory.LegacyAmFilterCategory, "Panasonic DVCPRO-HD Video Decoder"));
            filters.Add(new GraphFilter(FilterCategory.LegacyAmFilterCategory, "AVI Decompressor"));
            return filters;
        }

        public override List<GraphFilter> FiltersForAudioPlayback()
        {
            List<GraphFilter> filters = new List<GraphFilter>();
            filters.Add(new GraphFilter(FilterCategory.LegacyAmFilterCategory, "Panasonic MXF Source Filter"));
            return filters;
        }
        #endregion
    }
}
