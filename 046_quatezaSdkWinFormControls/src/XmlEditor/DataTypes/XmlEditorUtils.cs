using System;
using System.Text;
using System.Xml;
using System.Collections.Generic;

namespace quateza.Sdk.WinFormControls.XmlEditor.DataTypes
{
    /// <summary>
    /// A class that holds some utility methods to be used in combination with the XmlEditor.
    /// </summary>
    public static class XmlEditorUtils
    {
        /// <summary>
        /// Get the XPath of the desired node.
        /// </summary>
        /// <param name="currNode">The node to get the XPath for.</param>
        /// <returns>
        /// A string containing the XPath of the given node.
        /// </returns>
        public static String GetXPath(XmlNode currNode)
        {
            // Walks from the node up to the root, collecting one step per element ancestor, then
            // writes them in reverse as an absolute path. Example: the second <b> under <a> gives
            // "/a[1]/b[2]".
            StringBuilder xpathBuilder;
            XmlNode node;

            List<String> nodeNames = new List<String>();

            while (currNode != null)
            {
                // Non-element nodes add no step, so the document node and attributes contribute
                // nothing themselves.
                if (currNode.NodeType == XmlNodeType.Element)
                {
                    String xpath = currNode.Name;

                    node = currNode;

                    int index = 1;

                    // Position is 1-based, counting earlier siblings with the same name, as XPath
                    // does.
                    while (node.PreviousSibling != null)
                    {
                        node = node.PreviousSibling;

                        if (node.Name == currNode.Name)
                        {
                            index++;
                        }
                    }

                    xpath += "[" + XmlConvert.ToString(index) + "]";

                    nodeNames.Add(xpath);
                }

                currNode = currNode.ParentNode;
            }

            xpathBuilder = new StringBuilder("/");

            for (int i = nodeNames.Count - 1; i >= 0; i--)
            {
                // Adds a separator before every step except the first, because the builder already
                // starts with "/".
                if (xpathBuilder.Length > 1)
                {
                    xpathBuilder.Append('/');
                }

                xpathBuilder.Append(nodeNames[i]);
            }

            return xpathBuilder.ToString();
        }
    }
}
