using System.Xml;

namespace OfflineClientLauncher
{
    public static class XmlUtils
    {
        /// <summary>
        /// Text of the first element with this name anywhere in the document, or null when there is none.
        /// </summary>
        public static string GetElementText ( XmlDocument xml_doc, string element_name )
        {
            XmlNodeList nodes = xml_doc.GetElementsByTagName(element_name);
            if (nodes.Count == 0)
            {
                return null;
            }
            return nodes[0].InnerText;
        }
    }
}
