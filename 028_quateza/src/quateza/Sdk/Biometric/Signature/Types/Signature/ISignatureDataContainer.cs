/*
 * A signature container only promises a conversion to an XmlDocument.
 */
using System.Xml;

namespace quateza.Sdk.Biometric.Signature.Types.Signature
{
    public interface ISignatureDataContainer
    {
        XmlDocument ToXmlDocument();
    }
}
