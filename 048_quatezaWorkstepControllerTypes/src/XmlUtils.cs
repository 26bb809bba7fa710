/*
 * Gives callers one static entry point for reading and writing workstep configuration XML. Nearly
 * every method forwards its arguments to the WorkstepConfigurationParser method of the same name,
 * so parsing rules, defaults and exceptions come from there. Three extension methods on XElement
 * have their own logic: GetNodeWithPath evaluates an XPath below a root, GetOrCreateNode uses it
 * with optional lookup and appends a new child when nothing is found, and GetAttribute reads one
 * attribute. They throw Quatevio exceptions for null arguments, and the two with an optional flag
 * also throw when it is false and nothing is found.
 */
using System;
using System.Collections.Generic;
using System.Xml.XPath;

namespace quateza.WorkstepController.Types
{
	/// <summary>
	/// Static so its extension methods can be called directly on any XElement; the forwarding
	/// methods add no checks, so null roots or names reach the parser as given.
	/// </summary>
	public static class XmlUtils
	{
		/// <summary>
		/// Joined in front of every path GetNodeWithPath receives, so the expression evaluated is
		/// this text followed by the caller's path, not the caller's path alone.
		/// </summary>
		private const string RelativeXPathPrefix = "__XPATH_PREFIX__";

		/// <summary>
		/// GetOrCreateNode refuses any name containing this text, because it hands the name
		/// straight to the XElement constructor as a single element name.
		/// </summary>
		private const string XPathSeparator = "__XPATH_SEPARATOR__";

		/// <summary>
		/// The readers from here to GetDoubleValue take a root and a node name and return what the
		/// parser returns; defaults and ignoreException flags pass through untouched.
		/// </summary>
		public static System.Xml.Linq.XElement GetNode(System.Xml.Linq.XElement root, string nodeName)
		{
			return WorkstepConfigurationParser.GetNode(root, nodeName);
		}

		/// <summary>
		/// Fixes the parser's third argument to false, so callers of this overload cannot choose
		/// it.
		/// </summary>
		public static IEnumerable<System.Xml.Linq.XElement> GetNodes(System.Xml.Linq.XElement root, string nodeName)
		{
			return WorkstepConfigurationParser.GetNodes(root, nodeName, false);
		}

		public static System.Xml.Linq.XElement GetChildNode(System.Xml.Linq.XElement root)
		{
			return WorkstepConfigurationParser.GetChildNode(root);
		}

		public static bool HasNode(System.Xml.Linq.XElement root, string nodeName)
		{
			return WorkstepConfigurationParser.HasNode(root, nodeName);
		}

		/// <summary>
		/// Overloads differ in the third argument: a two-argument call binds here with
		/// ignoreException false, and a bool third argument also lands here.
		/// </summary>
		public static string GetValue(System.Xml.Linq.XElement root, string nodeName, bool ignoreException = false)
		{
			return WorkstepConfigurationParser.GetValue(root, nodeName, ignoreException);
		}

		/// <summary>
		/// A literal null third argument binds here, since null cannot convert to bool; the value
		/// then reaches the parser as a null default.
		/// </summary>
		public static string GetValue(System.Xml.Linq.XElement root, string nodeName, string defaultValue)
		{
			return WorkstepConfigurationParser.GetValue(root, nodeName, defaultValue);
		}

		public static string GetValueWithDefault(System.Xml.Linq.XElement element, string defaultValue)
		{
			return WorkstepConfigurationParser.GetValueWithDefault(element, defaultValue);
		}

		public static int? GetNullableIntValue(System.Xml.Linq.XElement root, string nodeName, int? defaultValue = null, bool ignoreException = false)
		{
			return WorkstepConfigurationParser.GetNullableIntValue(root, nodeName, defaultValue, ignoreException);
		}

		/// <summary>
		/// GetIntValue(e, "Count") binds here and names a child, while GetIntValue(e, 5) binds to
		/// the element-only overload below and passes 5 as its default.
		/// </summary>
		public static int GetIntValue(System.Xml.Linq.XElement root, string nodeName, int? defaultValue = null)
		{
			return WorkstepConfigurationParser.GetIntValue(root, nodeName, defaultValue);
		}

		public static int GetPositiveIntValue(System.Xml.Linq.XElement root, string nodeName, int? defaultValue = null)
		{
			return WorkstepConfigurationParser.GetPositiveIntValue(root, nodeName, defaultValue);
		}

		public static int GetIntValueInBetween(System.Xml.Linq.XElement root, string nodeName, int lowerBound, int upperBound)
		{
			return WorkstepConfigurationParser.GetIntValueInBetween(root, nodeName, lowerBound, upperBound);
		}

		/// <summary>
		/// Reads the given element itself rather than a named child, with no nullable default, so
		/// the caller must supply one.
		/// </summary>
		public static int GetIntValue(System.Xml.Linq.XElement element, int defaultValue)
		{
			return WorkstepConfigurationParser.GetIntValue(element, defaultValue);
		}

		public static long GetLongValue(System.Xml.Linq.XElement root, string nodeName)
		{
			return WorkstepConfigurationParser.GetLongValue(root, nodeName);
		}

		public static float GetFloatValue(System.Xml.Linq.XElement root, string nodeName, float? defaultValue = null)
		{
			return WorkstepConfigurationParser.GetFloatValue(root, nodeName, defaultValue);
		}

		public static double GetDoubleValue(System.Xml.Linq.XElement root, string nodeName, double? defaultValue = null)
		{
			return WorkstepConfigurationParser.GetDoubleValue(root, nodeName, defaultValue);
		}

		public static bool? GetNullableBoolValue(System.Xml.Linq.XElement root, string nodeName, bool? defaultValue = null, bool ignoreException = false)
		{
			return WorkstepConfigurationParser.GetNullableBoolValue(root, nodeName, defaultValue, ignoreException);
		}

		public static bool GetBoolValue(System.Xml.Linq.XElement root, string nodeName, bool? defaultValue = null)
		{
			return WorkstepConfigurationParser.GetBoolValue(root, nodeName, defaultValue);
		}

		/// <summary>
		/// A call with a literal null is ambiguous between this string overload and the XElement
		/// one below, so it does not compile without a cast.
		/// </summary>
		public static bool GetBoolValue(string value)
		{
			return WorkstepConfigurationParser.GetBoolValue(value);
		}

		public static bool GetBoolValue(string value, bool defaultValue)
		{
			return WorkstepConfigurationParser.GetBoolValue(value, defaultValue);
		}

		public static bool GetBoolValue(System.Xml.Linq.XElement element, bool defaultValue)
		{
			return WorkstepConfigurationParser.GetBoolValue(element, defaultValue);
		}

		/// <summary>
		/// Uses element?.Value, so a null element hands a null string to the parser instead of
		/// throwing NullReferenceException here; a present element passes its concatenated text
		/// content.
		/// </summary>
		public static bool GetBoolValue(System.Xml.Linq.XElement element)
		{
			return WorkstepConfigurationParser.GetBoolValue(element?.Value);
		}

		public static DateTime GetDateTimeValue(System.Xml.Linq.XElement element, string nodeName, DateTime? defaultValue = null)
		{
			return WorkstepConfigurationParser.GetDateTimeValue(element, nodeName, defaultValue);
		}

		public static bool TryGetAttributeValue(System.Xml.Linq.XElement root, string attributeName, out string result)
		{
			return WorkstepConfigurationParser.TryGetAttributeValue(root, attributeName, out result);
		}

		public static string GetAttributeValue(System.Xml.Linq.XElement root, string attributeName)
		{
			return WorkstepConfigurationParser.GetAttributeValue(root, attributeName);
		}

		public static string GetAttributeValue(System.Xml.Linq.XElement root, string attributeName, string defaultValue)
		{
			return WorkstepConfigurationParser.GetAttributeValue(root, attributeName, defaultValue);
		}

		public static int GetAttributeIntValue(System.Xml.Linq.XElement root, string attributeName, int? defaultValue = null)
		{
			return WorkstepConfigurationParser.GetAttributeIntValue(root, attributeName, defaultValue);
		}

		public static bool GetAttributeBoolValue(System.Xml.Linq.XElement root, string attributeName, bool? defaultValue = null)
		{
			return WorkstepConfigurationParser.GetAttributeBoolValue(root, attributeName, defaultValue);
		}

		public static float GetAttributeFloatValue(System.Xml.Linq.XElement root, string attributeName, float? defaultValue = null)
		{
			return WorkstepConfigurationParser.GetAttributeFloatValue(root, attributeName, defaultValue);
		}

		public static DateTime GetAttributeDateTimeValue(System.Xml.Linq.XElement root, string attributeName, DateTime? defaultValue = null)
		{
			return WorkstepConfigurationParser.GetAttributeDateTimeValue(root, attributeName, defaultValue);
		}

		/// <summary>
		/// The struct constraint makes T? a Nullable&lt;T&gt;, so defaultValue can be left null;
		/// the constraint admits any value type, not only enums.
		/// </summary>
		public static T GetAttributeEnumValue<T> (System.Xml.Linq.XElement root, string attributeName, T? defaultValue = null) where T : struct
		{
			return WorkstepConfigurationParser.GetAttributeEnumValue<T>(root, attributeName, defaultValue);
		}

		/// <summary>
		/// Attribute writers are chosen by the value's static type: 3 binds to int, 3f to float,
		/// true to bool; a long argument has no overload here and converts implicitly to float, the
		/// only applicable one.
		/// </summary>
		public static void WriteAttribute(System.Xml.XmlWriter writer, string attributeName, int attributeValue)
		{
			WorkstepConfigurationParser.WriteAttribute(writer, attributeName, attributeValue);
		}

		public static void WriteAttribute(System.Xml.XmlWriter writer, string attributeName, float attributeValue)
		{
			WorkstepConfigurationParser.WriteAttribute(writer, attributeName, attributeValue);
		}

		public static void WriteAttribute(System.Xml.XmlWriter writer, string attributeName, bool attributeValue)
		{
			WorkstepConfigurationParser.WriteAttribute(writer, attributeName, attributeValue);
		}

		/// <summary>
		/// Element writers resolve the same way; a literal null value is ambiguous between the
		/// string and byte[] overloads and needs a cast to compile.
		/// </summary>
		public static void WriteElement(System.Xml.XmlWriter writer, string tagName, string tagValue)
		{
			WorkstepConfigurationParser.WriteElement(writer, tagName, tagValue);
		}

		public static void WriteElement(System.Xml.XmlWriter writer, string tagName, double tagValue)
		{
			WorkstepConfigurationParser.WriteElement(writer, tagName, tagValue);
		}

		public static void WriteElement(System.Xml.XmlWriter writer, string tagName, float tagValue)
		{
			WorkstepConfigurationParser.WriteElement(writer, tagName, tagValue);
		}

		public static void WriteElement(System.Xml.XmlWriter writer, string tagName, long tagValue)
		{
			WorkstepConfigurationParser.WriteElement(writer, tagName, tagValue);
		}

		public static void WriteElement(System.Xml.XmlWriter writer, string tagName, int tagValue)
		{
			WorkstepConfigurationParser.WriteElement(writer, tagName, tagValue);
		}

		public static void WriteElement(System.Xml.XmlWriter writer, string tagName, DateTime timeValue)
		{
			WorkstepConfigurationParser.WriteElement(writer, tagName, timeValue);
		}

		public static void WriteElement(System.Xml.XmlWriter writer, string tagName, bool tagValue)
		{
			WorkstepConfigurationParser.WriteElement(writer, tagName, tagValue);
		}

		public static void WriteElement(System.Xml.XmlWriter writer, string tagName, byte[] tagValue)
		{
			WorkstepConfigurationParser.WriteElement(writer, tagName, tagValue);
		}

		/// <summary>
		/// Takes the same arguments as the string WriteElement overload but goes to a separate
		/// parser method.
		/// </summary>
		public static void WriteCData(System.Xml.XmlWriter writer, string tagName, string tagValue)
		{
			WorkstepConfigurationParser.WriteCData(writer, tagName, tagValue);
		}

		public static void WriteDateTimeAttribute(System.Xml.XmlWriter writer, string tagName, DateTime timeValue)
		{
			WorkstepConfigurationParser.WriteDateTimeAttribute(writer, tagName, timeValue);
		}

		/// <summary>
		/// Returns the parsed value boxed as object, so callers must cast it; the generic overload
		/// below returns it already typed as T.
		/// </summary>
		public static object EnumParse(Type type, string value, bool ignoreCase)
		{
			return WorkstepConfigurationParser.EnumParse(type, value, ignoreCase);
		}

		public static T EnumParse<T>(string value, bool ignoreCase) where T : struct
		{
			return WorkstepConfigurationParser.EnumParse<T>(value, ignoreCase);
		}

		/// <summary>
		/// Extension method that returns the first element the prefixed XPath selects below root,
		/// or null when nothing matches and optional is true.
		/// </summary>
		public static System.Xml.Linq.XElement GetNodeWithPath(this System.Xml.Linq.XElement root, string xPath, bool optional)
		{
			// Null root is rejected before any XPath work, so callers such as GetOrCreateNode rely
			// on this check for their root too.
			if (root == null)
			{
				throw new Quatevio.Ssp.Common.QuatevioException.QuatevioArgumentNullException(nameof(root), Quatevio.Ssp.Common.Log.CommonExceptionLogMessage.ArgumentMustNotBeNullOrEmpty(nameof(root)));
			}
			// Only null is tested; any non-null path, including an empty one, goes on to
			// evaluation.
			if (xPath == null)
			{
				throw new Quatevio.Ssp.Common.QuatevioException.QuatevioArgumentNullException(nameof(xPath), Quatevio.Ssp.Common.Log.CommonExceptionLogMessage.ArgumentMustNotBeNullOrEmpty(nameof(xPath)));
			}
			// XPathSelectElement returns the first match in document order or null; it throws for
			// a malformed expression, whatever the optional flag.
			System.Xml.Linq.XElement node = root.XPathSelectElement(RelativeXPathPrefix + xPath);
			// With optional false a missing node becomes a QuatevioApplicationException carrying
			// the path and root, so callers never get null in that mode.
			if (!optional && node == null)
			{
				throw new Quatevio.Ssp.Common.QuatevioException.QuatevioApplicationException(Quatevio.Ssp.Common.Log.CommonExceptionLogMessage.MissingElementInXml(xPath, root));
			}
			return node;
		}

		/// <summary>
		/// Extension method that returns an existing element reachable by name from root, or
		/// appends and returns a new empty one.
		/// </summary>
		public static System.Xml.Linq.XElement GetOrCreateNode(this System.Xml.Linq.XElement root, string name)
		{
			// Root is not checked here; a null root reaches GetNodeWithPath, which throws for it.
			if (name == null)
			{
				throw new Quatevio.Ssp.Common.QuatevioException.QuatevioArgumentNullException(nameof(name), Quatevio.Ssp.Common.Log.CommonExceptionLogMessage.ArgumentMustNotBeNullOrEmpty(nameof(name)));
			}
			if (name.Contains(XPathSeparator))
			{
				throw new Quatevio.Ssp.Common.QuatevioException.QuatevioArgumentException(Quatevio.Ssp.Common.Log.CommonExceptionLogMessage.MustNotBeAnXPath(nameof(name)), nameof(name));
			}
			// Lookup with optional true, so absence yields null here instead of an exception and
			// falls through to creation.
			System.Xml.Linq.XElement node = GetNodeWithPath(root, name, true);
			if (node == null)
			{
				// The string converts to XName, so a name that is not valid in XML throws
				// XmlException; the new element has no namespace unless the name uses the
				// {namespace}local form.
				node = new System.Xml.Linq.XElement(name);
				// Added as the last child of root, so the returned node is already part of the
				// tree the caller holds.
				root.Add(node);
			}
			return node;
		}

		/// <summary>
		/// Extension method that returns root's attribute of that name, or null when it is absent
		/// and optional is true.
		/// </summary>
		public static System.Xml.Linq.XAttribute GetAttribute(this System.Xml.Linq.XElement root, string attributeName, bool optional)
		{
			if (root == null)
			{
				throw new Quatevio.Ssp.Common.QuatevioException.QuatevioArgumentNullException(nameof(root), Quatevio.Ssp.Common.Log.CommonExceptionLogMessage.ArgumentMustNotBeNullOrEmpty(nameof(root)));
			}
			if (attributeName == null)
			{
				throw new Quatevio.Ssp.Common.QuatevioException.QuatevioArgumentNullException(nameof(attributeName), Quatevio.Ssp.Common.Log.CommonExceptionLogMessage.ArgumentMustNotBeNullOrEmpty(nameof(attributeName)));
			}
			// The string converts to XName, so a plain name matches only an attribute with no
			// namespace; an expanded {namespace}local name is needed otherwise.
			System.Xml.Linq.XAttribute attribute = root.Attribute(attributeName);
			// With optional false a missing attribute becomes a QuatevioApplicationException
			// naming the attribute and root.
			if (!optional && attribute == null)
			{
				throw new Quatevio.Ssp.Common.QuatevioException.QuatevioApplicationException(Quatevio.Ssp.Common.Log.CommonExceptionLogMessage.MissingAttributeInXml(attributeName, root));
			}
			return attribute;
		}
	}
}
