/*
 * Checks the format and codec tables, timecode arithmetic, and the conversion, string, directory
 * and XML helpers against literal inputs and expected strings. Tests that touch the disk make a
 * unique temporary folder or file and remove it afterwards. The culture test restores the thread's
 * original culture in a finally block, so tests that run later on the same thread are not
 * affected.
 */
using System;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml;
using PriteNor;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Tables, timecode, the MAC address, and the size, time, string, file, directory and XML
    /// helpers.
    /// </summary>
    public class PriteNorHelperTests
    {
        [Fact]
        public void TablesMapBothWays()
        {
            // Every audio format must survive both round trips, through its title and through its
            // command-line argument, so no two listed formats can share a title or an argument.
            foreach (FFmpegAudioFormat format in FFmpegAudioUtilities.AllAudioFormats())
            {
                Assert.Equal(format, FFmpegAudioUtilities.FormatForTitle(FFmpegAudioUtilities.TitleForFormat(format)));
                Assert.Equal(format, FFmpegAudioUtilities.FormatForCommandLineArgument(FFmpegAudioUtilities.CommandLineAudioArgumentForFormat(format)));
            }
            // The title "aac" is expected to map to no format.
            Assert.Equal(FFmpegAudioFormat.UNDEFINED, FFmpegAudioUtilities.FormatForTitle("aac"));
            foreach (CompressionCodec codec in Enum.GetValues(typeof(CompressionCodec)))
            {
                string argument = FFmpegUtilities.FFmpegCommandLineVideoCodecForCompressionCodec(codec);
                // Every codec must map back to itself except UNDEFINED, which comes back as MPEG4.
                Assert.Equal(codec == CompressionCodec.UNDEFINED ? CompressionCodec.MPEG4 : codec, FFmpegUtilities.CompressionCodecForFFmpegCommandLineVideoCodec(argument));
            }
            Assert.Equal("flv", FFmpegUtilities.FileExtensionForCodec(CompressionCodec.FLASH_CODEC));
            // Rates are listed as strings, and the audio rate is expected with three decimals
            // ("44.100").
            Assert.Contains("29.97", FFmpegVideoUtilities.AllFrameRates());
            Assert.Contains("44.100", FFmpegAudioUtilities.AudioRatesInKiloHertz());
        }

        [Fact]
        public void TimecodeSeriesKeepsTheStartFrameAndCarries()
        {
            // The start written with a semicolon is accepted, and the output uses colons. The
            // series steps one frame at a time at 30 fps, carrying 01:59:59:29 over to
            // 02:00:00:00.
            Assert.Equal(new[] { "01:59:59:28", "01:59:59:29", "02:00:00:00", "02:00:00:01" },
                TimecodeUtilities.TimecodeSeries("01:59:59;28", 0.1, 0.04, 30));
            // A single-digit hours field, or a zero second argument, makes the result null.
            Assert.Null(TimecodeUtilities.TimecodeSeries("1:00:00:00", 1, 0, 30));
            Assert.Null(TimecodeUtilities.TimecodeSeries("01:00:00:00", 0, 0, 30));
        }

        /// <summary>
        /// Only the frame field is rescaled: 29 at 30 fps gives 23 at 24 fps (29×24/30 = 23.2), and
        /// 12 at 24 fps gives 24 at 48 fps. Dash separators or a one-digit hour give 00:00:00:00.
        /// </summary>
        [Theory]
        [InlineData("00:00:10:29", 30, 24, "00:00:10:23")]
        [InlineData("00:00:10:12", 25, 25, "00:00:10:12")]
        [InlineData("00:00:10;12", 24, 48, "00:00:10:24")]
        [InlineData("00-00-10-12", 30, 24, "00:00:00:00")]
        [InlineData("0:00:10:12", 30, 24, "00:00:00:00")]
        public void AdjustTimecodeScalesOnlyTheFrames(string timecode, double rate, double newRate, string expected)
        {
            Assert.Equal(expected, TimecodeUtilities.AdjustTimecode(timecode, rate, newRate));
        }

        [Fact]
        public void MacAddressIsWrittenAsDecimalBytes()
        {
            string raw = HardwareUtilities.RawMACAddress();
            // The expected value turns the first six hex pairs into decimal numbers with no
            // separator, so a raw value starting "0A1B" starts "1027". A raw value under three
            // characters expects an empty string.
            string expected = raw.Length < 3 ? "" : string.Concat(Enumerable.Range(0, 6).Select(i => Convert.ToInt32(raw.Substring(i * 2, 2), 16)));
            Assert.Equal(expected, HardwareUtilities.FindMACAddress());
        }

        [Fact]
        public void SizeTimeAndStringHelpers()
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            try
            {
                // de-DE uses a comma as its decimal separator, so these two lines show that the
                // parsers still read "29.97p" and "06.00" with a period.
                Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
                Assert.Equal(29.97, StringUtilities.RemoveNonNumericsFromStringWithDecimalPlace("29.97p"));
                Assert.Equal(6, FFmpegUtilities.FFmpegDurationToSeconds("00:00:06.00"));
                // The size strings are checked under the invariant culture, so their decimal point
                // is a period.
                Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
                // 1000 stays in bytes. 1536 with true gives 1.50 KB (1536/1024), while 2500000000
                // gives 2.50 GB, which is 1000-based since 1024-based would be 2.33.
                Assert.Equal("1000.00 Bytes", ConversionUtilities.ScaledSizeStringFromRawSize(1000));
                Assert.Equal("1.50 KB", ConversionUtilities.ScaledSizeStringFromRawSize(1536, true));
                Assert.Equal("2.50 GB", ConversionUtilities.ScaledSizeStringFromRawSize(2500000000));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
            // Uppercase hex digits, with no prefix or padding.
            Assert.Equal("C8", ConversionUtilities.IntegerToHex(200));
            // 3725.9 s is 1 h, 2 min and 5.9 s; the fraction is dropped.
            Assert.Equal("01:02:05", TimeUtilities.breakSecondsIntoHoursMinutesSeconds(3725.9).timeString());
            // 12-hour clock: hour 13 becomes 01 PM, 12 stays 12 PM, and 0 becomes 12 AM.
            Assert.Equal("01:05 PM", ClockTime.createClockTimeString(13, 5));
            Assert.Equal("12:30 PM", ClockTime.createClockTimeString(12, 30));
            Assert.Equal("12:15 AM", ClockTime.createClockTimeString(0, 15));
            // 2500000000 bytes in 150 s means an estimated rate of about 16.7 million bytes per
            // second.
            Assert.Equal(150.0, TimeUtilities.estimateRemainingSecondsFromBytes(2500000000));
            Assert.Equal("12", StringUtilities.RemoveAllNonNumericValuesFromString("a1-2"));
            // Only the last extension is removed, and the FAT-compliant string drops the period,
            // colon and question mark.
            Assert.Equal("a.b", StringUtilities.RemoveFileExtension("a.b.mov"));
            Assert.Equal("abc", DirectoryUtilities.createFatCompliantString("a.b:c?"));
        }

        [Fact]
        public void FileDirectoryAndXmlHelpers()
        {
            string dir = Path.Combine(Path.GetTempPath(), "help" + Guid.NewGuid().ToString("N"));
            try
            {
                string stream = Path.Combine(dir, "avchd", "bdmv", "STREAM");
                Directory.CreateDirectory(stream);
                File.WriteAllText(Path.Combine(stream, "00001.MTS"), "clip");
                Directory.CreateDirectory(Path.Combine(dir, "empty", "CLIP"));
                // A folder suffix ignores case, a substring does not; the extension must match too.
                string suffix = Path.Combine("AVCHD", "BDMV", "STREAM");
                Assert.True(DirectoryUtilities.DirectoryPathHasItemContainingSubPath(dir, suffix, true, ".mts"));
                Assert.False(DirectoryUtilities.DirectoryPathHasItemContainingSubPath(dir, suffix, false));
                Assert.False(DirectoryUtilities.DirectoryPathHasItemContainingSubPath(dir, suffix, true, ".MXF"));
                // The CLIP folder is empty, so a matching folder name alone is not enough for a
                // true result.
                Assert.False(DirectoryUtilities.DirectoryPathHasItemContainingSubPath(dir, "CLIP", true));
                // The removable-drive variant returns false for the same folder and suffix that
                // matched above.
                Assert.False(DirectoryUtilities.RemovableDriveHasFilesContainingSubPath(dir, suffix, true));

                Directory.CreateDirectory(Path.Combine(dir, "clip"));
                Directory.CreateDirectory(Path.Combine(dir, "clip-2"));
                // With clip and clip-2 taken the expected path is clip-3, and the call also
                // creates that folder.
                Assert.Equal(Path.Combine(dir, "clip-3"), DirectoryUtilities.createUniqueDirectoryPathForPath(Path.Combine(dir, "clip")));
                Assert.True(Directory.Exists(Path.Combine(dir, "clip-3")));

                XmlDocument document = new XmlDocument();
                OrderedDictionary values = new OrderedDictionary();
                values.Add("Name", "Card A");
                values.Add("Size", "12");
                // CreateElement takes the document by ref and builds an Offload element from the
                // ordered pairs. The file is saved so that the path-based searches read it back
                // from disk.
                document.AppendChild(XmlUtilities.CreateElement(ref document, values, "Offload"));
                string xmlPath = Path.Combine(dir, "offload.xml");
                document.Save(xmlPath);
                // The values must come back in insertion order.
                Assert.Equal(values.Values.Cast<string>(), XmlUtilities.DictionaryFromXmlNode(document.DocumentElement).Values.Cast<string>());
                Assert.Equal("Card A", XmlUtilities.FindXmlTagInnerText(xmlPath, "Name"));
                Assert.Null(XmlUtilities.FindXmlTagInnerText(xmlPath, "Missing"));
                // The tag is found by a partial name: "Si" finds Size.
                Assert.Equal("Size", XmlUtilities.FindXmlTagNode(new FileInfo(xmlPath), "Si").Name);
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void XmlSearchesLeaveTheFileFree()
        {
            // GetTempFileName creates an empty file with a unique name.
            string xml = Path.GetTempFileName();
            File.WriteAllText(xml, "<Clip><Info><StartTimecode>01:00:00:00</StartTimecode></Info></Clip>");
            Action<object> found = result =>
            {
                Assert.NotNull(result);
                // FileShare.None fails if a search left the file open, so each check proves the
                // helper closed its reader.
                new FileStream(xml, FileMode.Open, FileAccess.ReadWrite, FileShare.None).Dispose();
            };
            found(XmlUtilities.FindXmlNodeWithNameContainingTag(new FileInfo(xml), "Info"));
            found(XmlUtilities.NodeWithNameContainingTag(new FileInfo(xml), "Start"));
            found(XmlUtilities.FindXmlTagNode(new FileInfo(xml), "Info"));
            found(XmlUtilities.FindXmlTagInnerText(xml, "StartTimecode"));
            File.Delete(xml);
        }
    }
}
