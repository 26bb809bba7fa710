/*
 * Converts between hexadecimal text and byte arrays and tests characters and strings for hex
 * digits. GetBytes validates its input strictly and can reverse the byte order of each four-byte
 * group. HexStringToBytes parses pairs with no checks of its own. ToHexString formats bytes back
 * into upper-case pairs with an optional separator. IsHexDigit is the shared test used by
 * GetByteCount, GetBytes and InHexFormat.
 */
using System;
using System.Globalization;

namespace quateza.Sdk.Utilities.Encoding
{
    public class HexEncoding
    {
        /// <summary>
        /// Characters that are not hex digits are skipped rather than rejected, so "0A-FF" counts
        /// four digits and returns 2; a leftover odd digit is ignored, so "ABC" returns 1.
        /// </summary>
        public static int GetByteCount(string hexString)
        {
            int numHexChars = 0;
            char c;

            // count all A-F, 0-9 characters
            for (int i = 0; i < hexString.Length; i++)
            {
                c = hexString[i];
                if (IsHexDigit(c))
                    numHexChars++;
            }

            // if odd number of characters, discard last character
            if (numHexChars % 2 != 0)
            {
                numHexChars--;
            }

            return numHexChars / 2; // 2 characters per byte
        }

        /// <summary>
        /// Each pair of characters becomes one byte. When useSmallEndian is false, each complete
        /// group of four bytes is reversed in place, so "01020304" yields {4, 3, 2, 1}. A trailing
        /// group shorter than four stays in string order. When it is true, the whole array keeps
        /// string order.
        /// </summary>
        public static byte[] GetBytes(string hexString, bool useSmallEndian)
        {
            // Null and empty input both throw ArgumentNullException.
            if (string.IsNullOrEmpty(hexString))
                throw new ArgumentNullException("data");

            // Length is checked before characters, so a string of odd length fails here even if it
            // also holds non-hex characters.
            if (hexString.Length % 2 != 0)
                throw new ArgumentException(
                    message: "The hexString argument must have an even length.",
                    paramName: "hexString"
                );

            hexString = hexString.ToUpperInvariant();
            for (int i = 0; i < hexString.Length; i++)
                if (!IsHexDigit(hexString[i]))
                    throw new ArgumentException(
                        message: "The hexString argument must only contain hex digits.",
                        paramName: "hexString"
                    );

            byte[] data = new byte[hexString.Length / 2];
            int stringOffset = 0;
            int endianHelper = 0;
            byte[] endianCorrectedByte = new byte[4];

            for (int dataOffset = 0; dataOffset < data.Length; dataOffset++)
            {
                // endianHelper counts bytes in the current group of four and resets after each
                // reversal, so groups are aligned to the start of the array.
                endianHelper++;

                var byteString = new string(new[] { hexString[stringOffset], hexString[stringOffset + 1] });

                data[dataOffset] = ParseHexByte(byteString);

                stringOffset += 2;

                if (!useSmallEndian && endianHelper == 4)
                {
                    // The group is copied out first because swapping in place would overwrite
                    // bytes still to be read.
                    endianCorrectedByte[3] = data[dataOffset];
                    endianCorrectedByte[2] = data[dataOffset-1];
                    endianCorrectedByte[1] = data[dataOffset-2];
                    endianCorrectedByte[0] = data[dataOffset-3];

                    data[dataOffset] = endianCorrectedByte[0];
                    data[dataOffset - 1] = endianCorrectedByte[1];
                    data[dataOffset - 2] = endianCorrectedByte[2];
                    data[dataOffset - 3] = endianCorrectedByte[3];

                    endianHelper = 0;
                }
            }

            return data;
        }

        /// <summary>
        /// Performs no validation: an odd length throws ArgumentOutOfRangeException from Substring
        /// at the last character, and a non-hex pair throws FormatException from Convert.ToByte.
        /// Upper- and lower-case letters are both accepted.
        /// </summary>
        public static byte[] HexStringToBytes(string hexString)
        {
            var result = new byte[hexString.Length / 2];

            int i = 0;
            int j = 0;
            while (i < hexString.Length) {

                var tmpString = hexString.Substring(i, 2);
                result[j] = Convert.ToByte(tmpString, 16);

                i += 2;
                j += 1;
            }

            return result; 
        }

        // Returns true if string is a hex-formatted string; otherwise returns false. 
        public static bool InHexFormat(string hexString)
        {
            if (hexString == null)
                return false;

            // An empty string returns true because no character fails the test.
            bool hexFormat = true;

            foreach (char digit in hexString)
            {
                if (!IsHexDigit(digit))
                {
                    hexFormat = false;
                    break;
                }
            }
            return hexFormat;
        }

        // Returns true if character 'c' is a hexadecimal digit (A-F, a-f, 0-9)
        public static bool IsHexDigit(Char c)
        {
            // Works on character codes: after upper-casing, a code within six of 'A' or within ten
            // of '0' passes.
            int numChar;
            int numA = Convert.ToInt32('A');
            int num1 = Convert.ToInt32('0');
            c = Char.ToUpper(c);
            numChar = Convert.ToInt32(c);
            if (numChar >= numA && numChar < (numA + 6))
                return true;
            if (numChar >= num1 && numChar < (num1 + 10))
                return true;
            return false;
        }

        /// <summary>
        /// Each byte becomes two upper-case digits, and the separator goes only between bytes:
        /// {0x0A, 0xFF} with ":" gives "0A:FF". A null or empty separator gives the plain digits,
        /// and an empty array gives String.Empty.
        /// </summary>
        public static string ToHexString(byte[] bytes, string separator)
        {
            string hexString = String.Empty;
            for (int i = 0; i < bytes.Length; i++)
            {
                hexString += string.Format("{0:X2}", bytes[i]);
                if (!String.IsNullOrEmpty(separator))
                {
                    if (i < bytes.Length - 1)
                        hexString += separator;
                }
            }
            return hexString;
        }

        public static string ToHexString(byte[] bytes)
        {
            return ToHexString(bytes, string.Empty);
        }

        /// <summary>
        /// Accepts one or two characters; GetBytes always passes exactly two that were already
        /// checked as hex digits.
        /// </summary>
        private static byte ParseHexByte(string hexPair)
        {
            if (hexPair.Length > 2)
                throw new ArgumentException("Provide all 4 characters");

            if (hexPair.Length <= 0)
                throw new ArgumentException("Provide all 4 characters");

            return byte.Parse(hexPair, NumberStyles.HexNumber);
        }
    }
}
