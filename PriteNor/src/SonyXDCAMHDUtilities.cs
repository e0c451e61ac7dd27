/*
 * Recognises a volume whose clips are .MXF files under a folder named Clip, and reads clip
 * metadata from the XML file that sits beside each clip. The overrides report the volume's title
 * and type, test drives and paths against that layout and order the clips, while the playback
 * filter overrides supply no filters. The static readers first locate the XML with
 * FindSonyHDXmlFile, then read it through XmlUtilities.FindXmlTagNode, and fall back to 30 when
 * anything fails.
 */
using System;
using System.IO;
using System.Xml;
using System.Collections.Generic;


namespace PriteNor
{
    public class SonyXDCAMHDUtilities : SonyXDCAMUtilities
    {
        public SonyXDCAMHDUtilities()
        {
        }

        public static SonyXDCAMHDUtilities Utility()
        {
            return new SonyXDCAMHDUtilities();
        }

        #region Inherited Properties

        public override string VolumeTitle
        {
            get
            {
                return "Sony XDCAM HD";
            }
        }


        public override VolumeType VolumeType
        {
            get
            {
                return VolumeType.SONY_XDCAM_HD;
            }
        }

        #endregion

        #region Inherited Methods

        public override bool VolumeDriveHasVideoFiles(string drivePath)
        {
            return DirectoryUtilities.RemovableDriveHasFilesContainingSubPath(drivePath, @"\Clip\", false, ".MXF");
        }


        public override bool FilePathMatchesVolumeStructure(string filePath)
        {
            // Separators are turned into backslashes first, so "/Vol/Clip/C0001.MXF" becomes
            // "\Vol\Clip\C0001.MXF" and passes the Clip test. Upper-casing then makes "c0001.mxf"
            // count as .MXF too.
            if (!filePath.Replace(Path.DirectorySeparatorChar, '\\').Contains(@"\Clip\"))
                return false;

            if (filePath.ToUpper().EndsWith(".MXF"))
                return true;

            return false;
        }


        public override List<FileInfo> OrderVolumeVideoFiles(List<FileInfo> videoFiles)
        {
            return FileUtilities.OrderFilePathsByAscendingNumericValue(videoFiles);
        }


        /// <summary>
        /// Returns the first file in Sub whose full path contains the clip's name without
        /// extension, or null if Sub is missing or nothing matches. GetFiles has no set order, so
        /// with several matches the winner is not fixed.
        /// </summary>
        public string ProxyPathForFullResolutionFile(string fullResPath)
        {
            FileInfo fullResFileInfo = new FileInfo(fullResPath);
            // Proxies sit in the "Sub" folder beside the clip's "Clip" folder.
            string proxyDirectoryPath = Path.Combine(fullResFileInfo.Directory.Parent.FullName, "Sub");

            if (! Directory.Exists(proxyDirectoryPath))
                return null;
            
            DirectoryInfo proxyDirectoryInfo = new DirectoryInfo(proxyDirectoryPath);

            foreach (FileInfo potentialProxyFile in proxyDirectoryInfo.GetFiles("*.*", SearchOption.TopDirectoryOnly))
            {
                if (potentialProxyFile.FullName.Contains(FileUtilities.FileNameSansFileExtension(fullResFileInfo)))
                {
                    return potentialProxyFile.FullName;
                }
            }

            return null;
        }


        /// <summary>
        /// Gives null here and for audio playback, but an empty list for video playback, so these
        /// overrides report "nothing" in two different ways.
        /// </summary>
        public override GraphFilter VideoFileSourceFilter()
        {
            return null;
        }


        public override List<GraphFilter> FiltersForVideoPlayback()
        {
            return new List<GraphFilter>();
        }

        public override List<GraphFilter> FiltersForAudioPlayback()
        {
            return null;
        }

        #endregion

        #region Custom Sony HD Methods based on XML

        public static FileInfo FindSonyHDXmlFile(FileInfo videoFile)
        {
            FileInfo xmlFile = null;

            // Unlike FilePathMatchesVolumeStructure, the .MXF test here is case-sensitive and
            // matches anywhere in the path, so "c0001.mxf" returns null.
            if (! (videoFile.FullName.Replace(Path.DirectorySeparatorChar, '\\').Contains(@"\Clip\") && videoFile.FullName.Contains(".MXF")) )
                return null;

            DirectoryInfo parentOfVideoFile = new DirectoryInfo(videoFile.DirectoryName);

            // Takes .XML or .xml files whose name contains the clip's name minus its last
            // extension, so C0001.MXF picks C0001M01.XML. The loop keeps the last match, not the
            // first.
            foreach (FileInfo file in parentOfVideoFile.GetFiles("*.*", SearchOption.TopDirectoryOnly))
            {
                if (file.Extension.Equals(".XML") ||
                    file.Extension.Equals(".xml"))
                {
                    if (file.Name.Contains(StringUtilities.RemoveFileExtension(videoFile.Name)))
                        xmlFile = file;
                }
            }

            return xmlFile;
        }


        public static int ViewingFrameRateFromVideoFile(FileInfo videoFile)
        {
            return ViewingFrameRateFromXmlFile(FindSonyHDXmlFile(videoFile));
        }


        /// <summary>
        /// Rounds the tcFps attribute of the root child named like LtcChangeTable, so "29.97" gives
        /// 30. A null xmlFile makes FindXmlTagNode return null, and tagNode.Attributes then throws
        /// into the catch. That path yields 30, as does a missing attribute or a value with no
        /// digits.
        /// </summary>
        public static int ViewingFrameRateFromXmlFile(FileInfo xmlFile)
        {
            try
            {
                XmlNode tagNode = XmlUtilities.FindXmlTagNode(xmlFile, @"LtcChangeTable");
                XmlAttributeCollection attributes = tagNode.Attributes;
                string rateString = attributes.GetNamedItem("tcFps").Value;

                double rateWithDecimalPoint = StringUtilities.RemoveNonNumericsFromStringWithDecimalPlace(rateString);
                return (int)Math.Round(rateWithDecimalPoint);
            }
            catch
            {
            }
            return 30;
        }

        public static int RecordedFrameRateFromVideoFile(FileInfo videoFile)
        {
            return RecordedFrameRateFromXmlFile(FindSonyHDXmlFile(videoFile));
        }

        public static int RecordedFrameRateFromXmlFile(FileInfo xmlFile)
        {

           try
            {
                // The rate is read by position: the second child of VideoFormat, then that child's
                // second attribute. A reordered XML reads a different attribute, and a too-short
                // one yields 30. A value of "59.94i" gives 60.
                XmlNode videoFormatNode = XmlUtilities.FindXmlTagNode(xmlFile, "VideoFormat");
                XmlNode secondChild = videoFormatNode.ChildNodes[1];
                XmlAttributeCollection attributes = secondChild.Attributes;
                string rateString = attributes[1].Value;

                double rateWithDecimalPoint = StringUtilities.RemoveNonNumericsFromStringWithDecimalPlace(rateString);
                return (int)Math.Round(rateWithDecimalPoint);
            }
            catch
            {
            }
            return 30;
        }

        public static string HDStartTimeCodeFromVideoFile(FileInfo videoFile)
        {
            return HDStartTimeCodeFromXmlFile(FindSonyHDXmlFile(videoFile));
        }


        public static string HDStartTimeCodeFromXmlFile(FileInfo xmlFile)
        {
            // HD clips reuse the base class's start-timecode reading, fed the XML found by
            // FindSonyHDXmlFile.
            return SonyXDCAMUtilities.FindStartTimeCodeFromXmlFile(xmlFile);
        }

        #endregion
    }
}
