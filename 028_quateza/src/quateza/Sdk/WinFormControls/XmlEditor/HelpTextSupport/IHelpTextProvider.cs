using System.Xml;

namespace quateza.Sdk.WinFormControls.XmlEditor.HelpTextSupport
{
    /// <summary>
    /// Interface for fetching help texts from the XML source used in the <see cref="XmlEditorControl"/> to better 
    /// support the user by e.g. describing attribute/tag names and giving examples on how to use/what values should 
    /// be entered.
    /// </summary>
    public interface IHelpTextProvider
    {
        /// <summary>
        /// Tries to retrieve a specific help text regarding the passed node.
        /// </summary>
        /// <param name="xml">The XML document that is used by the <see cref="XmlEditorControl"/>.</param>
        /// <param name="node">The node in question to give help texts for.</param>
        /// <returns>Help text for this node or <b>NULL</b> if no help can/should be provided.</returns>
        string GetHelpTextFor(XmlDocument xml, XmlNode node);
    }
}
