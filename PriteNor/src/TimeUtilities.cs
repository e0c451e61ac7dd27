/*
 * Splits second counts into hours, minutes and seconds, and estimates copy durations at fixed
 * per-file and per-byte rates. ClockTime holds the three parts as given, with no range checks. It
 * can format them as zero-padded text, total them, or add them to a date, and its static helpers
 * format 24-hour and 12-hour strings.
 */
using System;



namespace PriteNor
{
    public class TimeUtilities
    {
        public static ClockTime breakSecondsIntoHoursMinutesSeconds(double totalSeconds)
        {
            // The fraction is dropped first: 3725.9 becomes 3725, giving 1 hour, 2 minutes and 5
            // seconds.
            int totalSecondsInt = (int)totalSeconds;

            int hours = totalSecondsInt / 3600;
            totalSecondsInt %= 3600;
            int minutes = totalSecondsInt / 60;
            totalSecondsInt %= 60;
            int seconds = totalSecondsInt;

            return new ClockTime(hours, minutes, seconds);
        }


        public static double estimatedRemainingSecondsFromFiles(UInt64 files)
        {
            // The estimate is linear in the file count: 1000 files give about 7.17 seconds.
            return (files * 0.0071658904);
        }


        public static double estimateRemainingSecondsFromBytes(UInt64 bytes)
        {
            // we estimate that it takes 60 secs to copy 1 gigabyte
            double gigabytes = bytes / 1000000000.00;
            return (gigabytes * 60);
        }
    }


    public class ClockTime
    {
        int hours;
        int minutes;
        int seconds;

        public ClockTime(int hr, int mins, int secs)
        {
            hours = hr;
            minutes = mins;
            seconds = secs;
        }


        public string timeString()
        {
            return createTimeString(hours, minutes, seconds);
        }


        public long totalSeconds()
        {
            return ((hours * 3600) + (minutes * 60) + seconds);
        }

        public DateTime addClockTimeToTime(DateTime time)
        {
            // TimeSpan accepts parts outside their usual range, so 90 minutes adds an hour and a
            // half.
            TimeSpan newSpan = new TimeSpan(0, hours, minutes, seconds);
            time = time.Add(newSpan);
            return time;
        }


        public DateTime AddClockTimeToNow()
        {
            // Adds to local time from DateTime.Now, while addClockTimeToTime adds to the date it
            // is given.
            DateTime time = DateTime.Now;
            time = time.AddHours(hours);
            time = time.AddMinutes(minutes);
            time = time.AddSeconds(seconds);

            return time;
        }


        public static string createTimeString(int hours, int minutes, int seconds)
        {
            string hoursStr = createTimeStringFromInteger(hours);
            string minutesStr = createTimeStringFromInteger(minutes);
            string secondsStr = createTimeStringFromInteger(seconds);

            return string.Format("{0}:{1}:{2}", hoursStr, minutesStr, secondsStr);
        }


        public static string createClockTimeString(int hours, int minutes)
        {
            string amOrPm = "AM";

            // Hours 12 to 23 are PM; hours 0 and 12 print as 12.
            if (hours >= 12)
            {
                hours -= 12;
                amOrPm = "PM";
            }

            // 13 and 5 give "01:05 PM", while 0 and 30 give "12:30 AM"; the hour keeps its leading
            // zero.
            string hoursStr = createTimeStringFromInteger(hours == 0 ? 12 : hours);
            string minutesStr = createTimeStringFromInteger(minutes);

            return string.Format("{0}:{1} {2}", hoursStr, minutesStr, amOrPm);
        }


        public static int conformTimeHourToStandardtime(int timeHour)
        {
            // Only hours above 12 change, so 12 stays 12 and 0 stays 0 rather than becoming 12.
            if (timeHour > 12)
            {
                timeHour -= 12;
            }
            return timeHour;
        }


        public static string createTimeStringFromInteger(int timeInteger)
        {
            string returnString = "";

            // Pads one-digit values only: 7 gives "07", while 12 and 123 stay as they are.
            if (timeInteger < 10)
            {
                // add leading 0
                returnString += "0";
            }

            returnString += timeInteger.ToString();
            return returnString;
        }
    }
}
