namespace quateza.Sdk.PdfNetUtilities.PdfSignature
{
    /// <summary>
    /// The signature preparation configuration will be provided by the PdfValidation object and is needed to treat the results
    /// of the signature preparation correctly.
    /// </summary>
    public class SignaturePreparationConfiguration
    {
        #region private fields

        /// <summary>
        /// Reason, location, contact, time, image and custom fields for the signature; null when
        /// none are given.
        /// </summary>
        private SignatureInformation _signatureInformation;
        /// <summary>
        /// Set only to bind to a signature field the form already has. Leave null when a new field
        /// should be placed through SignatureLocation.
        /// </summary>
        private string _existingSignatureFieldName;
        private SignatureLocation _signatureLocation;
        /// <summary>
        /// Defaults to false. The same flag appears in the prepared result, which serializes it
        /// under PdfAcomplianceRequested.
        /// </summary>
        private bool _pdfACompliantSignature;
        /// <summary>
        /// Null means no timestamp. A serialized hash result keeps these settings only when a
        /// TimestampRequester is set.
        /// </summary>
        private SignatureTimestampConfiguration _signatureTimestampConfiguration;

        #endregion

        #region public properties

        /// <summary>
        /// Gets or sets the signature information.
        /// </summary>
        /// <value>
        /// The signature information.
        /// </value>
        public SignatureInformation SignatureInformation
        {
            get
            {
                return _signatureInformation;
            }
            set
            {
                _signatureInformation = value;
            }
        }

        /// <summary>
        /// Gets or sets the name of an existing signature field. This is only required if a PDF form contains existing signature fields which should be used to bind the signature to.
        /// </summary>
        /// <value>
        /// The name of the existing signature field.
        /// </value>
        public string ExistingSignatureFieldName
        {
            get
            {
                return _existingSignatureFieldName;
            }
            set
            {
                _existingSignatureFieldName = value;
            }
        }

        /// <summary>
        /// Gets or sets the signature location.
        /// </summary>
        /// <value>
        /// The signature location.
        /// </value>
        public SignatureLocation SignatureLocation
        {
            get
            {
                return _signatureLocation;
            }
            set
            {
                _signatureLocation = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this pdf shall be signed in a Pdf A (1b) compliant manner.
        /// </summary>
        /// <value>
        ///   <c>true</c> if pdf a complianttly signed; otherwise, <c>false</c>.
        /// </value>
        public bool PdfACompliantSignature
        {
            get
            {
                return _pdfACompliantSignature;
            }
            set
            {
                _pdfACompliantSignature = value;
            }
        }

        /// <summary>
        /// Gets or sets the signature timestamp configuration.
        /// </summary>
        /// <value>
        /// The signature timestamp configuration.
        /// </value>
        public SignatureTimestampConfiguration SignatureTimestampConfiguration
        {
            get
            {
                return _signatureTimestampConfiguration;
            }
            set
            {
                _signatureTimestampConfiguration = value;
            }
        }

        #endregion
    }
}
