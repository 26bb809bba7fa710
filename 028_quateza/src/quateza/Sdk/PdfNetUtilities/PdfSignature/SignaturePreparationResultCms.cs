namespace quateza.Sdk.PdfNetUtilities.PdfSignature
{
    /// <summary>
    /// Result of the CMS-variant preparation. Data holds the bytes that
    /// SignWithCertificateFromCertStore signs as detached CMS content.
    /// </summary>
    public class SignaturePreparationResultCms : SignatureSerializationData
    {
        #region private fields

        private byte[] _data;

        #endregion

        #region public properties
        /// <summary>
        /// Gets or sets the pdf data containing a CMS.
        /// </summary>
        /// <value>
        /// The pdf data.
        /// </value>
        public byte[] Data
        {
            get
            {
                return _data;
            }
            set
            {
                _data = value;
            }
        }

        #endregion
    }
}
