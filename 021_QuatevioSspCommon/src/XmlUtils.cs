/*
 * Extension and static helpers for reading LINQ to XML trees. GetNode and GetNodes run XPath over
 * the root and all its descendants, and CloneNode and GetOrCreateNode build on GetNode. The value
 * readers fall back to a default or throw a Quatevio exception when a value is missing.
 * TryParseXml and TryGetValueByPath swallow parse and lookup errors and return null instead.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using Quatevio.Ssp.Common.Log;
using Quatevio.Ssp.Common.QuatevioException;

namespace Quatevio.Ssp.Common
{
    public static class XmlUtils
    {
        [SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods", MessageId = "0#", Justification = "ArgumentNullException is thrown correctly in this method.")]
        public static XElement CloneNode(this XElement root, string xPath, bool optional)
        {
            // The XElement copy constructor makes a deep copy, so edits to the result leave root's
            // tree untouched; a missing optional node gives null.
            var node = root.GetNode(xPath, optional);
            return node == null ? null : new XElement(node);
        }

        [SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods", MessageId = "0#", Justification = "ArgumentNullException is thrown correctly in this method.")]
        public static XElement GetNode(this XElement root, string xPath, bool optional)
        {
            if (root == null) throw new QuatevioArgumentNullException(nameof(root), CommonExceptionLogMessage.ArgumentMustNotBeNullOrEmpty(nameof(root)));
            if (xPath == null) throw new QuatevioArgumentNullException(nameof(xPath), CommonExceptionLogMessage.ArgumentMustNotBeNullOrEmpty(nameof(xPath)));

            // The descendant-or-self prefix lets the match be root itself or an element at any
            // depth. For example, "Item" returns root if root is named Item, otherwise the first
            // Item below it in document order.
            var node = root.XPathSelectElement(@"descendant-or-self::" + xPath);
            if (!optional && node == null)
            {
                throw new QuatevioApplicationException(CommonExceptionLogMessage.MissingElementInXml(xPath, root));
            }

            return node;
        }

        public static XElement GetOrCreateNode(this XElement root, string name)
        {
            if (name == null) throw new QuatevioArgumentNullException(nameof(name), CommonExceptionLogMessage.ArgumentMustNotBeNullOrEmpty(nameof(name)));
            // The name is also used to construct the new element, so it must be a single element
            // name rather than a path.
            if (name.Contains('/')) throw new QuatevioArgumentException(CommonExceptionLogMessage.MustNotBeAnXPath(nameof(name)), nameof(name));

            // The search covers all descendants, so an existing deeper match is returned. Only
            // when there is none is a new child appended directly under root.
            var node = root.GetNode(name, optional: true);
            if (node == null)
            {
                node = new XElement(name);
                root.Add(node);
            }

            return node;
        }

        [SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods", MessageId = "0#", Justification = "ArgumentNullException is thrown correctly in this method.")]
        public static XAttribute GetAttribute(this XElement root, string attributeName, bool optional)
        {
            if (root == null) throw new QuatevioArgumentNullException(nameof(root), CommonExceptionLogMessage.ArgumentMustNotBeNullOrEmpty(nameof(root)));
            if (attributeName == null) throw new QuatevioArgumentNullException(nameof(attributeName), CommonExceptionLogMessage.ArgumentMustNotBeNullOrEmpty(nameof(attributeName)));

            // Only root's own attributes are checked, not those of its descendants.
            var node = root.Attribute(attributeName);
            if (!optional && node == null)
            {
                throw new QuatevioApplicationException(CommonExceptionLogMessage.MissingAttributeInXml(attributeName, root));
            }

            return node;
        }

        [SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods", MessageId = "0#", Justification = "ArgumentNullException is thrown correctly in this method.")]
        public static IEnumerable<XElement> GetNodes(this XElement root, string xPath)
        {
            if (root == null) throw new QuatevioArgumentNullException(nameof(root), CommonExceptionLogMessage.ArgumentMustNotBeNullOrEmpty(nameof(root)));
            if (xPath == null) throw new QuatevioArgumentNullException(nameof(xPath), CommonExceptionLogMessage.ArgumentMustNotBeNullOrEmpty(nameof(xPath)));

            // A missing match yields an empty sequence rather than an exception.
            return root.XPathSelectElements(@"descendant-or-self::" + xPath);
        }
        public static string InnerXml(this XNode node)
        {
            // The reader moves onto the node, and ReadInnerXml returns the children's markup
            // without the node's own start and end tags.
            using (var r = node.CreateReader())
            {
                r.MoveToContent();
                return r.ReadInnerXml();
            }
        }
        public static string GetValue(XElement root, string nodeName, string defaultValue)
        {
            // Only a direct child is read. A present but empty element returns "" rather than
            // defaultValue.
            return root?.Element(nodeName)?.Value ?? defaultValue;
        }
        private static bool ParseInt(string value, out int result)
        {
            // NumberStyles.Any with invariant culture accepts forms such as " 1,000 ", which
            // parses to 1000.
            return int.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out result);
        }
        public static string GetValue(XElement root, string nodeName)
        {
            return root?.Element(nodeName)?.Value;
        }
        public static int GetIntValue(XElement root, string nodeName, int? defaultValue = null)
        {
            var stringValue = defaultValue.HasValue ? GetValue(root, nodeName) : GetValue(root, nodeName, null);
            int value;

            // Empty or unparseable text falls back to the default. For example, "<Port>abc</Port>"
            // with default 80 gives 80. Without a default, a missing element and bad text both
            // throw the same missing-element exception.
            if (!string.IsNullOrEmpty(stringValue) && ParseInt(stringValue, out value))
            {
                return value;
            }

            if (defaultValue.HasValue)
            {
                return defaultValue.Value;
            }

            throw new QuatevioApplicationException(CommonExceptionLogMessage.MissingElementInXml(nodeName, root));
        }

        public static T EnumParse<T>(string value, bool ignoreCase, T? defaultValue = null) where T : struct
        {
            // Enum.TryParse also accepts numeric strings and comma-separated names, and succeeds
            // even for numbers no member defines.
            if (Enum.TryParse(value, ignoreCase, out T enumValue))
            {
                return enumValue;
            }

            if (defaultValue.HasValue)
            {
                return defaultValue.Value;
            }

            throw new QuatevioException.QuatevioException(CommonExceptionLogMessage.InvalidConfigEnumValueIsNotDefinedInType(value, typeof(T)));
        }

        public static XElement XmlElementToXElement(XmlElement element)
        {
            // Parsing OuterXml yields an independent XElement with no link back to the
            // XmlDocument.
            return XElement.Parse(element.OuterXml);
        }

        public static XElement TryParseXml(string xml)
        {
            // The leading "<" check skips the parse for plain text. Any malformed markup is caught
            // and returns null.
            if (xml.TrimStart().StartsWith("<"))
            {
                try
                {
                    return XElement.Parse(xml);
                }
                catch
                {
                    return null;
                }
            }
            return null;
        }

        public static string TryGetValueByPath(XElement xElement, string path)
        {
            // The path is a dot-separated chain of direct child names, so "Server.Port" reads
            // xElement's Server child's Port child. A missing step propagates null through the ?.
            // operator.
            string[] pathElements = path?.Split('.');

            if (pathElements == null)
                return null;

            XElement targetElement = xElement;

            try
            {
                foreach (string element in pathElements)
                {
                    targetElement = targetElement?.Element(element);
                }

                return targetElement?.Value;
            }
            catch
            {
                return null;
            }
        }
    }
}
