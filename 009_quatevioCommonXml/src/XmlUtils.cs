/*
 * Implements IXmlUtilities on LINQ to XML elements by means of XPath. GetNode is the central
 * lookup: CloneNode copies its result, and GetOrCreateNode appends a child only when it finds
 * nothing. GetOrCreateAttribute builds on GetAttribute in the same way. The optional flag decides
 * whether a missing item yields null or an ApplicationException.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;

namespace quatevio.Common.Xml
{
    public class XmlUtils : IXmlUtilities
    {
        public XmlUtils() { }

        public XElement CloneNode(XElement root, string xPath, bool optional)
        {
            // Returns null when an optional node is missing; otherwise the copy constructor gives
            // a deep copy detached from the source tree.
            var node = GetNode(root, xPath, optional);
            if (null == node)
            {
                return null;
            }
            return new XElement(node);
        }

        public XElement GetNode(XElement root, string xPath, bool optional)
        {
            if (null == root)
            {
                throw new ArgumentNullException(nameof(root));
            }
            if (null == xPath)
            {
                throw new ArgumentNullException(nameof(xPath));
            }

            string xPathMutable = xPath;
            // Paths not starting with "./" get a ".//" prefix, so "item" matches the first item
            // element in document order at any depth below root.
            if (!xPath.StartsWith("./"))
            {
                xPathMutable = @".//" + xPathMutable;
            }

            var node = root.XPathSelectElement(xPathMutable ?? string.Empty);
            if (!optional && (null == node))
            {
                // The message includes the path as given and the whole root element's XML.
                throw new ApplicationException(string.Format("Invalid node with path '{0}' {1}in tag '{2}'", xPath, Environment.NewLine, root));
            }
            return node;
        }

        public XElement GetOrCreateNode(XElement root, string name)
        {
            if (null == name)
            {
                throw new ArgumentNullException(nameof(name));
            }
            if (name.Contains("./"))
            {
                throw new ArgumentException("Path should be a name without path separator", "name");
            }

            // Lookup searches all descendants, so a matching element anywhere below root is
            // returned; a new empty one is only appended as root's last child.
            var node = GetNode(root, name, true);
            if (null == node)
            {
                node = new XElement(name);
                root.Add(node);
            }

            return node;
        }

        public XAttribute GetAttribute(XElement root, string attributeName, bool optional)
        {
            if (null == root)
            {
                throw new ArgumentNullException(nameof(root));
            }
            if (null == attributeName)
            {
                throw new ArgumentNullException(nameof(attributeName));
            }

            // Only attributes directly on root are checked, not those of descendant elements.
            var attribute = root.Attribute(attributeName);
            if (!optional && (null == attribute))
            {
                throw new ApplicationException(string.Format("Invalid attribute '{0}' {1}in tag '{2}'", attributeName, Environment.NewLine, root));
            }
            return attribute;
        }

        public XAttribute GetOrCreateAttribute(XElement root, string attributeName)
        {
            var attribute = GetAttribute(root, attributeName, true);
            if (null == attribute)
            {
                // A missing attribute is added to root with an empty value.
                attribute = new XAttribute(attributeName, string.Empty);
                root.Add(attribute);
            }

            return attribute;
        }

        public IEnumerable<XElement> GetNodes(XElement root, string xPath)
        {
            if (null == root)
            {
                throw new ArgumentNullException(nameof(root));
            }
            if (null == xPath)
            {
                throw new ArgumentNullException(nameof(xPath));
            }

            // The ".//" prefix is always added, so matches come from every depth below root, in
            // document order.
            return root.XPathSelectElements(@".//" + xPath);
        }

        public string InnerXml(XNode node)
        {
            using (XmlReader reader = node.CreateReader())
            {
                // MoveToContent positions the reader on the node, and ReadInnerXml returns its
                // children's markup without the node's own start and end tags.
                reader.MoveToContent();
                return reader.ReadInnerXml();
            }
        }
    }
}
