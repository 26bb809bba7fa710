/*
 * Certificate authentication method, which carries a token to be hashed and signed, the hash with
 * its algorithm, and the certificate expected after signing. In manager output with a token set,
 * these follow the common inner elements. An optional CertificateFilter and the fixed prepare keys
 * follow in every form. Reading takes the token first, reads the hash fields only when the token
 * is non-blank, then hands the instance to the base reader.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;

namespace quateza.WorkstepController.Types.SignAnywhere.AuthenticationMethods
{
    public class AuthenticationMethodWithCertificate : AuthenticationMethod
    {
        private const string XmlToken = "token";
        private const string XmlHash = "hash";
        private const string XmlHashAlgorithmAttribute = "hashAlgorithm";
        private const string XmlExpectedCertificateBase64 = "expectedCertificateBase64";

        public AuthenticationMethodWithCertificate() : base(Providers.Certificate)
        {
        }

        public string Token { get; set; }
        public string Hash { get; set; }
        /// <summary>
        /// Nullable; when unset it is written as an empty attribute value, because Nullable
        /// ToString returns an empty string when there is no value.
        /// </summary>
        public Enums.HashAlgorithms? HashAlgorithm { get; set; }
        public string ExpectedCertificateBase64 { get; set; }
        /// <summary>
        /// Optional; it is written, and read back, only when present.
        /// </summary>
        public CertificateFilter CertificateFilter { get; set; }

        public override bool NeedsToPrepare => true;
        public override bool CanRequestPrepareAuthenticationInformation => false;
        /// <summary>
        /// Builds a new list with the same two keys on each access, so additions by callers never
        /// persist.
        /// </summary>
        public override List<string> NecessaryPrepareData => new List<string>() { "SigningCertificateBase64Encoded", "SupportedHashAlgorithm" };

        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("Authentication method");
                writer.WriteComment("Attribute 'provider': Defines the provider for the authentication");
            }
            writer.WriteStartElement(XmlRoot);
            AppendInnerElementsToDocument(writer, outputDefinition);

            // The token group is written only in manager output and only with a non-blank token.
            // This matches the reader, which looks for the hash fields only when the token is set.
            if (outputDefinition.IsManager && !string.IsNullOrWhiteSpace(Token))
            {
                if (outputDefinition.AddXmlComments)
                {
                    writer.WriteComment("The token which will be hashed and signed later on");
                }
                writer.WriteElement(XmlToken, Token);

                if (outputDefinition.AddXmlComments)
                {
                    writer.WriteComment("The thumbprint of the certificate which will be expected after signing");
                }
                writer.WriteElement(XmlExpectedCertificateBase64, ExpectedCertificateBase64);

                if (outputDefinition.AddXmlComments)
                {
                    writer.WriteComment("The hash of the token. The hashAlgorithm attribute describes the used algorithm to generate the hash of the signature");
                }
                writer.WriteStartElement(XmlHash);
                // The algorithm goes in an attribute on the hash element, so it has to be written
                // before WriteString adds the hash text.
                writer.WriteAttributeString(XmlHashAlgorithmAttribute, HashAlgorithm.ToString());
                writer.WriteString(Hash);
                writer.WriteEndElement();
            }

            // Written in both output forms when set, after the token group.
            CertificateFilter?.AppendToDocument(writer, outputDefinition);

            // Because the getter always yields two keys, this block runs in every output form,
            // including manager output, where the base writer returns before listing prepare keys.
            if (NecessaryPrepareData != null && NecessaryPrepareData.Count > 0)
            {
                writer.WriteStartElement(XmlNecessaryPrepareData);
                foreach (var necessaryPrepareDataEntry in NecessaryPrepareData)
                {
                    writer.WriteElement(XmlNecessaryPrepareDataKey, necessaryPrepareDataEntry);
                }
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        public static AuthenticationMethodWithCertificate FromXElement(XElement root)
        {
            if (root == null)
            {
                return null;
            }
            var authenticationMethodWithCertificate = new AuthenticationMethodWithCertificate()
            {
                Token = root.GetValue(XmlToken, string.Empty)
            };
            // The filter is read whether or not a token is present.
            var certificateFilterElement = root.Element("CertificateFilter");
            if (certificateFilterElement != null)
            {
                authenticationMethodWithCertificate.CertificateFilter = CertificateFilter.FromXElement(certificateFilterElement);
            }
            if (!string.IsNullOrWhiteSpace(authenticationMethodWithCertificate.Token))
            {
                authenticationMethodWithCertificate.Hash = root.GetValue(XmlHash);
                // Expects a hash element with a hashAlgorithm attribute whenever the token is
                // non-blank; Enum.Parse ignores case and throws ArgumentException on a name it
                // does not know.
                authenticationMethodWithCertificate.HashAlgorithm = (Enums.HashAlgorithms)Enum.Parse(typeof(Enums.HashAlgorithms), root.Element(XmlHash).GetAttributeValue(XmlHashAlgorithmAttribute), true);
                authenticationMethodWithCertificate.ExpectedCertificateBase64 = root.GetValue(XmlExpectedCertificateBase64);
            }
            // The base fields are read last, and the returned instance is the one created above.
            return FromXElement(root, authenticationMethodWithCertificate) as AuthenticationMethodWithCertificate;
        }
    }
}
