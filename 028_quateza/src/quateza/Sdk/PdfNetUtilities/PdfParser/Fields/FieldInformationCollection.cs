using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using quateza.Sdk.PdfNetUtilities.PdfParser.Exceptions;
using quateza.Sdk.Utilities.Conversion;

namespace quateza.Sdk.PdfNetUtilities.PdfParser.Fields
{
	/// <summary>
	/// A collection that stores <see cref="FieldInformation"/> objects
	/// and provides methods for XML serialization and deserialization.
	/// </summary>
	public partial class FieldInformationCollection : List<FieldInformation>
	{
		/// <summary>
		/// Initializes an instance of <see cref="FieldInformationCollection"/> from XML.
		/// </summary>
		/// <param name="xml">XML to deserialize from.</param>
		public FieldInformationCollection(XmlDocument xml)
		{
			// Entries are read through SigFieldInformationCollection, so its root and header
			// checks apply here too. Entries carrying a refID attribute never end up in this
			// collection.
			foreach (FieldInformation fi in new SigFieldInformationCollection(xml).FieldInformationCollection)
				Add(fi);
		}

		/// <summary>
		/// Validate collection for required and supported parameters.
		/// </summary>
		/// <param name="requiredParameters">Parameters classified as required.</param>
		/// <param name="supportedParameters">Supported parameters. Must contain all required parameters.</param>
		/// <param name="ignoreCase">True if validation should be case insensitive.</param>
		/// <returns>
		/// A <see cref="FieldInformationValidationResult"/> object containing information
		/// about entries with missing required parameters, as well as about params which are
		/// not supported.
		/// </returns>
		public FieldInformationValidationResult Validate(List<string> requiredParameters, List<string> supportedParameters, bool ignoreCase)
		{
			// Null required or supported lists are treated as empty, so an empty required list
			// reports nothing missing and an empty supported list reports every parameter as
			// unsupported.
			return new FieldInformationValidationResult(this, requiredParameters, supportedParameters, ignoreCase);
		}

		/// <summary>
		/// Returns an XML representation of the collection.
		/// </summary>
		/// <param name="positionUnit">
		/// Units in which positions and dimensions of each entry are expressed in.
		/// </param>
		/// <returns>XML document as <see cref="XmlDocument"/>.</returns>
		public XmlDocument ToXml(MetricUnits positionUnit)
		{
			var xml = new XmlDocument();

			var root = xml.AppendChild(xml.CreateElement("FieldInformation"));

			XmlHelper.SetAttribute(root, "version", "1.0");

			// Indexed by the enum's integer value, so this order must follow MetricUnits. A value
			// outside 0 to 2 throws IndexOutOfRangeException.
			string[] unit = new string[] { "PixelPerPDFUnit", "Millimeters", "Inches" };
			XmlHelper.SetAttribute(root, "positionUnit", unit[(int)positionUnit]);
			XmlHelper.SetAttribute(root, "growthBehaviour", "TempLeftBottom");
			
			foreach (FieldInformation fi in this)
			{
				XmlNode fiFormatted = fi.ToXml(positionUnit, xml);
				root.AppendChild(fiFormatted);
			}

			return xml;
		}

		/// <summary>
		/// Find entries which contain searched pattern.
		/// </summary>
		/// <param name="startPattern">Pattern which will be searched for.</param>
		/// <param name="enforceBlanksIfSingleWordPattern">
		/// Not evaluated; the search is done as with no end pattern.
		/// </param>
		/// <returns>A new <see cref="FieldInformationCollection"/> object with search results.</returns>
		public FieldInformationCollection FindByPattern(string startPattern, bool enforceBlanksIfSingleWordPattern)
		{
			return FindByPattern(startPattern, (string)null);
		}

		/// <summary>
		/// Find entries which contain searched pattern.
		/// </summary>
		/// <param name="startPattern">Pattern which will be searched for.</param>
		/// <param name="endPattern">Pattern which follows behind. Can be null.</param>
		/// <returns>A new <see cref="FieldInformationCollection"/> object with search results.</returns>
		public FieldInformationCollection FindByPattern(string startPattern, string endPattern)
		{
			List<ParsePattern> temp = new List<ParsePattern>();
            // SearchEntireWordOnly is false, so with no end pattern the regex is the start pattern
            // followed by a colon.
            temp.Add(new ParsePattern(startPattern, endPattern, false));
            Regex regex = RegExFromParsePatterns(temp);
			FieldInformationCollection foundFis = new FieldInformationCollection();
			foreach (FieldInformation fi in this)
			{
				// The match is not anchored, so a hit anywhere in PatternFound counts.
				Match m = regex.Match(fi.PatternFound);
				if (m.Success)
					foundFis.Add(fi);
			}
			return foundFis;
		}

		/// <summary>
		/// Builds one regex from all patterns. Each pattern ends with a literal colon, and patterns
		/// are joined by \s*. Null entries and entries whose start and end patterns are both empty
		/// are skipped. If all are skipped, the regex is empty and matches every string.
		/// </summary>
		internal static Regex RegExFromParsePatterns(List<ParsePattern> parsePatterns)
		{
			string regexText = "";
			ParsePattern fi = null;
			foreach (var pp in parsePatterns)
			{
				fi = pp;
				if (fi == null)
					continue;
				string sp = fi.StartPattern;
				string ep = fi.EndPattern;
				if (string.IsNullOrEmpty(sp) && string.IsNullOrEmpty(ep))
					continue;

				string wb = @"\s*";
				if (sp != null)
				{
					var builderForStart = new StringBuilder();
					foreach (char c in sp)
					{
						// Each character is escaped on its own and followed by \s*. The trailing \s*
						// is removed below, so "ab" becomes a\s*b.
						builderForStart.Append(Regex.Escape(c.ToString(CultureInfo.InvariantCulture))).Append(wb);
					}
					// An empty pattern produced nothing, so there is no trailing \s* to remove.
					if (builderForStart.Length > wb.Length)
						builderForStart.Remove(builderForStart.Length - wb.Length, wb.Length);
					sp = builderForStart.ToString();
				}
                if (ep != null)
                {
                    var builderForEnd = new StringBuilder();
                    foreach (char c in ep)
                    {
                        builderForEnd.Append(Regex.Escape(c.ToString(CultureInfo.InvariantCulture))).Append(wb);
                    }
                    if (builderForEnd.Length > wb.Length)
                        builderForEnd.Remove(builderForEnd.Length - wb.Length, wb.Length);
                    ep = builderForEnd.ToString();
                }

				// regexText is non-empty only after an earlier pattern was added, so \s* goes
				// between patterns and never before the first.
				if (regexText.Length > 1)
					regexText += @"\s*";
				string temp = string.Empty;
				if (!string.IsNullOrEmpty(ep))
				{
					temp += sp;
					temp += (@"(?=:\s+[^\s]+" + ep + @"\s+" + ep + @")");
				}
                else if (fi.SearchEntireWordOnly)
				{
					temp += (@"(?<=[\s^]" + sp + @"\s+)");
					temp += (@"(?=\s+" + sp + @"\s+)");
				}
                else
                {
                    temp = sp;
                }
				regexText = regexText + temp + Regex.Escape(":");
			}
			// No RegexOptions are passed, so matching is case-sensitive.
			return new Regex(regexText);
		}

		/// <summary>
		/// Returns string representation of the object.
		/// </summary>
		/// <returns>A string containing all entries of the collection.</returns>
		public override string ToString()
		{
			var builder = new StringBuilder("FieldInformationCollection:\n");
			builder.Append("Contains ").Append(Count).Append('\n');
			foreach (FieldInformation fi in this)
				builder.Append('\t').Append(fi).Append('\n');
			return builder.ToString();
		}
	}
}
