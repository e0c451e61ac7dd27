/*
 * Derives a numeric machine identifier from the MAC address of the first network interface. It
 * also probes whether a drive is write-protected by trying to rewrite its volume label.
 */
using System;
using System.Net.NetworkInformation;
using System.IO;

namespace PriteNor
{
    public class HardwareUtilities
    {
        /// <summary>
        /// Only the first interface the system reports is used, whatever its kind.
        /// PhysicalAddress.ToString gives uppercase hex without separators, and "" is returned when
        /// no interfaces exist.
        /// </summary>
        public static string RawMACAddress()
        {
            string macString = "";
            NetworkInterface[] interfaces = NetworkInterface.GetAllNetworkInterfaces();
            foreach (NetworkInterface networkInterface in interfaces)
            {
                macString = networkInterface.GetPhysicalAddress().ToString();
                break;
            }
            return macString;
        }

        /// <summary>
        /// Each byte is written in decimal without padding, so "001A2B3C4D5E" gives "0", "26",
        /// "43", "60", "77", "94", that is "02643607794". The length of the result varies with the
        /// address.
        /// </summary>
        public static string FindMACAddress()
        {
            string macString = RawMACAddress();
            macString = macString.Replace(":", "");
            string hexString = macString;
            string decimalString = "";

            if (hexString.Length < 3)
            {
                return "";
            }

            // This needs at least 12 hex digits, so 3 to 11 of them throw. Each pair of hex digits
            // is written as its decimal value.
            for (int offset = 0; offset < 12; offset += 2)
            {
                decimalString += Convert.ToInt32(hexString.Substring(offset, 2), 16);
            }
            return decimalString;
        }

        /// <summary>
        /// Writes the current label back unchanged. Any exception, not only a write-protect error,
        /// is reported as protected.
        /// </summary>
        public static bool DriveProtected(DriveInfo drive)
        {
            try
            {
                string name = drive.VolumeLabel;
                drive.VolumeLabel = name;
            }
            catch
            {
                return true;
            }
            return false;
        }
    }
}
