/*
 * Maps each audio format value to a display title and to the codec name passed to ffmpeg, and maps
 * those strings back to a format. The reverse lookups walk the list from AllAudioFormats and
 * compare each candidate's string from TitleForFormat or CommandLineAudioArgumentForFormat with
 * the input, so the three methods must list the same formats for round trips to work. A separate
 * method supplies the sample rates offered for selection.
 */
using System;
using System.Collections.Generic;

namespace PriteNor
{
    public class FFmpegAudioUtilities : FFmpegUtilities
    {
        public FFmpegAudioUtilities()
        {
        }

        /// <summary>
        /// A new list is built on each call, so callers may change it freely. Its order is the
        /// order the reverse lookups test formats in, and UNDEFINED is last.
        /// </summary>
        public static List<FFmpegAudioFormat> AllAudioFormats()
        {
            List<FFmpegAudioFormat> allFormats = new List<FFmpegAudioFormat>();
            allFormats.Add(FFmpegAudioFormat.AAC);
            allFormats.Add(FFmpegAudioFormat.APPLE_LOSSLESS);
            allFormats.Add(FFmpegAudioFormat.DPCM);
            allFormats.Add(FFmpegAudioFormat.MP3);
            allFormats.Add(FFmpegAudioFormat.PCM);
            allFormats.Add(FFmpegAudioFormat.REAL_AUDIO);
            allFormats.Add(FFmpegAudioFormat.SONIC);
            allFormats.Add(FFmpegAudioFormat.WINDOWS_MEDIA_2);
            allFormats.Add(FFmpegAudioFormat.UNDEFINED);
            return allFormats;
        }

        /// <summary>
        /// The match is exact and case-sensitive: "Apple Lossless" gives APPLE_LOSSLESS, but "apple
        /// lossless", null or any unknown text falls through to UNDEFINED.
        /// </summary>
        public static FFmpegAudioFormat FormatForTitle(string title)
        {
            FFmpegAudioFormat format = FFmpegAudioFormat.UNDEFINED;
            foreach (FFmpegAudioFormat availableFormat in FFmpegAudioUtilities.AllAudioFormats())
            {
                if (FFmpegAudioUtilities.TitleForFormat(availableFormat).Equals(title))
                {
                    format = availableFormat;
                    break;
                }
            }
            return format;
        }

        public static FFmpegAudioFormat FormatForCommandLineArgument(string argument)
        {
            // Same scan as FormatForTitle, over codec names. For example, "libmp3lame" gives MP3,
            // while "copy" gives UNDEFINED because UNDEFINED itself maps to "copy".
            FFmpegAudioFormat format = FFmpegAudioFormat.UNDEFINED;
            foreach (FFmpegAudioFormat availableFormat in FFmpegAudioUtilities.AllAudioFormats())
            {
                if (FFmpegAudioUtilities.CommandLineAudioArgumentForFormat(availableFormat).Equals(argument))
                {
                    format = availableFormat;
                    break;
                }
            }
            return format;
        }

        /// <summary>
        /// Any value without a case here, UNDEFINED included, gets "Unknown". Titles are not always
        /// the enum name: WINDOWS_MEDIA_2 is shown as "Windows Media", so lookups by title must use
        /// that text.
        /// </summary>
        public static string TitleForFormat(FFmpegAudioFormat format)
        {
            string title = "Unknown";
            switch (format)
            {
                case FFmpegAudioFormat.AAC:
                    title = "AAC";
                    break;
                case FFmpegAudioFormat.APPLE_LOSSLESS:
                    title = "Apple Lossless";
                    break;
                case FFmpegAudioFormat.DPCM:
                    title = "DPCM";
                    break;
                case FFmpegAudioFormat.MP3:
                    title = "MP3";
                    break;
                case FFmpegAudioFormat.PCM:
                    title = "PCM";
                    break;
                case FFmpegAudioFormat.REAL_AUDIO:
                    title = "Real Audio";
                    break;
                case FFmpegAudioFormat.SONIC:
                    title = "Sonic";
                    break;
                case FFmpegAudioFormat.WINDOWS_MEDIA_2:
                    title = "Windows Media";
                    break;
                default:
                    break;
            }
            return title;
        }

        public static string CommandLineAudioArgumentForFormat(FFmpegAudioFormat format)
        {
            // The default "copy" is ffmpeg's value for passing the audio stream through without
            // re-encoding, so an unmatched format keeps the source audio.
            string commandLineArgument = "copy";
            switch (format)
            {
                case FFmpegAudioFormat.AAC:
                    commandLineArgument = "aac";
                    break;
                case FFmpegAudioFormat.APPLE_LOSSLESS:
                    commandLineArgument = "alac";
                    break;
                case FFmpegAudioFormat.DPCM:
                    commandLineArgument = "roq_dpcm";
                    break;
                case FFmpegAudioFormat.MP3:
                    commandLineArgument = "libmp3lame";
                    break;
                case FFmpegAudioFormat.PCM:
                    commandLineArgument = "adpcm_ms";
                    break;
                case FFmpegAudioFormat.REAL_AUDIO:
                    commandLineArgument = "real_144";
                    break;
                case FFmpegAudioFormat.SONIC:
                    commandLineArgument = "sonic";
                    break;
                case FFmpegAudioFormat.WINDOWS_MEDIA_2:
                    commandLineArgument = "wmav2";
                    break;
                default:
                    break;
            }
            return commandLineArgument;
        }

        /// <summary>
        /// Rates are display strings in kilohertz with three decimals, in ascending order, for
        /// example "44.100" for 44,100 Hz; callers must parse them before using them as numbers.
        /// </summary>
        public static List<string> AudioRatesInKiloHertz()
        {
            List<string> rates = new List<string>();
            rates.Add("8.000");
            rates.Add("11.025");
            rates.Add("12.000");
            rates.Add("16.000");
            rates.Add("22.050");
            rates.Add("24.000");
            rates.Add("32.000");
            rates.Add("44.100");
            rates.Add("48.000");
            rates.Add("64.000");
            rates.Add("88.200");
            rates.Add("96.000");
            rates.Add("192.000");
            return rates;
        }


    }
}
