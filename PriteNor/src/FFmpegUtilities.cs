/*
 * Drives an external ffmpeg executable to turn video source files into proxy videos, optionally
 * with a burned-in timecode and watermark. An instance holds one job's settings (frame size,
 * codecs, rates, overlay options, temp and proxy directories). CreateProxyUsingFFmpeg runs these
 * settings in order: a base encode into a per-source proxy directory, optional merge and span
 * copies, an overlay pass that writes AviSynth scripts and re-encodes them, and a final encode
 * moved to the output path. Static helpers start ffmpeg with one shared executable path, parse its
 * stream report for duration, size, bitrate and frame rate, and handle numbered image sequences
 * that can be extracted, stamped, pruned, renumbered and reassembled. SetSourceInfo must run
 * before the proxy directories are created, and progress is reported through the
 * percentageCompleteFunction delegate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace PriteNor
{
	/// <summary>
	/// Instance fields describe a single proxy job. The static members are helpers that keep no
	/// state of their own, apart from ffmpegLocation and defaultFrameRate, which every instance and
	/// static call shares.
	/// </summary>
	public class FFmpegUtilities
	{
        /// <summary>
        /// Frame rate of the start timecode, held as a numeric string. When it is set,
        /// CreateFullCompressionWithOverlays converts StartTimecode from this rate to the probed
        /// rate of the file; null skips that conversion.
        /// </summary>
        private string timecodeFrameRate;
		/// <summary>
		/// Passed to the intermediate-file builders to leave out the -r option, so ffmpeg keeps the
		/// rate of the source.
		/// </summary>
		public static int UNDETERMINED_FRAME_RATE = -1;
        /// <summary>
        /// Per-source working directory under tempDirectory. It is empty until SetSourceInfo builds
        /// it, and every intermediate and overlay file of a job is written here.
        /// </summary>
        private string proxyDirectory = "";
		/// <summary>
		/// Expected in HH:MM:SS:FF form. The picture-stamping code reads two digits each at offsets
		/// 0, 3, 6 and 9, and keeps the character at offset 8 as the frame separator.
		/// </summary>
		private string startTimeCode = "00:00:00:00";
		/// <summary>
		/// Output size for the -s option. It is also the reference space for overlay positions,
		/// which picture stamping scales from this size to each image's real size.
		/// </summary>
		private int frameWidth = 320;
		private int frameHeight = 240;
		/// <summary>
		/// Frames per second used only when counting frames while stamping picture sequences;
		/// encoding does not read it.
		/// </summary>
		private int frameRate = 30;
		/// <summary>
		/// Size in points. On the first stamped picture it is multiplied or divided by the ratio of
		/// picture height to frameHeight, and the result stays in this field.
		/// </summary>
		private int timeCodeFontSize = 30;
		private bool includeTimeCode = false;
		private bool burnWatermark = false;
		private PointF timeCodeLocation = new PointF(0, 0);
        /// <summary>
        /// Copies of the base encode, made when createMergeFile or createSpanFile is set. Each
        /// stays null until its copy is confirmed on disk.
        /// </summary>
        private System.IO.FileInfo mergeFile = null;
        private System.IO.FileInfo spanFile = null;
        private bool createMergeFile = false;
        private bool createSpanFile = false;
		private Color timeCodeColor = Color.Black;
		private CompressionQuality quality = CompressionQuality.LOW_QUALITY;
		/// <summary>
		/// UNDEFINED maps to the mpeg4 encoder when the command line is built.
		/// </summary>
		private CompressionCodec videoCompressionCodec = CompressionCodec.UNDEFINED;
        /// <summary>
        /// Root for the proxy directories; the constructor creates it when it is missing. Because
        /// the field is public, assigning it directly skips the existence check that the
        /// TempDirectory setter performs.
        /// </summary>
        public string tempDirectory = @"C:\ProxyMill_Temp";
        public string outputDirectory = @"C:\ProxyMill_Temp";
        FileInfo sourceInfo;
		public string outputFile;
        public VolumeType sourceFileType;
        /// <summary>
        /// Invoked directly by CreateProxyUsingFFmpeg with values from 0.05 to 1, so it must be
        /// assigned before that call.
        /// </summary>
        public ReportPercentageComplete percentageCompleteFunction;
        private List<CompressionCodec> additionalCodecs = new List<CompressionCodec>();
        /// <summary>
        /// Starts as a 100x100 bitmap, and the setter ignores null, so this field always holds an
        /// image.
        /// </summary>
        Image watermarkImage = new Bitmap(100, 100);
        PointF watermarkLocation = new PointF(0, 0);
        /// <summary>
        /// Optional ffmpeg settings kept as raw strings. A null value leaves the matching option
        /// out of OptionalCommandLineArguments, except audioCodec, which falls back to libmp3lame.
        /// </summary>
        string videoFrameRate;
        string audioRate;   //will be 32000, or 44100 for example
        string audioCodec;
        bool interlaceVideo;    //true or false
        /// <summary>
        /// Human-readable job messages, appended by AddMessageToCreationLog and by the proxy
        /// pipeline.
        /// </summary>
        private string creationLog = "";

		/// <summary>
		/// Static, so one executable path serves every instance and every Run method; change it
		/// before starting any jobs.
		/// </summary>
		public static string ffmpegLocation = @"C:\msys\local\bin\ffmpeg.exe";
        /// <summary>
        /// Returned by the frame rate lookups when probing fails or when a volume type has no
        /// reader.
        /// </summary>
        public static int defaultFrameRate = 30;
		/// <summary>
		/// Constructing an instance creates the default temp directory if it is absent, and shows
		/// an error dialog when that fails.
		/// </summary>
		public FFmpegUtilities()
		{
            CreateTempDirectory();
		}

		public static void ChangeFFmpegLocation(string location)
		{
			ffmpegLocation = location;
		}

        /// <summary>
        /// Points ffmpegLocation at a bin folder under the directory of the running executable. Any
        /// exception leaves the previous path unchanged.
        /// </summary>
        public static void ChangeFFmpegLocationToApplicationDirectory()
        {
            try
            {
                FileInfo fi = new FileInfo(Application.ExecutablePath);
                string str = fi.Directory.ToString();
                str += @"\msys\local\bin\ffmpeg.exe";
                ffmpegLocation = str;
            }
            catch { }
        }

        public String CreationLog
        {
            get
            {
                return creationLog;
            }
            set { creationLog = value; }
        }

		public Color TimecodeColor
		{
			get
			{
				return timeCodeColor;
			}
			set { timeCodeColor = value; }
		}

		public int TimecodeFontSize
		{
			get
			{
				return timeCodeFontSize;
			}
			set { timeCodeFontSize = value; }
		}

        public string VideoFrameRate
        {
            get
            {
                return videoFrameRate;
            }
            set { videoFrameRate = value; }
        }

        public string AudioRate
        {
            get
            {
                return audioRate;
            }
            set { audioRate = value; }
        }

        public string StartTimecode
        {
            get
            {
                return startTimeCode;
            }
            set { startTimeCode = value; }
        }

        public string TimecodeFrameRate
        {
            get
            {
                return timecodeFrameRate;
            }
            set { timecodeFrameRate = value; }
        }

        public String AudioCodec
        {
            get
            {
                return audioCodec;
            }
            set { audioCodec = value; }
        }

        public Boolean InterlaceVideo
        {
            get
            {
                return interlaceVideo;
            }
            set { interlaceVideo = value; }
        }

        /// <summary>
        /// The setter accepts only a directory that already exists. Any other value, or an
        /// exception from the check, leaves the current directory in place.
        /// </summary>
        public string TempDirectory
        {
            get
            {
                return tempDirectory;
            }
            set
            {
                try
                {
                    if (Directory.Exists(value))
                    {
                        tempDirectory = value;
                    }
                }
                catch { }
            }
        }

        /// <summary>
        /// Filled in by CreateProxyUsingFFmpeg when CreateMergeFile is true and the copy of the
        /// base encode exists.
        /// </summary>
        public FileInfo MergeFile
        {
            get
            {
                return mergeFile;
            }
            set
            {
                mergeFile = null;
            }
        }

        public Boolean CreateMergeFile
        {
            get
            {
                return createMergeFile;
            }
            set { createMergeFile = value; }
        }

        /// <summary>
        /// Filled in by CreateProxyUsingFFmpeg when CreateSpanFile is true and the copy exists. It
        /// can also be assigned from outside.
        /// </summary>
        public FileInfo SpanFile
        {
            get
            {
                return spanFile;
            }
            set
            {
                spanFile = value;
            }
        }

        public Boolean CreateSpanFile
        {
            get
            {
                return createSpanFile;
            }
            set { createSpanFile = value; }
        }

        /// <summary>
        /// Appends text as given, with no separator added; callers supply their own newlines.
        /// </summary>
        public void AddMessageToCreationLog(string message)
        {
            lock (creationLog)
            {
                creationLog += message;
            }
        }

        /// <summary>
        /// Deletes each first-level subdirectory with its contents, but leaves loose files in the
        /// temp root. With deleteTemp set, the root is then removed non-recursively, which throws
        /// if files remain. Every exception here is swallowed, so the caller gets no report of a
        /// failure.
        /// </summary>
        public void ClearTempDirectory(bool deleteTemp)
        {
            try
            {
                DirectoryInfo dinfo = new DirectoryInfo(tempDirectory);
                DirectoryInfo[] subdirs = dinfo.GetDirectories("*", SearchOption.TopDirectoryOnly);
                foreach (DirectoryInfo di in subdirs)
                {
                    di.Delete(true);
                }

                if (deleteTemp)
                {
                    Directory.Delete(tempDirectory);
                }
            }
            catch { }
        }

		public static VolumeType FindTypeOfFile(FileInfo videoFileInfo)
		{
			return VolumeUtilities.FindTypeOfFile(videoFileInfo);
		}

        /// <summary>
        /// Container extension for each codec. H264, MPEG4 and any unlisted codec all give mp4.
        /// </summary>
        public static string FileExtensionForCodec(CompressionCodec codec)
        {
            switch (codec)
            {
                case CompressionCodec.H264:
                    return "mp4";
                case CompressionCodec.MPEG4:
                    return "mp4";
                case CompressionCodec.MPEG1:
                    return "mpg";
                case CompressionCodec.FLASH_CODEC:
                    return "flv";
                case CompressionCodec.WMV_CODEC:
                    return "wmv";
                default:
                    return "mp4";
            }
        }

		/// <summary>
		/// Maps a codec to the ffmpeg -vcodec encoder name. UNDEFINED and any unlisted value get
		/// mpeg4.
		/// </summary>
		public static string FFmpegCommandLineVideoCodecForCompressionCodec(CompressionCodec codec)
		{
			switch (codec)
			{
				case CompressionCodec.H264:
					return "libx264";
				case CompressionCodec.MPEG4:
					return "mpeg4";
				case CompressionCodec.MPEG1:
					return "mpeg2video";
				case CompressionCodec.FLASH_CODEC:
					return "flv";
				case CompressionCodec.WMV_CODEC:
					return "wmv1";
				default:
					return "mpeg4";
			}
		}

		/// <summary>
		/// Reverse lookup built on the forward mapping, so the two stay consistent if an encoder
		/// name changes. Unknown names give UNDEFINED and the comparison is case-sensitive. Because
		/// "mpeg4" maps back to MPEG4, UNDEFINED does not survive a round trip.
		/// </summary>
		public static CompressionCodec CompressionCodecForFFmpegCommandLineVideoCodec(string vCodec)
		{
			if (vCodec.Equals(FFmpegUtilities.FFmpegCommandLineVideoCodecForCompressionCodec(CompressionCodec.H264)))
			{
				return CompressionCodec.H264;
			}
			if (vCodec.Equals(FFmpegUtilities.FFmpegCommandLineVideoCodecForCompressionCodec(CompressionCodec.MPEG4)))
			{
				return CompressionCodec.MPEG4;
			}
			if (vCodec.Equals(FFmpegUtilities.FFmpegCommandLineVideoCodecForCompressionCodec(CompressionCodec.MPEG1)))
			{
				return CompressionCodec.MPEG1;
			}
			if (vCodec.Equals(FFmpegUtilities.FFmpegCommandLineVideoCodecForCompressionCodec(CompressionCodec.FLASH_CODEC)))
			{
				return CompressionCodec.FLASH_CODEC;
			}
			if (vCodec.Equals(FFmpegUtilities.FFmpegCommandLineVideoCodecForCompressionCodec(CompressionCodec.WMV_CODEC)))
			{
				return CompressionCodec.WMV_CODEC;
			}
			return CompressionCodec.UNDEFINED;

		}

		/// <summary>
		/// Starts ffmpeg with a hidden window and blocks until it exits. The exit code is not read;
		/// callers decide success by checking whether the output file exists.
		/// </summary>
		public static void RunFFmpegCommand(String command)
		{
			Process myProcess = new Process();
			ProcessStartInfo myProcessInfo = new ProcessStartInfo(ffmpegLocation);
			myProcessInfo.Arguments = command;
			myProcess.StartInfo = myProcessInfo;
			myProcess.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
			myProcess.Start();
			myProcess.WaitForExit();
			myProcess.Close();
		}

        /// <summary>
        /// Standard output is read to the end before WaitForExit, so a child that fills the pipe
        /// buffer cannot stall while this thread waits. UseShellExecute must be false for the
        /// redirection to work.
        /// </summary>
        public static String RunFFmpegCommandAndReturnOutput(String command)
        {
            string myOutput = "";
            Process myProcess = new Process();
            ProcessStartInfo myProcessInfo = new ProcessStartInfo(ffmpegLocation);
            myProcessInfo.Arguments = command;
            myProcessInfo.RedirectStandardOutput = true;
            myProcessInfo.CreateNoWindow = true;
            myProcessInfo.UseShellExecute = false;
            myProcess.StartInfo = myProcessInfo;
            myProcess.Start();
            myOutput = myProcess.StandardOutput.ReadToEnd();
            myProcess.WaitForExit();
            
            return myOutput;
        }

        /// <summary>
        /// Same pattern for standard error, which is where ffmpeg prints its description of the -i
        /// input; every probe in this class parses this returned text.
        /// </summary>
        public static String RunFFmpegCommandAndReturnError(String command)
        {
            string myError = "";
            Process myProcess = new Process();
            ProcessStartInfo myProcessInfo = new ProcessStartInfo(ffmpegLocation);
            myProcessInfo.Arguments = command;
            myProcessInfo.RedirectStandardError = true;
            myProcessInfo.CreateNoWindow = true;
            myProcessInfo.UseShellExecute = false;
            myProcess.StartInfo = myProcessInfo;
            myProcess.Start();
            myError = myProcess.StandardError.ReadToEnd();
            myProcess.WaitForExit();

            return myError;
        }

        /// <summary>
        /// A file counts as processable when ffmpeg reports a bitrate for it. A missing file, a
        /// report with no bitrate text (null), or a value equal to N/A gives false.
        /// </summary>
        public static Boolean FileCanBeProcessedByFFmpeg(FileInfo file)
        {

            if (!file.Exists)
            {
                return false;
            }

            string bitRate = FFmpegUtilities.FFmpegFileValueForCriteria(file, "bitrate");
            
            if (bitRate == null || bitRate.Equals("N/A"))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Compares the raw text that FFmpegFileValueForCriteria returns for each file. Null on
        /// either side gives false, so two unreadable files never match.
        /// </summary>
        public static Boolean FilesHaveMatchingFFmpegCriteria(FileInfo file1, FileInfo file2, string criteria)
        {
            string f1Criteria = FFmpegUtilities.FFmpegFileValueForCriteria(file1, criteria);
            string f2Criteria = FFmpegUtilities.FFmpegFileValueForCriteria(file2, criteria);

            if (f1Criteria == null || f2Criteria == null)
            {
                return false;
            }

            if (!f1Criteria.Equals(f2Criteria))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Probes the file and returns the uppercased text between the first occurrence of the
        /// criterion and the next comma. For criterion Duration: and a report line "Duration:
        /// 00:01:02.50, start: 0.000000", the result is " 00:01:02.50", including the leading
        /// space. When the criterion is absent the split yields one part, parsedOutput[1] throws,
        /// and null is returned.
        /// </summary>
        public static String FFmpegFileValueForCriteria(FileInfo file, String criteria)
        {
            // Both the criterion and the report are uppercased, so matching ignores case.
            criteria = criteria.ToUpper();
            try
            {
                string outputMessage = FFmpegUtilities.RunFFmpegCommandAndReturnError(String.Format("-i \"{0}\"", file.FullName));
                outputMessage = outputMessage.ToUpper();
                string[] delimiterString = { criteria };
                string[] parsedOutput = outputMessage.Split(delimiterString, System.StringSplitOptions.None);
                string criteriaValue = parsedOutput[1];

                char[] delimiterChars = { ',' };
                string[] criteriaArray = criteriaValue.Split(delimiterChars);

                return criteriaArray[0];
            }
            catch { }

            return null;
        }

        /// <summary>
        /// True only when both probes succeed and the two size strings match exactly.
        /// </summary>
        public static Boolean FFmpegFilesHaveEqualDimensions(FileInfo file1, FileInfo file2)
        {
            string f1Dimensions = FFmpegUtilities.FFmpegDimensionsForFile(file1);
            string f2Dimensions = FFmpegUtilities.FFmpegDimensionsForFile(file2);

            if (f1Dimensions == null || f2Dimensions == null)
            {
                return false;
            }

            if (!f1Dimensions.Equals(f2Dimensions))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Takes the third comma field after the first VIDEO: in the report. For "VIDEO: H264,
        /// YUV420P, 1920X1080 [PAR 1:1 DAR 16:9]" that field is " 1920X1080 [PAR 1:1 DAR 16:9]",
        /// and the bracket branch cuts it to 1920X1080. A field without a bracket is returned
        /// untrimmed, leading space kept. Fewer fields, or no video line, give null.
        /// </summary>
        public static String FFmpegDimensionsForFile(FileInfo file)
        {
            try
            {
                string outputMessage = FFmpegUtilities.RunFFmpegCommandAndReturnError(String.Format("-i \"{0}\"", file.FullName));
                outputMessage = outputMessage.ToUpper();
                string[] delimiterString1 = { "VIDEO:" };
                string[] parsedOutput = outputMessage.Split(delimiterString1, System.StringSplitOptions.None);
                string videoString = parsedOutput[1];

                char[] delimiterChars = { ',' };
                string[] videoArray = videoString.Split(delimiterChars);
                string dimensionsString = videoArray[2];
                if (!dimensionsString.Contains("["))
                {
                    return dimensionsString;
                }
                else
                {
                    char[] delimiterChars2 = { '[' };
                    string[] dimensionsArray = dimensionsString.Split(delimiterChars2);
                    return dimensionsArray[0].Replace(" ", "");
                }
            }
            catch { }

            return null;
        }

        /// <summary>
        /// Scans the comma fields of the report for the first one containing tbr and keeps its
        /// digits and dots. " 29.97 tbr" gives 29.97, which rounds to 30. Rounded rates of 60 and
        /// 50 are halved to 30 and 25, and with no tbr field the starting value of 30 is used. Any
        /// exception shows a message box and returns defaultFrameRate.
        /// </summary>
        public static int FFmpegFrameRateForFile(FileInfo file)
        {
            try
            {
                string outputMessage = FFmpegUtilities.RunFFmpegCommandAndReturnError(String.Format("-i \"{0}\"", file.FullName));
                
                char[] delimiterChars = { ',' };
                string[] fArray = outputMessage.Split(delimiterChars);
                double frate = 30;
                for (int i = 0; i < fArray.Length; i++)
                {
                    string str = fArray[i];
                    if (str.IndexOf("tbr") != -1)
                    {
                        frate = StringUtilities.RemoveNonNumericsFromStringWithDecimalPlace(str);
                        break;
                    }
                }

                frate = Math.Round(frate);
                if (frate == 60)
                {
                    return 30;
                }
                else if (frate == 50)
                {
                    return 25;
                }

                return (int)frate;
            }
            catch (Exception exp) 
            {
                System.Windows.Forms.MessageBox.Show(exp.ToString());
            }

            return defaultFrameRate;
        }

        /// <summary>
        /// For H264 this builds: -i "in.mov" -acodec libmp3lame -vcodec libx264 -sameq -copyts -y
        /// "out.mp4". The flash codec also gets -ar 22050. Success is judged by whether the output
        /// file exists.
        /// </summary>
        public static bool TranscodeFileUsingCodec(FileInfo videoFileInfo, string outputFile, CompressionCodec codec)
        {
            string videoCodec = FFmpegCommandLineVideoCodecForCompressionCodec(codec);
            string commandLine = String.Format("-acodec libmp3lame -vcodec {0} ", videoCodec);
            if (codec == CompressionCodec.FLASH_CODEC)
            {
                commandLine += "-ar 22050 ";
            }
            commandLine += "-sameq -copyts -y ";

            string cmd = String.Format("-i \"{0}\" {1} \"{2}\"", videoFileInfo.FullName, commandLine, outputFile);

            RunFFmpegCommand(cmd);

            return (File.Exists(outputFile));
        }

        /// <summary>
        /// The framerate argument is overwritten by the rate probed from the movie before it is
        /// used. Frames are written as image0000001.ext and onward, the seven-digit pattern that
        /// the assemble and renumber methods expect. The file count at the end is only printed to
        /// the console.
        /// </summary>
        public static void CreateImagesFromMovie(String moviePath, String pictureDirectory, String fileExtension, String framerate)
        {
            int standardFrameRate = FFmpegFrameRateForFile(new System.IO.FileInfo(moviePath));

            framerate = standardFrameRate + "";

            String args = string.Format("-i \"{0}\" -r {3} \"{1}\\image%07d.{2}\"", moviePath, pictureDirectory, fileExtension, framerate);

            Process myProcess = new Process();
            ProcessStartInfo myProcessInfo = new ProcessStartInfo(ffmpegLocation);
            myProcessInfo.Arguments = args;

            myProcess.StartInfo = myProcessInfo;
            myProcess.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
            myProcess.Start();
            myProcess.WaitForExit();

            myProcess.Close();
            DirectoryInfo dinfo = new DirectoryInfo(pictureDirectory);
            int length = dinfo.GetFiles(String.Format("*.{0}", fileExtension),
                SearchOption.TopDirectoryOnly).Length;
            Console.Write(length);
        }

        /// <summary>
        /// Text of the first StartTimecode element in a clip metadata XML file, or null.
        /// </summary>
        public static String FindStartTimeCode(string xmlFile)
        {
            return FindXmlTagInnerText(xmlFile, "StartTimecode");
        }

        /// <summary>
        /// The file is opened with FileShare.ReadWrite, so it can be read even while another
        /// process holds it open for writing. XmlResolver is cleared so external resources such as
        /// DTDs are not fetched. When the tag is absent, nodes[0] is null, InnerText throws, and
        /// the catch returns null.
        /// </summary>
        public static String FindXmlTagInnerText(String xmlFile, String xmlTag)
        {
            try
            {
                FileStream fs = new FileStream(xmlFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                using (fs)
                {
                    doc.Load(fs);
                }
                XmlNodeList nodes = doc.GetElementsByTagName(xmlTag);
                XmlNode node = nodes[0];
                return node.InnerText;
            }
            catch { }

            return null;
        }

        /// <summary>
        /// Looks only at direct children of the root and matches names that contain xmlTag, so
        /// Timecode also matches StartTimecode. The loop continues after a hit, so the last
        /// matching child is returned; null when none match or loading fails.
        /// </summary>
        public static XmlNode FindXmlTagNode(FileInfo xmlFile, String xmlTag)
        {
            try
            {
                FileStream fs = new FileStream(xmlFile.FullName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                using (fs)
                {
                    doc.Load(fs);
                }

                XmlNode targetXmlNode = null;
                XmlElement root = doc.DocumentElement;
                foreach (XmlNode xn in root.ChildNodes)
                {
                    if (xn.Name.Contains(xmlTag))
                    {
                        targetXmlNode = xn;
                    }
                }

                return targetXmlNode;
            }
            catch { }

            return null;
        }

        /// <summary>
        /// Insertion sort keyed on the number formed from all the digits in each name, so
        /// image0000012.jpg sorts as 12. A new file goes before the first entry with a larger
        /// number, so equal numbers keep their input order. A name with no digits, or a digit run
        /// beyond int range, makes Int32.Parse throw.
        /// </summary>
        public static List<FileInfo> SortFilesByName(FileInfo[] files)
        {
            List<FileInfo> sortedList = new List<FileInfo>();
            foreach (FileInfo fi in files)
            {
                if (sortedList.Count == 0)
                {
                    sortedList.Add(fi);
                }
                else
                {
                    int i = 0;
                    int max = sortedList.Count;
                    for (i = 0; i < max; i++)
                    {
                        FileInfo fileInfo = sortedList[i];

                        if (RemoveNonNumericsFromString(fileInfo.Name) > RemoveNonNumericsFromString(fi.Name))
                        {
                            sortedList.Insert(i, fi);
                            break;
                        }
                    }
                    // i equals max only when the loop finished without inserting, meaning no
                    // larger entry exists, so the file goes at the end.
                    if (i == max)
                    {
                        sortedList.Add(fi);
                    }
                }
            }
            return sortedList;
        }

        /// <summary>
        /// Stamps each image in the directory, in numeric name order, with an optional watermark
        /// and an optional running timecode taken from writer's settings. Each file is then
        /// overwritten as JPEG, whatever its extension. The ordering below is the same insertion
        /// sort as in SortFilesByName.
        /// </summary>
        public static void InsertOverlaysIntoPictureSequence(String pictureDirectoryPath, String pictureExtension, FFmpegUtilities writer)
        {
            DirectoryInfo dinfo = new DirectoryInfo(pictureDirectoryPath);
            FileInfo[] files = dinfo.GetFiles(String.Format("*.{0}", pictureExtension),
                SearchOption.TopDirectoryOnly);


            List<FileInfo> sortedList = new List<FileInfo>();
            foreach (FileInfo fi in files)
            {
                if (sortedList.Count == 0)
                {
                    sortedList.Add(fi);
                }
                else
                {
                    int i = 0;
                    int max = sortedList.Count;
                    for (i = 0; i < max; i++)
                    {
                        FileInfo fileInfo = sortedList[i];

                        if (RemoveNonNumericsFromString(fileInfo.Name) > RemoveNonNumericsFromString(fi.Name))
                        {
                            sortedList.Insert(i, fi);
                            break;
                        }
                    }
                    if (i == max)
                    {
                        sortedList.Add(fi);
                    }
                }
            }
            // Components sit at offsets 0, 3, 6 and 9 of an 11-character HH:MM:SS:FF string; any
            // other length makes every component 0.
            int hr = FFmpegUtilities.FindTimeCodeComponent(writer.startTimeCode, 0);
            int min = FFmpegUtilities.FindTimeCodeComponent(writer.startTimeCode, 3);
            int sec = FFmpegUtilities.FindTimeCodeComponent(writer.startTimeCode, 6);
            int frame = FFmpegUtilities.FindTimeCodeComponent(writer.startTimeCode, 9);
            int startFrame = frame;

            int pictureIndex = 0;
            string divider = ":";

            try
            {
                // Keeps the separator before the frame digits, so 01:00:00;00 is stamped with ';'
                // before the frames. Strings too short to have offset 8 keep ':'.
                divider = writer.startTimeCode.Substring(8, 1);
            }
            catch { }

            System.Drawing.Image overlayImage = null;
            
            // The copy is made under a lock on the shared watermark image, giving this loop its
            // own bitmap to scale from. It is disposed after the loop.
            if (writer.WatermarkImage != null)
            {
                lock (writer.WatermarkImage)
                {
                    overlayImage = new System.Drawing.Bitmap(writer.WatermarkImage);
                }
            }

            foreach (FileInfo fi in sortedList)
            {
                Bitmap originalImage = new Bitmap(fi.FullName);

                // Drawing goes onto a copy so that originalImage, which holds the source file, can
                // be disposed before the same path is overwritten.
                Bitmap scaledImage = new Bitmap(originalImage);

                Graphics g = Graphics.FromImage(scaledImage);

                // Frames count on from the start frame; seconds advance each time they wrap the
                // rate. For example, at 30 fps from frame 00, picture 30 shows SS+1 and frame 00.
                frame = (startFrame + pictureIndex) % (writer.frameRate);
                // Only a frame wrap advances the seconds. Minutes and hours roll over at 60, and
                // hours keep counting with no upper limit.
                if ((frame == 0) && (pictureIndex != 0))
                {
                    sec += 1;

                    if (sec >= 60)
                    {
                        sec = 0;
                        min += 1;

                        if (min >= 60)
                        {
                            min = 0;
                            hr += 1;
                        }
                    }
                }

                String hour = FFmpegUtilities.CreateSMPTEFormattedTime(hr);
                String minute = FFmpegUtilities.CreateSMPTEFormattedTime(min);
                String second = FFmpegUtilities.CreateSMPTEFormattedTime(sec);
                String wFrame = FFmpegUtilities.CreateSMPTEFormattedTime(frame);

                int curHeight = scaledImage.Height;
                // Scales the font once, on the first picture, by the whole-number ratio of its
                // height to frameHeight. A 480-pixel picture with frameHeight 240 turns size 30
                // into 60. The result is written back into writer, so it carries into later calls
                // on the same instance.
                if ((pictureIndex == 0) && (curHeight != writer.frameHeight))
                {//first frame and not the right height
                    if (curHeight > writer.frameHeight)
                    {
                        writer.timeCodeFontSize = (writer.timeCodeFontSize) * (curHeight / writer.frameHeight);
                    }
                    else
                    {
                        writer.timeCodeFontSize = (writer.timeCodeFontSize) / (writer.frameHeight / curHeight);
                    }
                }


                Font timeCodeFont = new Font("Tahoma", writer.timeCodeFontSize);

                if (writer.burnWatermark && overlayImage != null)
                {
                    // The watermark position is given in frameWidth x frameHeight space and mapped
                    // onto this picture: X of 160 with frameWidth 320 lands at 320 on a 640-wide
                    // picture. If the mapping throws, the unscaled location is used.
                    PointF watermarkPoint = writer.watermarkLocation;

                    try
                    {
                        watermarkPoint = new PointF((scaledImage.Width * (writer.WatermarkLocation.X / (float)writer.frameWidth)), (scaledImage.Height * (writer.WatermarkLocation.Y / (float)writer.frameHeight)));
                    }
                    catch { }

                    try
                    {
                        // The overlay is scaled by the same ratio: a 100-pixel-wide watermark with
                        // frameWidth 320 becomes 200 wide on a 640-wide picture. Failures in
                        // scaling or drawing are swallowed, and the picture is saved without the
                        // watermark.
                        System.Drawing.Image scaledSecondaryImage = ImageUtilities.ScaleImage(overlayImage, (int)(scaledImage.Width * ((float)overlayImage.Width / writer.frameWidth)), (int)(scaledImage.Height * ((float)overlayImage.Height / writer.frameHeight)));
                        g.DrawImage(scaledSecondaryImage, watermarkPoint);
                        scaledSecondaryImage.Dispose();
                    }
                    catch { }
                }

                if (writer.includeTimeCode)
                {
                    PointF timePoint = writer.timeCodeLocation;

                    try
                    {
                        // Same mapping for the timecode position, from frame space to picture
                        // pixels.
                        timePoint = new PointF((scaledImage.Width * (writer.timeCodeLocation.X / (float) writer.frameWidth)), (scaledImage.Height *  (writer.timeCodeLocation.Y / (float)writer.frameHeight)));
                    }
                    catch { }

                    Brush brush = new SolidBrush(writer.timeCodeColor);
                    // Renders HH:MM:SS, then the kept separator and the two-digit frame, for
                    // example 00:00:01:05.
                    g.DrawString(String.Format("{0}:{1}:{2}{3}{4}", hour, minute, second, divider, wFrame), timeCodeFont, brush, timePoint);
                    brush.Dispose();
                }

                // The source bitmap is released before saving, so the file it was loaded from can
                // be overwritten.
                originalImage.Dispose();

                scaledImage.Save(fi.FullName, System.Drawing.Imaging.ImageFormat.Jpeg);

                scaledImage.Dispose();
                g.Dispose();
                timeCodeFont.Dispose();
                pictureIndex++;
            }

            if (overlayImage != null)
            {
                overlayImage.Dispose();
            }
        }

        /// <summary>
        /// Timecode-only variant that takes its settings as parameters. Unlike the overlay version,
        /// the point is used unscaled, and the font size change stays local to this call.
        /// </summary>
        public static void InsertTimeCodeIntoPictureSequence(String pictureDirectoryPath, String pictureExtension, String startTimeCode, int framesPerSecond, int timeCodeSize, int frameHeight, PointF timeCodePoint, Color tcColor)
        {
            DirectoryInfo dinfo = new DirectoryInfo(pictureDirectoryPath);
            FileInfo[] files = dinfo.GetFiles(String.Format("*.{0}", pictureExtension),
                SearchOption.TopDirectoryOnly);


            List<FileInfo> sortedList = new List<FileInfo>();
            foreach (FileInfo fi in files)
            {
                if (sortedList.Count == 0)
                {
                    sortedList.Add(fi);
                }
                else
                {
                    int i = 0;
                    int max = sortedList.Count;
                    for (i = 0; i < max; i++)
                    {
                        FileInfo fileInfo = sortedList[i];

                        if (RemoveNonNumericsFromString(fileInfo.Name) > RemoveNonNumericsFromString(fi.Name))
                        {
                            sortedList.Insert(i, fi);
                            break;
                        }
                    }
                    if (i == max)
                    {
                        sortedList.Add(fi);
                    }
                }
            }
            int hr = FFmpegUtilities.FindTimeCodeComponent(startTimeCode, 0);
            int min = FFmpegUtilities.FindTimeCodeComponent(startTimeCode, 3);
            int sec = FFmpegUtilities.FindTimeCodeComponent(startTimeCode, 6);
            int frame = FFmpegUtilities.FindTimeCodeComponent(startTimeCode, 9);
            int startFrame = frame;

            int pictureIndex = 0;
            string divider = ":";

            try
            {
                divider = startTimeCode.Substring(8, 1);
            }
            catch { }

            foreach (FileInfo fi in sortedList)
            {
                Bitmap originalImage = new Bitmap(fi.FullName);

                Bitmap scaledImage = new Bitmap(originalImage);

                Graphics g = Graphics.FromImage(scaledImage);

                // Same frame counting as the overlay method. With framesPerSecond 25 and start
                // frame 20, the sixth picture is frame 0, and the seconds advance by one.
                frame = (startFrame + pictureIndex) % (framesPerSecond);
                if ((frame == 0) && (pictureIndex != 0))
                {
                    sec += 1;

                    if (sec >= 60)
                    {
                        sec = 0;
                        min += 1;

                        if (min >= 60)
                        {
                            min = 0;
                            hr += 1;
                        }
                    }
                }

                String hour = FFmpegUtilities.CreateSMPTEFormattedTime(hr);
                String minute = FFmpegUtilities.CreateSMPTEFormattedTime(min);
                String second = FFmpegUtilities.CreateSMPTEFormattedTime(sec);
                String wFrame = FFmpegUtilities.CreateSMPTEFormattedTime(frame);

                int curHeight = scaledImage.Height;
                // Same one-time font scaling by the whole-number height ratio, applied to the
                // local timeCodeSize.
                if ((pictureIndex == 0) && (curHeight != frameHeight))
                {//first frame and not the right height
                    if (curHeight > frameHeight)
                    {
                        timeCodeSize *= (curHeight / frameHeight);
                    }
                    else
                    {
                        timeCodeSize /= (frameHeight / curHeight);
                    }
                }


                Font timeCodeFont = new Font("Tahoma", timeCodeSize);

                Brush brush = new SolidBrush(tcColor);
                g.DrawString(String.Format("{0}:{1}:{2}{3}{4}", hour, minute, second, divider, wFrame), timeCodeFont, brush, timeCodePoint);
                brush.Dispose();

                originalImage.Dispose();

                scaledImage.Save(fi.FullName, System.Drawing.Imaging.ImageFormat.Jpeg);

                scaledImage.Dispose();
                g.Dispose();
                timeCodeFont.Dispose();
                pictureIndex++;
            }
        }

        /// <summary>
        /// Parses the two characters at startIndex. Any string whose length is not 11 yields 0, and
        /// non-digit characters make Int32.Parse throw to the caller.
        /// </summary>
        public static int FindTimeCodeComponent(String timeCode, int startIndex)
        {
            if (timeCode.Length != 11)
            {
                return 0;
            }

            return Int32.Parse(timeCode.Substring(startIndex, 2));
        }

        /// <summary>
        /// Reads the seven-digit numbered image sequence from the directory. Files must follow that
        /// naming, which RenumberDirectoryImageFiles restores after pruning.
        /// </summary>
        public static void AssemblePicturesIntoMovie(String outputFile, String pictureDirectory, String pictureExtension)
        {
            String args = String.Format("-f image2 -i \"{0}\\image%07d.{1}\" -sameq -copyts -y \"{2}\"", pictureDirectory, pictureExtension, outputFile);
            RunFFmpegCommand(args);
        }

        /// <summary>
        /// Same as the overload above, with an explicit ffmpeg encoder name.
        /// </summary>
        public static void AssemblePicturesIntoMovie(String outputFile, String pictureDirectory, String pictureExtension, String codec)
        {
            String args = String.Format("-f image2 -i \"{0}\\image%07d.{1}\" -vcodec {2} -sameq -copyts -y \"{3}\"", pictureDirectory, pictureExtension, codec, outputFile);
            RunFFmpegCommand(args);
        }

        /// <summary>
        /// Deletes each top-level file with the extension. Exceptions are not caught here and reach
        /// the caller.
        /// </summary>
        public static void RemoveFileTypeFromDirectory(String directoryPath, String fileExtension)
        {
            DirectoryInfo dinfo = new DirectoryInfo(directoryPath);
            FileInfo[] files = dinfo.GetFiles(String.Format("*.{0}", fileExtension),
                SearchOption.TopDirectoryOnly);
            foreach (FileInfo fi in files)
            {
                File.Delete(fi.FullName);
            }
        }

        /// <summary>
        /// Returns 0 rather than throwing when the directory cannot be read.
        /// </summary>
        public static int FindNumberOfFilesWithExtension(string directoryPath, string imageExtension)
        {
            try
            {
                DirectoryInfo dinfo = new DirectoryInfo(directoryPath);
                FileInfo[] files = dinfo.GetFiles(String.Format("*.{0}", imageExtension),
                    SearchOption.TopDirectoryOnly);

                return files.Length;
            }
            catch { }

            return 0;
        }

        /// <summary>
        /// Keeps the first index + 1 files in numeric order and deletes the rest, so index 9 leaves
        /// ten files. Any exception stops the deletion silently.
        /// </summary>
        public static void KeepImagesInDirectoryUpToIndex(string directoryPath, int index, string imageExtension)
        {
            try
            {
                DirectoryInfo dinfo = new DirectoryInfo(directoryPath);
                FileInfo[] files = dinfo.GetFiles(String.Format("*.{0}", imageExtension),
                    SearchOption.TopDirectoryOnly);

                List<FileInfo> sortedList = FFmpegUtilities.SortFilesByName(files);
                int count = 0;
                foreach (FileInfo fi in sortedList)
                {
                    if (count > index)
                    {
                        File.Delete(fi.FullName);
                    }
                    count++;
                }
            }
            catch { }
        }

        /// <summary>
        /// Keeps pictures by position within a repeating block. AAABBCCCDD uses a block of 10 keeping 0,
        /// 3, 5, 8, i.e. 4 of 10. AAABBCCCDDEE uses a block of 12 and also keeps 10, i.e. 5 of 12.
        /// Files are taken in GetFiles order, not numeric order.
        /// </summary>
        public static void RemoveImagesFromDirectoryOnPattern(string directoryPath, DuplicatePattern pattern, string imageExtension)
        {
            try
            {
                DirectoryInfo dinfo = new DirectoryInfo(directoryPath);
                FileInfo[] files = dinfo.GetFiles(String.Format("*.{0}", imageExtension),
                    SearchOption.TopDirectoryOnly);
                List<int> indicesToKeep = new List<int>();
                int patternBaseValue = 10;
                indicesToKeep.Add(0);
                indicesToKeep.Add(3);
                indicesToKeep.Add(5);
                indicesToKeep.Add(8);

                // Any other pattern value keeps the block of 10 set up above.
                if (pattern == DuplicatePattern.AAABBCCCDD_PATTERN)
                {
                    patternBaseValue = 10;
                }
                else if (pattern == DuplicatePattern.AAABBCCCDDEE_PATTERN)
                {
                    indicesToKeep.Add(10);      //gets that extra 'E'
                    patternBaseValue = 12;
                }

                int count = 0;
                foreach (FileInfo fi in files)
                {
                    // count % block gives the position within the repeating block. For AAABBCCCDD,
                    // position 4 is the second B and is deleted.
                    int modValue = count % patternBaseValue;
                    if (!indicesToKeep.Contains(modValue))
                    {
                        File.Delete(fi.FullName);
                    }

                    count++;
                }
            }
            catch { }
        }

        /// <summary>
        /// Renames the files, in numeric order, to consecutive seven-digit numbers starting at
        /// 0000001. For image0000004.jpg in second place, its digit string 0000004 is replaced by
        /// 0000002. Every occurrence of that digit string in the name is replaced, and the path is
        /// built by text replacement on the full path. File.Move throws if the target name is
        /// taken, and the catch then leaves the remaining files unrenamed.
        /// </summary>
        public static void RenumberDirectoryImageFiles(string directoryPath, string imageExtension)
        {
            try
            {
                DirectoryInfo dinfo = new DirectoryInfo(directoryPath);
                FileInfo[] files = dinfo.GetFiles(String.Format("*.{0}", imageExtension),
                    SearchOption.TopDirectoryOnly);

                List<FileInfo> sortedList = FFmpegUtilities.SortFilesByName(files);
                int count = 1;
                foreach (FileInfo fi in sortedList)
                {
                    string newNum = count.ToString();
                    string fileName = fi.Name;

                    string fileNumber = RemoveNonNumericsFromStringReturnString(fileName);

                    // Left-pads with zeros to seven digits; numbers with seven or more digits are
                    // left as they are.
                    while (newNum.Length < 7)
                    {
                        newNum = newNum.Insert(0, "0");
                    }

                    string newFileName = fileName.Replace(fileNumber, newNum);

                    string newFilePath = fi.FullName.Replace(fileName, newFileName);

                    File.Move(fi.FullName, newFilePath);

                    count++;
                }
            }
            catch { }
        }

        /// <summary>
        /// Concatenates every ASCII digit in order, so a1b2 gives 12. With no digits, the empty
        /// string makes Int32.Parse throw.
        /// </summary>
        public static int RemoveNonNumericsFromString(String str)
        {
            string strToReturn = "";
            string numberString = "1234567890";
            for (int i = 0; i < str.Length; i++)
            {
                string comp = str.Substring(i, 1);

                if (numberString.Contains(comp))
                {
                    strToReturn += comp;
                }
            }
            return Int32.Parse(strToReturn);
        }

        /// <summary>
        /// Same digit filter without parsing. It returns an empty string when there are no digits
        /// and keeps leading zeros, which RenumberDirectoryImageFiles relies on to find the exact
        /// text to replace.
        /// </summary>
        public static String RemoveNonNumericsFromStringReturnString(String str)
        {
            string strToReturn = "";
            string numberString = "1234567890";
            for (int i = 0; i < str.Length; i++)
            {
                string comp = str.Substring(i, 1);

                if (numberString.Contains(comp))
                {
                    strToReturn += comp;
                }
            }
            return strToReturn;
        }

        /// <summary>
        /// Keeps digits and every dot, so " 29.97 tbr" gives 29.97. Double.Parse here uses the
        /// current culture.
        /// </summary>
        public static double RemoveNonNumericsFromStringWithDecimalPlace(String str)
        {
            string strToReturn = "";
            string numberString = "1234567890.";        //decimal place added
            for (int i = 0; i < str.Length; i++)
            {
                string comp = str.Substring(i, 1);

                if (numberString.Contains(comp))
                {
                    strToReturn += comp;
                }
            }
            return Double.Parse(strToReturn);
        }

        /// <summary>
        /// Pads values below 10 to two digits: 7 gives 07, while 12 and 100 stay as they are.
        /// </summary>
        public static String CreateSMPTEFormattedTime(int time)
        {
            if (time < 10)
            {
                return String.Format("0{0}", time.ToString());
            }
            else
            {
                return time.ToString();
            }
        }

        /// <summary>
        /// Extracts the audio as MP3 into outputFile, overwriting any existing file.
        /// </summary>
        public static void CreateFFMpegMovieAudioFile(String sourceFile, String outputFile)
        {
            String arg = String.Format("-i \"{0}\" -acodec libmp3lame -copyts -y \"{1}\"", sourceFile, outputFile);
            RunFFmpegCommand(arg);
        }

        /// <summary>
        /// Takes input such as " 00:01:02.50" from the duration probe. Hours and minutes parse as
        /// integers, leading space allowed, and seconds parse with the invariant culture: 0 + 60 +
        /// 2.5 = 62.5. Fewer than three parts, or text that will not parse, returns 0.0.
        /// </summary>
        public static double FFmpegDurationToSeconds(String duration)        //in hh:mm:ss.mmm format
        {
            try
            {
                char[] charArray = new char[] { ':' };

                string[] stringArray = duration.Split(charArray);
                int hours = Convert.ToInt32(stringArray[0]);
                int minutes = Convert.ToInt32(stringArray[1]);
                double seconds = Convert.ToDouble(stringArray[2], System.Globalization.CultureInfo.InvariantCulture);

                seconds += minutes * 60;
                seconds += hours * 60 * 60;

                return seconds;
            }
            catch { }

            return 0.0;
        }

        /// <summary>
        /// Writes an AviSynth script that loads the video and adds one Subtitle per frame, using
        /// the text series from TimecodeUtilities. Returns false when the video is missing, its
        /// duration cannot be read, the series is null, or the script file is absent afterwards.
        /// </summary>
        public static bool TimecodeAVSFile(String avsFilePath, String videoFilePath, String startTimecode,
            double frameRate, Color tcColor, int tcSize, Point tcOrigin)
        {
            if(!File.Exists(videoFilePath))
            {
                return false;
            }
            // Passing Duration: returns the text after the duration label, which
            // FFmpegDurationToSeconds then converts to seconds.
            string lengthValueString = FFmpegFileValueForCriteria(new FileInfo(videoFilePath), "Duration:");
            if (lengthValueString == null)
            {
                return false;
            }

            double seconds = FFmpegUtilities.FFmpegDurationToSeconds(lengthValueString);

            List<string> tCSeries = TimecodeUtilities.TimecodeSeries(startTimecode, seconds, 3, frameRate);
            if (tCSeries == null)
            {
                return false;
            }

            String contentString = String.Format("AviSource(\"{0}\")\n", videoFilePath);
            // The alpha byte is written as 255 minus Color.A, so a fully opaque color (A of 255)
            // is written as 00.
            int alpha = (255 - tcColor.A);
            String aHex = ConversionUtilities.IntegerToHex(alpha);
            String rHex = ConversionUtilities.IntegerToHex(tcColor.R);
            String gHex = ConversionUtilities.IntegerToHex(tcColor.G);
            String bHex = ConversionUtilities.IntegerToHex(tcColor.B);

            // Each component is padded to two hex digits, so the combined value is eight digits in
            // alpha, red, green, blue order.
            if (aHex.Length < 2) aHex = String.Format("0{0}", aHex);
            if (rHex.Length < 2) rHex = String.Format("0{0}", rHex);
            if (gHex.Length < 2) gHex = String.Format("0{0}", gHex);
            if (bHex.Length < 2) bHex = String.Format("0{0}", bHex);

            String colorHex = String.Format("{0}{1}{2}{3}", aHex, rHex, gHex, bHex);

            tcSize += 15;       //because of an AVISynths sizing Inconsistency
            for (int i = 0; i < tCSeries.Count; i++)
            {
                // first_frame and last_frame are both i, so series entry i is shown on frame i
                // only.
                contentString += String.Format("Subtitle(\"{0}\", first_frame = {1}, last_frame = {1}, text_color = ${2}, x = {3}, y = {4}, size = {5})\n", tCSeries[i], i, colorHex, tcOrigin.X, tcOrigin.Y, tcSize);
            }
            // Deleting first means CreateText starts an empty file, and the final check reports
            // whether the script was written.
            if (File.Exists(avsFilePath))
            {
                File.Delete(avsFilePath);
            }
            StreamWriter writer = File.CreateText(avsFilePath);

            writer.Write(contentString);

            writer.Close();

            return (File.Exists(avsFilePath));
        }

        /// <summary>
        /// Builds a three-clip overlay script: the video, the image, and the image's alpha channel
        /// as a mask, blended at imageX, imageY in the video's pixel coordinates. Both input files
        /// must exist, or false is returned.
        /// </summary>
        public static bool CreateWatermarkAVSFile(String avsFilePath, String videoFilePath, String imageFilePath, int imageX, int imageY)
        {
            if ((!File.Exists(imageFilePath)) || (!File.Exists(videoFilePath)))
            {
                return false;
            }
            string avsContent = String.Format("clip1 = AviSource(\"{0}\")\n", videoFilePath);
            avsContent += String.Format("clip2 = ImageSource(\"{0}\")\n", imageFilePath);
            avsContent += String.Format("clip3 = ImageSource(\"{0}\", pixel_type=\"RGB32\").ShowAlpha(pixel_type=\"RGB32\")\n", imageFilePath);
            avsContent += String.Format("Overlay(clip1, clip2, mask=clip3, x={0}, y={1}, mode=\"blend\", opacity=1.0)", imageX, imageY);
            if (File.Exists(avsFilePath))
            {
                File.Delete(avsFilePath);
            }
            StreamWriter writer = File.CreateText(avsFilePath);

            writer.Write(avsContent);

            writer.Close();
            return (File.Exists(avsFilePath));
        }

        /// <summary>
        /// Makes the AVI that AviSource reads: mpeg4 video with pcm_f32le audio, its timestamps
        /// starting at 0 whatever the input's start, as AviSource serves frames from frame 0.
        /// </summary>
        public static bool CreateOverlayBaseCompression(FileInfo inputFile, FileInfo outputFile)
        {
            String command = String.Format("-i \"{0}\" -vcodec mpeg4 -acodec pcm_f32le -sameq -y \"{1}\"",
                inputFile.FullName, outputFile.FullName);
            RunFFmpegCommand(command);
            return (File.Exists(outputFile.FullName));
        }

        /// <summary>
        /// Encodes the input, which the overlay methods pass as a script, to MPEG-2 video with
        /// timestamps kept. Success is judged only by whether the output file exists.
        /// </summary>
        public static bool CreateAVSBaseCompression(FileInfo inputFile, FileInfo outputFile)
        {
            String command = String.Format("-i \"{0}\" -vcodec mpeg2video -sameq -copyts -y \"{1}\"",
                    inputFile.FullName, outputFile.FullName);

            string output = RunFFmpegCommandAndReturnError(command);

            output = output.Replace(" ", "");

            try
            {
                if(!File.Exists(outputFile.FullName))
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            catch { }

            return false;
        }

		/// <summary>
		/// Requires tempDirectory to exist and SetSourceInfo to have set proxyDirectory first. With
		/// the empty default path, Directory.CreateDirectory throws.
		/// </summary>
		public bool CreateProxyDirectories()
		{
			if (!Directory.Exists(tempDirectory)) return false;
			Directory.CreateDirectory(proxyDirectory);
			if (!Directory.Exists(proxyDirectory)) return false;
            Directory.CreateDirectory(outputDirectory);
            if (!Directory.Exists(outputDirectory)) return false;
			return true;
		}

		/// <summary>
		/// Removes the top-level files and then the directory itself. A remaining subdirectory, or
		/// any other failure, returns false.
		/// </summary>
		public bool DestroyProxyDirectories()
		{
			try
			{
				DirectoryInfo dinfo = new DirectoryInfo(proxyDirectory);
				foreach (FileInfo fi in dinfo.GetFiles())
				{
					File.Delete(fi.FullName);
				}
				Directory.Delete(proxyDirectory);
			}
			catch {
				return false;
			}
			return true;
		}

		/// <summary>
		/// Runs the job on the instance's sourceInfo, outputFile and sourceFileType fields.
		/// </summary>
		public bool CreateProxyUsingFFmpeg()
		{
			return CreateProxyUsingFFmpeg(sourceInfo, outputFile, sourceFileType);
		}

        /// <summary>
        /// Builds the shared option string. With H264, no audio codec, videoFrameRate 30, no audio
        /// rate, both flags true and the default size, it yields: -vcodec libx264 -acodec
        /// libmp3lame -r 30 -s 320x240 -sameq -copyts -y followed by a space.
        /// </summary>
        private string OptionalCommandLineArguments(bool maintainQuality, bool scaleSize)
        {
            string cmdLine = "";
		    cmdLine += String.Format("-vcodec {0} ", FFmpegCommandLineVideoCodecForCompressionCodec(videoCompressionCodec));

            if (audioCodec != null)
            {
                cmdLine += String.Format("-acodec {0} ", this.audioCodec);
            }
            else
            {
                cmdLine += "-acodec libmp3lame ";
            }

            if (videoFrameRate != null)
            {
                cmdLine += String.Format("-r {0} ", this.videoFrameRate);
            }

            if (audioRate != null)
            {
                cmdLine += String.Format("-ar {0} ", this.audioRate);
            }
            else
            {
                // Without an explicit audio rate, the flash codec still gets 22050 Hz.
                if (videoCompressionCodec == CompressionCodec.FLASH_CODEC)
                {
                    cmdLine += String.Format("-ar 22050 ");
                }
            }

            if (scaleSize)
            {
                cmdLine += String.Format("-s {0}x{1} ", frameWidth, frameHeight);
            }

            if (maintainQuality)
            {
                cmdLine += "-sameq ";
            }

            cmdLine += "-copyts -y ";

            return cmdLine;
        }

        public FileInfo MergeFiles(List<FileInfo> componentFiles, String outputPath)
        {
            foreach (FileInfo fi in componentFiles)
            {

            }

            return null;
        }

        /// <summary>
        /// An existing output counts as done: progress is reported as complete and true is returned
        /// without encoding.
        /// </summary>
        public Boolean CreateProxyUsingFFmpeg(FileInfo videoFileInfo, string outputFile, VolumeType fileType)
        {
            if (File.Exists(outputFile))
            {
                percentageCompleteFunction(1, this);
                this.AddMessageToCreationLog("Proxy for " + videoFileInfo.Name + " has completed\n\n");
                return true;
            }

            FileInfo outputFi = new FileInfo(outputFile);

            // Empties the proxy directory first, because the steps below reuse fixed file names
            // and judge success by whether those files exist.
            DirectoryUtilities.RemoveAllDirectoryFiles(new DirectoryInfo(proxyDirectory));

            percentageCompleteFunction(0.05, this);
            // Base encode at the probed source frame rate, using the configured codecs and size.
            FileInfo baseFile = CreateIntermediateFFmpegFile(fileType, videoFileInfo, proxyDirectory, outputFi.Extension);

            percentageCompleteFunction(0.35, this);

            if (baseFile == null || !baseFile.Exists)
            {
                this.AddMessageToCreationLog("Could not create the base compression for " + videoFileInfo.Name + ".  The compression preset may not have compatible Audio/Video output selections\n");
                return false;
            }

            // The merge and span copies sit beside the base encode in the proxy directory. Each
            // field is set only when its copy exists, and a failed File.Copy throws out of this
            // method.
            if (createMergeFile)
            {
                string mergeFileString = string.Format("{0}\\mergeFile{1}", baseFile.Directory, outputFi.Extension);
                File.Copy(baseFile.FullName, mergeFileString, true);
                if (File.Exists(mergeFileString))
                {
                    mergeFile = new FileInfo(mergeFileString);
                }
            }

            if (createSpanFile)
            {
                string spanFileString = string.Format("{0}\\spanFile{1}", baseFile.Directory, outputFi.Extension);
                File.Copy(baseFile.FullName, spanFileString, true);
                if (File.Exists(spanFileString))
                {
                    spanFile = new FileInfo(spanFileString);
                }
            }

            // When the overlays fail, the job continues with the base encode without overlays, and
            // the failure is only logged.
            if (IncludeTimecode || BurnWatermark)
            {
                FileInfo overlaidFile = CreateFullCompressionWithOverlays(baseFile, true);

                if (overlaidFile != null)
                {
                    // The base encode is deleted once the overlaid file takes its place.
                    File.Delete(baseFile.FullName);
                    baseFile = overlaidFile;
                }
                else
                {
                    this.AddMessageToCreationLog("Overlays could not be embedded in file " + videoFileInfo.Name + ".\n\n");
                }
            }

            percentageCompleteFunction(0.75, this);
            // The final pass writes to a separate name, because the tool cannot read and write the
            // same path. The intermediate is deleted only afterwards, and the result, when the pass
            // made one, is then moved into place; without it the job is reported as failed below.
            string finalPassFile = string.Format("{0}\\noOverlay2{1}", proxyDirectory, outputFi.Extension);
            bool compressed = CreateFullCompressionWithoutOverlays(baseFile, new FileInfo(finalPassFile));

            File.Delete(baseFile.FullName);
            if (compressed)
            {
                File.Move(finalPassFile, outputFi.FullName);
            }

            if (File.Exists(outputFi.FullName))
            {
                percentageCompleteFunction(1, this);
                this.AddMessageToCreationLog("Proxy for " + videoFileInfo.Name + " has been completed\n\n");
                return true;
            }

            this.AddMessageToCreationLog("Proxy generation for " + videoFileInfo.Name + " has failed\n\n");
            return false;
        }

        /// <summary>
        /// Encodes inputFile into outputFile with the full option set, including -s and -sameq;
        /// true when the file exists afterwards.
        /// </summary>
        public Boolean CreateFullCompressionWithoutOverlays(FileInfo inputFile, FileInfo outputFile)
        {
            string arg = String.Format("-i \"{0}\" {1} \"{2}\"", inputFile.FullName, OptionalCommandLineArguments(true, true), outputFile.FullName);
            RunFFmpegCommand(arg);

            if (!File.Exists(outputFile.FullName))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Timecode overlay steps, all in the input's directory: re-encode to tcAVI.avi for
        /// AviSource, write tcAvs.avs, then encode the script to timecode.mpg. The MPEG is accepted
        /// when its duration text matches the AVI's, or failing that when their sizes match. The
        /// AVI and the script are deleted either way; null means no accepted result.
        /// </summary>
        public FileInfo TimecodeOverlayFile(FileInfo inputFile, String startTc, double frameRate)
        {
            string mpfile = null;
            string avifile = string.Format("{0}\\tcAVI.avi", inputFile.Directory.FullName);
            CreateOverlayBaseCompression(inputFile, new FileInfo(avifile));
            if (!File.Exists(avifile))
            {
                return null;
            }

            string AVSFile = string.Format("{0}\\tcAvs.avs", inputFile.Directory.FullName);

            // The location is passed as whole pixels, so fractional coordinates are truncated.
            if (TimecodeAVSFile(AVSFile, avifile, startTc, frameRate, this.TimecodeColor, this.TimecodeFontSize, new Point((int)this.TimeCodeLocation.X, (int)this.TimeCodeLocation.Y)))
            {
                FileInfo avsF = new FileInfo(AVSFile);
                FileInfo mpF = new FileInfo(string.Format("{0}\\timecode.mpg", inputFile.Directory.FullName));

                if (CreateAVSBaseCompression(avsF, mpF))
                {
                    if (FilesHaveMatchingFFmpegCriteria(mpF, new FileInfo(avifile), "Duration:"))
                    {
                        mpfile = mpF.FullName;
                    }
                    else if (FFmpegFilesHaveEqualDimensions(mpF, new FileInfo(avifile)))
                    {
                        mpfile = mpF.FullName;
                    }
                }
            }

            File.Delete(AVSFile);
            File.Delete(avifile);

            if (mpfile == null)
            {
                return null;
            }

            return new FileInfo(mpfile);
        }

        /// <summary>
        /// Same steps for the watermark: the image is saved as overlay.png next to the input,
        /// placed at WatermarkLocation in video pixels, and the script is encoded to watermark.mpg.
        /// The image, script and base AVI are removed afterwards.
        /// </summary>
        public FileInfo CreateWatermarkOverlayFile(FileInfo inputFile)
        {
            if (this.WatermarkImage == null)
            {
                return null;
            }

            string mpFile = null;
            string baseAVI = string.Format("{0}\\baseAVI.avi", inputFile.Directory.FullName);
            CreateOverlayBaseCompression(inputFile, new FileInfo(baseAVI));
            if (!File.Exists(baseAVI))
            {
                return null;
            }

            string avsFile = string.Format("{0}\\watermarkAvs.avs", inputFile.Directory.FullName);
            string watermarkImageFile = Path.Combine(inputFile.Directory.FullName, "overlay.png");
            WatermarkImage.Save(watermarkImageFile);

            if (CreateWatermarkAVSFile(avsFile, baseAVI, watermarkImageFile, (int)WatermarkLocation.X, (int)WatermarkLocation.Y))
            {
                FileInfo wmFileAVS = new FileInfo(avsFile);
                FileInfo wmFileMP = new FileInfo(string.Format("{0}\\watermark.mpg", inputFile.Directory.FullName));

                if (CreateAVSBaseCompression(wmFileAVS, wmFileMP))
                {
                    if (FilesHaveMatchingFFmpegCriteria(wmFileMP, new FileInfo(baseAVI), "Duration:"))
                    {
                        mpFile = wmFileMP.FullName;
                    }
                    else if (FFmpegFilesHaveEqualDimensions(wmFileMP, new FileInfo(baseAVI)))
                    {
                        mpFile = wmFileMP.FullName;
                    }
                }
            }

            File.Delete(watermarkImageFile);
            File.Delete(avsFile);
            File.Delete(baseAVI);

            if (mpFile == null)
            {
                return null;
            }

            return new FileInfo(mpFile);
        }

        /// <summary>
        /// Applies the watermark first and then the timecode on top of its result, so both end up
        /// in one file. If the timecode pass succeeds, the watermark intermediate is deleted; if it
        /// fails, the watermarked file is still returned. Null when neither pass produced a file.
        /// </summary>
        public FileInfo CreateFullCompressionWithOverlays(FileInfo inputFile, bool recordPercentages)
        {
            String overlaidFileString = null;

            if (this.burnWatermark)
            {
                FileInfo wMFile = CreateWatermarkOverlayFile(inputFile);
                if (wMFile != null && wMFile.Exists)
                {
                    overlaidFileString = wMFile.FullName;
                }
            }

            if (IncludeTimecode)
            {
                FileInfo timecodeInput = overlaidFileString == null ? inputFile : new FileInfo(overlaidFileString);
                // The probed rate of the file being stamped drives both the timecode conversion
                // and the per-frame series.
                double fileFrameRate = FFmpegUtilities.FFmpegFrameRateForFile(timecodeInput);
                if (TimecodeFrameRate != null)
                {
                    // The converted start timecode replaces StartTimecode on the instance, so
                    // later reads see the converted value.
                    StartTimecode = TimecodeUtilities.AdjustTimecode(StartTimecode, System.Convert.ToDouble(TimecodeFrameRate), fileFrameRate);
                }
               
                FileInfo tcFile = TimecodeOverlayFile(timecodeInput, StartTimecode, fileFrameRate);

                if (tcFile != null && tcFile.Exists)
                {
                    if (overlaidFileString != null)
                    {
                        File.Delete(overlaidFileString);
                    }
                    overlaidFileString = tcFile.FullName;
                }
            }

            if (overlaidFileString == null)
            {
                return null;
            }

            return new FileInfo(overlaidFileString);
        }

		/// <summary>
		/// Start timecode by volume type, with each type using its metadata reader; several types
		/// share a reader. Unlisted types start at 00:00:00:00.
		/// </summary>
		public static String FindStartTimeCode(VolumeType fileType, FileInfo sourceFile)
		{
			if (fileType == VolumeType.PANASONIC_P2)
			{
                return FFmpegUtilities.FindStartTimeCode(PanasonicP2Utilities.FindP2XmlFile(sourceFile));
			}
			else if (fileType == VolumeType.SONY_XDCAM_EX)
			{
                return SonyXDCAMExUtilities.ExStartTimeCodeFromVideoFile(sourceFile);
			}
			else if (fileType == VolumeType.SONY_XDCAM_HD)
			{
                return SonyXDCAMHDUtilities.HDStartTimeCodeFromVideoFile(sourceFile);
			}

            else if (fileType == VolumeType.JVC_MP4)
            {
                return SonyXDCAMExUtilities.ExStartTimeCodeFromVideoFile(sourceFile);
            }

            else if (fileType == VolumeType.JVC_QT)
            {
                return JVCQTUtilities.StartTimecodeFromVideoFile(sourceFile);
            }

            else if (fileType == VolumeType.PANASONIC_AVCHD || fileType == VolumeType.CANON_AVCHD)
            {
                return PanasonicAVCHDUtilities.StartTimeCodeFromVideoFile(sourceFile);
            }

            else if (fileType == VolumeType.CANON_5D)
            {
                return Canon5DUtilities.StartTimecodeFromVideoFile(sourceFile);
            }

			return "00:00:00:00";
		}

		/// <summary>
		/// Frame rate by volume type: some types read it from clip metadata and others probe the
		/// file with ffmpeg. Unlisted types get defaultFrameRate.
		/// </summary>
		public static int FindVideoFrameRate(VolumeType fileType, FileInfo sourceFile)
		{
			if (fileType == VolumeType.PANASONIC_P2)
			{
                return PanasonicP2Utilities.ViewingFrameRateFromVideoFile(sourceFile);
			}
			else if (fileType == VolumeType.SONY_XDCAM_EX)
			{
                return SonyXDCAMExUtilities.ViewingFrameRateFromVideoFile(sourceFile);
			}
			else if (fileType == VolumeType.SONY_XDCAM_HD)
			{
                return SonyXDCAMHDUtilities.ViewingFrameRateFromVideoFile(sourceFile);
			}

            else if (fileType == VolumeType.JVC_MP4)
            {
                return SonyXDCAMExUtilities.ViewingFrameRateFromVideoFile(sourceFile);
            }

            else if (fileType == VolumeType.JVC_QT)
            {
                return FFmpegUtilities.FFmpegFrameRateForFile(sourceFile);
            }

            else if (fileType == VolumeType.PANASONIC_AVCHD || fileType == VolumeType.CANON_AVCHD)
            {
                return FFmpegUtilities.FFmpegFrameRateForFile(sourceFile);
            }

            else if (fileType == VolumeType.CANON_5D || fileType == VolumeType.APPLE_QUICKTIME)
            {
                return FFmpegUtilities.FFmpegFrameRateForFile(sourceFile);
            }

			return defaultFrameRate;
		}

        /// <summary>
        /// Produces a MOV with intra-only MPEG-4 at qscale 1, deinterlaced, with MP3 audio. -r is
        /// added only when frameRate is not UNDETERMINED_FRAME_RATE; for example, 25 adds -r 25.
        /// Null when no output file appears.
        /// </summary>
        public static FileInfo CreateHighQualityIntermediateFile(String sourceFile, String outputFile, int frameRate)
        {
            string cmd = String.Format("-i \"{0}\" -f mov -acodec libmp3lame -vcodec mpeg4 -deinterlace -qscale 1 -qmin 1 -trellis 1 -intra -copyts -y \"{1}\"",
                   sourceFile, outputFile);
            if (frameRate != UNDETERMINED_FRAME_RATE)
            {
                cmd = String.Format("-i \"{0}\" -f mov -acodec libmp3lame -vcodec mpeg4 -r {2} -deinterlace -qscale 1 -qmin 1 -trellis 1 -intra -copyts -y \"{1}\"",
                   sourceFile, outputFile, frameRate.ToString());
            }

            RunFFmpegCommand(cmd);
            if (!File.Exists(outputFile))
            {
                return null;
            }

            return new FileInfo(outputFile);
        }

        /// <summary>
        /// Same settings plus -s scaling, so width 640 and height 360 give -s 640x360.
        /// </summary>
        public static FileInfo CreateLowQualityIntermediateFile(String sourceFile, String outputFile, int width, int height, int frameRate)
        {
            string cmd = String.Format("-i \"{0}\" -f mov -acodec libmp3lame -vcodec mpeg4 -deinterlace -qscale 1 -qmin 1 -trellis 1 -intra -s {1}x{2} -copyts -y \"{3}\"",
                    sourceFile, width, height, outputFile);

            if (frameRate != UNDETERMINED_FRAME_RATE)
            {
                cmd = String.Format("-i \"{0}\" -f mov -acodec libmp3lame -vcodec mpeg4 -r {4} -deinterlace -qscale 1 -qmin 1 -trellis 1 -intra -s {1}x{2} -copyts -y \"{3}\"",
                    sourceFile, width, height, outputFile, frameRate.ToString());
            }

            RunFFmpegCommand(cmd);

            if (!File.Exists(outputFile))
            {
                return null;
            }

            return new FileInfo(outputFile);
        }

        /// <summary>
        /// For the first volume type checked, a helper first builds a temporary video from the
        /// source in outputDirectory; that video becomes the input and is deleted after encoding.
        /// The intermediate goes to interFile plus the extension in proxyDirectory. The returned
        /// FileInfo is not checked here; the caller tests Exists.
        /// </summary>
        public FileInfo CreateIntermediateFFmpegFile(VolumeType fileType, FileInfo sourceFile, String outputDirectory, String outputExtension)
        {
            FileInfo tempFile = null;

            if (fileType == VolumeType.PANASONIC_P2)
            {
                tempFile = P2FFmpegUtilities.CreateP2IntermediateVideoFile(sourceFile, outputDirectory);

                if (tempFile == null || !tempFile.Exists)
                {
                    return null;
                }

                sourceFile = tempFile;
            }

            String tempMovieFile = String.Format("{0}\\interFile{1}", this.proxyDirectory, outputExtension);

            // videoFrameRate is replaced by the probed source rate only while the option string is
            // built, then restored. This pass therefore keeps the source rate, and the final pass
            // uses the configured one.
            String frString = videoFrameRate;
            this.videoFrameRate = FFmpegFrameRateForFile(sourceFile).ToString();
            String conversionString = String.Format(" -i \"{0}\" {1} \"{2}\"", sourceFile, OptionalCommandLineArguments(true, true), tempMovieFile);
            this.videoFrameRate = frString;

            RunFFmpegCommand(conversionString);

            if (tempFile != null)
            {
                File.Delete(tempFile.FullName);
            }

            return new FileInfo(tempMovieFile);
        }

		/// <summary>
		/// Returns an ffmpeg input fragment for the clip's audio. One volume type uses separate
		/// audio files found by its helper. For the others, the audio is first extracted to
		/// soundFiletoMake, and an empty string means the extraction left no file.
		/// </summary>
		public static String ConstructAudioFFmpegCommand(VolumeType fileType, FileInfo sourceFile, String soundFiletoMake)
		{
			if (fileType == VolumeType.PANASONIC_P2)
			{
				List<FileInfo> p2Files = PanasonicP2Utilities.FindP2AudioFiles(sourceFile); 
				return P2FFmpegUtilities.ConstructAudioCommand(p2Files);
			}
			else
			{
				FFmpegUtilities.CreateFFMpegMovieAudioFile(sourceFile.FullName, soundFiletoMake);
				if (!File.Exists(soundFiletoMake))
				{
					return "";
				}

				return FFmpegUtilities.ConstructAudioCommand(soundFiletoMake);
			}
		}

		/// <summary>
		/// The trailing space lets fragments be joined into a longer command.
		/// </summary>
		public static String ConstructAudioCommand(String soundFile)
		{
			return String.Format("-i \"{0}\" ", soundFile);
		}

		/// <summary>
		/// Called from the constructor. If the directory still does not exist after creation, an
		/// error dialog is shown and false is returned; an exception from Directory.CreateDirectory
		/// is not caught here.
		/// </summary>
		protected bool CreateTempDirectory()
		{
			if (!Directory.Exists(tempDirectory))
			{
				Directory.CreateDirectory(tempDirectory);
				if (!Directory.Exists(tempDirectory))
				{
					MessageBox.Show("Could not exeuctue protected operations\nPlease be sure you have Administrator permissions.", "Execution Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Cuts at the last dot, so clip.mxf gives clip. With no dot, Remove(-1) throws and the
		/// input is returned unchanged; null also comes back as null.
		/// </summary>
		public static String RemoveFileExtension(string file)
		{
			try
			{
				int dotIndex = file.LastIndexOf(".");
				return file.Remove(dotIndex);
			}
			catch { }
			return file;
		}

		public List<CompressionCodec> AdditionalOutputCodecs
		{
			get
			{
				return this.additionalCodecs;
			}
			// Null assignments are ignored, so the list is never null.
			set { if (value != null) additionalCodecs = value; }
		}

		public string GetStartTimeCode()
		{
			return this.startTimeCode;
		}

		public void SetStartTimeCode(string timeCode)
		{
			this.startTimeCode = timeCode;
		}

		public int GetFrameWidth()
		{
			return this.frameWidth;
		}

		public void SetFrameWidth(int width)
		{
			this.frameWidth = width;
		}

		/// <summary>
		/// Unparsable text resets the width to 320 instead of keeping the old value.
		/// </summary>
		public void SetFrameWidth(string width)
		{
			try
			{
				this.frameWidth = int.Parse(width);
			}
			catch
			{
				this.frameWidth = 320;
			}
		}

		public int GetFrameHeight()
		{
			return this.frameHeight;
		}

		public void SetFrameHeight(int height)
		{
			this.frameHeight = height;
		}

		/// <summary>
		/// Unparsable text resets the height to 240 instead of keeping the old value.
		/// </summary>
		public void SetFrameHeight(string height)
		{
			try
			{
				this.frameHeight = int.Parse(height);
			}
			catch
			{
				this.frameHeight = 240;
			}
		}

		public int GetFrameRate()
		{
			return this.frameRate;
		}

		public void SetFrameRate(int rate)
		{
			this.frameRate = rate;
		}

		public int GetTimeCodeFontSize()
		{
			return this.timeCodeFontSize;
		}

		public void SetTimeCodeFontSize(int fontSize)
		{
			this.timeCodeFontSize = fontSize;
		}

		public PointF TimeCodeLocation
		{
			get
			{
				return this.timeCodeLocation;
			}
			set { timeCodeLocation = value; }
		}

		public Color GetTimeCodeColor()
		{
			return this.timeCodeColor;
		}

		public void SetTimeCodeColor(Color tcColor)
		{
			this.timeCodeColor = tcColor;
		}

        public Boolean IncludeTimecode
        {
            get
            {
                return includeTimeCode;
            }
            set { includeTimeCode = value; }
        }

		public bool GetIncludeTimeCode()
		{
			return this.includeTimeCode;
		}

		public void SetIncludeTimeCode(bool choice)
		{
			this.includeTimeCode = choice;
		}

		public CompressionQuality GetQuality()
		{
			return this.quality;
		}

		public void SetQuality(CompressionQuality newQuality)
		{
			this.quality = newQuality;
		}

		public CompressionCodec VideoCompressionCodec
		{
			get
			{
				return this.videoCompressionCodec;
			}
			set { this.videoCompressionCodec = value; }
		}

		/// <summary>
		/// Read-only encoder name derived from VideoCompressionCodec.
		/// </summary>
		public String VideoCodec
		{
			get
			{
				return FFmpegCommandLineVideoCodecForCompressionCodec(videoCompressionCodec);
			}
		}

		public FileInfo GetSourceInfo()
		{
			return sourceInfo;
		}

		/// <summary>
		/// Also builds the per-source proxy directory path as tempDirectory\name_length_seconds,
		/// with spaces removed from the name. My Clip.mov of 2048 bytes gives MyClip.mov_2048_
		/// followed by the current Unix seconds. The path uses tempDirectory as it stands at this
		/// call.
		/// </summary>
		public void SetSourceInfo(FileInfo info)
		{
			sourceInfo = info;
			TimeSpan ts = DateTime.UtcNow - new DateTime(1970, 1, 1);
			int unixTime = (int)ts.TotalSeconds;

            proxyDirectory = String.Format("{0}\\{1}_{2}_{3}", tempDirectory, sourceInfo.Name.Replace(" ", ""), sourceInfo.Length, unixTime);
		}

        /// <summary>
        /// Appending uniqueId gives two jobs on the same file within the same second different
        /// directories.
        /// </summary>
        public void SetSourceInfo(FileInfo info, String uniqueId)
        {
            sourceInfo = info;
            TimeSpan ts = DateTime.UtcNow - new DateTime(1970, 1, 1);
            int unixTime = (int)ts.TotalSeconds;

            proxyDirectory = String.Format("{0}\\{1}_{2}_{3}_{4}", tempDirectory, sourceInfo.Name.Replace(" ", ""), sourceInfo.Length, unixTime, uniqueId);
        }

        public Boolean BurnWatermark
        {
            get
            {
                return burnWatermark;
            }
            set { burnWatermark = value; }
        }

        public Image WatermarkImage
        {
            get
            {
                return watermarkImage;
            }
            set 
            {
                // Null is ignored, so the field keeps its previous image.
                if (value != null)
                {
                    watermarkImage = value; 
                }
            }
        }

        public PointF WatermarkLocation
        {
            get
            {
                return watermarkLocation;
            }
            set 
            {
                watermarkLocation = value;
            }
        }

		/// <summary>
		/// Receives a fraction from 0 to 1, together with the instance reporting it.
		/// </summary>
		public delegate void ReportPercentageComplete(double percentage, FFmpegUtilities instance);
    }
}
