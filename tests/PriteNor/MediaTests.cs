/*
 * Exercises the PriteNor ffmpeg helpers end to end on one generated two-second clip. An xUnit
 * class fixture builds that clip once and shares it with every test in MediaTests. Before its
 * first ffmpeg run, the fixture points the static ffmpeg location and PATH at the stubs folders,
 * and it hands out folders under one temporary root that Dispose removes. Tests probe the clip,
 * transcode it, build proxies and P2 intermediates, and burn watermark and timecode overlays. They
 * check the results by probing durations and sizes, or by counting coloured pixels in frame 10 of
 * the output.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using PriteNor;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Points FFmpegUtilities at the ffmpeg stand-in, puts the AVCHDReader stand-in on PATH and
    /// makes a 2 s clip (grey 320x240 at 25 fps with a tone) through the code's own ffmpeg runner.
    /// </summary>
    public class MediaFixture : IDisposable
    {
        /// <summary>
        /// The GUID gives each fixture its own root, so separate runs never share folders.
        /// </summary>
        public readonly string Root = Path.Combine(Path.GetTempPath(), "media-" + Guid.NewGuid().ToString("N"));
        public readonly FileInfo Clip;

        public MediaFixture()
        {
            // Resolved four levels up from the folder the test binaries run from, so it depends on
            // where the build writes its output.
            string stubs = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../stubs"));
            // Must be set before the clip is made at the end of the constructor, because that run
            // and all later ones go through this location.
            FFmpegUtilities.ChangeFFmpegLocation(Path.Combine(stubs, "ffmpeg", "ffmpeg"));
            // Prepending puts the AVCHDReader folder ahead of any other match on PATH; only this
            // process's environment changes.
            Environment.SetEnvironmentVariable("PATH", Path.Combine(stubs, "AVCHDReader") + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH"));
            Clip = new FileInfo(Path.Combine(Folder("clip"), "clip.mov"));
            // Both lavfi inputs last 2 s, which is the length AssertLastsTwoSeconds expects of
            // every movie derived from the clip; -y overwrites an existing file.
            FFmpegUtilities.RunFFmpegCommand(string.Format("-f lavfi -i color=c=gray:s=320x240:r=25:d=2 -f lavfi -i sine=d=2 -vcodec mpeg4 -acodec libmp3lame -y \"{0}\"", Clip.FullName));
        }

        public string Folder(params string[] names)
        {
            // Path.Combine(names) joins the parts first, e.g. Folder("p2", "CONTENTS") gives
            // Root/p2/CONTENTS. CreateDirectory makes every missing level and does nothing when
            // the folder exists, so repeated calls return the same folder.
            string path = Path.Combine(Root, Path.Combine(names));
            Directory.CreateDirectory(path);
            return path;
        }

        public void Dispose()
        {
            // Recursive, so every folder handed out by Folder and every movie under Root is
            // removed with it.
            Directory.Delete(Root, true);
        }
    }

    public class MediaTests : IClassFixture<MediaFixture>
    {
        readonly MediaFixture media;
        /// <summary>
        /// Lies 5 px inside the 40x20 watermark drawn at (100, 50): x 105–135 and y 55–65, against
        /// 100–140 and 50–70. A slightly shifted overlay still covers it.
        /// </summary>
        readonly Rectangle watermarkArea = new Rectangle(105, 55, 30, 10);
        /// <summary>
        /// Starts at the timecode location (10, 150) and reaches x 250, y 200 inside the 320x240
        /// frame.
        /// </summary>
        readonly Rectangle timecodeArea = new Rectangle(10, 150, 240, 50);

        public MediaTests(MediaFixture media)
        {
            this.media = media;
        }

        static void AssertLastsTwoSeconds(FileInfo movie, double slack = 0.2)
        {
            // With the default slack, the window is 1.95 to 2.2 seconds, read from the Duration:
            // field that ffmpeg prints.
            Assert.InRange(FFmpegUtilities.FFmpegDurationToSeconds(FFmpegUtilities.FFmpegFileValueForCriteria(movie, "Duration:")), 1.95, 2 + slack);
        }

        FFmpegUtilities Writer(string folder)
        {
            FFmpegUtilities writer = new FFmpegUtilities();
            // temp is created now, but out is only named here and not created.
            writer.tempDirectory = media.Folder(folder, "temp");
            writer.outputDirectory = Path.Combine(media.Root, folder, "out");
            // A solid blue bitmap, so every pixel of the overlay passes Blue.
            Bitmap watermark = new Bitmap(40, 20);
            using (Graphics g = Graphics.FromImage(watermark)) g.Clear(Color.Blue);
            writer.WatermarkImage = watermark;
            writer.WatermarkLocation = new PointF(100, 50);
            writer.TimeCodeLocation = new PointF(10, 150);
            writer.TimecodeColor = Color.Red;
            return writer;
        }

        /// <summary>Counts the pixels of one still (frame 10) of the movie that match, within the area.</summary>
        int CountPixels(FileInfo movie, Rectangle area, Func<Color, bool> match)
        {
            // Each extraction writes the same file names, so a fresh GUID folder per call keeps
            // the stills of different movies apart.
            string stills = media.Folder("stills", Guid.NewGuid().ToString("N"));
            FFmpegUtilities.CreateImagesFromMovie(movie.FullName, stills, "png", null);
            int count = 0;
            using (Bitmap still = new Bitmap(Path.Combine(stills, "image0000010.png")))
            {
                // Right and Bottom are exclusive, so watermarkArea counts exactly 30 × 10 = 300
                // pixels.
                for (int x = area.Left; x < area.Right; x++)
                    for (int y = area.Top; y < area.Bottom; y++)
                        count += match(still.GetPixel(x, y)) ? 1 : 0;
            }
            return count;
        }

        /// <summary>
        /// The wide thresholds allow for colour shifts from lossy encoding: pure blue (0, 0, 255)
        /// passes, while grey (128, 128, 128) fails.
        /// </summary>
        static bool Blue(Color c) { return c.B > 180 && c.R < 80 && c.G < 80; }

        static bool Red(Color c) { return c.R > 180 && c.G < 80 && c.B < 80; }

        [Fact]
        public void ProbeReadsDurationDimensionsAndFrameRate()
        {
            string text = Path.Combine(media.Folder("probe"), "notes.txt");
            File.WriteAllText(text, "not a movie");

            AssertLastsTwoSeconds(media.Clip);
            // Dimensions come back as WIDTHXHEIGHT, with an upper-case X.
            Assert.Equal("320X240", FFmpegUtilities.FFmpegDimensionsForFile(media.Clip));
            Assert.Equal(25, FFmpegUtilities.FFmpegFrameRateForFile(media.Clip));
            Assert.True(FFmpegUtilities.FileCanBeProcessedByFFmpeg(media.Clip));
            Assert.False(FFmpegUtilities.FileCanBeProcessedByFFmpeg(new FileInfo(text)));
        }

        [Fact]
        public void StaticTranscodesWriteTheCodecAndTheAudioFile()
        {
            string folder = media.Folder("transcode");
            string flash = Path.Combine(folder, "clip.flv");
            string sound = Path.Combine(folder, "clip.mp3");

            Assert.True(FFmpegUtilities.TranscodeFileUsingCodec(media.Clip, flash, CompressionCodec.FLASH_CODEC));
            FFmpegUtilities.CreateFFMpegMovieAudioFile(media.Clip.FullName, sound);
            FileInfo intermediate = FFmpegUtilities.CreateLowQualityIntermediateFile(media.Clip.FullName, Path.Combine(folder, "clip_low.mov"), 160, 120, 25);

            // Returned values keep the space after the criterion and are upper-cased, hence " FLV"
            // and " 22050 HZ".
            Assert.StartsWith(" FLV", FFmpegUtilities.FFmpegFileValueForCriteria(new FileInfo(flash), "Video:"));
            Assert.Equal(" 22050 HZ", FFmpegUtilities.FFmpegFileValueForCriteria(new FileInfo(flash), "Audio: mp3,"));
            Assert.StartsWith(" MP3", FFmpegUtilities.FFmpegFileValueForCriteria(new FileInfo(sound), "Audio:"));
            AssertLastsTwoSeconds(new FileInfo(sound));
            Assert.Equal("160X120", FFmpegUtilities.FFmpegDimensionsForFile(intermediate));
        }

        /// <summary>An MPEG-4 proxy of the clip at 160x120, its folders made; reported percentages are kept.</summary>
        FFmpegUtilities Proxy(string folder, List<double> reported)
        {
            FFmpegUtilities writer = Writer(folder);
            // Each progress call appends its fraction, so the list records both the steps and
            // their order.
            writer.percentageCompleteFunction = (percentage, instance) => reported.Add(percentage);
            writer.VideoCompressionCodec = CompressionCodec.MPEG4;
            writer.SetFrameWidth(160);
            writer.SetFrameHeight(120);
            writer.outputFile = Path.Combine(writer.outputDirectory, "clip_proxy.mp4");
            writer.sourceFileType = VolumeType.APPLE_QUICKTIME;
            writer.SetSourceInfo(media.Clip);
            Assert.True(writer.CreateProxyDirectories());
            return writer;
        }

        [Fact]
        public void ProxyIsMadeThroughTheInstanceFlow()
        {
            List<double> reported = new List<double>();
            FFmpegUtilities writer = Proxy("proxy", reported);

            Assert.True(writer.CreateProxyUsingFFmpeg());

            FileInfo proxy = new FileInfo(writer.outputFile);
            // Exact match: four reports in rising order, ending at 1.
            Assert.Equal(new[] { 0.05, 0.35, 0.75, 1 }, reported);
            Assert.Equal("160X120", FFmpegUtilities.FFmpegDimensionsForFile(proxy));
            AssertLastsTwoSeconds(proxy);
        }

        /// <summary>An ffmpeg that makes no file in the final pass (as on a full disk).</summary>
        [Fact]
        public void ProxyFailsWhenTheFinalPassMakesNoFile()
        {
            // The location is static and shared by the whole class, so it is kept here for the
            // finally block to restore.
            string ffmpeg = FFmpegUtilities.ffmpegLocation;
            string tool = Path.Combine(media.Folder("finalpass"), "ffmpeg");
            // Wrapper script: a call whose arguments contain noOverlay2 exits with 1, and every
            // other call is handed unchanged to the saved ffmpeg.
            File.WriteAllText(tool, "#!/bin/sh\ncase \"$*\" in *noOverlay2*) exit 1;; esac\nexec \"" + ffmpeg + "\" \"$@\"\n");
            // Sets the execute bit, and waits for it, before anything runs the script.
            System.Diagnostics.Process.Start("chmod", "+x \"" + tool + "\"").WaitForExit();
            // Built before the swap, so only CreateProxyUsingFFmpeg runs through the wrapper.
            FFmpegUtilities writer = Proxy("finalpass", new List<double>());
            FFmpegUtilities.ChangeFFmpegLocation(tool);
            try
            {
                Assert.False(writer.CreateProxyUsingFFmpeg());
                Assert.Contains("has failed", writer.CreationLog);
            }
            finally
            {
                FFmpegUtilities.ChangeFFmpegLocation(ffmpeg);
            }
        }

        [Fact]
        public void P2IntermediateJoinsTheCardsVideoAndAudioAtTheClipsFrameRate()
        {
            string contents = media.Folder("p2", "CONTENTS");
            FileInfo video = new FileInfo(Path.Combine(media.Folder("p2", "CONTENTS", "VIDEO"), "0001AB.MXF"));
            string audio = Path.Combine(media.Folder("p2", "CONTENTS", "AUDIO"), "0001AB00.MXF");
            File.WriteAllText(Path.Combine(media.Folder("p2", "CONTENTS", "CLIP"), "0001AB.XML"),
                "<P2Main><ClipContent><EssenceList><Video><FrameRate>29.97i</FrameRate></Video></EssenceList></ClipContent></P2Main>");
            // Video goes into one MXF without sound (-an), and audio into another as 48 kHz PCM
            // without picture (-vn).
            FFmpegUtilities.RunFFmpegCommand(string.Format("-i \"{0}\" -an -vcodec mpeg2video -f mxf -y \"{1}\"", media.Clip.FullName, video.FullName));
            FFmpegUtilities.RunFFmpegCommand(string.Format("-i \"{0}\" -vn -acodec pcm_s16le -ar 48000 -f mxf_opatom -y \"{1}\"", media.Clip.FullName, audio));

            FileInfo intermediate = P2FFmpegUtilities.CreateP2IntermediateVideoFile(video, contents);

            // The source was made at 25 fps, so a result of 30 shows the rate comes from the
            // 29.97i in the CLIP XML.
            Assert.Equal(30, FFmpegUtilities.FFmpegFrameRateForFile(intermediate));
            Assert.Equal(" 48000 HZ", FFmpegUtilities.FFmpegFileValueForCriteria(intermediate, "Audio: mp2,"));
            AssertLastsTwoSeconds(intermediate);
        }

        [Fact]
        public void OverlaysAreBurnedThroughAviSynthScripts()
        {
            FFmpegUtilities writer = Writer("avs");
            writer.IncludeTimecode = true;
            writer.BurnWatermark = true;
            FileInfo input = new FileInfo(Path.Combine(media.Folder("avs", "work"), "clip.mov"));
            // Burns a copy, so media.Clip stays free of overlays for the check below and for other
            // tests.
            media.Clip.CopyTo(input.FullName);

            FileInfo burned = writer.CreateFullCompressionWithOverlays(input, false);

            AssertLastsTwoSeconds(burned);
            // All 300 watermark pixels must be blue, while the timecode needs only more than 100
            // red pixels.
            Assert.Equal(watermarkArea.Width * watermarkArea.Height, CountPixels(burned, watermarkArea, Blue));
            Assert.True(CountPixels(burned, timecodeArea, Red) > 100);
            // The source has no red here, so the red counted above comes from the burn.
            Assert.Equal(0, CountPixels(media.Clip, timecodeArea, Red));
        }

        [Fact]
        public void OverlaysAreDrawnOnStillsAndAssembledIntoAMovie()
        {
            FFmpegUtilities writer = Writer("pictures");
            writer.IncludeTimecode = true;
            writer.BurnWatermark = true;
            string pictures = media.Folder("pictures", "stills");
            FileInfo movie = new FileInfo(Path.Combine(media.Root, "pictures", "burned.mp4"));

            FFmpegUtilities.CreateImagesFromMovie(media.Clip.FullName, pictures, "jpg", null);
            FFmpegUtilities.InsertOverlaysIntoPictureSequence(pictures, "jpg", writer);
            FFmpegUtilities.AssemblePicturesIntoMovie(movie.FullName, pictures, "jpg");

            AssertLastsTwoSeconds(movie);
            // The still route has a lower bar: more than 250 of the 300 pixels.
            Assert.True(CountPixels(movie, watermarkArea, Blue) > 250);
            Assert.True(CountPixels(movie, timecodeArea, Red) > 100);
        }

        /// <summary>Both picture routes burn a timecode that counts on from the start frame.</summary>
        [Fact]
        public void BurnedTimecodeOnStillsKeepsTheStartFrame()
        {
            // Each call gets its own folder, named from the route and the start without colons
            // (e.g. static00000020). It writes one blank 320x240 PNG as still 1, lets draw burn
            // onto it, and returns the file's bytes.
            Func<string, string, Action<string, string>, byte[]> burn = (route, start, draw) =>
            {
                string stills = media.Folder("startframe", route + start.Replace(":", ""));
                using (Bitmap blank = new Bitmap(320, 240)) blank.Save(Path.Combine(stills, "image0000001.png"));
                draw(stills, start);
                return File.ReadAllBytes(Path.Combine(stills, "image0000001.png"));
            };
            Action<string, string> staticRoute = (stills, start) =>
                FFmpegUtilities.InsertTimeCodeIntoPictureSequence(stills, "png", start, 25, 30, 240, new PointF(10, 150), Color.Red);
            Action<string, string> writerRoute = (stills, start) =>
            {
                FFmpegUtilities writer = Writer("startframe");
                writer.IncludeTimecode = true;
                writer.SetStartTimeCode(start);
                FFmpegUtilities.InsertOverlaysIntoPictureSequence(stills, "png", writer);
            };

            // Different bytes show that the start frame changes what is drawn on the first still.
            Assert.NotEqual(burn("static", "00:00:00:00", staticRoute), burn("static", "00:00:00:20", staticRoute));
            Assert.NotEqual(burn("writer", "00:00:00:00", writerRoute), burn("writer", "00:00:00:20", writerRoute));
        }

        [Fact]
        public void AvchdStartTimecodeIsReadFromTheClipInformationFile()
        {
            // A card copied into a folder whose name holds spaces.
            FileInfo stream = new FileInfo(Path.Combine(media.Folder("Shoot Day 1", "PRIVATE", "AVCHD", "BDMV", "STREAM"), "00001.MTS"));
            // The stream only has to exist, so it is left empty.
            File.WriteAllText(stream.FullName, "");
            // Header, SequenceInfo at 40 (one STC sequence starting at 01:02:03 + 10 frames of
            // 29.97 fps on the 45 kHz clock), ProgramInfo at 66 (one H.264 1080i 29.97 stream).
            List<byte> cpi = new List<byte>(Encoding.ASCII.GetBytes("HDMV0100"));
            // Appends value big-endian in length bytes, e.g. add(0x1001, 2) appends 0x10 and then
            // 0x01.
            Action<long, int> add = (value, length) => { for (int i = length - 1; i >= 0; i--) cpi.Add((byte)(value >> (8 * i))); };
            add(40, 4); add(66, 4); add(0, 24);
            add(22, 4); add(1, 2); add(0, 4); add(0x100, 2); add(0x1001, 2); add(0, 4); add(3723 * 45000 + 15000, 4); add(0, 4);
            add(18, 4); add(1, 2); add(0, 4); add(0x100, 2); add(0x100, 2); add(0x1011, 2); add(0x051B, 2); add(0x4430, 2); add(0, 2);
            // Named after the stream, in the CLIPINF folder beside STREAM.
            File.WriteAllBytes(Path.Combine(media.Folder("Shoot Day 1", "PRIVATE", "AVCHD", "BDMV", "CLIPINF"), "00001.CPI"), cpi.ToArray());

            Assert.Equal("01:02:03:10", FFmpegUtilities.FindStartTimeCode(VolumeType.PANASONIC_AVCHD, stream));
        }
    }
}
