/*
 * Describes the AVCHD card layout for the volume framework. File and drive checks look for the
 * PRIVATE\AVCHD\BDMV tree, and each .MTS stream under STREAM is paired with a .CPI clip file of
 * the same name under CLIPINF. Static helpers wipe a card's top-level folders and run an external
 * AVCHDReader program that turns a clip file into XML at a given path. The instance overrides call
 * these helpers and hold no state of their own.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Diagnostics;

namespace PriteNor
{
    public class AVCHDUtilities : VolumeUtilities
    {
        public AVCHDUtilities()
        {

        }

        /// <summary>
        /// Hides the base factory with new, so the instance returned depends on the class the call
        /// is written against, not on virtual dispatch.
        /// </summary>
        public new static AVCHDUtilities Utility()
        {
            return new AVCHDUtilities();
        }

        
        public override string VolumeTitle
        {
            get
            {
                return "AVCHD";
            }
        }

        public override string RootOfUniquePathIdentifier
        {
            get
            {
                return "PRIVATE";
            }
        }

        public override bool VolumeDriveHasVideoFiles(string drivePath)
        {
            // do we have any MTS files at Root?
            return DirectoryUtilities.RemovableDriveHasFilesContainingSubPath(drivePath, "\\AVCHD\\BDMV\\STREAM", true, ".MTS");
        }

        public override bool FilePathMatchesVolumeStructure(string filePath)
        {
            FileInfo file = new FileInfo(filePath);
            // Upper-casing and turning native separators into backslashes lets one pattern match
            // any casing; e.g. E:\PRIVATE\AVCHD\BDMV\STREAM\00068.mts becomes
            // ...\STREAM\00068.MTS, passes both checks and returns true.
            string fileUpperPath = file.FullName.ToUpper().Replace(Path.DirectorySeparatorChar, '\\');
            if (!fileUpperPath.Contains(string.Format("\\AVCHD\\BDMV\\STREAM\\{0}", file.Name.ToUpper())))
            {
                return false;
            }
            if (fileUpperPath.EndsWith(".MTS"))
            {
                return true;
            }
            return false;
        }
                
        public override bool DriveMatchesVolumeStructure(DriveInfo drive)
        {
            // All three folders and both index files under PRIVATE/AVCHD/BDMV must exist, which is
            // stricter than the base IsDriveAVCHD, where only STREAM is needed.
            if (!System.IO.Directory.Exists(Path.Combine(drive.Name, "PRIVATE/AVCHD/BDMV/STREAM")))
            {
                return false;
            }
            if (!System.IO.Directory.Exists(Path.Combine(drive.Name, "PRIVATE/AVCHD/BDMV/PLAYLIST")))
            {
                return false;
            }
            if (!System.IO.Directory.Exists(Path.Combine(drive.Name, "PRIVATE/AVCHD/BDMV/CLIPINF")))
            {
                return false;
            }
            if (!System.IO.File.Exists(Path.Combine(drive.Name, "PRIVATE/AVCHD/BDMV/INDEX.BDM")))
            {
                return false;
            }
            if (!System.IO.File.Exists(Path.Combine(drive.Name, "PRIVATE/AVCHD/BDMV/MOVIEOBJ.BDM")))
            {
                return false;
            }
            return true;
        }

        public override bool ReformatDrivePath(string drivePath)
        {
            // Only the root of the given path matters, so passing any folder on the card reformats
            // the whole drive.
            DirectoryInfo dir = new DirectoryInfo(drivePath);
            DriveInfo drive = new DriveInfo(dir.Root.Name);
            return AVCHDUtilities.ReformatAVCHD(drive);
        }

        public override string StartTimecodeForVideoFile(string videoFilePath)
        {
            return null;
        }

        public override string DataFilePathForVideoFile(string videoFilePath)
        {
            return FindAVCHDClipFile(new FileInfo(videoFilePath)).FullName;
        }

        public override List<FileInfo> OrderVolumeVideoFiles(List<FileInfo> videoFiles)
        {
            return FileUtilities.OrderFilePathsByAscendingNumericValue(videoFiles);
        }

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

        #region File/Directory Utilities

        /// <summary>
        /// Deletes every top-level folder on the drive with all its contents and leaves files at
        /// the root alone. The first exception ends the loop with false, and folders already
        /// removed stay removed.
        /// </summary>
        public static bool ReformatAVCHD(System.IO.DriveInfo drive)
        {
            try
            {
                string[] dirs = System.IO.Directory.GetDirectories(drive.Name);
                foreach (string dir in dirs)
                {
                    System.IO.Directory.Delete(dir, true);
                }
            }
            catch
            {
                return false;
            }

            return true;
        }

        public static FileInfo FindAVCHDClipFile(FileInfo videoFile)
        {
            // The folder test runs on separator-normalised text, but the .MTS test is
            // case-sensitive, so a name ending in lower-case .mts returns null. Otherwise the
            // result is only a computed path, and whether the .CPI file exists is not checked.
            if (!videoFile.FullName.Replace(Path.DirectorySeparatorChar, '\\').Contains("\\BDMV\\STREAM\\") || !videoFile.FullName.Contains(".MTS"))
            {
                return null;
            }

            string dataFilePath = videoFile.FullName;

            // .../AVCHD/BDMV/STREAM/00068.MTS
            // .../AVCHD/BDMV/CLIPINF/00068.CPI
            dataFilePath = dataFilePath.Replace(".MTS", ".CPI");
            dataFilePath = dataFilePath.Replace(string.Format("{0}BDMV{0}STREAM{0}", Path.DirectorySeparatorChar), string.Format("{0}BDMV{0}CLIPINF{0}", Path.DirectorySeparatorChar));

            return new FileInfo(dataFilePath);
        }

        public static bool CreateAVCHDXmlFromClipFileAtLocation(FileInfo clipFile, string outputLocation)
        {
            try
            {
                System.Diagnostics.Process process = new System.Diagnostics.Process();
                // Both paths are wrapped in quotes so that spaces inside them survive as single
                // arguments.
                string arguments = string.Format("\"{0}\" \"{1}\"", clipFile.FullName, outputLocation);
                ProcessStartInfo startInfo = new System.Diagnostics.ProcessStartInfo("AVCHDReader", arguments);
                startInfo.CreateNoWindow = true;
                startInfo.UseShellExecute = false;
                process.StartInfo = startInfo;
                process.StartInfo.RedirectStandardOutput = true;
                process.StartInfo.FileName = "AVCHDReader";
                process.Start();
                // Standard output is redirected and drained before WaitForExit, so the child
                // cannot stall on a full pipe while this side waits.
                process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                process.Dispose();
                // Success is judged only by the output file existing afterwards; the exit code is
                // not read, and any exception while starting or waiting yields false.
                if (System.IO.File.Exists(outputLocation))
                {
                    return true;
                }
            }
            catch
            {
            }
            return false;
        }

        #endregion
    }
}
