/*
 * Turns a Panasonic P2 clip into a temporary MPEG-2 file. It reads the frame rate from the clip's
 * XML, writes an AviSynth script that opens the clip through DirectShowSource at that rate, and
 * adds the P2 audio files as extra ffmpeg inputs. It then runs ffmpeg and deletes the script. The
 * script and the output use fixed names in the output directory, so each run overwrites the files
 * of the previous one.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace PriteNor
{
    public class P2FFmpegUtilities : FFmpegUtilities
    {
        private DirectShowInterface dsInterface;

        /// <summary>
        /// The constructor also calls CreateTempDirectory from the base class, so each instance
        /// prepares that directory.
        /// </summary>
        public P2FFmpegUtilities()
        {
            dsInterface = new DirectShowInterface();
            CreateTempDirectory();
        }

        public static FileInfo CreateP2IntermediateVideoFile(FileInfo videoFileInfo, string outputDirectory)
        {
            string tempP2Video = string.Format("{0}\\tempP2.mpg", outputDirectory);
            //check xml for framerate
            string xmlFile = PanasonicP2Utilities.FindP2XmlFile(videoFileInfo);
            string rawFrameRate = FFmpegUtilities.FindXmlTagInnerText(xmlFile, "FrameRate");
            if (rawFrameRate == null)
            {
                //bail, fall back to the default frame rate
                rawFrameRate = VolumeUtilities.defaultFrameRate;
            }
            // The rate is rounded to a whole number for the script: Math.Round turns 29.97 into 30
            // and 23.976 into 24.
            double frameRate = FFmpegUtilities.RemoveNonNumericsFromStringWithDecimalPlace(rawFrameRate);
            string dynamicCommand = "";


            string avsFilePath = CreateAvsFile(outputDirectory, videoFileInfo.FullName, (int)Math.Round(frameRate));
            // The audio inputs come before the script input in the command, so ffmpeg numbers them
            // from 0 and the video script is the last input.
            dynamicCommand = ConstructAudioCommand(PanasonicP2Utilities.FindP2AudioFiles(videoFileInfo));
            // -y lets ffmpeg overwrite an existing tempP2.mpg without asking.
            string command = string.Format("{0}-i \"{1}\" -vcodec mpeg2video -sameq -copyts -y \"{2}\"", dynamicCommand, avsFilePath, tempP2Video);
            FFmpegUtilities.RunFFmpegCommand(command);

            if (File.Exists(avsFilePath))
            {
                File.Delete(avsFilePath);
            }
            // Success is judged only by whether the output file exists afterwards; otherwise the
            // caller gets null.
            if (!File.Exists(tempP2Video))
            {
                return null;
            }
            return new FileInfo(tempP2Video);
        }

        public string FindP2AudioFile(string videoFile)
        {
            return null;
        }

        /// <summary>
        /// Missing files are skipped. Each entry ends with a space so that the result can be put
        /// straight in front of the next "-i", and an empty list gives "".
        /// </summary>
        public static string ConstructAudioCommand(List<FileInfo> audioFiles)
        {
            string command = "";
            foreach (FileInfo info in audioFiles)
            {
                if (info.Exists)
                {
                    command += string.Format("-i \"{0}\" ", info.FullName);
                }
            }
            return command;
        }

        /// <summary>
        /// A public static mutable name: changing it changes the script file name for every later
        /// CreateAvsFile call.
        /// </summary>
        public static string avsFile = "tempAvs.avs";

        /// <summary>
        /// Any old script is deleted first, and the new one holds a single DirectShowSource line
        /// with ConvertFPS=True at the given whole-number rate.
        /// </summary>
        public static string CreateAvsFile(string directory, string sourceFile, int frameRate)
        {
            string avsFilePath = string.Format("{0}\\{1}", directory, avsFile);
            string content = string.Format("DirectShowSource(\"{0}\", fps={1}, ConvertFPS=True)", sourceFile, frameRate);

            if (File.Exists(avsFilePath))
            {
                File.Delete(avsFilePath);
            }
            StreamWriter writer = File.CreateText(avsFilePath);
            writer.WriteLine(content);
            writer.Close();
            return avsFilePath;
        }
    }
}
