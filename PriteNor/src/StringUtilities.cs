using System;

using System.Collections.Generic;


namespace PriteNor
{
	/// <summary>
	/// Static string helpers. None of them check for null input.
	/// </summary>
	public class StringUtilities
	{
		/// <summary>
		/// Keeps only the characters that parse as an int, so "a1-2" becomes "12".
		/// </summary>
		public static string RemoveAllNonNumericValuesFromString(string str)
		{
			string returnStr = "";
			
			foreach (char value in str)
			{
				if (AllNumericStringValues(value.ToString()))
				{
					returnStr += value;
				}
			}
			return returnStr;
		}


        /// <summary>
        /// Keeps digits and dots and parses the result, so "29.97p" gives 29.97. An input with no
        /// digits, or with two dots, throws; the dot is the decimal point whatever the culture.
        /// </summary>
        public static double RemoveNonNumericsFromStringWithDecimalPlace(string str)
        {
            string validCharacters = "1234567890.";
            string returnStr = "";

            for (int i = 0; i < str.Length; i++)
            {
                string aChar = str.Substring(i, 1);
                if (validCharacters.Contains(aChar))
                    returnStr += aChar;
            }

            return double.Parse(returnStr, System.Globalization.CultureInfo.InvariantCulture);
        }


		
		public static bool AllNumericStringValues(string value)
		{
			// We are using this method because IsNumeric also allows decimal numbers.
			// In our case we don't want to allow that.
			
			try
			{
				int.Parse(value);
			}
			catch
			{
				return false;
			}

			return true;
		}


		/// <summary>
		/// Strips from the last dot onward. With no dot, Remove(-1) throws, and the catch returns
		/// the input unchanged.
		/// </summary>
		public static string RemoveFileExtension(string file)
		{
			try
			{
				int lastDecimalLocation = file.LastIndexOf(".");
				return file.Remove(lastDecimalLocation);
			}
			catch
			{

			}
			return file;
		}
	}
}
