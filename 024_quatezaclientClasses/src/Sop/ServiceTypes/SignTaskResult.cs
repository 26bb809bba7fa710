namespace quateza.client.Classes.Sop.ServiceTypes
{
    /// <summary>
    /// This object is received (via SetSignTaskResultParameterObject) from the Client
    /// </summary>
    public class SignTaskResult
    {
        /// <summary>
        /// This represents the generated Xml, that holds data to the created PAdES signature
        /// </summary>
        public string EncryptedSignatureDataContainerXml { get; set; }

        /// <summary>
        /// Image of the captured signature. Its position inside the signing area is given by
        /// SignatureRectangleInPixelsFromUpperLeft, in whole pixels.
        /// </summary>
        public byte[] SignatureImage { get; set; }

        /// <summary>
        /// This represents the signatureBounds Rectangle (inside the signingArea) of the SignatureImage
        /// </summary>
        public SimpleRectangle SignatureRectangleInPixelsFromUpperLeft { get; set; }
    }
}
