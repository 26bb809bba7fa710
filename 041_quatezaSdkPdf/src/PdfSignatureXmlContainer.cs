using System;
using System.Xml;
using quateza.Sdk.Biometric.Signature.Types.Signature;
using quateza.Sdk.Pdf.Exceptions;
using quateza.Sdk.Signing.SignedResponse;
using quateza.Sdk.Signing.SignedResponse.BiometricServer;
using quateza.Sdk.Utilities.Xml;

namespace quateza.Sdk.Pdf
{
   /// <summary>
   /// This class represents a SignatureDataContainer as a XmlDocument
   /// </summary>
   public class PdfSignatureXmlContainer
   {
      /// <summary>
      /// A document with this root is treated as a wrapper. Any other root is taken as the
      /// biometric data itself.
      /// </summary>
      public const string XmlRootNode = "PdfSignatureXmlContainer";

      private XmlDocument m_xmlBiometricSignature;

      /// <summary>
      /// Gets or sets the xml document containing the biometric data in the correct xml encoded container format
      /// </summary>
      public XmlDocument BiometricSignature
      {
         get { return m_xmlBiometricSignature; }
         set
         {
            m_xmlBiometricSignature = value;
         }
      }

      /// <summary>
      /// Gets a value indicating whether this instance has biometric signature data.
      /// </summary>
      public bool HasBiometricSignature
      {
         // A null document and a document without a root element both count as no biometric data.
         get { return BiometricSignature?.DocumentElement != null; }
      }

      /// <summary>
      /// Gets a value indicating whether this instance has data. Returns true when biometric signature data is present
      /// </summary>
      public bool HasData
      {
         get
         {
            return HasBiometricSignature;
         }
      }

      /// <summary>
      /// Initializes an instance of <see cref="PdfSignatureXmlContainer"/> from a xml formatted string
      /// </summary>
      /// <param name="signatureDataContainerXmlString">String containing the xml containing the signature data container xml file</param>
      public void LoadFromXmlString(string signatureDataContainerXmlString)
      {
         var dataContainerDocmument = SafeXmlDocument.FromString(signatureDataContainerXmlString, false);
         LoadFromXmlDocument(dataContainerDocmument);
      }

      /// <summary>
      /// Static factory method for <see cref="PdfSignatureXmlContainer"/> initialized with a xml formatted string
      /// </summary>
      /// <param name="signatureDataContainerXmlString">String containing the xml containing the signature data container xml file</param>
      public static PdfSignatureXmlContainer FromXmlString(string signatureDataContainerXmlString)
      {
         var sigContainer = new PdfSignatureXmlContainer();
         sigContainer.LoadFromXmlString(signatureDataContainerXmlString);
         return sigContainer;
      }

      /// <summary>
      /// Initializes an instance of <see cref="PdfSignatureXmlContainer"/> from a xml document
      /// </summary>
      /// <param name="signatureDataContainerXml">xml document containing the signature data container xml file</param>
      public void LoadFromXmlDocument(XmlDocument signatureDataContainerXml)
      {
         // check if xml is a valid data container
         if (signatureDataContainerXml == null || signatureDataContainerXml.DocumentElement == null)
         {
            // A null document and a rootless document are rejected with the same message.
            throw new ArgumentException(ExceptionResources.ArgNotNull);
         }
         // check if root xml node is a pdfSigatureXmlContainer
         if (signatureDataContainerXml.DocumentElement.Name.Equals(XmlRootNode))
         {
            // extract content of node pdfSigatureXmlContainer
            XmlNode pdfSigXmlContainerXmlNode = null;
            try
            {
               // A BiometricServerResponse child is looked up under the root. If it or its first
               // child is missing, BiometricSignature keeps whatever value it had before.
               pdfSigXmlContainerXmlNode = signatureDataContainerXml.DocumentElement.SelectSingleNode("BiometricServerResponse");

               // Only the first child is used; any following siblings are ignored.
               System.Xml.XmlNode pdfSignatureNode = pdfSigXmlContainerXmlNode?.FirstChild;

               // load xmlDocuments with the relevant content
               if (pdfSignatureNode != null)
               {
                  // The child is re-parsed into a separate document, so the result is not tied to
                  // the wrapper document.
                  BiometricSignature = SafeXmlDocument.FromString(pdfSignatureNode.OuterXml, false);
               }
            }
            catch (Exception ex)
            {
               // Any failure while extracting or parsing the content surfaces as an
               // ArgumentException.
               throw new ArgumentException(ExceptionResources.ArgIsValidBiometricContainer, ex);
            }
         }
         else
         {
            // The caller's document is stored by reference and is not validated here.
            BiometricSignature = signatureDataContainerXml;
         }
      }

      /// <summary>
      /// Static factory method for <see cref="PdfSignatureXmlContainer"/> initialized with a xml document containing the xml formatted data
      /// </summary>
      /// <param name="signatureDataContainerXml">xml document containing the xml formatted data</param>
      public static PdfSignatureXmlContainer FromXmlDocument(XmlDocument signatureDataContainerXml)
      {
         var sigContainer = new PdfSignatureXmlContainer();
         sigContainer.LoadFromXmlDocument(signatureDataContainerXml);
         return sigContainer;
      }

      /// <summary>
      /// Gets the signature data container as a xml document
      /// </summary>
      /// <returns>Xml document in the signature data format</returns>
      public XmlDocument ToXmlDocument()
      {
         // Returns the stored instance itself, not a copy.
         if (!HasBiometricSignature) { return null; }
         return BiometricSignature;
      }

      /// <summary>
      /// Validates the xml data that should be signed. Throws an <see cref="InvalidSignatureDataContainerException"/> in case data are invalid.
      /// </summary>
      public void ValidateXmlForSigning()
      {
         if (!HasData)
         {
            throw new InvalidSignatureDataContainerException(ExceptionResources.NoSignatureDataContainer, string.Empty, null);
         }

         // HasData equals HasBiometricSignature, so once the check above passes, this branch
         // always runs.
         if (HasBiometricSignature)
         {
            ValidateBiometricXmlForSigning();
         }
      }

      /// <summary>
      /// Validates the xml data that should be signed. Throws an <see cref="InvalidSignatureDataContainerException"/> in case data are invalid.
      /// </summary>
      public void ValidateBiometricXmlForSigning()
      {
         // The top-level call passes true. This is the only level at which a
         // BiometricServerResponse root is accepted.
         ValidateBiometricXmlForSigning(BiometricSignature, true);
      }

      /// <summary>
      /// Validates the xml data that should be signed. Throws an <see cref="InvalidSignatureDataContainerException"/> in case data are invalid.
      /// </summary>
      static void ValidateBiometricXmlForSigning(XmlDocument biometricSignature, bool isCoded)
      {
         // The label is only used in error messages. "(Decoded)" appears only at the top level.
         string signatureDataType = "Biometric Data " + (isCoded ? "(Decoded)" : string.Empty);

         try
         {
            // Exceptions thrown inside this try are rewrapped by the catch below as
            // InvalidSignatureDataContainerException.
            if (biometricSignature == null || biometricSignature.DocumentElement == null)
            {
               throw new ApplicationException(ExceptionResources.NoSignatureDataContainer);
            }

            // The FromXmlDocument calls only serve as parse checks; their results are discarded.
            if (biometricSignature.DocumentElement.Name.Equals(StepOverSignatureDataContainer.XmlRootNode))
            {
               StepOverSignatureDataContainer.FromXmlDocument(biometricSignature);
               return;
            }
            else if (biometricSignature.DocumentElement.Name.Equals(EncryptedSignatureDataContainer.XmlRootNode))
            {
               EncryptedSignatureDataContainer.FromXmlDocument(biometricSignature);
               return;
            }
            else if (biometricSignature.DocumentElement.Name.Equals(SignotecSignatureDataContainer.XmlRootNode))
            {
               SignotecSignatureDataContainer.FromXmlDocument(biometricSignature);
               return;
            }
            else if (isCoded && biometricSignature.DocumentElement.Name.Equals(BiometricServerResponse.XmlRootNode))
            {
               var biometricServerResponse = SignedResponseBuilder<BiometricServerResponse>.ParseContent(biometricSignature);
               // A response that carries both V1 and V2 encrypted data is rejected.
               if (biometricServerResponse.EncryptedBiometricDataV1 != null && biometricServerResponse.EncryptedBiometricDataV2 != null)
               {
                  throw new ApplicationException(ExceptionResources.BothEncryptedBiometricDataExists);
               }
               else if (biometricServerResponse.EncryptedBiometricDataV2 != null)
               {
                  try
                  {
                     var sigDataV2 = biometricServerResponse.EncryptedBiometricDataV2;
                     bool isCodedV2 = false;
                     // The nested call passes false, so the V2 payload must have one of the three
                     // container roots. A nested server response is rejected.
                     ValidateBiometricXmlForSigning(sigDataV2, isCodedV2);
                  }
                  catch (Exception e)
                  {
                     // The nested InvalidSignatureDataContainerException ends up wrapped twice:
                     // here, and again by the outer catch.
                     throw new ApplicationException(ExceptionResources.InvalidBiometricData + "decoded sig data v2", e);
                  }
                  return;
               }
               else
               {
                  // A response with only V1 data, or with neither, is accepted without further
                  // checks.
                  return;
               }
            }
            throw new ApplicationException(ExceptionResources.InvalidXmlRootNode + biometricSignature.DocumentElement.Name + ExceptionResources.ForXmlRootNode + signatureDataType + ExceptionResources.DotSign);
         }
         catch (Exception e)
         {
            // Every failure is reported as InvalidSignatureDataContainerException carrying the
            // XML, or NotAvailable when the document is null.
            throw new InvalidSignatureDataContainerException(ExceptionResources.InvalidBiometricData + signatureDataType + ExceptionResources.DotSign, biometricSignature != null ? biometricSignature.OuterXml : ExceptionResources.NotAvailable, e);
         }
      }
   }
}
