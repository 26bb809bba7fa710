using System;
using System.Globalization;

namespace quateza.Sdk.Utilities.Encoding
{
	/// <summary>The class HexEncoding implements static methods to convert a hexadecimal string to its binary equivalent, and back.</summary>
	public class HexEncoding
	{
		public static int GetByteCount(string hexString)
		{
			// Counts only hex digits and skips separators; example: "1A-2B-C" has 5 digits,
			// trimmed to 4, giving 2.
			var charCount = 0;
			for (var i = 0; i < hexString.Length; i++)
				if (IsHexDigit(hexString[i]))
					charCount++;
			if (charCount % 2 != 0) charCount--;     // if char count is odd, ignore the last digit
			return charCount / 2;    // 2 characters = 1 byte, since we are dealing with hexadecimal values
		}

		/// <summary>
		/// Converts a hex-string to its byte representation.
		/// </summary>
		public static byte[] GetBytes(string hexString, bool useSmallEndian)
		{
			if (string.IsNullOrEmpty(hexString))
				throw new ArgumentNullException(nameof(hexString));
			// Separators are not allowed here: every character must be a hex digit, and the length
			// must be even.
			if (hexString.Length % 2 != 0)
				throw new ArgumentException("Invalid hex string length. The length must be a multiple of two.", nameof(hexString));
			hexString = hexString.ToUpperInvariant();

			// check if the string is a valid hex-string at all
			for (var i = 0; i < hexString.Length; i++)
				if (!IsHexDigit(hexString[i]))
					throw new ArgumentException("The hex-string contains a non hex digit.", nameof(hexString));

			// OK, now convert the hex-string to bytes.
			var convertedBytes = new byte[hexString.Length / 2];
			var index = 0;
			var previewLogic = 0;

			// When useSmallEndian is false, each complete group of 4 bytes is reversed in place;
			// example: "01020304" gives 04 03 02 01.
			var miniBuffer = new byte[4];
			for (int i = 0; i < convertedBytes.Length; i++)
			{
				previewLogic++;
				var hex = new string(new[] { hexString[index], hexString[index + 1] });
				convertedBytes[i] = HexToByte(hex);
				index = index + 2;
				// A trailing group of fewer than 4 bytes is never reached by this branch and keeps
				// its input order.
				if ((!useSmallEndian) && (previewLogic == 4))
				{
					miniBuffer[3] = convertedBytes[i];
					miniBuffer[2] = convertedBytes[i - 1];
					miniBuffer[1] = convertedBytes[i - 2];
					miniBuffer[0] = convertedBytes[i - 3];

					convertedBytes[i] = miniBuffer[0];
					convertedBytes[i - 1] = miniBuffer[1];
					convertedBytes[i - 2] = miniBuffer[2];
					convertedBytes[i - 3] = miniBuffer[3];
					previewLogic = 0;
				}
			}
			return convertedBytes;
		}

		/// <summary>
		/// Converts a hex-string to its byte representation.
		/// </summary>
		public static byte[] HexStringToBytes(string hexString)
		{
			// No validation: an odd trailing digit is dropped, and a non-hex pair makes
			// Convert.ToByte throw FormatException.
			var bytes = new byte[hexString.Length / 2];
			for (int i = 0, j = 0; i < hexString.Length; i += 2, j++)
			{
				string temp = hexString.Substring(i, 2);
				bytes[j] = Convert.ToByte(temp, 16);
			}
			return bytes;
		}

		/// <summary>
		/// Determines whether the hexadecimal string is in hex format. 
		/// This means that only chars between '0' and '9' and another between 'A' and 'F'/'a' and 'f' are in the 
		/// string. All other characters are forbidden.
		/// </summary>
		public static bool InHexFormat(string hexString)
		{
			// An empty string returns true, because no character fails the check.
			if (hexString == null) return false;
			bool returnvalue = true;
			foreach (char c in hexString)
				if (!IsHexDigit(c))
				{
					returnvalue = false;
					break;
				}
			return returnvalue;
		}

		/// <summary>
		/// Determines if a given character is a digit in the hex decimal system.
		/// </summary>
		public static bool IsHexDigit(char c)
		{
			int A = Convert.ToInt32('A');
			int zero = Convert.ToInt32('0');

			// Upper-casing first lets 'a' to 'f' pass the 'A' to 'F' range test.
			c = char.ToUpper(c);
			int x = Convert.ToInt32(c);

			// Upper case A to F
			if (x >= A && x < A + 6)
				return true;

			// 0 to 9
			return x >= zero && x < zero + 10;
		}

		public static string ToHexString(byte[] bytes, string separator)
		{
			var buffer = string.Empty;
			for (var i = 0; i < bytes.Length; i++)
			{
				// X2 gives two upper-case digits per byte, so 0x0A becomes "0A".
				buffer += string.Format("{0:X2}", bytes[i]);
				if (!string.IsNullOrEmpty(separator))
					if (i < bytes.Length - 1)
						buffer += separator;
			}
			return buffer;
		}

		/// <summary>
		/// Converst a byte array into its hexadecimal representation.
		/// </summary>
		/// <returns>Returns the hex-string without leading &quot;0x&quot;</returns>
		public static string ToHexString(byte[] bytes)
		{
			return ToHexString(bytes, string.Empty);
		}

		private static byte HexToByte(string s)
		{
			// byte.Parse with HexNumber also takes a single digit; GetBytes always passes two.
			if (s.Length > 2 || s.Length == 0)
				throw new ArgumentException("The hex string must have a length of one or two.");
			return byte.Parse(s, NumberStyles.HexNumber);
		}
	}
}
