/*
 * Describes one timestamp server and converts it to and from a SignatureTimestampData element. It
 * holds the server's URI, credentials, hash algorithm and an optional authentication certificate.
 * AppendToDocument writes Password, SignatureHashAlgorithm, Uri and UserName as child elements in
 * that order. It adds the certificate descriptor block only when both certificate fields are set.
 * FromXElement reads the same element names back, because both sides use the constants below.
 */
using System.Xml;
using System.Xml.Linq;

namespace quateza.WorkstepController.Types
{
    public class TimestampConfiguration : ConfigElement
    {
        /// <summary>
        /// The XML element name is SignatureTimestampData, not the class name, so code locating
        /// this element must use this constant.
        /// </summary>
        public const string XmlRoot = "SignatureTimestampData";
        private const string XmlAuthenticationCertifiateDescriptor = "AuthenticationCertifiateDescriptor";
        private const string XmlIdentifier = "Identifier";
        private const string XmlType = "Type";
        private const string XmlPassword = "Password";
        private const string XmlUri = "Uri";
        private const string XmlUserName = "UserName";
        private const string XmlSignatureHashAlgorithm = "SignatureHashAlgorithm";

        public string Uri { get; set; }

        public string Username { get; set; }

        public string Password { get; set; }

        /// <summary>
        /// Filled only from the descriptor block. Together with AuthenticationCertificateType it
        /// decides whether that block is written at all.
        /// </summary>
        public string AuthenticationCertificateIdentifier { get; set; }

        public string AuthenticationCertificateType { get; set; }

        public string SignatureHashAlgorithm { get; set; }

        /// <summary>
        /// The XML comments appear only when AddXmlComments is set and do not change the element
        /// structure.
        /// </summary>
        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            #region Comment
            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("If the signature should be timestamped, an RFC 3161 compliant timestamp provider can be configured. Authentication can be username and password, \r\n" +
                    "an authentication certificate or no authentication. More than one timestamp providers can be defined by adding this node more than once. \r\n" +
                    "In this case if generating a timestamp does not work with one timestamp provider, the next in the list is used until a valid timestamp response was generated, \r\n" +
                    "or no more fallback timestamp providers are available. Timestamp fallback is not possible in case of external signature and "
                    + "SigningCertificateRevocationInformationIncludeMode 'IncludeDss' or 'TryToIncludeDss'");
            }
            #endregion
            writer.WriteStartElement(XmlRoot);
                #region Comment
                if (outputDefinition.AddXmlComments)
                {
                    writer.WriteComment("The password to authenticate with the timestamp server");
                }
                #endregion
                // The four plain values are written through
                // WorkstepConfigurationParser.WriteElement without any check of their own, in the
                // order Password, SignatureHashAlgorithm, Uri, UserName.
                WorkstepConfigurationParser.WriteElement(writer, XmlPassword, Password);
                #region Comment
                if (outputDefinition.AddXmlComments)
                {
                    writer.WriteComment("The hash algorithm the timestamp server should use. The server has to support the algorithm. Possible values: 'Sha1', 'Sha256', 'Sha512'");
                }
                #endregion
                WorkstepConfigurationParser.WriteElement(writer, XmlSignatureHashAlgorithm, SignatureHashAlgorithm);
                #region Comment
                if (outputDefinition.AddXmlComments)
                {
                    writer.WriteComment("The timestamp servers uri");
                }
                #endregion
                WorkstepConfigurationParser.WriteElement(writer, XmlUri, Uri);
                #region Comment
                if (outputDefinition.AddXmlComments)
                {
                    writer.WriteComment("The username to authenticate with the timestamp server");
                }
                #endregion
                WorkstepConfigurationParser.WriteElement(writer, XmlUserName, Username);
                // The descriptor is written only when both identifier and type are non-empty. If
                // only one is set, neither is written, so that single value does not survive a
                // write and read.
                if (!string.IsNullOrEmpty(AuthenticationCertificateIdentifier) && !string.IsNullOrEmpty(AuthenticationCertificateType))
                {
                    #region Comment
                    if (outputDefinition.AddXmlComments)
                    {
                        writer.WriteComment("Optional tag: if an authentication certificate is used, the certificate + private key has to be present on the server and accessible to the 'NETWORK SERVICE' user.");
                    }
                    #endregion
                    writer.WriteStartElement(XmlAuthenticationCertifiateDescriptor);
                        #region Comment
                        if (outputDefinition.AddXmlComments)
                        {
                            writer.WriteComment("The certificate to authenticate on the timestamp server");
                        }
                        #endregion
                        WorkstepConfigurationParser.WriteElement(writer, XmlIdentifier, AuthenticationCertificateIdentifier);
                        #region Comment
                        if (outputDefinition.AddXmlComments)
                        {
                            writer.WriteComment("The authentication certificate identifier type. Possible values: 'Subject', 'Sha1Thumbprint'");
                        }
                        #endregion
                        WorkstepConfigurationParser.WriteElement(writer, XmlType, AuthenticationCertificateType);
                    writer.WriteEndElement();
                }

            writer.WriteEndElement();
        }

        /// <summary>
        /// Returns null when the element is missing or has no child elements, so an empty
        /// SignatureTimestampData element produces no configuration object.
        /// </summary>
        public static TimestampConfiguration FromXElement(XElement root)
        {
            if (root != null && root.HasElements)
            {
                TimestampConfiguration tsConfig = new TimestampConfiguration();

                tsConfig.Password = WorkstepConfigurationParser.GetValue(root, XmlPassword, false);
                tsConfig.SignatureHashAlgorithm = WorkstepConfigurationParser.GetValue(root, XmlSignatureHashAlgorithm, false);
                tsConfig.Uri = WorkstepConfigurationParser.GetValue(root, XmlUri, false);
                tsConfig.Username = WorkstepConfigurationParser.GetValue(root, XmlUserName, false);
                // The certificate fields stay null unless the descriptor element exists and itself
                // has child elements.
                var authCertDescr = root.Element(XmlAuthenticationCertifiateDescriptor);
                if (authCertDescr != null && authCertDescr.HasElements)
                {
                    tsConfig.AuthenticationCertificateIdentifier = WorkstepConfigurationParser.GetValue(authCertDescr, XmlIdentifier, false);
                    tsConfig.AuthenticationCertificateType = WorkstepConfigurationParser.GetValue(authCertDescr, XmlType, false);
                }

                return tsConfig;
            }
            return null;
        }
    }
}
