namespace quateza.client.Classes.Sop.ServiceTypes
{
    /// <summary>
    /// This object is sent to the (via TaskDescriptionForClient/ResultObject) to the Client
    /// </summary>
    public class SignTaskDescription
    {
        /// <summary>
        /// Array of TextWithCaptions to show on the client
        /// </summary>
        public TextWithCaption[] Texts { get; set; }

        /// <summary>
        /// This certificate is used for the biometric encryption on the client
        /// </summary>
        public byte[] BiometricEncryptionCertificate { get; set; }

        /// <summary>
        /// This image is used as the signing background on the client
        /// </summary>
        public byte[] SigningBackgroundImage { get; set; }

        /// <summary>
        /// This defines the signing area on the client, IN PIXELS
        /// </summary>
        public SimpleRectangle SigningAreaInPixelsFromUpperLeft { get; set; }

        /// <summary>
        /// This is the Xml, that defines the DataToBiometricSignatureString-Datapoints to be filled and used on the client
        /// </summary>
        public string BindingXml { get; set; }

        /// <summary>
        /// field indicates, whether client is licensed for the service or not
        /// </summary>
        public bool IsLicensed { get; set; }
    }
}
