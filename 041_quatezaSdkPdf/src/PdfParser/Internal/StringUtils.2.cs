using System.Collections.Generic;
using System.Text;

namespace quateza.Sdk.Pdf.PdfParser.Internal
{
    /// <summary>
    /// various string-related utilities
    /// </summary>
    public static class StringUtils
    {
        /// <summary>
        /// ranges of unicode characters that are treated as Right-to-Left characters
        /// </summary>
        /// <remarks>
        /// see wiki page at: https://en.wikipedia.org/wiki/Bidirectional_text 
        /// </remarks>
        public static readonly List<KeyValuePair<int, int>> RtlCharUnicodeRanges = new List<KeyValuePair<int, int>>
                                                                                       {
                                                                                           new KeyValuePair<int,int>(0x5B0, 0x5EA)
                                                                                       };

        /// <summary>
        /// return a boolean result for whether a character c is represenstative of RTL characters
        /// </summary>        
        public static bool IsRtlChar(char c)
        {
            // The bounds of each range are inclusive. A char below a range's start skips that
            // range; any char from Key through Value returns true.
            foreach (var item in RtlCharUnicodeRanges)
            {
                if (c < item.Key)
                {
                    continue;
                }

                if (c <= item.Value)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// flip the character sequences in a given string str, if the string contains RTL-characters ANYWHERE
        /// </summary>
        public static string FlipRtlCharacterSequences(string str)
        {
            // Once any RTL char is found, the string is reversed one UTF-16 unit at a time, and
            // each left-to-right run (Latin words, digits, surrogate pairs and the spaces inside
            // such a run) is then put back in its original order.
            var retVal = new StringBuilder();

            //first find out if the string contains any RTL-character
            bool containsAnyRtlChar = false;
            // A null str throws here.
            foreach (var character in str)
            {
                if (IsRtlChar(character))
                {
                    containsAnyRtlChar = true;
                    break;
                }
            }

            //if not, then return the non-RTL string as is
            if (!containsAnyRtlChar)
            {
                // Strings without RTL chars come back as the same instance.
                return str;
            }

            //if yes, then return the joined characters in the reverse ordering
            for (int i = str.Length - 1; i >= 0; i--)
            {
                retVal.Append(str[i]);
            }

            for (int i = 0; i < retVal.Length; i++)
            {
                if (IsRtlChar(retVal[i]) || char.IsWhiteSpace(retVal[i]))
                {
                    continue;
                }

                int end = i;
                for (int j = i; j < retVal.Length && !IsRtlChar(retVal[j]); j++)
                {
                    if (!char.IsWhiteSpace(retVal[j]))
                    {
                        end = j;
                    }
                }

                for (int a = i, b = end; a < b; a++, b--)
                {
                    char c = retVal[a];
                    retVal[a] = retVal[b];
                    retVal[b] = c;
                }

                i = end;
            }

            return retVal.ToString();
        }
    }
}
