using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;
using quateza.Sdk.CryptoUtilities.Digests;
using quateza.Sdk.Licensing.Components;
using quateza.Sdk.PdfNetUtilities.Exceptions;
using quateza.Sdk.Utilities.Certificate;

namespace quateza.Sdk.PdfNetUtilities.PdfSignature
{
    /// <summary>
    /// This abstract class is used to provide cryptography operations which have to be used for the signing of a pdf file,
    /// either having received a fully prepared pdf document with signature field including the signature or just a hash value
    /// of the document prepared to be signed.
    /// </summary>
    public abstract class SignatureCryptographicData
    {
        /// <summary>
        /// Gets or sets the hash algorithm used.
        /// </summary>
        /// <value>
        /// The hash algorithm.
        /// </value>
        public Digest.DigestAlgorithms HashAlgorithm { get; set; }
    }

    /// <summary>
    /// This class reduces ExecuteSignFromHash functionality to establishing a valid signature from a hash being signed
    /// with a X509Certificate.
    /// </summary>
    public class SignatureCryptographicDataCertificate : SignatureCryptographicData
    {
        /// <summary>
        /// Gets or sets the certificate to be used for signing.
        /// </summary>
        /// <value>
        /// The certificate to be used for signing.
        /// </value>
        public X509Certificate2 SigningCertificate { get; set; }

        /// <summary>
        /// Gets or sets the certificate chain to be used for signing (used to create the signature CMS).
        /// </summary>
        /// <value>
        /// The certificate chain.
        /// </value>
        public List<X509Certificate2> CertificateChain { get; set; }
    }

    /// <summary>
    /// This class reduces signing functionality to establishing a valid signature from a prepared pdf document with
    /// signature field being signed with a X509Certificate received via the CertificateStore.
    /// </summary>
    public class SignatureCryptographicDataCertificateStore : SignatureCryptographicData
    {
        #region public enums

        /// <summary>
        /// Selects how Identifier is matched in the store. Subject sends it to the subject search,
        /// and Sha1Thumbprint sends it to the thumbprint search.
        /// </summary>
        public enum CertificateDescriptorTypes
        {
            Subject,
            Sha1Thumbprint
        }

        #endregion
        
        #region private fields
        
        private string _identifier;
        private CertificateDescriptorTypes _certificateDescriptorTypes;
        private StoreName _storeName;
        private StoreLocation _storeLocation;
        
        #endregion

        #region public properties

        /// <summary>
        /// Gets or sets the certificate identifier used to locate the certificate in the store
        /// either provided by subject or thumbprint.
        /// </summary>
        /// <value>
        /// The certificate identifier.
        /// </value>
        public string Identifier
        {
            get
            {
                return _identifier;
            }
            set
            {
                _identifier = value;
            }
        }
        
        /// <summary>
        /// Gets or sets the type of the certificate descriptor.
        /// </summary>
        /// <value>
        /// The type of the certificate descriptor.
        /// </value>
        public CertificateDescriptorTypes Type
        {
            get
            {
                return _certificateDescriptorTypes;
            }
            set
            {
                _certificateDescriptorTypes = value;
            }
        }

        /// <summary>
        /// Gets or sets the name of the store.
        /// </summary>
        /// <value>
        /// The name of the store.
        /// </value>
        public StoreName StoreName
        {
            get
            {
                return _storeName;
            }
            set
            {
                _storeName = value;
            }
        }

        /// <summary>
        /// Gets or sets the store location.
        /// </summary>
        /// <value>
        /// The store location.
        /// </value>
        public StoreLocation StoreLocation
        {
            get
            {
                return _storeLocation;
            }
            set
            {
                _storeLocation = value;
            }
        }
        
        #endregion
    }

    /// <summary>
    /// Pairs a CMS preparation result with the encoded signature CMS built over its Data.
    /// SignWithCertificateFromCertStore creates it and hands it to PdfSignatureFinalizer.
    /// </summary>
    public class SignatureFinalizationConfigurationCms : SignaturePreparationResultCms
    {
        #region private fields

        private byte[] _cms;

        #endregion

        #region public properties

        /// <summary>
        /// Gets or sets the complete signature CMS. To obtain the complete signature CMC
        /// the data, which has been provided by the SignaturePreparationResult along with
        /// additional fields (like certificate chain, etc.) have to be used to create
        /// a cryptographic message (which is according to RFC 3852 conforming CMS).
        /// </summary>
        /// <value>
        /// The signature CMS.
        /// </value>
        public byte[] Cms
        {
            get
            {
                return _cms;
            }
            set
            {
                _cms = value;
            }
        }

        #endregion
    }

    /// <summary>
    /// Pairs a hash preparation result with the signature an external signer computed over its
    /// Hash. FinalizeSignature passes it to PdfSignatureFinalizer.
    /// </summary>
    public class SignatureFinalizationConfigurationHash : SignaturePreparationResultHash
    {
        #region private fields

        private byte[] _signature;

        #endregion

        #region public properties

        /// <summary>
        /// Gets or sets the signature computed over the prepared hash.
        /// </summary>
        /// <value>
        /// The signature.
        /// </value>
        public byte[] Signature
        {
            get
            {
                return _signature;
            }
            set
            {
                _signature = value;
            }
        }

        #endregion
    }

    /// <summary>
    /// Entry point for two flows on one document path. One signs in a single step with a store
    /// certificate. The other prepares a hash, leaves it to an external signer, and then embeds the
    /// returned signature.
    /// </summary>
    public class SignatureHandler
    {
        #region private members

        private readonly string _documentPath;

        #endregion

        #region ctor

        /// <summary>
        /// Runs once, before the type is first used, so PdfNet is initialized before any handler
        /// opens a document.
        /// </summary>
        static SignatureHandler()
        {
            ThirdPartyLicenses.InitPdfNet();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SignatureHandler" /> class.
        /// </summary>
        /// <param name="documentPath">The document path.</param>
        public SignatureHandler(string documentPath)
        {
            // The path is only stored here. Each public method opens the document again through
            // its own handler or finalizer.
            _documentPath = documentPath;
        }

        #endregion

        #region public methods

        /// <summary>
        /// Completely signs a pdf document (bundled with signature) using a certificate from
        /// the store.
        /// </summary>
        /// <param name="password">The password of the pdf document, if required.</param>
        /// <param name="incrementalSave">if set to <c>true</c> changes will be saved incrementally.</param>
        /// <param name="temporaryDirectory">The temporary directory.</param>
        /// <param name="signaturePreparationConfiguration">The signature preparation configuration.</param>
        /// <param name="cryptographicData">The cryptographic data.</param>
        /// <returns>
        /// Returns the complete signed pdf document as a byte stream.
        /// </returns>
        /// <exception cref="PdfSignatureException">Could not find matching certificate.</exception>
        public byte[] SignWithCertificateFromCertStore(string password, bool incrementalSave, System.IO.DirectoryInfo temporaryDirectory, SignaturePreparationConfiguration signaturePreparationConfiguration, SignatureCryptographicDataCertificateStore cryptographicData)
        {
            // Only the hash algorithm is carried over. The lookup below fills in
            // SigningCertificate, and no chain is set, which matches the end-certificate-only CMS
            // built later.
            SignatureCryptographicDataCertificate signatureCryptographicDataCertificate = new SignatureCryptographicDataCertificate()
            {
                HashAlgorithm = cryptographicData.HashAlgorithm,
            };

            // Any lookup failure, including an unlisted descriptor type, becomes a
            // PdfSignatureException. It carries the type and identifier and keeps the original
            // exception.
            try
            {
                switch (cryptographicData.Type)
                {
                    case SignatureCryptographicDataCertificateStore.CertificateDescriptorTypes.Subject:
                        signatureCryptographicDataCertificate.SigningCertificate = CertificateStoreHelper.FindNewestCertificateBySubject(cryptographicData.StoreName, cryptographicData.StoreLocation, cryptographicData.Identifier, false, true);
                        break;
                    case SignatureCryptographicDataCertificateStore.CertificateDescriptorTypes.Sha1Thumbprint:
                        signatureCryptographicDataCertificate.SigningCertificate = CertificateStoreHelper.FindNewestCertificateByThumbprint(cryptographicData.StoreName, cryptographicData.StoreLocation, cryptographicData.Identifier, true);
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
            catch (Exception e)
            {
                throw new PdfSignatureException(Strings.CouldNotFindMatchingCertificate, Strings.CheckIfCertificateIsAvailable, new[] { (object)new object[] { cryptographicData.Type, cryptographicData.Identifier }, e });
            }

            // A lookup can also find nothing without throwing, so a null result gets the same
            // error as a failed lookup.
            if (signatureCryptographicDataCertificate.SigningCertificate == null)
            {
                throw new PdfSignatureException(Strings.CouldNotFindMatchingCertificate, Strings.CheckIfCertificateIsAvailable, new object[] { cryptographicData.Type, cryptographicData.Identifier });
            }

            PdfSignatureHandler pdfSignatureHandler = new PdfSignatureHandler(_documentPath, password, incrementalSave, temporaryDirectory);

            // false asks for the CMS variant of the result. The `as` cast turns any other result
            // type into null, which is treated as an error below.
            SignaturePreparationResultCms signaturePreparationResultCms = pdfSignatureHandler.PreparePdfSignature(signaturePreparationConfiguration, signatureCryptographicDataCertificate, false) as SignaturePreparationResultCms;
            if (signaturePreparationResultCms == null)
            {
                throw new PdfSignatureException(Strings.PreparedCmsHasNotBeenGiven, Strings.EnsurePdfDocumentDoesNotContainTimestampSignatureData);
            }

            // Detached CMS: Data is signed but not embedded, since a PDF signature signs document
            // bytes held outside the CMS.
            ContentInfo contentInfo = new ContentInfo(signaturePreparationResultCms.Data);
            SignedCms signedCms = new SignedCms(contentInfo, true);

            // EndCertOnly puts only the signing certificate into the CMS, without issuers. The
            // digest OID follows the requested hash algorithm.
            CmsSigner cmsSigner = new CmsSigner
                                  {
                                      DigestAlgorithm = new Oid(Digest.MapDigestAlgorithmToOid(cryptographicData.HashAlgorithm)),
                                      Certificate = signatureCryptographicDataCertificate.SigningCertificate,
                                      IncludeOption = X509IncludeOption.EndCertOnly
                                  };

            try
            {
                // silent is false, so Windows may show a prompt (for example for a PIN) if the
                // private key requires one, instead of failing.
                signedCms.ComputeSignature(cmsSigner, false);
            }
            catch (Exception e)
            {

                // Any signing failure, such as a certificate without a usable private key, is
                // wrapped with the original as the inner exception.
                throw new PdfSignatureException(Strings.CouldNotFindMatchingCertificate, Strings.CouldNotDetectSignatureType, e); 
            }

            // Encode yields the DER-encoded SignedCms that the finalizer embeds into the prepared
            // document.
            SignatureFinalizationConfigurationCms signatureFinalizationConfigurationCms = new SignatureFinalizationConfigurationCms(signaturePreparationResultCms) {
                Cms = signedCms.Encode()
            };

            PdfSignatureFinalizer pdfSignatureFinalizer = new PdfSignatureFinalizer(_documentPath);
            return pdfSignatureFinalizer.InsertPdfSignature(signatureFinalizationConfigurationCms);
        }

        /// <summary>
        /// Prepares the signature by preparing a pdf signature. This signature has to be
        /// completed later on using the information obtained from this method and finalizing
        /// the signature with the surplus data and the signature CMS.
        /// </summary>
        /// <param name="password">The password.</param>
        /// <param name="incrementalSave">if set to <c>true</c> incremental save (changes will be saved incrementally).</param>
        /// <param name="temporaryDirectory">The temporary directory.</param>
        /// <param name="signaturePreparationConfiguration">The signature preparation configuration.</param>
        /// <param name="cryptographicData">The cryptographic data.</param>
        /// <returns>
        /// Returns the prepared signature containing the hash.
        /// </returns>
        /// <exception cref="quateza.Sdk.PdfNetUtilities.Exceptions.PdfSignatureException">The prepared hash has not been given.</exception>
        public SignaturePreparationResultHash PrepareSignature(string password, bool incrementalSave, System.IO.DirectoryInfo temporaryDirectory, SignaturePreparationConfiguration signaturePreparationConfiguration, SignatureCryptographicDataCertificate cryptographicData)
        {
            // Every call creates its own handler. Only the returned result links PrepareSignature
            // to FinalizeSignature, so it must be kept, or serialized, until the signature
            // arrives.
            PdfSignatureHandler pdfSignatureHandler = new PdfSignatureHandler(_documentPath, password, incrementalSave, temporaryDirectory);

            // true asks for the hash variant. The caller signs Hash outside this class and returns
            // the signature through FinalizeSignature.
            SignaturePreparationResultHash signaturePreparationResultHash = pdfSignatureHandler.PreparePdfSignature(signaturePreparationConfiguration, cryptographicData, true) as SignaturePreparationResultHash;
            if (signaturePreparationResultHash == null)
            {
                throw new PdfSignatureException(Strings.PreparedCmsHasNotBeenGiven, Strings.EnsurePdfDocumentDoesNotContainTimestampSignatureData);
            }

            return signaturePreparationResultHash;
        }

        /// <summary>
        /// Finalizes the signature using the data obtained from PrepareSignature containing the prepared pdf
        /// and embedding the obtained signature into the prepared signature field.
        /// </summary>
        /// <param name="signatureFinalizationConfigurationHash">The signature finalization configuration hash.</param>
        /// <returns>
        /// Returns the completed pdf document bundled with the signature.
        /// </returns>
        public byte[] FinalizeSignature(SignatureFinalizationConfigurationHash signatureFinalizationConfigurationHash)
        {
            // Must be called on a handler for the same document path that was used in
            // PrepareSignature. The prepared data travels inside the configuration object.
            return new PdfSignatureFinalizer(_documentPath).InsertPdfSignature(signatureFinalizationConfigurationHash);
        }

        #endregion
    }
}
