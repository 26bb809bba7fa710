using System;
using System.Xml;

namespace quateza.Sdk.WinFormControls.XmlEditor.HelpTextSupport
{
    /// <summary>
    /// Computes the help text for the sibling node before the comment node using its inner text.
    /// </summary>
    public class PreviousCommentSiblingHelpTextProvider : IHelpTextProvider
    {
        /// <summary>
        /// Get the help information for a node by checking for the presence of a comment node as the previous sibling node.
        /// </summary>
        /// <param name="xml">The XmlDocument</param>
        /// <param name="node">The node to get the help text information for.</param>
        /// <returns>
        /// A string containing the help information for the given node.
        /// </returns>
        public String GetHelpTextFor(XmlDocument xml, XmlNode node)
        {
            // Only the immediately preceding sibling counts. Whitespace or another node between
            // the comment and the node means no help text.
            if (node.PreviousSibling is XmlComment)
            {
                return ((XmlComment)node.PreviousSibling).Value;
            }

            return String.Empty;
        }
    }
}
