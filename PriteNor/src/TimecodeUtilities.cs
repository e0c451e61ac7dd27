/*
 * Handles timecodes as 11-character "HH:MM:SS:FF" strings, with ';' also accepted before the
 * frames. IsTimecodeSMPTEFormatted guards the public operations, and FindTimecodeComponent reads
 * each two-digit part at offsets 0, 3, 6 and 9. The CreateSMPTEFormattedTime overloads pad parts
 * back to two digits. AdjustTimecode rescales only the frame count between rates, and
 * TimecodeSeries lists one timecode per frame from a start point.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Collections.Generic;



namespace PriteNor
{
	public class TimecodeUtilities
	{
        /// <summary>
        /// AdjustTimecode returns this in place of input that fails the format check.
        /// </summary>
        public static string genericTimecode = "00:00:00:00";

        public static string CreateSMPTEFormattedTime(int time)
        {
            if (time < 10)
            {
                return string.Format("0{0}", time.ToString());
            }
            return time.ToString();
        }


        public static int FindTimecodeComponent(string timeCode, int startIndex)
        {
            // A string that is not exactly 11 characters yields 0 for every part. Otherwise the
            // two characters must be digits, or int.Parse throws.
            if (timeCode.Length != 11)
                return 0;

            return int.Parse(timeCode.Substring(startIndex, 2));
        }


        public static string AdjustTimecode(string timecode, double currentRate, double newRate)
        {
            if (! IsTimecodeSMPTEFormatted(timecode))
            {
                return genericTimecode;
            }

            if (currentRate == newRate)
                return timecode;

            // Only frames are rescaled, with truncation: "01:00:10:15" from 30 to 24 fps gives 15
            // × 0.8 = 12, so "01:00:10:12". A ';' separator comes back as ':'.
            double rateShift = newRate / currentRate;

            string hours = CreateSMPTEFormattedTime(FindTimecodeComponent(timecode, 0));
            string minutes = CreateSMPTEFormattedTime(FindTimecodeComponent(timecode, 3));
            string seconds = CreateSMPTEFormattedTime(FindTimecodeComponent(timecode, 6));
            int currentFrames = FindTimecodeComponent(timecode, 9);

            int newFrames = (int)(currentFrames * rateShift);

            return string.Format("{0}:{1}:{2}:{3}", hours, minutes, seconds,
                                 CreateSMPTEFormattedTime(newFrames));
        }


        public static List<string> TimecodeSeries(string startTimecode, double durationInSeconds, 
            double durationBuffer, double frameRate)
        {
            if (!IsTimecodeSMPTEFormatted(startTimecode))
                return null;

            List<string> returnList = new List<string>();

            // The frame total truncates but the wrap point rounds, so 2 seconds at 29.97 gives 59
            // frames that wrap at 30. frameRate must round to at least 1, or the modulo divides by
            // zero. A total of zero or less returns null.
            int totalFrames = (int)((durationInSeconds + durationBuffer) * frameRate);
            int framesPerSecond = (int)(Math.Round(frameRate));
            
            int hours = FindTimecodeComponent(startTimecode, 0);
            int minutes = FindTimecodeComponent(startTimecode, 3);
            int seconds = FindTimecodeComponent(startTimecode, 6);
            int startFrames = FindTimecodeComponent(startTimecode, 9);

            for (int i = 0; i < totalFrames; i++)
            {
                // Frames count on from the start frame; a ';' separator is written back as ':'.
                int frames = (startFrames + i) % framesPerSecond;
                // The first frame never advances the clock; after that, each wrap to 0 adds a
                // second. From "00:00:59:28" at 30 fps the third entry is "00:01:00:00". Hours are
                // not wrapped at 24.
                if ((frames == 0) && (i != 0))
                {
                    seconds++;

                    if (seconds >= 60)
                    {
                        seconds = 0;
                        minutes++;
                        
                        if (minutes >= 60)
                        {
                            minutes = 0;
                            hours++;
                        }
                    }
                }

                string hrString = CreateSMPTEFormattedTime(hours);
                string minString = CreateSMPTEFormattedTime(minutes);
                string secString = CreateSMPTEFormattedTime(seconds);
                string framesString = CreateSMPTEFormattedTime(frames);

                returnList.Add(string.Format("{0}:{1}:{2}:{3}", hrString, minString, secString, framesString));
            }

            if (returnList.Count < 1)
                return null;

            return returnList;
        }


        public static bool IsTimecodeSMPTEFormatted(string timecode)
        {
            string validCharacters = "0123456789";

            // Only the shape is checked, not ranges, so "99:99:99:99" passes.
            if (timecode.Length != 11)
                return false;

            if (timecode[2] != ':' || timecode[5] != ':')
                return false;

            if ((timecode[8] != ':') && (timecode[8] != ';'))
                return false;

            for (int i = 0; i < timecode.Length; i++)
            {
                // continue skips the separator positions, while break only leaves the switch, so
                // every other index goes on to the digit test.
                switch (i)
                {
                    case 2:
                        continue;
                    case 5:
                        continue;
                    case 8:
                        continue;
                    default:
                        break;
                }
                char digit = timecode[i];

                // note that this relies on 3.5 .NET or above
                if (!validCharacters.Contains(digit))
                {
                    return false;
                }
            }
            return true;
        }


        public static string CreateSMPTEFormattedTime(string time)
        {
            // Pads only strings shorter than two characters: "7" gives "07", while "123" stays.
            if (time.Length < 2)
            {
                time = string.Format("0{0}", time);
            }

            return time;
        }


        public static string TimecodeRepresentationForDate(DateTime time)
        {
            // Frames are always "00", so 14:05:09 gives "14:05:09:00".
            return string.Format("{0}:{1}:{2}:00", CreateSMPTEFormattedTime(time.Hour),
                                 CreateSMPTEFormattedTime(time.Minute), CreateSMPTEFormattedTime(time.Second));
        }
	}
}
