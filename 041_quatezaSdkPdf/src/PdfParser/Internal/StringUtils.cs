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
		/// whole string is reversed, left-to-right parts included.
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

			return sb.ToString();
		}
	}
}
