namespace quateza.Sdk.Biometric.Signature.Types.Signature
{
    /// <summary>
    /// Defines an interface for all quateza specific signature
    /// serialization mainly necessary to generate the Tablet PC signature data
    /// </summary>
    public interface ISignatureDataContainer
    {
        /// <summary>
        /// Converts the signature into the XMLDocument string used in Microsoft's tabletpc
        /// signature stream
        /// </summary>
        /// <returns>the converted xmldocument</returns>
        System.Xml.XmlDocument ToXmlDocument();
    }
}
