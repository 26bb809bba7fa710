/*
 * Holds one signing certificate descriptor, an identifier plus its type and cryptographic service
 * provider, and converts it to and from XML. The XElement constructor reads the three child
 * elements. AppendToDocument writes them back under the same names, with the enums as member
 * names, so the output can be read again by that constructor.
 */
using System;
using System.Xml;
using System.Xml.Linq;


namespace quateza.WorkstepController.Types {
    /// <summary>
    /// Represents the SigningCertificateDescriptor configuration element
    /// </summary>
    public partial class SigningCertificateDescriptor : ConfigElement {
        public const String XmlRoot = "SigningCertificateDescriptor";
        private const String XmlIdentifier = "Identifier";
        private const String XmlType = "Type";
        private const String XmlCsp = "Csp";

        public String SigningCertificateIdentifier { get; set; }
        public Enums.CertificateDescriptorTypes SigningCertificateType { get; set; }
        public Enums.SigningCertificateCsps SigningCertificateCsp { get; set; }
        /// <summary>
        /// Parameterless construction gives an empty identifier, Sha1Thumbprint and Default; the
        /// XElement constructor does not chain to this one.
        /// </summary>
        public SigningCertificateDescriptor() {
            SigningCertificateIdentifier = "";
            SigningCertificateType = Enums.CertificateDescriptorTypes.Sha1Thumbprint;
            SigningCertificateCsp = Enums.SigningCertificateCsps.Default;
        }

        /// <summary>
        /// When root is null, every property keeps its CLR default, a null identifier and the
        /// zero-valued enum members, not the values set by the parameterless constructor.
        /// </summary>
        public SigningCertificateDescriptor(XElement root) {
            if (root != null) {
                SigningCertificateIdentifier = WorkstepConfigurationParser.GetValue(root, XmlIdentifier, false);
                SigningCertificateType = (Enums.CertificateDescriptorTypes)WorkstepConfigurationParser.EnumParse(
                    typeof(Enums.CertificateDescriptorTypes),
                    WorkstepConfigurationParser.GetValue(root, XmlType, false), true);
                string cspString = WorkstepConfigurationParser.GetValue(root, XmlCsp, (string) null);
                // A missing or empty Csp value is replaced by Default before parsing, so
                // descriptors that omit Csp still get a provider; Identifier and Type get no such
                // substitution.
                if (String.IsNullOrEmpty(cspString)) {
                    cspString = "Default"; // if no value is set, we assume the default
                }
                SigningCertificateCsp = (Enums.SigningCertificateCsps)WorkstepConfigurationParser.EnumParse(typeof(Enums.SigningCertificateCsps), cspString, true);
            }
        }

        /// <summary>
        /// The explanatory comment is written before the start tag, so it sits outside the
        /// descriptor element, next to each repeated descriptor.
        /// </summary>
        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition) {
            if (outputDefinition.AddXmlComments) {
                writer.WriteComment($"The description of the signing certificate. More than one {XmlRoot} " +
                                    $"can be defined by adding this node more than once. If more {XmlRoot}s " +
                                    "are present, these configurations are used as backup if the selected " +
                                    $"{XmlRoot} is not working. For example if no revocation information can be " +
                                    "retrieved although it should be included into the signature.");
            }
            writer.WriteStartElement(XmlRoot);
            {
                WriteElement(writer,
                    outputDefinition.AddXmlComments,
                    XmlIdentifier,
                    SigningCertificateIdentifier,
                    "The certificates identifier");

                // Enum.GetName turns the type into text such as Sha1Thumbprint, the form the
                // XElement constructor parses back.
                WriteElement(writer,
                    outputDefinition.AddXmlComments,
                    XmlType,
                    Enum.GetName(typeof(Enums.CertificateDescriptorTypes), SigningCertificateType),
                    "The certificate identifier type. Possible values: 'Subject', 'Sha1Thumbprint'");

                WriteElement(writer,
                    outputDefinition.AddXmlComments,
                    XmlCsp,
                    Enum.GetName(typeof(Enums.SigningCertificateCsps), SigningCertificateCsp),
                    "The cryptographic service provider to locate the certificate. Possible values: 'default' uses the servers certificate store, 'custom' uses the custom signature action");
            }
            writer.WriteEndElement();
        }
    }
}
