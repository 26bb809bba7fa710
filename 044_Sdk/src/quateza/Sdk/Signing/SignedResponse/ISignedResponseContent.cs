/*
 * Response content that converts to and from an XmlDocument for SignedResponseBuilder.
 */
using System.Xml;

namespace quateza.Sdk.Signing.SignedResponse {
    public interface ISignedResponseContent {
        XmlDocument ToXml();
        void LoadFromXml(XmlDocument xml);
    }
}
