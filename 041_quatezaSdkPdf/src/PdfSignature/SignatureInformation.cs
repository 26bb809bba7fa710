using System;
using System.Collections.Generic;
using quateza.Sdk.Utilities.Conversion;
using quateza.Sdk.Utilities.Types;

namespace quateza.Sdk.Pdf.PdfSignature
{
    /// <summary>
    /// Contains signature information that later on can be read from the pdf
    /// </summary>
    public class SignatureInformation
    {
        /// <summary>
        /// Every property stores and returns the value as given, with no validation. Arrays and
        /// lists are kept by reference, so the caller's later changes show through.
        /// </summary>
        private PdfSignatureXmlContainer _encryptedBiometricSignatureContainer;
        private string _bankIdResponseXml;
        private string _reason;
        private string _location;
        private string _contactInformation;
        private DateTime? _localTimeInUtc;
        private byte[] _signatureAppearanceImage;
        private List<KeyValuePair<string, string>>_customFields;
        private string _batchId;

        /// <summary>
        /// Biometric data as xml
        /// </summary>
        public PdfSignatureXmlContainer EncryptedBiometricSignatureContainer
        {
            get => _encryptedBiometricSignatureContainer;
            set => _encryptedBiometricSignatureContainer = value;
        }

        /// <summary>
        /// Bank iD response as xml
        /// </summary>
        public string BankIdResponseXml
        {
            get => _bankIdResponseXml;
            set => _bankIdResponseXml = value;
        }

        /// <summary>
        /// Displayed reason for the signature
        /// </summary>
        public string Reason
        {
            get => _reason;
            set => _reason = value;
        }

        /// <summary>
        /// Displayed location for the signature
        /// </summary>
        public string Location
        {
            get => _location;
            set => _location = value;
        }

        /// <summary>
        /// Contact information, usually an email address
        /// </summary>
        public string ContactInformation
        {
            get => _contactInformation;
            set => _contactInformation = value;
        }

        /// <summary>
        /// Local time of the signature device with UTC offset
        /// </summary>
        public DateTime? LocalTimeInUtc
        {
            // Null means no device time was given. The Kind of a stored DateTime is neither
            // checked nor converted here.
            get => _localTimeInUtc;
            set => _localTimeInUtc = value;
        }

        /// <summary>
        /// Main image of the visual signature
        /// </summary>
        public byte[] SignatureAppearanceImage
        {
            // Raw image bytes. No format is checked here.
            get => _signatureAppearanceImage;
            set => _signatureAppearanceImage = value;
        }

        /// <summary>
        /// Custom signature information in key/value pairs. Use quotation marks on pdf artifacts as =,. must not be in the
        /// key or value
        /// </summary>
        public List<KeyValuePair<string, string>> CustomFields
        {
            // Null until set, not an empty list. Duplicate keys are kept as they are.
            get => _customFields;
            set => _customFields = value;
        }

        /// <summary>
        /// Stored as given. No format is enforced here.
        /// </summary>
        public string BatchId
        {
            get => _batchId;
            set => _batchId = value;
        }
    }
}
