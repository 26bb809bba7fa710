using System;
using System.Xml;

namespace quateza.Sdk.WinFormControls.XmlEditor.DataTypes
{
    /// <summary>
    /// Represents an XML change event.
    /// </summary>
    public class XmlEditorNodeChangedEventArgs : XmlNodeChangedEventArgs
    {
        private String _xmlXpath;
        
        /// <summary>
        /// Creatres a new instance of the XmlEditorNodeChangedEventArgs class.
        /// </summary>
        /// <param name="args">The base class instance.</param>
        public XmlEditorNodeChangedEventArgs(XmlNodeChangedEventArgs args)
            : base(args.Node, args.OldParent, args.NewParent, args.OldValue, args.NewValue, args.Action)
        {
            // The XPath is computed when the event is created. It describes where the node sits at
            // that moment.
            _xmlXpath = XmlEditorUtils.GetXPath(args.Node);
        }

        /// <summary>
        /// Creatres a new instance of the XmlEditorNodeChangedEventArgs class.
        /// </summary>
        /// <param name="nodeXPath">The node XPath.</param>
        /// <param name="node">The node.</param>
        /// <param name="oldParent">The old parent node.</param>
        /// <param name="newParent">The new parent node.</param>
        /// <param name="oldValue">The old value content.</param>
        /// <param name="newValue">The new value content.</param>
        /// <param name="action">The change action type.</param>
        public XmlEditorNodeChangedEventArgs(String nodeXPath, XmlNode node, XmlNode oldParent, XmlNode newParent, String oldValue, String newValue, XmlNodeChangedAction action)
            : base(node, oldParent, newParent, oldValue, newValue, action)
        {
            // Takes the caller's XPath as given. This is useful when the node is already detached,
            // and GetXPath would no longer reach the document root.
            _xmlXpath = nodeXPath;
        }
        
        /// <summary>
        /// Gets the XPath location of the XML node this instance refers to.
        /// </summary>
        public String XPath
        {
            get
            {
                return _xmlXpath;
            }
        }
    }
}
