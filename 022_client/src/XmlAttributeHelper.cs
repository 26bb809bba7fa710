/*
 * Reads and writes typed attribute values on XML template nodes. Setters format values as
 * invariant-culture strings into attributes that must already exist. Getters read an attribute,
 * falling back to an optional default string, and parse it into an int, float, bool, enum, font,
 * color, alignment pair or cell dimension. Errors inside them are rethrown as TemplateException
 * carrying the node's XML, and MatchesFilter tests a node's filter attribute against a
 * ComponentKind.
 */
using System;
using System.Globalization;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using System.Drawing;
using System.Xml;
using quateza.Sdk.Utilities.ImageProcessing.CompositeImageEngine.Component.Types;

internal sealed class XmlAttributeHelper
{
	public XmlAttributeHelper()
	{
	}

	public static void SetAttributeValue(XmlNode node, string name, string value)
	{
		try
		{
			if (node.Attributes == null)
			{
				throw new ApplicationException(StringResolver.GetString(-378117206));
			}
			// The attribute must already exist: the indexer gives null for a missing name, so the
			// dereference throws and the error is wrapped with the node's XML. A null value is
			// stored as an empty string.
			node.Attributes[name].Value = value ?? string.Empty;
		}
		catch (Exception ex)
		{
			throw new TemplateException(StringResolver.GetString(-378117553) + name + StringResolver.GetString(-378117527) + node.OuterXml + StringResolver.GetString(-378119045), ex);
		}
	}

	public static void SetIntAttribute(XmlNode node, string name, int value)
	{
		SetAttributeValue(node, name, value.ToString(CultureInfo.InvariantCulture));
	}

	public static void SetFloatAttribute(XmlNode node, string name, float value)
	{
		// Invariant culture keeps the decimal separator a dot, so 1.5f is written as 1.5 under any
		// locale. This matches the invariant parse in GetFloatAttribute.
		SetAttributeValue(node, name, value.ToString(CultureInfo.InvariantCulture));
	}

	public static void SetBoolAttribute(XmlNode node, string name, bool value)
	{
		// The true string is the same one GetBoolAttribute accepts, so a written flag reads back
		// as set.
		SetAttributeValue(node, name, value ? StringResolver.GetString(-378117509) : StringResolver.GetString(-378119213));
	}

	public static string GetAttribute(XmlNode node, string name)
	{
		return GetAttribute(node, name, (string)null);
	}

	public static string GetAttribute(XmlNode node, string name, string defaultValue)
	{
		try
		{
			// The default is used when the node is null, the attribute is missing or its value is
			// empty; for example, default "0" with value "" returns "0". With a null default, a
			// missing attribute throws (wrapped), while an empty one is returned as is.
			if (defaultValue != null && (node == null || !(node.Attributes != null && node.Attributes[name] != null) || !(node.Attributes[name].Value.Length > 0)))
			{
				return defaultValue;
			}
			if (node.Attributes == null)
			{
				throw new ApplicationException(StringResolver.GetString(-378117206));
			}
			return node.Attributes[name].Value;
		}
		catch (Exception ex)
		{
			throw new TemplateException(StringResolver.GetString(-378117517) + ((node != null) ? node.OuterXml : StringResolver.GetString(-378118506)) + StringResolver.GetString(-378119045), ex);
		}
	}

	public static int GetIntAttribute(XmlNode node, string name)
	{
		return GetIntAttribute(node, name, (string)null);
	}

	public static int GetIntAttribute(XmlNode node, string name, string defaultValue)
	{
		try
		{
			string text = GetAttribute(node, name, defaultValue);
			// An empty value with no default reaches int.Parse and fails, which is wrapped as a
			// TemplateException.
			return int.Parse(text, System.Globalization.CultureInfo.InvariantCulture);
		}
		catch (Exception ex)
		{
			throw new TemplateException(StringResolver.GetString(-378117593) + node.OuterXml + StringResolver.GetString(-378119045), ex);
		}
	}

	public static float GetFloatAttribute(XmlNode node, string name)
	{
		return GetFloatAttribute(node, name, (string)null);
	}

	public static float GetFloatAttribute(XmlNode node, string name, string defaultValue)
	{
		try
		{
			string text = GetAttribute(node, name, defaultValue);
			return float.Parse(text, System.Globalization.CultureInfo.InvariantCulture);
		}
		catch (Exception ex)
		{
			throw new TemplateException(StringResolver.GetString(-378117417) + node.OuterXml + StringResolver.GetString(-378119045), ex);
		}
	}

	public static bool GetBoolAttribute(XmlNode node, string name)
	{
		return GetBoolAttribute(node, name, (string)null);
	}

	private static bool MatchesCondition(string condition, ComponentKind kind)
	{
		// Unknown names throw rather than count as a non-match, so a misspelled condition surfaces
		// as a template error.
		if (!ComponentKind.IsValidName(condition))
		{
			throw new TemplateException(StringResolver.GetString(-378119045) + condition + StringResolver.GetString(-378117503));
		}
		return kind.HasValue(condition);
	}

	public static bool MatchesFilter(XmlNode node, ComponentKind kind)
	{
		// The empty default turns a missing or empty filter into a match for every kind.
		string filter = GetAttribute(node, StringResolver.GetString(-378117465), string.Empty);
		if (string.IsNullOrEmpty(filter))
		{
			return true;
		}
		// In the first prefix form, any one listed condition matching is enough. Both forms split
		// on the same separator and drop empty entries, so a prefix with no conditions gives false
		// here and true for the all-of form.
		if (filter.StartsWith(StringResolver.GetString(-378117449), StringComparison.InvariantCultureIgnoreCase))
		{
			string[] conditions = filter.Substring(StringResolver.GetString(-378117449).Length).Split(new string[1] { StringResolver.GetString(-378114742) }, StringSplitOptions.RemoveEmptyEntries);
			foreach (string condition in conditions)
			{
				if (MatchesCondition(condition, kind))
				{
					return true;
				}
			}
			return false;
		}
		// In the second prefix form, every listed condition must match; the first failing one ends
		// the check.
		if (filter.StartsWith(StringResolver.GetString(-378114750), StringComparison.InvariantCultureIgnoreCase))
		{
			string[] conditions = filter.Substring(StringResolver.GetString(-378114750).Length).Split(new string[1] { StringResolver.GetString(-378114742) }, StringSplitOptions.RemoveEmptyEntries);
			foreach (string condition in conditions)
			{
				if (!MatchesCondition(condition, kind))
				{
					return false;
				}
			}
			return true;
		}
		// Without a prefix, the whole attribute is one condition name.
		return MatchesCondition(filter, kind);
	}

	public static bool GetBoolAttribute(XmlNode node, string name, string defaultValue)
	{
		try
		{
			string text = GetAttribute(node, name, defaultValue);
			// Only two strings, compared case-insensitively, give true; any other text gives false
			// rather than an error.
			return text.Equals(StringResolver.GetString(-378117509), StringComparison.InvariantCultureIgnoreCase) || text.Equals(StringResolver.GetString(-378114731), StringComparison.InvariantCultureIgnoreCase);
		}
		catch (Exception ex)
		{
			throw new TemplateException(StringResolver.GetString(-378117593) + node.OuterXml + StringResolver.GetString(-378119045), ex);
		}
	}

	public static CellDimension GetCellDimension(XmlNode node, string name)
	{
		try
		{
			// The value is trimmed and lowercased, then checked in order for the auto keyword, a
			// one-character percent suffix and a two-character absolute suffix. The suffix is cut
			// off and the rest is parsed as an invariant float. Anything else throws.
			string text = GetAttribute(node, name).Trim().ToLower();
			if (text.Equals(StringResolver.GetString(-378114712), StringComparison.InvariantCultureIgnoreCase))
			{
				return CellDimension.CreateAuto();
			}
			if (text.EndsWith(StringResolver.GetString(-378114717)))
			{
				return CellDimension.CreatePercent(float.Parse(text.Remove(text.Length - 1), CultureInfo.InvariantCulture));
			}
			if (text.EndsWith(StringResolver.GetString(-378114693)))
			{
				return CellDimension.CreateAbsolute(float.Parse(text.Remove(text.Length - 2), CultureInfo.InvariantCulture));
			}
			throw new ApplicationException(StringResolver.GetString(-378114804) + name + StringResolver.GetString(-378118133) + text + StringResolver.GetString(-378119045));
		}
		catch (Exception ex)
		{
			throw new TemplateException(StringResolver.GetString(-378114794) + node.OuterXml + StringResolver.GetString(-378119045), ex);
		}
	}

	public static Font GetFont(XmlNode node)
	{
		try
		{
			string familyName = GetAttribute(node, StringResolver.GetString(-378111343));
			float size = GetFloatAttribute(node, StringResolver.GetString(-378114618));
			FontStyle style = FontStyle.Regular;
			// Missing bold and italic attributes fall back to the string SetBoolAttribute writes
			// for false.
			bool isBold = GetBoolAttribute(node, StringResolver.GetString(-378114607), StringResolver.GetString(-378119213));
			if (isBold)
			{
				style |= FontStyle.Bold;
			}
			bool isItalic = GetBoolAttribute(node, StringResolver.GetString(-378114588), StringResolver.GetString(-378119213));
			if (isItalic)
			{
				style |= FontStyle.Italic;
			}
			return new Font(familyName, size, style);
		}
		catch (Exception ex)
		{
			throw new TemplateException(StringResolver.GetString(-378114567) + node.OuterXml + StringResolver.GetString(-378119045), ex);
		}
	}

	public static void SetFont(XmlNode node, Font font)
	{
		try
		{
			// Writes the same attributes GetFont reads; style flags other than bold and italic are
			// not stored.
			SetAttributeValue(node, StringResolver.GetString(-378111343), font.FontFamily.Name);
			SetFloatAttribute(node, StringResolver.GetString(-378114618), font.Size);
			bool isBold = (font.Style & FontStyle.Bold) != 0;
			bool isItalic = (font.Style & FontStyle.Italic) != 0;
			SetBoolAttribute(node, StringResolver.GetString(-378114607), isBold);
			SetBoolAttribute(node, StringResolver.GetString(-378114588), isItalic);
		}
		catch (Exception ex)
		{
			throw new TemplateException(StringResolver.GetString(-378114672) + node.OuterXml + StringResolver.GetString(-378119045), ex);
		}
	}

	public static T GetEnumAttribute<T>(XmlNode node, string name, string defaultValue)
	{
		try
		{
			string text = GetAttribute(node, name, defaultValue);
			// Enum.Parse ignores case here and also accepts a numeric string.
			return (T)Enum.Parse(typeof(T), text, true);
		}
		catch (Exception ex)
		{
			throw new TemplateException(StringResolver.GetString(-378114995) + node.OuterXml + StringResolver.GetString(-378119045), ex);
		}
	}

	public static void GetAlignments(XmlNode node, out HorizontalAlignment horizontal, out VerticalAlignment vertical)
	{
		try
		{
			string horizontalText = GetAttribute(node, StringResolver.GetString(-378116422));
			string verticalText = GetAttribute(node, StringResolver.GetString(-378117809));
			// Both attributes are required; there is no default for either.
			horizontal = (HorizontalAlignment)Enum.Parse(typeof(HorizontalAlignment), horizontalText, true);
			vertical = (VerticalAlignment)Enum.Parse(typeof(VerticalAlignment), verticalText, true);
		}
		catch (Exception ex)
		{
			throw new TemplateException(StringResolver.GetString(-378114946) + node.OuterXml + StringResolver.GetString(-378119045), ex);
		}
	}

	public static Color GetColor(XmlNode node)
	{
		try
		{
			// Alpha is optional with a resolved default, while red, green and blue are required.
			// Color.FromArgb throws for components outside 0 to 255, and that error is wrapped.
			int alpha = GetIntAttribute(node, StringResolver.GetString(-378115050), StringResolver.GetString(-378115026));
			int red = GetIntAttribute(node, StringResolver.GetString(-378115040));
			int green = GetIntAttribute(node, StringResolver.GetString(-378115016));
			int blue = GetIntAttribute(node, StringResolver.GetString(-378115024));
			return Color.FromArgb(alpha, red, green, blue);
		}
		catch (Exception ex)
		{
			throw new TemplateException(StringResolver.GetString(-378114946) + node.OuterXml + StringResolver.GetString(-378119045), ex);
		}
	}

	public static void SetColor(XmlNode node, Color color)
	{
		try
		{
			// Writes the four attributes GetColor reads, so colors round-trip. Each attribute must
			// already exist on the node.
			SetIntAttribute(node, StringResolver.GetString(-378115050), color.A);
			SetIntAttribute(node, StringResolver.GetString(-378115040), color.R);
			SetIntAttribute(node, StringResolver.GetString(-378115016), color.G);
			SetIntAttribute(node, StringResolver.GetString(-378115024), color.B);
		}
		catch (Exception ex)
		{
			throw new TemplateException(StringResolver.GetString(-378114872) + node.OuterXml + StringResolver.GetString(-378119045), ex);
		}
	}
}
