using System;
using System.Xml;

namespace quateza.Sdk.WinFormControls.XmlEditor.HelpTextSupport
{
    /// <summary>
    /// Computes the help text for a certain XmlNode based on its names. A type of configuration has to be followed to select the right node for the comment.
    /// The comment has to contain into its parent one former sibling node with the same name as the node of interest. This reference helper node should hold the description of the notes about which users are looking for help.
    /// </summary>
    public class NodeNameHelpTextProvider : IHelpTextProvider
    {
        /// <summary>
        /// Help texts are looked up as direct children of this node, by the name of the node being
        /// described.
        /// </summary>
        private String _xPathRoot;

        /// <summary>
        /// Creates a new instance of the NodeNameHelpTextProvider class.
        /// </summary>
        /// <param name="xPathRoot">The root node XPath to check in for setting definitions.</param>
        public NodeNameHelpTextProvider(String xPathRoot)
        {
            _xPathRoot = xPathRoot;
        }

        /// <summary>
        /// Gets the XPath of the config settings root node.
        /// </summary>
        public String XPathRoot
        {
            get
            {
                return _xPathRoot;
            }
        }

        /// <summary>
        /// Get the help information for a node by its name and XPath root definition.
        /// </summary>
        /// <param name="xml">The XmlDocument</param>
        /// <param name="node">The node to get the help text information for.</param>
        /// <returns>
        /// A string containing the help information for the given node.
        /// </returns>
        public String GetHelpTextFor(XmlDocument xml, XmlNode node)
        {
            // if the XPath of the root node is not specified just return an empty help text
            if (!String.IsNullOrEmpty(_xPathRoot))
            {
                // The node's name is appended directly to the root path, so a namespace-prefixed
                // name carries its prefix into the XPath.
                XmlNodeList descNodes = xml.SelectNodes(_xPathRoot + "/" + node.Name);

                if (descNodes != null && descNodes.Count > 0)
                {
                    // Only the first match is used; any later reference nodes with the same name
                    // are ignored.
                    return descNodes[0].InnerText.Trim();
                }
            }

            // Returned when there is no root, or no reference node with a matching name.
            return String.Empty;
        }
    }
}
