namespace quatevio.Plugin.GenericSigning.Types.Common
{
    using System.Xml;

    /// <summary>
    /// A type that writes itself to XML; its XElement constructor reads the same form back.
    /// </summary>
    public abstract class XmlElement
    {
        public abstract void AppendToXmlWriter(XmlWriter writer);
    }
}
