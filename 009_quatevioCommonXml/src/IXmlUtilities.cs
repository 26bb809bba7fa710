/*
 * Declares XML helpers that find, clone or create elements and attributes under a root element,
 * select element lists, and return a node's inner markup.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using System.Xml.XPath;

namespace quatevio.Common.Xml
{
    public interface IXmlUtilities
    {
        XElement CloneNode(XElement root, string xPath, bool optional);
        /// <summary>
        /// Calls made through this interface get optional true by default.
        /// </summary>
        XElement GetNode(XElement root, string xPath, bool optional = true);
        XElement GetOrCreateNode(XElement root, string name);
        XAttribute GetAttribute(XElement root, string attributeName, bool optional);
        XAttribute GetOrCreateAttribute(XElement root, string attributeName);
        IEnumerable<XElement> GetNodes(XElement root, string xPath);
        string InnerXml(XNode node);
    }
}
