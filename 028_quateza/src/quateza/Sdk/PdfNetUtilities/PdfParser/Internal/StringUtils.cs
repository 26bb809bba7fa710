using System.Collections.Generic;
using System.Text;

namespace quateza.Sdk.PdfNetUtilities.PdfParser.Internal
{
    public static class StringUtils
    {
        /// <summary>
        /// Inclusive bounds in decimal code points, 1456 to 1514, within the Hebrew block.
        /// </summary>
        public static readonly List<KeyValuePair<int, int>> RtlCharUnicodeRanges = new List<KeyValuePair<int, int>>()
        {
            //  http://www.unicode.org/Public/UNIDATA/Blocks.txt
            //  0590; 05FF; Hebrew
            //  Not all einzeln characters are assigned and some are not renderable so we create a more restrictive renderable range
            new KeyValuePair<int, int>(1456, 1514)
        };

        public static bool IsRtlChar(char c)
        {
            foreach (var charRange in RtlCharUnicodeRanges)
            {
                if (c >= charRange.Key && c <= charRange.Value)
                {
                    return true;
                }
            }
            return false;
        }

        public static string FlipRtlCharacterSequences(string str)
        {
            var flippedStr = new StringBuilder();
            var isRtl = false;
            // One RTL character anywhere triggers reversal. An empty string is returned as is.
            foreach (var c in str)
            {
                if (IsRtlChar(c))
                {
                    isRtl = true;
                    break;
                }
            }
            if (!isRtl)
            {
                return str;
            }
            // Reverses every UTF-16 unit, then puts each left-to-right run (Latin words, digits,
            // surrogate pairs and the spaces inside such a run) back in its original order.
            for (var i = str.Length - 1; i >= 0; i--)
            {
                flippedStr.Append(str[i]);
            }
            for (var i = 0; i < flippedStr.Length; i++)
            {
                if (IsRtlChar(flippedStr[i]) || char.IsWhiteSpace(flippedStr[i]))
                {
                    continue;
                }
                var end = i;
                for (var j = i; j < flippedStr.Length && !IsRtlChar(flippedStr[j]); j++)
                {
                    if (!char.IsWhiteSpace(flippedStr[j]))
                    {
                        end = j;
                    }
                }
                for (int a = i, b = end; a < b; a++, b--)
                {
                    var c = flippedStr[a];
                    flippedStr[a] = flippedStr[b];
                    flippedStr[b] = c;
                }
                i = end;
            }
            return flippedStr.ToString();
        }
    }
}
