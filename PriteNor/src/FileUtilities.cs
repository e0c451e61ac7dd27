/*
 * Static helpers for files and strings: name and path handling, reading a whole file, scanning
 * text or bytes for repeating patterns, making a free file name, and ordering file lists. The two
 * ordering methods share one insertion scheme: each file goes before the first already placed file
 * that sorts after it, and any exception returns the input list unchanged. The numeric ordering
 * relies on RemoveNonNumericsFromString to pull a number out of each file name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace PriteNor
{
    public class FileUtilities
    {
        public static string FileNameSansFileExtension(FileInfo file)
        {
            string fileName = file.Name;
            if (file.Extension.Length > 0)
            {
                // Only the last extension goes, so "a.mp4.mp4" becomes "a.mp4".
                fileName = Path.GetFileNameWithoutExtension(fileName);
            }
            return fileName;
        }

        /// <summary>
        /// Only spaces are escaped, each with a backslash, so "my clip.mp4" becomes "my\ clip.mp4";
        /// other characters pass through unchanged.
        /// </summary>
        public static string EscapeFilePath(string filePath)
        {
            filePath = filePath.Replace(" ", "\\ ");
            return filePath;
        }

        /// <summary>
        /// Reads the whole file into one array sized from the file length. FileMode.Open throws if
        /// the file does not exist.
        /// </summary>
        public static byte[] BytesForFile(string filePath)
        {
            byte[] data = null;
            using (FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read))
            using (BinaryReader br = new BinaryReader(fs))
            {
                long numBytes = new FileInfo(filePath).Length;
                data = br.ReadBytes((int)numBytes);
            }
            return data;
        }

        /// <summary>
        /// Slides a window of substringLength characters along the string, one position at a time.
        /// A window is kept when the characters at every offset in indexesThatShouldMatch are equal
        /// and that shared character is not '0'. It is added as "_" plus each character, so "12123"
        /// with length 3 and offsets [0, 2] yields "_1_2_1" and "_2_1_2".
        /// </summary>
        public static List<string> SearchStringForSubstring(string masterString, int substringLength, List<int> indexesThatShouldMatch)
        {
            List<string> matches = new List<string>();
            for (int valueIndex = 0; valueIndex < masterString.Length; valueIndex++)
            {
                // The scan stops once a window would reach the final index, so with a 5-character
                // string and windows of 3, only starts 0 and 1 are checked.
                if (valueIndex + substringLength >= masterString.Length)
                {
                    break;
                }
                string foundValue = "";
                string stringName = "";
                try
                {
                    for (int offset = 0; offset < substringLength; offset++)
                    {
                        foundValue += masterString[valueIndex + offset];
                        stringName += string.Format("_{0}", masterString[valueIndex + offset]);
                    }

                    string value = "";
                    bool isMatch = true;
                    for (int matchIndex = 0; matchIndex < indexesThatShouldMatch.Count; matchIndex++)
                    {
                        // An empty string marks that no reference character has been taken yet; a
                        // one-character string is never empty, so the first offset always sets it.
                        // With an empty offset list the marker stays empty, and every window is
                        // kept.
                        if (value == "")
                        {
                            value = foundValue[indexesThatShouldMatch[matchIndex]].ToString();
                            continue;
                        }
                        string otherValue = foundValue[indexesThatShouldMatch[matchIndex]].ToString();
                        if (!value.Equals(otherValue))
                        {
                            isMatch = false;
                            break;
                        }
                    }
                    if (isMatch && value != "0")
                    {
                        matches.Add(stringName);
                    }
                }
                catch
                {
                }
            }
            return matches;
        }

        /// <summary>
        /// Works like SearchStringForSubstring, but on bytes. The result is written as decimal byte
        /// values, so bytes {7, 3, 7} give "_7_3_7". Windows whose matched byte is 0 are dropped,
        /// because the check compares the decimal text with "0".
        /// </summary>
        public static List<string> SearchBytesForPattern(byte[] bytes, int patternLength, List<int> indexesThatShouldMatch)
        {
            List<string> matches = new List<string>();
            for (int valueIndex = 0; valueIndex < bytes.Count(); valueIndex++)
            {
                if (valueIndex + patternLength >= bytes.Count())
                {
                    break;
                }
                string byteValue = "";
                byte[] newBytes = new byte[patternLength];
                try
                {
                    for (int offset = 0; offset < patternLength; offset++)
                    {
                        newBytes[offset] = bytes[valueIndex + offset];
                        byteValue += string.Format("_{0}", bytes[valueIndex + offset].ToString());
                    }

                    string compareValue = "";
                    bool isMatch = true;
                    for (int matchIndex = 0; matchIndex < indexesThatShouldMatch.Count; matchIndex++)
                    {
                        if (compareValue == "")
                        {
                            compareValue = newBytes[indexesThatShouldMatch[matchIndex]].ToString();
                            continue;
                        }
                        string otherValue = newBytes[indexesThatShouldMatch[matchIndex]].ToString();
                        if (!compareValue.Equals(otherValue))
                        {
                            isMatch = false;
                            break;
                        }
                    }
                    if (isMatch && compareValue != "0")
                    {
                        matches.Add(byteValue);
                    }
                }
                catch
                {
                }
            }
            return matches;
        }

        /// <summary>
        /// Returns the path unchanged if nothing exists there. Otherwise it tries "-2", "-3" and so
        /// on before the extension in the same folder until a path is free. For example, with
        /// clip.mp4 and clip-2.mp4 taken, it returns clip-3.mp4. The new path is joined with a
        /// backslash.
        /// </summary>
        public static string CreateUniqueFilePathForPath(string filePath)
        {
            if (!File.Exists(filePath))
            {
                return filePath;
            }

            FileInfo fileInfo = new FileInfo(filePath);
            string directoryStr = fileInfo.Directory.FullName;
            string nameStr = fileInfo.Name;
            string extensionStr = fileInfo.Extension;
            if (extensionStr.Length > 0)
            {
                nameStr = nameStr.Replace(extensionStr, "");
            }
            int nameInc = 2;
            while (File.Exists(filePath))
            {
                filePath = string.Format("{0}\\{1}-{2}", directoryStr, nameStr, nameInc);
                if (extensionStr.Length > 0 && !extensionStr.Equals(nameStr))
                {
                    if (extensionStr[0] == '.')
                    {
                        filePath += extensionStr;
                    }
                    else
                    {
                        filePath += string.Format(".{0}", extensionStr);
                    }
                }
                nameInc++;
            }
            return filePath;
        }

        /// <summary>
        /// Works as a Comparison for List.Sort: nulls first, then shorter paths, then
        /// String.CompareTo for equal lengths, so "b" sorts before "aa".
        /// </summary>
        public static int ComparePathsByLength(string path1, string path2)
        {
            if (path1 == null && path2 == null)
            {
                return 0;
            }
            else if (path2 == null)
            {
                return 1;
            }
            else if (path1 == null)
            {
                return -1;
            }
            int result = path1.Length.CompareTo(path2.Length);
            if (result != 0)
            {
                return result;
            }
            return path1.CompareTo(path2);
        }

        /// <summary>
        /// Keeps only digits, plus '.' when keepDecimal is set. "clip_12.5a" gives "125", or "12.5"
        /// with keepDecimal, and a string with no digits gives "".
        /// </summary>
        public static string RemoveNonNumericsFromString(string str, bool keepDecimal)
        {
            string allowedChars = "0123456789";
            if (keepDecimal)
            {
                allowedChars += ".";
            }
            string numbersString = "";
            foreach (char c in str)
            {
                if (allowedChars.Contains(c))
                {
                    numbersString += c.ToString();
                }
            }
            return numbersString;
        }

        /// <summary>
        /// An insertion sort, oldest LastWriteTime first. A file goes before the first placed file
        /// that is strictly newer, so files with equal times keep their input order.
        /// </summary>
        public static List<FileInfo> OrderFilePathsByModificationDate(List<FileInfo> files)
        {
            List<FileInfo> orderedFiles = new List<FileInfo>();
            try
            {
                foreach (FileInfo file in files)
                {
                    int orderIndex = 0;
                    foreach (FileInfo otherFile in orderedFiles)
                    {
                        if (file.LastWriteTime.CompareTo(otherFile.LastWriteTime) < 0)
                        {
                            break;
                        }
                        orderIndex++;
                    }
                    // This is the case where no placed file is newer, including the first file, so
                    // it is appended at the end.
                    if (orderedFiles.Count < 1 || orderIndex >= orderedFiles.Count)
                    {
                        orderedFiles.Add(file);
                    }
                    else
                    {
                        orderedFiles.Insert(orderIndex, file);
                    }
                }
            }
            catch
            {
                return files;
            }
            return orderedFiles;
        }

        /// <summary>
        /// Each name's digits are joined into one integer. "GOPR0012.MP4" gives "00124", which is
        /// 124, because the digit in the extension counts too. A name with no digits, or one too
        /// large for an int, makes Convert.ToInt32 throw, and the catch then returns the input list
        /// in its original order.
        /// </summary>
        public static List<FileInfo> OrderFilePathsByAscendingNumericValue(List<FileInfo> files)
        {
            List<FileInfo> orderedFiles = new List<FileInfo>();
            try
            {
                foreach (FileInfo file in files)
                {
                    int fileNumber = Convert.ToInt32(RemoveNonNumericsFromString(file.Name, false));
                    int orderIndex = 0;
                    foreach (FileInfo otherFile in orderedFiles)
                    {
                        // The number is parsed again for every comparison. Equal numbers keep
                        // their input order, because only a strictly larger number stops the scan.
                        int otherFileNumber = Convert.ToInt32(RemoveNonNumericsFromString(otherFile.Name, false));
                        if (fileNumber < otherFileNumber)
                        {
                            break;
                        }
                        orderIndex++;
                    }
                    if (orderedFiles.Count < 1 || orderIndex >= orderedFiles.Count)
                    {
                        orderedFiles.Add(file);
                    }
                    else
                    {
                        orderedFiles.Insert(orderIndex, file);
                    }
                }
            }
            catch
            {
                return files;
            }
            return orderedFiles;
        }

    }
}
