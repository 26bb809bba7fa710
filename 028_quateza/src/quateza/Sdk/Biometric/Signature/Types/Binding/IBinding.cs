/*
 * A binding implementation only has to expose itself as an XmlDocument.
 */
using System.Xml;

namespace quateza.Sdk.Biometric.Signature.Types.Binding
{
    public interface IBinding
    {
        XmlDocument ToXmlDocument();
    }
}
