/*
 * Holds a workstep's signature settings and converts them between an XML element and XmlWriter
 * output. The XElement constructor first applies the defaults from Init. It then overwrites each
 * setting whose element or attribute is present under the root, so a missing element keeps its
 * default. AppendToDocument writes the root element with an optional SpcId attribute. Only for
 * managers or creators does it also write a signature-properties block and a cryptographic-data
 * block, and AppendInnerElementsToDocument adds its content at the end. Timestamp configurations
 * and signing certificate descriptors serialize themselves inside those blocks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml; 
using System.Xml.Linq;

namespace quateza.WorkstepController.Types
{
    public class SignaturePluginConfigurationImplementation : ClientSignaturePluginConfigurationImplementation
    {
        #region Constants
        /// <summary>
        /// The element and attribute names below are shared by the parsing constructor and
        /// AppendToDocument. Renaming one changes both the written format and the name the reader
        /// looks up, so documents that use the old name would no longer be picked up.
        /// </summary>
        private const string XmlPdfSignatureProperties = "PdfSignatureProperties_V1";
        private const string XmlPdfAConformant = "PdfAConformant";
        private const string XmlValidateSigningCertificateName = "ValidateSigningCertificateName";
        private const string XmlAttrValidateSigningCertificateNameRegex = "regex";
        private const string XmlValidateSigningCertificateViaEutl = "ValidateSigningCertificateViaEutl";
        private const string XmlPdfSignatureCryptographicDataV1 = "PdfSignatureCryptographicData_V1";
        internal const string XmlSignatureHashAlgorithm = "SignatureHashAlgorithm";
        private const string XmlPAdESPart4Compliant = "PAdESPart4Compliant";
        private const string XmlIncludeSigningCertificateChain = "IncludeSigningCertificateChain";
        public const string XmlSigningCertificateRevocationInformationIncludeMode = "SigningCertificateRevocationInformationIncludeMode";
        /// <summary>
        /// The default regex splits the certificate name at its last space because the first group
        /// is greedy. For example, "Doe Smith Jane" gives LastName "Doe Smith" and FirstName
        /// "Jane".
        /// </summary>
        private const string s_DefaultValidateSigningCertificateNameRegex = "(?<LastName>.*) (?<FirstName>.*)";
        #endregion

        #region Initialization
        /// <summary>
        /// Init sets the defaults that both constructors start from.
        /// ValidateSigningCertificateViaEutl is not set here and keeps the bool default of false.
        /// The descriptor list starts with one empty SigningCertificateDescriptor, so a
        /// configuration with no descriptor elements still passes one descriptor to
        /// AppendToDocument.
        /// </summary>
        private void Init()
        {
            this.PdfAConformant = false;
            this.ValidateSigningCertificateName = false;
            this.ValidateSigningCertificateNameRegex = s_DefaultValidateSigningCertificateNameRegex;
            this.PAdESPart4Compliant = false;
            this.IncludeSigningCertificateChain = false;
            this.SigningCertificateRevocationInformationIncludeMode = Enums.RevocationInformationIncludeMode.DoNotInclude;
            this.SignatureHashAlgorithm = Enums.HashAlgorithms.Sha256;
            // An empty list rather than null lets the parsing constructor keep an empty set when
            // the properties block is absent.
            this.TimestampConfigurations = new List<TimestampConfiguration>();
            this.SigningCertificateDescriptors = new List<SigningCertificateDescriptor>()
            {
                new SigningCertificateDescriptor()
                {

                }
            };
        }

        public SignaturePluginConfigurationImplementation()
        {
            this.Init();
        }
        #endregion

        #region Properties
        public bool PdfAConformant { get; set; }

        public bool ValidateSigningCertificateName { get; set; }

        public string ValidateSigningCertificateNameRegex { get; set; }

        public bool ValidateSigningCertificateViaEutl { get; set; }

        public bool PAdESPart4Compliant { get; set; }

        public bool IncludeSigningCertificateChain { get; set; }

        public Enums.RevocationInformationIncludeMode SigningCertificateRevocationInformationIncludeMode { get; set; }

        public Enums.HashAlgorithms SignatureHashAlgorithm { get; set; }

        public List<TimestampConfiguration> TimestampConfigurations { get; set; }

        public List<SigningCertificateDescriptor> SigningCertificateDescriptors { get; set; }
        #endregion

        #region Implemented methods
        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            // This comment is written before the root start element, so it comes out just ahead of
            // the element rather than inside it.
            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment($"Configures the signatures for this workstep. One default configuration " +
                    $"has to be defined. The default configuration is used for flatten signatures, adhoc signatures " +
                    $"and signature fields which do not reference a special signature plugin configuration. " +
                    $"The default configuration does not contain the attribute '{XmlAttrSpcId}'. If the attribute " +
                    $"'{XmlAttrSpcId}' is defined the signature plugin configuration does only apply to signature " +
                    $"fields referencing the configuration by specifiying <param name=\"{XmlAttrSpcId}\">id</param>.");
            }
            writer.WriteStartElement(XmlRoot);
            if (!string.IsNullOrEmpty(this.SpcId))
            {
                // The attribute has to follow WriteStartElement directly. XmlWriter rejects
                // attributes once content such as a comment or child element has been written,
                // which is why the role check and its comments come after this.
                writer.WriteAttributeString(XmlAttrSpcId, this.SpcId);
            }

            // For any other role, only the root element, the optional SpcId attribute and the
            // inner elements are written. All property values are left out of the output.
            if (outputDefinition.IsManagerOrCreator)
            {

                if (outputDefinition.AddXmlComments)
                {
                    writer.WriteComment($"Configures the signature properties");
                }

                writer.WriteStartElement(XmlPdfSignatureProperties);
                WriteElement(writer, outputDefinition.AddXmlComments, XmlPdfAConformant, this.PdfAConformant,
                    $"Should the signatures be pdfA conformant. Note this setting does not convert a document into pdfA, it only keeps it pdfA conformant if it already is. Possible values: '1' sign pdfA conformant - in this case the file size will be bigger than without pdfA, '0' do not sign pdfA conformant.");

                if (outputDefinition.AddXmlComments)
                {
                    writer.WriteComment($"Defines if the signing certificate name should be validated using the user information (only available for local certificate signing - SigType 'LocalCertificate'). Possible values: '1' validate the certificate using the given regex, '0' allow any certificate. Default value: '0'");
                    writer.WriteComment($"Attribute 'regex': Defines the regex for validating the certificate name. Supported named groups: 'FirstName', 'LastName'. Default value: '{s_DefaultValidateSigningCertificateNameRegex}'");
                }
                // This element is written by hand instead of through WriteElement because it also
                // carries the regex attribute. The attribute must be written before WriteValue
                // starts the element's content.
                writer.WriteStartElement(XmlValidateSigningCertificateName);
                // A null regex is written as an empty attribute value. On reading, that empty
                // value replaces the default regex instead of restoring it.
                writer.WriteAttributeString(XmlAttrValidateSigningCertificateNameRegex, this.ValidateSigningCertificateNameRegex ?? string.Empty);
                writer.WriteValue(this.ValidateSigningCertificateName ? "1" : "0");
                writer.WriteEndElement();

                WriteElement(writer, outputDefinition.AddXmlComments, XmlValidateSigningCertificateViaEutl, this.ValidateSigningCertificateViaEutl,
                    $"Defines if the signing certificate should be validated against the EUTL (European Union Trusted List) by checking whether one of the root certificate is listed there (only available for local certificate signing - SigType 'LocalCertificate'). Possible values: '1' validate against EUTL, '0' do not validate. Default value: '0'");
                WriteElement(writer, outputDefinition.AddXmlComments, XmlPAdESPart4Compliant, this.PAdESPart4Compliant,
                    $"Defines if the signature should be PAdES part 4 compliant. Possible values: '1' sign the document PAdES part 4 compliant, '0' sign the document with standard pdf signature. Default value: '0'");
                WriteElement(writer, outputDefinition.AddXmlComments, XmlIncludeSigningCertificateChain, this.IncludeSigningCertificateChain,
                    $"Defines if the certificate chain for the signing certificate should be embedded into the signature. Possible values: '1' include the certificate chain, '0' do not include the certificate chain. Default value: '0'");
                // The enum is written by its member name, so TryToInclude becomes "TryToInclude".
                // The constructor parses that name back with EnumParse.
                WriteElement(writer, outputDefinition.AddXmlComments, XmlSigningCertificateRevocationInformationIncludeMode, Enum.GetName(typeof(Enums.RevocationInformationIncludeMode), this.SigningCertificateRevocationInformationIncludeMode),
                    $"Defines if and how the revocation information for the signing certificate chain should be embedded. Possible values: " +
                    $"{Environment.NewLine}'{nameof(Enums.RevocationInformationIncludeMode.DoNotInclude)}' no revocation information is included, " +
                    $"{Environment.NewLine}'{nameof(Enums.RevocationInformationIncludeMode.Include)}' the revocation information has to be included, if not possible the signature throws an exception, " +
                    $"{Environment.NewLine}'{nameof(Enums.RevocationInformationIncludeMode.TryToInclude)}' if the revocation information can be fetched, it should be included, if not the signature is done without revocation information. Information about the signatures where the revocation information could not be included is saved into the WorkstepStatus, " +
                    $"{Environment.NewLine}'{nameof(Enums.RevocationInformationIncludeMode.CheckRevocationIncludeOcsp)}' the revocation information has to be included when it is an OCSP, if checking of the revocation (OCSP or CRL) fails an exception is thrown. Information about the signatures where the revocation information could not be included is saved into the WorkstepStatus," +
                    $"{Environment.NewLine}'{nameof(Enums.RevocationInformationIncludeMode.IncludeDss)}' the revocation information is included after the signature in a seperate DSS dictionary in the pdf document (note: timestamp fallback does not work for external signature in this mode as the signature is already finished when the revocation is added)," +
                    $"{Environment.NewLine}'{nameof(Enums.RevocationInformationIncludeMode.TryToIncludeDss)}' if the revocation information can be fetched it is included after the signature in a seperate DSS dictionary in the pdf document (note: timestamp fallback does not work for external signature in this mode as the signature is already finished when the revocation is added)");

                // Timestamp configurations are nested inside the properties element, so they must
                // be written before that element is closed on the next step. A null list simply
                // writes none.
                if (this.TimestampConfigurations != null)
                {
                    foreach (var timestampConfiguration in this.TimestampConfigurations)
                    {
                        timestampConfiguration.AppendToDocument(writer, outputDefinition);
                    }
                }
                // This closes the signature-properties element that was opened above.
                writer.WriteEndElement();

                if (outputDefinition.AddXmlComments)
                {
                    writer.WriteComment($"Configurate the cryptographic data");
                }

                // The cryptographic block is a sibling of the properties block, opened only after
                // the properties block has been closed.
                writer.WriteStartElement(XmlPdfSignatureCryptographicDataV1);
                // The hash algorithm is written by name, for example Sha256 as "Sha256", matching
                // what the constructor parses.
                WriteElement(writer, outputDefinition.AddXmlComments, XmlSignatureHashAlgorithm, Enum.GetName(typeof(Enums.HashAlgorithms), this.SignatureHashAlgorithm), $"The hash algorithm used for the signatures. Possible values: '{nameof(Enums.HashAlgorithms.Sha1)}', '{nameof(Enums.HashAlgorithms.Sha256)}', '{nameof(Enums.HashAlgorithms.Sha512)}'");

                // Each descriptor writes its own element inside the cryptographic block. With the
                // Init defaults, that is a single empty descriptor.
                if (this.SigningCertificateDescriptors != null)
                {
                    foreach (var sigCertDesc in this.SigningCertificateDescriptors)
                    {
                        sigCertDesc.AppendToDocument(writer, outputDefinition);
                    }
                }
                writer.WriteEndElement();
            }
            // Inner elements are appended after both signature blocks, still inside the root
            // element. The final WriteEndElement then closes the root, so this order keeps the
            // nesting balanced.
            this.AppendInnerElementsToDocument(writer, outputDefinition);
            writer.WriteEndElement();
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Init runs after the base constructor, so the properties declared here always start from
        /// their defaults. A null root leaves them exactly as the parameterless constructor would.
        /// </summary>
        public SignaturePluginConfigurationImplementation(XElement root)
            : base(root)
        {
            this.Init();

            if (root != null)
            {
                // SpcId is read again here with null as the fallback value, so the default
                // configuration ends up without an id.
                SpcId = WorkstepConfigurationParser.GetAttributeValue(root, XmlAttrSpcId, (string)null);
                XElement pdfSignatureProperties = root.Element(XmlPdfSignatureProperties);
                if (pdfSignatureProperties != null)
                {
                    // PdfAConformant is read as a string with "0" as the fallback and then
                    // converted to a bool. The other flags are read with bool fallbacks directly.
                    var tmpVal = WorkstepConfigurationParser.GetValue(pdfSignatureProperties, XmlPdfAConformant, "0");
                    this.PdfAConformant = WorkstepConfigurationParser.GetBoolValue(tmpVal);
                    this.ValidateSigningCertificateName = WorkstepConfigurationParser.GetBoolValue(pdfSignatureProperties, XmlValidateSigningCertificateName, false);
                    // The regex is read from the attribute of the same element whose value sets
                    // the flag. If that element is absent, the default regex from Init stays. If
                    // the element is present without the attribute, the string.Empty fallback
                    // replaces the default.
                    XElement nameNode = pdfSignatureProperties.Element(XmlValidateSigningCertificateName);
                    if (nameNode != null)
                    {
                        this.ValidateSigningCertificateNameRegex = WorkstepConfigurationParser.GetAttributeValue(nameNode, XmlAttrValidateSigningCertificateNameRegex, string.Empty);
                    }
                    this.ValidateSigningCertificateViaEutl = WorkstepConfigurationParser.GetBoolValue(pdfSignatureProperties, XmlValidateSigningCertificateViaEutl, false);
                    this.PAdESPart4Compliant = WorkstepConfigurationParser.GetBoolValue(pdfSignatureProperties, XmlPAdESPart4Compliant, false);
                    this.IncludeSigningCertificateChain = WorkstepConfigurationParser.GetBoolValue(pdfSignatureProperties, XmlIncludeSigningCertificateChain, false);
                    // The fallback passed to GetValue is the name "DoNotInclude". So when the
                    // element is missing, parsing yields the same mode that Init set.
                    this.SigningCertificateRevocationInformationIncludeMode = (Enums.RevocationInformationIncludeMode)WorkstepConfigurationParser.EnumParse(typeof(Enums.RevocationInformationIncludeMode), WorkstepConfigurationParser.GetValue(pdfSignatureProperties, XmlSigningCertificateRevocationInformationIncludeMode, Enum.GetName(typeof(Enums.RevocationInformationIncludeMode), Enums.RevocationInformationIncludeMode.DoNotInclude)), true);
                    IEnumerable<XElement> timestampConfigurations = pdfSignatureProperties.Elements("SignatureTimestampData");
                    // The list from Init is replaced with a fresh one filled in document order.
                    // Zero SignatureTimestampData elements give an empty list.
                    TimestampConfigurations = new List<TimestampConfiguration>();
                    foreach (var tsConfig in timestampConfigurations)
                    {
                         TimestampConfigurations.Add(TimestampConfiguration.FromXElement(tsConfig));
                    }
                }
                XElement cryptoData = root.Element(XmlPdfSignatureCryptographicDataV1);

                if (cryptoData != null)
                {
                    // The hash algorithm is only read when the cryptographic block exists.
                    // Otherwise Sha256 from Init remains.
                    this.SignatureHashAlgorithm = (Enums.HashAlgorithms)WorkstepConfigurationParser.EnumParse(typeof(Enums.HashAlgorithms), WorkstepConfigurationParser.GetValue(cryptoData, XmlSignatureHashAlgorithm, false), true);
                    var signingCertificateDescriptorsElements = cryptoData.Elements("SigningCertificateDescriptor");
                    // The sequence is materialized once because Any and the foreach loop would
                    // each enumerate it. Elements does not return an array, so ToArray is the
                    // branch that runs.
                    var certElementArray = signingCertificateDescriptorsElements as XElement[] ?? signingCertificateDescriptorsElements.ToArray();
                    // The default list is replaced only when at least one descriptor element
                    // exists. For example, a block that contains only SignatureHashAlgorithm keeps
                    // Init's single empty descriptor.
                    if (certElementArray.Any())
                    {
                        this.SigningCertificateDescriptors = new List<SigningCertificateDescriptor>();
                        foreach (var cert in certElementArray)
                        {
                            this.SigningCertificateDescriptors.Add(new SigningCertificateDescriptor(cert));
                        }
                    }
                }
                // CertificateFilter is assigned only when its element is present. Otherwise it
                // keeps whatever value it already had.
                XElement certFilterElement = root.Element("CertificateFilter");
                if (certFilterElement != null)
                {
                    CertificateFilter = Types.CertificateFilter.FromXElement(certFilterElement);
                }
            }
        }
        #endregion
    }
}
