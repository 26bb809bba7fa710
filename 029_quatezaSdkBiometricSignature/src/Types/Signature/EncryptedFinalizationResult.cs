using System.Xml;

namespace quateza.Sdk.Biometric.Signature.Types.Signature
{
    /// <summary>
    /// A signature a device finalized twice: as plain data for rendering and calculations and as the
    /// container the device encrypted itself.
    /// </summary>
    public class EncryptedFinalizationResult : ISignatureDataContainer
    {
        public SignatureDataContainer Raw { get; set; }

        public ISignatureDataContainer SignoSdc { get; set; }

        public XmlDocument ToXmlDocument()
        {
            return SignoSdc.ToXmlDocument();
        }
    }
}
