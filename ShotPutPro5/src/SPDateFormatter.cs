using System;

namespace ShotPut_Pro_5
{
    /// <summary>
    /// Turns a date into text with a user's date format (.NET custom date format, e.g.
    /// "d MMM yyyy"). The text becomes part of a folder name.
    /// </summary>
    public class SPDateFormatter
    {
        /// <summary>
        /// Characters that cannot stand in a folder name.
        /// </summary>
        protected static readonly char[] invalidNameCharacters = { '\\', '/', ':', '*', '?', '"', '<', '>', '|' };

        /// <summary>
        /// A format is valid when it gives a date text that is not empty and can stand in a
        /// folder name; an empty format would give the general date and time with slashes.
        /// </summary>
        public static bool isDateStringValid(string format)
        {
            try
            {
                string text = DateGivenStringAndTime(DateTime.Now, format);
                return text.Trim().Length > 0 && text.IndexOfAny(invalidNameCharacters) < 0;
            }
            catch (FormatException)
            {
                return false;
            }
        }

        public static string DateGivenStringAndTime(DateTime time, string format)
        {
            return time.ToString(format);
        }
    }
}
