using System.Collections.Generic;
using System.Text;
using pdftron.Common;
using pdftron.PDF.Annots;
using RectangleD = quateza.Sdk.Utilities.Types.RectangleD;

namespace quateza.Sdk.Pdf.PdfParser.Internal
{
	public static class StringUtils
	{
		/// <summary>
		/// Inclusive code-point ranges treated as right-to-left.
		/// </summary>
		public static readonly List<KeyValuePair<int, int>> RtlCharUnicodeRanges =
			new List<KeyValuePair<int, int>>
			{
				new KeyValuePair<int, int>(0x05B0, 0x05EA),
			};

		public static bool IsRtlChar(char c)
		{
			foreach (var range in RtlCharUnicodeRanges)
			{
				if (c >= range.Key)
				{
					if (c <= range.Value)
					{
						return true;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Returns the input unchanged unless it holds a right-to-left character. If it does, the
		/// string is reversed and each left-to-right run (Latin words, digits, surrogate pairs and
		/// the spaces inside such a run) is put back in its original order.
		/// </summary>
		public static string FlipRtlCharacterSequences(string str)
		{
			var rtlsFound = false;
			for (var i = 0; i < str.Length; i++)
			{
				if (IsRtlChar(str[i]))
				{
					rtlsFound = true;
					break;
				}
			}

			if (!rtlsFound)
			{
				return str;
			}

			var sb = new StringBuilder();
			for (var i = str.Length - 1; i >= 0; i--)
			{
				sb.Append(str[i]);
			}

			for (var i = 0; i < sb.Length; i++)
			{
				if (IsRtlChar(sb[i]) || char.IsWhiteSpace(sb[i]))
				{
					continue;
				}

				var end = i;
				for (var j = i; j < sb.Length && !IsRtlChar(sb[j]); j++)
				{
					if (!char.IsWhiteSpace(sb[j]))
					{
						end = j;
					}
				}

				for (int a = i, b = end; a < b; a++, b--)
				{
					var c = sb[a];
					sb[a] = sb[b];
					sb[b] = c;
				}

				i = end;
			}

			return sb.ToString();
		}
	}
}
