/*
 * Supplies the video frame rates offered for selection, as display strings in ascending order. The
 * list includes the fractional rates 29.97 and 59.94 next to the whole-number rates.
 */
using System.Collections.Generic;

namespace PriteNor
{
    public class FFmpegVideoUtilities : FFmpegUtilities
    {
        public FFmpegVideoUtilities()
        {            
        }

        public static List<string> AllFrameRates()
        {
            // A new list is built on each call, and callers must parse the strings to get numeric
            // rates.
            List<string> allFrameRates = new List<string>();
            allFrameRates.Add("8");
            allFrameRates.Add("10");
            allFrameRates.Add("12");
            allFrameRates.Add("15");
            allFrameRates.Add("24");
            allFrameRates.Add("25");
            allFrameRates.Add("29.97");
            allFrameRates.Add("30");
            allFrameRates.Add("50");
            allFrameRates.Add("59.94");
            allFrameRates.Add("60");
            return allFrameRates;
        }
    }
}
