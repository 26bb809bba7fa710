using System.Xml.Serialization;

namespace quateza.WorkstepController.Types
{
   /// <summary>
   /// Static container, so these enums are referenced as Enums.ColorDepths and so on. In every enum
   /// here, XmlSerializer reads and writes the XmlEnum text rather than the member name. Members
   /// can be renamed in C# without changing the XML, but editing an XmlEnum string changes the
   /// configuration format. Configuration text that does not match any XmlEnum value fails to
   /// deserialize.
   /// </summary>
   public static class Enums
   {
      /// <summary>
      /// Identifies the color depth for displaying signed PDFs
      /// </summary>
      public enum ColorDepths
      {
         /// <summary>
         /// Use 16M colors
         /// </summary>
         [XmlEnum("Color16M")]
         Color16M,
         
         /// <summary>
         /// Use 256 colors
         /// </summary>
         [XmlEnum("COLOR_256")]
         Color256,
         
         /// <summary>
         /// Use 256 shades of grey
         /// </summary>
         [XmlEnum("GRAY_SCALE_256")]
         Grayscale256,
         
         /// <summary>
         /// Use 16 shades of grey
         /// </summary>
         [XmlEnum("GRAY_SCALE_16")]
         Grayscale16,
         
         /// <summary>
         /// Use 2 colors
         /// </summary>
         [XmlEnum("BLACK_N_WHITE")]
         BlackWhite,

         /// <summary>
         /// The default color depth of the SDK
         /// </summary>
         SDK_DEFAULT
      }

      /// <summary>
      /// Hash algorithms supported by workstep
      /// </summary>
      public enum HashAlgorithms
      {
         /// <summary>
         /// Hash algorithm SHA-1
         /// </summary>
         [XmlEnum("SHA1")]
         Sha1,

         /// <summary>
         /// Hash algorithm SHA-256
         /// </summary>
         [XmlEnum("SHA256")]
         Sha256,
         
         /// <summary>
         /// Hash algorithm SHA-512
         /// </summary>
         [XmlEnum("SHA512")]
         Sha512
      }

      /// <summary>
      /// PDF positioning unit
      /// </summary>
      public enum PositionUnits
      {
         /// <summary>
         /// PDF units (72 units per inch)
         /// </summary>
         [XmlEnum("PDF_UNITS")]
         PdfUnits,
         
         /// <summary>
         /// Inches
         /// </summary>
         [XmlEnum("INCHES")]
         Inches,
         
         /// <summary>
         /// Millimeters
         /// </summary>
         [XmlEnum("MM")]
         Millimeters
      }

      /// <summary>
      /// PDF positioning reference corner
      /// </summary>
      public enum ReferenceCorners
      {
         /// <summary>
         /// Lower left corner
         /// </summary>
         [XmlEnum("LOWER_LEFT")]
         Lower_Left,
         
         /// <summary>
         /// Lower right corner
         /// </summary>
         [XmlEnum("LOWER_RIGHT")]
         Lower_Right,
         
         /// <summary>
         /// Upper left corner
         /// </summary>
         [XmlEnum("UPPER_LEFT")]
         Upper_Left,
         
         /// <summary>
         /// Upper right corner
         /// </summary>
         [XmlEnum("UPPER_RIGHT")]
         Upper_Right
      }

      /// <summary>
      /// Determines if the revocation list response for signing is included in the workstep.
      /// </summary>
      public enum RevocationInformationIncludeMode
      {
         /// <summary>
         /// Do not include revocation information.
         /// </summary>
         [XmlEnum("DO_NOT_INCLUDE")]
         DoNotInclude,
         
         /// <summary>
         /// Always include revocation information.
         /// </summary>
         [XmlEnum("INCLUDE")]
         Include,

         /// <summary>
         /// Try to include revocation information.
         /// </summary>
         [XmlEnum("TRY_TO_INCLUDE")]
         TryToInclude,
 
         /// <summary>
         /// Determines if revocation check is needed and if yes tries to include.
         /// </summary>
         [XmlEnum("CHECK_REVOCATION_INCLUDE_OCSP")]
         CheckRevocationIncludeOcsp,
 
         /// <summary>
         /// Always include DSS entry containing revocation list response.
         /// </summary>
         [XmlEnum("INCLUDE_DSS")]
         IncludeDss,

         /// <summary>
         /// Try to include DSS entry containing revocation list response.
         /// </summary>
         [XmlEnum("TRY_TO_INCLUDE_DSS")]
         TryToIncludeDss
      }

      /// <summary>
      /// Determines the way of descriptors are handled.
      /// </summary>
      public enum CertificateDescriptorTypes
      {
         /// <summary>
         /// Certificate names are identified by subject.
         /// </summary>
         [XmlEnum("CERT_SUBJECT")]
         Subject,

         /// <summary>
         /// Certificate names are identified by SHA1 thumbprint.
         /// </summary>
         [XmlEnum("CERT_SHA1THUMBPRINT")]
         Sha1Thumbprint
      }
      
      /// <summary>
      /// Certificate CSP name for signing.
      /// </summary>
      public enum SigningCertificateCsps
      {
         /// <summary>
         /// Use default value: Microsoft Enhanced RSA and AES Cryptographic Provider
         /// </summary>
         [XmlEnum("DEFAULT")]
         Default,
         
         /// <summary>
         /// Use a custom CSP name
         /// </summary>
         [XmlEnum("CUSTOM")]
         Custom
      }

      /// <summary>
      /// The members have no explicit numbers, so they take 0, 1 and 2 in declaration order. An
      /// unset field of this type is therefore Reject. Reordering the members changes that default
      /// and any value stored or cast as an integer.
      /// </summary>
      public enum RejectType
      {
         /// <summary>
         /// This is the exact text written for Reject. Deserialization accepts only this spelling,
         /// and the match is case-sensitive.
         /// </summary>
         [XmlEnum("REJECT")]
         Reject,
         /// <summary>
         /// This is the exact text written for Delegation. The member name and the XmlEnum text
         /// agree here, but only the text is what XML matching uses.
         /// </summary>
         [XmlEnum("DELEGATION")]
         Delegation,
         /// <summary>
         /// This is the exact text written for Expired. Keep it in step with any reader that parses
         /// the generated configuration.
         /// </summary>
         [XmlEnum("EXPIRED")]
         Expired,

         /// <summary>
         /// Not rejected
         /// </summary>
         None
      }

      /// <summary>
      /// Indicates the method a form has to be presented with in regards to steps.
      /// </summary>
      public enum FormGroups
      {
         /// <summary>
         /// Show all form elements from a single page on the same step.
         /// </summary>
         [XmlEnum("PER_PAGE")]
         PerPage,
         
         /// <summary>
         /// Show all form elements from a single document on the same step.
         /// </summary>
         [XmlEnum("PER_DOCUMENT")]
         PerDocument,
         
         /// <summary>
         /// Show all form elements from all documents on the same step.
         /// </summary>
         [XmlEnum("PER_ENVELOPE")]
         PerEnvelope
      }

      /// <summary>
      /// Action to be performed when opening the assigned document
      /// </summary>
      public enum DocumentStates
      {
         /// <summary>
         /// Keep the document state as is
         /// </summary>
         [XmlEnum("ENABLED")]
         Enabled,
         
         /// <summary>
         /// Document gets automatically disabled (= no preview) when opened
         /// </summary>
         [XmlEnum("DISABLED")]
         Disabled
      }

      /// <summary>
      /// An unset field of this type defaults to NoSequenceEnforced, because that member is first
      /// and so has the value 0. Moving another member to the top changes this default.
      /// </summary>
      public enum SequenceMode
      {
         /// <summary>
         /// This is the serialized form of NoSequenceEnforced, the zero value.
         /// </summary>
         [XmlEnum("NO_SEQUENCE_ENFORCED")]
         NoSequenceEnforced,
         
         /// <summary>
         /// The member name ends in Tasks, but the XML text is SEQUENCE_ONLY_REQUIRED. Only this
         /// string appears in or is accepted from the configuration.
         /// </summary>
         [XmlEnum("SEQUENCE_ONLY_REQUIRED")]
         SequenceOnlyRequiredTasks,
         
         /// <summary>
         /// This is the serialized form of SequenceEnforced, which is value 2 by declaration order.
         /// </summary>
         [XmlEnum("SEQUENCE_ENFORCED")]
         SequenceEnforced
      }
   }
}
