/*
 * Static helpers for converting collection types, shifting byte values, turning integers into
 * binary and hex strings and back, decoding ASCII bytes and formatting byte counts. IntegerToHex
 * and BinaryToHex call each other: a value above 15 is turned into a binary string, split into
 * four-bit groups, and each group goes back through IntegerToHex's single-digit path.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace PriteNor
{
	/// <summary>
	/// Summary description for ConversionUtilities.
	/// </summary>
	public class ConversionUtilities
	{
		#region StringCollection methods
		//-----------------------------------------------------------------------------
		static public List<string> StringCollectionToList(StringCollection collection)
		{
			List<string> stringList = new List<string>();
			foreach (string item in collection) {
				stringList.Add(item);
			}
			return stringList;
		}

		//-----------------------------------------------------------------------------
		static public StringCollection StringListToCollection(List<string> stringList)
		{
			StringCollection collection = new StringCollection();
			foreach (string item in stringList) {
				collection.Add(item);
			}
			return collection;
		}

		#endregion
		
		#region ArrayList methods
		//-----------------------------------------------------------------------------
		static public List<int> IntArrayListToGenericList(ArrayList list)
		{
			List<int> intList = new List<int>();
			// The foreach casts each element to int, so a non-int element in the ArrayList throws
			// InvalidCastException.
			foreach (int item in list) {
				intList.Add(item);
			}
			return intList;
		}
		
		#endregion
		
		#region Byte Operations
		//-----------------------------------------------------------------------------
		static public byte[] ShiftBitValuesForBytes(byte[] bytes, bool leftShift, int shiftValue)
		{
			byte[] shiftedBytes = new byte[bytes.Count()];
			for (int index = 0;index < bytes.Count();index++) {
				if (leftShift == true) {
					// The shift is done on int and then cast to byte, which keeps only the low
					// eight bits: 192 shifted left by 1 is 384, stored as 128.
					shiftedBytes[index] = (byte)(bytes[index] << shiftValue);
				}
				else {
					shiftedBytes[index] = (byte)(bytes[index] >> shiftValue);
				}
			}
			return shiftedBytes;
		}

		//-----------------------------------------------------------------------------
		static public string IntegerToHex(int integer)
		{	
			// Negative values fall into the under-10 branch and come back as a signed decimal
			// string, such as "-3".
			if (integer > 15) {
				string binaryNumber = IntegerToBinary(integer);
				// Example: 200 becomes "11001000", grouped as 1100 and 1000, giving "C8".
				return BinaryToHex(binaryNumber);
			}
			else if (integer < 10) {
				return Convert.ToString(integer);
			}
			else {
				switch (integer) {
					case 10:
						return "A";
					case 11:
						return "B";
					case 12:
						return "C";
					case 13:
						return "D";
					case 14:
						return "E";
					case 15:
						return "F";
				}
			}		
			return "";
		}

		//-----------------------------------------------------------------------------
		static public string BinaryToHex(string binary)
		{
			List<string> components = new List<string>();
			string result = "";
			
			// So we know this binary number is of the form 1010010110
			int paddingRequired = 4 - (binary.Length % 4);
			paddingRequired = paddingRequired == 4 ? 0 : paddingRequired;
			string paddedBinary = binary;
			for (int index = 0;index < paddingRequired;index++) {
				paddedBinary = paddedBinary.Insert(0, "0");
			}
			
			// Split into groups of 4 to make calculations simplier
			for (int index = 0;index < paddedBinary.Length;index += 4) {
				// Inserting at the front stores the groups lowest-first, and the loop below
				// inserts each digit at the front again, so the hex digits end up in the original
				// high-to-low order.
				components.Insert(0, paddedBinary.Substring(index, 4));
			}
			
			for (int index = 0;index < components.Count;index++) {
				string component = components[index];
				int integer = ConversionUtilities.BinaryToInteger(component);
				string hex = ConversionUtilities.IntegerToHex(integer);
				
				result = result.Insert(0, hex);
			}
			
			return result;
		}

		//-----------------------------------------------------------------------------
		static public int BinaryToInteger(string binary)
		{
			int result = 0;
			int indexPower = 0;
			for (int index = binary.Length - 1;index >= 0;index--) {
				// Reads right to left, adding 2 to the position's power for each '1'; any other
				// character counts as 0, so "1100" gives 8 + 4 = 12.
				result += (binary[index] == '1' ? (int)Math.Pow(2, indexPower) : 0);
				indexPower++;
			}
			return result;
		}

		//-----------------------------------------------------------------------------
		static public string IntegerToBinary(int integer)
		{
			// Zero needs this case because the loop below would leave the string empty; negative
			// input also yields an empty string.
			if (integer == 0) {
				return "0";
			}
			if (integer == 1) {
				return "1";
			}
			
			int power = 0;
			int powerResult = 0;
			string binary = "";
			
			// Finds the power for an initial component
			// so integer 200 generates power of 7 which gives 128
			while (true) {
				powerResult = (int)Math.Pow(2, power);
				if (integer < powerResult) {
					break;
				}
				power++;
			}
			power--;
			
			// Iterate backwards over the loop starting at the biggest power calculated in the last step
			for (;power >= 0; power--) {
				int power2Iteration = (int)Math.Pow(2, power);
				
				// 128 <= 200?
				if (power2Iteration <= integer) {
					binary += "1";  // add a binary 1 component since 128 <= 200
					integer -= power2Iteration;  // so the next iteration res = 200 - 128
				}
				else {
					binary += "0";
				}
			}			
			return binary;
		}

		//-----------------------------------------------------------------------------
		static public List<int> BytesToInteger(byte[] bytes)
		{
			List<int> integers = new List<int>();
			for (int index = 0;index < bytes.Count();index++) {
				integers.Add(Convert.ToInt32(bytes[index]));
			}
			return integers;
		}

		//-----------------------------------------------------------------------------
		static public string BytesToAsciiText(byte[] bytes)
		{
			// Bytes above 127 are not ASCII and are decoded as '?'.
			return Encoding.ASCII.GetString(bytes);
		}

		//-----------------------------------------------------------------------------
		static public string ByteToAsciiText(byte theByte)
		{
			byte[] bytes = new byte[1];
			bytes[0] = theByte;
			
			return Encoding.ASCII.GetString(bytes);
		}

		#endregion

		#region String Operations

		//-----------------------------------------------------------------------------
		static public string ScaledSizeStringFromRawSize(ulong size, bool usePowerOfTwo) {
			string[] textSizes = new String[] { "Bytes", "KB", "MB", "GB", "TB" };
			int scale = 1000;
			if (usePowerOfTwo == true) {
				scale = 1024;
			}
			int index = 0;
			double adjustedSize = (double)size;
			// The test is strictly greater, so exactly 1000 stays "1000.00 Bytes", while 1500
			// divides once to "1.50 KB".
			while (adjustedSize > (double)scale) {
				adjustedSize /= scale;
				index++;
			}
			return String.Format("{0:0.00} {1}", adjustedSize, textSizes[index]);
		}

		//-----------------------------------------------------------------------------
		static public string ScaledSizeStringFromRawSize(ulong size)
		{
			// Defaults to decimal units, dividing by 1000 rather than 1024.
			return ScaledSizeStringFromRawSize(size, false);
		}
		#endregion
	}
}
