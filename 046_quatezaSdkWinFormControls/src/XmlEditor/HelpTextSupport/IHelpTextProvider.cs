/*
 * Declares a lookup that returns help text for one node within a given XML document.
 */
using System.Xml;

namespace quateza.Sdk.WinFormControls.XmlEditor.HelpTextSupport
{
    public interface IHelpTextProvider
    {
        #region public methods

        string GetHelpTextFor(XmlDocument xml, XmlNode node);
        #endregion public methods
    }
}
