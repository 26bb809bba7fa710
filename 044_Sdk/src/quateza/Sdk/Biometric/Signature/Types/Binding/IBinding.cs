/*
 * Binding data that can render itself as an XmlDocument.
 */
using System.Xml;

namespace quateza.Sdk.Biometric.Signature.Types.Binding
{
    public interface IBinding
    {
        XmlDocument ToXmlDocument();
    }
}
