using System;
using System.IO;
using System.Xml;

namespace PriteNor
{
    /// <summary>
    /// Base of the Sony XDCAM formats, where each clip has an XML metadata file that holds its
    /// timecode and frame rates.
    /// </summary>
    public class SonyXDCAMUtilities : VolumeUtilities
    {
        public SonyXDCAMUtilities()
        {
        }

        /// <summary>
        /// Reads the value of the first LtcChange in LtcChangeTable: eight hex digits holding the
        /// BCD frames, seconds, minutes and hours, in that order, whose top bits are flags (drop
        /// frame, colour frame). For example "15102001" gives 01:20:10:15. Returns null when the
        /// file or the value cannot be read.
        /// </summary>
        public static string FindStartTimeCodeFromXmlFile(FileInfo xmlFile)
        {
            try
            {
                XmlNode tableNode = XmlUtilities.FindXmlTagNode(xmlFile, "LtcChangeTable");
                string value = tableNode.FirstChild.Attributes.GetNamedItem("value").Value;
                int[] flagMasks = { 0x3F, 0x7F, 0x7F, 0x3F };
                string[] fields = new string[4];
                for (int i = 0; i < 4; i++)
                {
                    int bcd = Convert.ToInt32(value.Substring(i * 2, 2), 16) & flagMasks[i];
                    fields[3 - i] = TimecodeUtilities.CreateSMPTEFormattedTime((bcd >> 4) * 10 + (bcd & 0x0F));
                }
                return string.Join(":", fields);
            }
            catch
            {
            }
            return null;
        }
    }
}
