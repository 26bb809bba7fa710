namespace quateza.client.Classes.Utils
{
	using System.Globalization;
	using System;
	using quateza.Sdk.Utilities.Conversion;

	public static class Conversions
	{
		/// <summary>
		/// Converts a double to a String that is terminated with ".",
		/// to be used for building POST form values
		/// </summary>
		public static string DoubleToString(double d)
		{
			return d.ToString(NumberFormatInfo.GetInstance(CultureInfo.GetCultureInfo("en-US")));
		}

		/// <summary>
		/// Commas become dots, so "1,5" parses as 1.5, and ".5" becomes "0.5". Any failure, null
		/// included, returns 0.
		/// </summary>
		public static double StringToDouble(string s)
		{
			try
			{
				s = s.Replace(',', '.');
				if (s.StartsWith("."))
				{
					s = "0" + s;
				}
				NumberFormatInfo format = NumberFormatInfo.GetInstance(CultureInfo.GetCultureInfo("en-US"));
				return Double.Parse(s, format);
			}
			catch
			{
				return 0;
			}
		}

		/// <summary>
		/// Converts a number of a given unit to PDF Units
		/// </summary>
		/// <param name="nr">The value to convert.</param>
		/// <param name="sourceUnit">The source unit (mm, pu, in).</param>
		public static double ConvertNumberToPdfUnits(double nr, string sourceUnit)
		{
			// Any unit other than mm or in, pu included, is returned unchanged.
			if (sourceUnit.Trim().ToLower() == "mm")
			{
				return MetricConversion.InchToPdfUnit(MetricConversion.MmToInch(nr));
			}

			if (sourceUnit.Trim().ToLower() == "in")
			{
				return MetricConversion.InchToPdfUnit(nr);
			}

			return nr;
		}
	}
}
