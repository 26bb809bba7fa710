using System;
using System.Collections.Generic;
using System.Drawing;

namespace quateza.Sdk.PdfNetUtilities.PdfSignature
{
    /// <summary>
    /// Signer details and appearance written into the signature. Every member is optional and stays
    /// null until set.
    /// </summary>
    public class SignatureInformation
    {
        #region private fields

        private string _encryptedBiometricSignatureContainer;
        private string _reason;
        private string _location;
        private string _contactInformation;
        /// <summary>
        /// Null means no signing time was supplied. A value far from the current date may make
        /// viewers reject the signature.
        /// </summary>
        private Nullable<DateTime> _localTimeInUtc;
        /// <summary>
        /// Bitmap is IDisposable. This class only holds the reference and never disposes it, so the
        /// caller owns its lifetime.
        /// </summary>
        private Bitmap _signatureAppearanceImage;
        /// <summary>
        /// The list is stored by reference, so later changes by the caller show through. Keys are
        /// not checked for the 'X' prefix when set.
        /// </summary>
        private List<KeyValuePair<String, String>> _customFields;

        #endregion

        #region public properties

        /// <summary>
        /// Gets or sets the encrypted biometric signature container required for eSignatureProcess Validation only.
        /// </summary>
        /// <value>
        /// The encrypted biometric signature container.
        /// </value>
        public string EncryptedBiometricSignatureContainer
        {
            get
            {
                return _encryptedBiometricSignatureContainer;
            }
            set
            {
                _encryptedBiometricSignatureContainer = value;
            }
        }

        /// <summary>
        /// Gets or sets the reason for the signature.
        /// </summary>
        /// <value>
        /// The reason.
        /// </value>
        public string Reason
        {
            get
            {
                return _reason;
            }
            set
            {
                _reason = value;
            }
        }

        /// <summary>
        /// Gets or sets the location of the signature.
        /// </summary>
        /// <value>
        /// The location.
        /// </value>
        public string Location
        {
            get
            {
                return _location;
            }
            set
            {
                _location = value;
            }
        }

        /// <summary>
        /// Gets or sets the contact information of the signer.
        /// </summary>
        /// <value>
        /// The contact information.
        /// </value>
        public string ContactInformation
        {
            get
            {
                return _contactInformation;
            }
            set
            {
                _contactInformation = value;
            }
        }

        /// <summary>
        /// Gets or sets the local time as a UTC based value of the moment the signer has signed.
        /// It is important to keep this date within reasonable values (current date) as viewers
        /// may not accept the signature otherwise.
        /// </summary>
        /// <value>
        /// The local time in UTC.
        /// </value>
        public Nullable<DateTime> LocalTimeInUtc
        {
            get
            {
                return _localTimeInUtc;
            }
            set
            {
                _localTimeInUtc = value;
            }
        }

        /// <summary>
        /// Gets or sets the signature appearance image which will be displayed on the page where the document has been signed.
        /// </summary>
        /// <value>
        /// The signature appearance image.
        /// </value>
        public Bitmap SignatureAppearanceImage
        {
            get
            {
                return _signatureAppearanceImage;
            }
            set
            {
                _signatureAppearanceImage = value;
            }
        }

        /// <summary>
        /// Gets or sets the custom fields to be added to the signer vdict entry. Custom fields must start with an 'X'.
        /// </summary>
        /// <value>
        /// The custom fields.
        /// </value>
        public List<KeyValuePair<string, string>> CustomFields
        {
            get
            {
                return _customFields;
            }
            set
            {
                _customFields = value;
            }
        }

        #endregion
    }
}
