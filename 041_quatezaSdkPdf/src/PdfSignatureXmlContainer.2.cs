/*
 * Holds an optional biometric signature XML document for a PDF signature and checks whether it is
 * fit for signing. Loading accepts a wrapper whose root is the container node and takes the first
 * child of its bio-server element as the signature; any other document is kept whole as the
 * signature. ValidateXmlForSigning requires a signature and then dispatches on the root element
 * name. Recognised container types are parsed only to see whether they throw. A wrapper root is
 * allowed one level deep, where its version-2 encrypted data is validated again with wrappers no
 * longer allowed.
 */
using System;
using System.Xml;
using quateza.Sdk.Pdf.Exceptions;
using quateza.Sdk.Signing.SignedResponse.BiometricServer;
using quateza.Sdk.Biometric.Signature.Types.Signature;
using quateza.Sdk.Utilities.Xml;

namespace quateza.Sdk.Pdf
{
    /// <summary>
    /// Object representing data associated to a PDF Signature.
    /// </summary>
    public class PdfSignatureXmlContainer
    {
        #region Constants

        #region Xml Nodes

        public const string XmlRootNode = "PdfSignatureXmlContainer";
        private const string XmlNode_SignatureFromBioServer = "BioServerSignature";

        #endregion

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the biometric signatures that should be attached to the signed file.
        /// </summary>
        public XmlDocument BiometricSignature { get; set; }

        /// <summary>
        /// Gets true if this instance has a biometric signature.
        /// </summary>
        public bool HasBiometricSignature
        {
            // True only when a document is set and has a root element, so an empty XmlDocument
            // counts as no signature.
            get { return BiometricSignature?.DocumentElement != null; }
        }

        /// <summary>
        /// Gets true if this instance has any signature data.
        /// </summary>
        public bool HasData
        {
            get { return HasBiometricSignature; }
        }

        #endregion

        #region Methods and Functions

        /// <summary>
        /// Parses data inside a container xml string.
        /// </summary>
        public void LoadFromXmlString(string signatureDataContainerXmlString)
        {
            var signatureDataContainerXml = SafeXmlDocument.FromString(signatureDataContainerXmlString, false);
            LoadFromXmlDocument(signatureDataContainerXml);
        }
        
        /// <summary>
        /// Parses data inside a container xml string and creates a PdfSignatureXmlContainer.
        /// </summary>
        public static PdfSignatureXmlContainer FromXmlString(string signatureDataContainerXmlString)
        {
            var result = new PdfSignatureXmlContainer();
            result.LoadFromXmlString(signatureDataContainerXmlString);
            return result;
        }
        
        /// <summary>
        /// Parses data inside a container xml document.
        /// </summary>
        public void LoadFromXmlDocument(XmlDocument signatureDataContainerXml)
        {
            if (signatureDataContainerXml == null || signatureDataContainerXml.DocumentElement == null)
            {
                throw new ArgumentException("Signature data container is null or empty!");
            }

            // The name comparison is exact and case-sensitive. A document with any other root is
            // stored as the biometric signature by reference.
            if (signatureDataContainerXml.DocumentElement.Name.Equals(XmlRootNode))
            {
                try
                {
                    // SelectSingleNode with the bare node name finds a direct child element of the
                    // root. If that element or its first child is missing, BiometricSignature
                    // keeps whatever value it had before this call. Errors from the lookup or from
                    // reparsing the child's OuterXml are rewrapped as ArgumentException.
                    var biometricSignatureContainerNode = signatureDataContainerXml.DocumentElement.SelectSingleNode(XmlNode_SignatureFromBioServer);
                    var bioSignatureNode = biometricSignatureContainerNode?.FirstChild;
                    if (bioSignatureNode != null)
                    {
                        BiometricSignature = SafeXmlDocument.FromString(bioSignatureNode.OuterXml, false);
                    }
                }
                catch (Exception ex)
                {
                    throw new ArgumentException("Invalid xml document provided as signature data container!", ex);
                }
            }
            else
            {
                BiometricSignature = signatureDataContainerXml;
            }
        }

        /// <summary>
        /// Parses data inside a container xml document and creates a PdfSignatureXmlContainer.
        /// </summary>
        public static PdfSignatureXmlContainer FromXmlDocument(XmlDocument signatureDataContainerXml)
        {
            var result = new PdfSignatureXmlContainer();
            result.LoadFromXmlDocument(signatureDataContainerXml);
            return result;
        }

        /// <summary>
        /// Wraps data to be used as xml attribute of pdf signature data.
        /// </summary>
        public XmlDocument ToXmlDocument()
        {
            if (!HasBiometricSignature)
            {
                return null;
            }
            
            // Returns the stored document itself, not a copy, so changes made by the caller affect
            // this instance.
            var doc = BiometricSignature;

            return doc;
        }
        
        /// <summary>
        /// Validates whether or not this instance is valid for signing. 
        /// </summary>
        public void ValidateXmlForSigning()
        {
            if (!HasData)
            {
                // HasData equals HasBiometricSignature, so this throws exactly when no biometric
                // signature is set, and the check below then always runs.
                throw new InvalidSignatureDataContainerException("There is no signature or capture data was supplied for signing!", string.Empty, null);
            }
            
            if (HasBiometricSignature)
            {
                ValidateBiometricXmlForSigning();
            }
        }

        /// <summary>
        /// Validates biometric signature xml for signing.
        /// </summary>
        public void ValidateBiometricXmlForSigning()
        {
            ValidateBiometricXmlForSigning(BiometricSignature, true);
        }

        /// <summary>
        /// Validates signature xml for signing.
        /// </summary>
        private static void ValidateBiometricXmlForSigning(XmlDocument container, bool canContainRecursedSignatures)
        {
            // The suffix changes only the exception text: "v2" is appended while wrapper roots are
            // still allowed, which is the top-level call.
            var exceptionPostfix = "signature data container" + (canContainRecursedSignatures ? "v2" : string.Empty);
            try
            {
                if (container == null || container.DocumentElement == null)
                {
                    throw new ApplicationException("Supplied null or empty biometric signature xml is not valid for signing operation!");
                }

                if (container.DocumentElement.Name.Equals("Signature_StepOverPlugin"))
                {
                    // The parse results are discarded. Each FromXmlDocument call serves only to
                    // throw when the document does not match that container format.
                    StepOverSignatureDataContainer.FromXmlDocument(container);
                }
                else if (container.DocumentElement.Name.Equals("EncryptedSignatureDataContainer"))
                {
                    EncryptedSignatureDataContainer.FromXmlDocument(container);
                }
                else if (container.DocumentElement.Name.Equals(SignotecSignatureDataContainer.RootNodeName))
                {
                    SignotecSignatureDataContainer.FromXmlDocument(container);
                }
                else if (canContainRecursedSignatures && container.DocumentElement.Name.Equals(XmlRootNode))
                {
                    var serverResponse = BiometricServerResponse.ParseContent(container);

                    // A wrapper may carry version-1 or version-2 encrypted data but not both. When
                    // only version 1 is present, nothing further is checked here.
                    if (serverResponse.EncryptedBiometricDataV1 != null && serverResponse.EncryptedBiometricDataV2 != null)
                    {
                        throw new ApplicationException("Recursed set of biometric capture data/signatures only supports one container type!");
                    }

                    if (serverResponse.EncryptedBiometricDataV2 != null)
                    {
                        try
                        {
                            // Recursing with false rejects a wrapper nested inside a wrapper,
                            // which limits nesting to one level.
                            ValidateBiometricXmlForSigning(serverResponse.EncryptedBiometricDataV2, false);
                        }
                        catch (Exception ex)
                        {
                            throw new ApplicationException("Recursed set of biometric capture data/signatures are not valid for bio server signing!", ex);
                        }
                    }
                }
                else
                {
                    throw new ApplicationException($"Document root \"{container.DocumentElement.Name}\" of Xml is no supported {exceptionPostfix}!");
                }

            }
            catch (Exception ex)
            {
                // Every failure in this method is wrapped once more with the container's outer
                // XML. This includes the ApplicationExceptions above and the
                // InvalidSignatureDataContainerException from a nested call. When the container is
                // null, a fixed message is passed instead of the XML.
                throw new InvalidSignatureDataContainerException($"Document is no valid {exceptionPostfix}!", container != null ? container.OuterXml : "<abort in PdfSignatureXmlContainer.cs>", ex);
            }
        }

        #endregion
    }
}
