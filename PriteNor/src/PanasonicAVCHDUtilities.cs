using System;
using System.IO;

namespace PriteNor
{
    /// <summary>
    /// Panasonic AVCHD cards (PRIVATE\AVCHD\BDMV\STREAM). The start timecode comes from the clip's
    /// CPI file, which the external AVCHDReader tool turns into XML.
    /// </summary>
    public class PanasonicAVCHDUtilities : AVCHDUtilities
    {
        public PanasonicAVCHDUtilities()
        {
        }

        public static new PanasonicAVCHDUtilities Utility()
        {
            return new PanasonicAVCHDUtilities();
        }

        public override string VolumeTitle
        {
            get
            {
                return "Panasonic AVCHD";
            }
        }

        public override VolumeType VolumeType
        {
            get
            {
                return VolumeType.PANASONIC_AVCHD;
            }
        }

        /// <summary>
        /// Reads StartTimecode from the XML that AVCHDReader writes for the clip's CPI file; null
        /// when there is no CPI file or the tool gives no XML.
        /// </summary>
        public static string StartTimeCodeFromVideoFile(FileInfo videoFile)
        {
            FileInfo clipFile = AVCHDUtilities.FindAVCHDClipFile(videoFile);
            if (clipFile == null || !clipFile.Exists)
            {
                return null;
            }
            string xmlPath = Path.Combine(Path.GetTempPath(), FileUtilities.FileNameSansFileExtension(clipFile) + "_CPI.xml");
            File.Delete(xmlPath);
            if (!AVCHDUtilities.CreateAVCHDXmlFromClipFileAtLocation(clipFile, xmlPath))
            {
                return null;
            }
            return XmlUtilities.FindXmlTagInnerText(xmlPath, "StartTimecode");
        }
    }
}
