using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;

namespace quateza.WorkstepController.Types {
    /// <summary>
    /// Facade for the signature plugin settings; every property forwards to a lazily built
    /// implementation, so the XML is parsed only when a setting is first touched.
    /// </summary>
    public class SignaturePluginConfiguration : ConfigElement {
        /// <summary>
        /// The element name WorkstepConfiguration reads the plugin configurations from.
        /// </summary>
        public const string XmlSignaturePluginConfiguration = "signaturePluginConfiguration";
        /// <summary>
        /// These names are public so other code can reference the XML element and attribute names.
        /// </summary>
        public const String XmlSigningCertificateRevocationInformationIncludeMode = "SigningCertificateRevocationInformationIncludeMode";
        public const String XmlAttrSpcId = "spcId";
        public const String XmlSignatureHashAlgorithm = "SignatureHashAlgorithm";

        /// <summary>
        /// Never null after construction: both the constructor and FromXElement assign it.
        /// </summary>
        private LazyElement<SignaturePluginConfigurationImplementation> _lazyElement;

        /// <summary>
        /// Gets or sets PdfAConformant
        /// </summary>
        public bool PdfAConformant {
            // The first getter or setter call on any property triggers creation of the
            // implementation.
            get { return _lazyElement.Value.PdfAConformant; }
            set { _lazyElement.Value.PdfAConformant = value; }
        }

        /// <summary>
        /// Gets or sets ValidateSigningCertificateName
        /// </summary>
        public bool ValidateSigningCertificateName {
            get { return _lazyElement.Value.ValidateSigningCertificateName; }
            set { _lazyElement.Value.ValidateSigningCertificateName = value; }
        }

        /// <summary>
        /// Gets or sets ValidateSigningCertificateNameRegex
        /// </summary>
        public String ValidateSigningCertificateNameRegex {
            get { return _lazyElement.Value.ValidateSigningCertificateNameRegex; }
            set { _lazyElement.Value.ValidateSigningCertificateNameRegex = value; }
        }
		
        /// <summary>
        /// Gets or sets ValidateSigningCertificateViaEutl
        /// </summary>
        public bool ValidateSigningCertificateViaEutl {
            get { return _lazyElement.Value.ValidateSigningCertificateViaEutl; }
            set { _lazyElement.Value.ValidateSigningCertificateViaEutl = value; }
        }

        /// <summary>
        /// Gets or sets PAdESPart4Compliant
        /// </summary>
        public bool PAdESPart4Compliant {
            get { return _lazyElement.Value.PAdESPart4Compliant; }
            set { _lazyElement.Value.PAdESPart4Compliant = value; }
        }

        /// <summary>
        /// Gets or sets IncludeSigningCertificateChain
        /// </summary>
        public bool IncludeSigningCertificateChain {
            get { return _lazyElement.Value.IncludeSigningCertificateChain; }
            set { _lazyElement.Value.IncludeSigningCertificateChain = value; }
        }

        /// <summary>
        /// Gets or sets SigningCertificateRevocationInformationIncludeMode
        /// </summary>
        public Enums.RevocationInformationIncludeMode SigningCertificateRevocationInformationIncludeMode {
            get { return _lazyElement.Value.SigningCertificateRevocationInformationIncludeMode; }
            set { _lazyElement.Value.SigningCertificateRevocationInformationIncludeMode = value; }
        }

        /// <summary>
        /// Gets or sets hash algorithm
        /// </summary>
        public Enums.HashAlgorithms SignatureHashAlgorithm {
            // Setting a value builds the implementation too, so it is never written to an unparsed
            // placeholder.
            get => _lazyElement.Value.SignatureHashAlgorithm;
            set => _lazyElement.Value.SignatureHashAlgorithm = value;
        }

        /// <summary>
        /// Gets or sets the list of timestamp configurations
        /// </summary>
        public List<TimestampConfiguration> TimestampConfigurations {
            // The list is shared by reference with the implementation, so changes to it affect the
            // stored configuration.
            get { return _lazyElement.Value.TimestampConfigurations; }
            set { _lazyElement.Value.TimestampConfigurations = value; }
        }

        /// <summary>
        /// Gets or sets the list of signing certificate descriptors
        /// </summary>
        public List<SigningCertificateDescriptor> SigningCertificateDescriptors {
            // The list order is kept when written; on output, later descriptors serve as fallbacks
            // for the selected one.
            get { return _lazyElement.Value.SigningCertificateDescriptors; }
            set { _lazyElement.Value.SigningCertificateDescriptors = value; }
        }

        /// <summary>
        /// Gets or sets SpcId
        /// </summary>
        public String SpcId {
            get { return _lazyElement.Value.SpcId; }
            set { _lazyElement.Value.SpcId = value; }
        }

        /// <summary>
        /// Gets or sets CertificateFilter
        /// </summary>
        public CertificateFilter CertificateFilter {
            get { return _lazyElement.Value.CertificateFilter; }
            set { _lazyElement.Value.CertificateFilter = value; }
        }

        /// <summary>
        /// Returns a SignaturePluginConfiguration initialized from an XElement
        /// </summary>
        /// <param name="root"></param>
        /// <param name="allowUpdatingFromDocumentField"></param>
        /// <returns></returns>
        public static SignaturePluginConfiguration FromXElement(XElement root, Boolean allowUpdatingFromDocumentField = false) {
            // return null if null is transmitted
            if (root == null) {
                // Returning null lets callers treat a missing section as "not configured" instead
                // of "all defaults".
                return null;
            }

            // return new element with lazy loaded element
            var result = new SignaturePluginConfiguration() {
                _lazyElement = new LazyElement<SignaturePluginConfigurationImplementation>(root)
            };
            // No XML is read at this point, so malformed content only shows up when a property is
            // first used. allowUpdatingFromDocumentField has no effect here.
            return result;
        }

        /// <summary>
        /// Delegates the append call to the underlying real object.
        /// </summary>
        /// <param name="writer">XML document</param>
        /// <param name="outputDefinition">Specifies definitions for the output</param>
        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition) {
            // Writing forces the lazy parse if nothing has read the configuration yet.
            _lazyElement.AppendToDocument(writer, outputDefinition);
        }

        /// <summary>
        /// A freshly constructed instance has no source XML, so it resolves to implementation
        /// defaults.
        /// </summary>
        public SignaturePluginConfiguration() {
            // Built without an XElement, so the first access yields a default implementation.
            _lazyElement = new LazyElement<SignaturePluginConfigurationImplementation>();
        }
    }
}
