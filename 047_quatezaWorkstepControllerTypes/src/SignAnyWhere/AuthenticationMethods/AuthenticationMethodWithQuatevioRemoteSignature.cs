/*
 * Represents a remote-signature authentication method that has to be prepared before use. Device
 * and user IDs are written for every audience. The token, expected certificate, expected IDs and
 * the token hash are written only for manager output with a non-blank token. FromXElement mirrors
 * this by reading the token and IDs first and the token-dependent values only when a token was
 * found, then handing the instance to the base overload.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;
using quatevio.Plugin.GenericSigning.Types.Common;

namespace quateza.WorkstepController.Types.SignAnywhere.AuthenticationMethods
{
    public class AuthenticationMethodWithQuatevioRemoteSignature : AuthenticationMethod
    {
        private const string XmlToken = "token";
        private const string XmlHash = "hash";
        private const string XmlHashAlgorithmAttribute = "hashAlgorithm";
        private const string XmlExpectedCertificateBase64 = "expectedCertificateBase64";
        private const string XmlDeviceId = "deviceId";
        private const string XmlUserId = "userId";
        private const string XmlExpectedDeviceId = "expectedDeviceId";
        private const string XmlExpectedUserId = "expectedUserId";
        private const string XmlExpectedOtpId = "expectedOtpId";

        public AuthenticationMethodWithQuatevioRemoteSignature() : base(Providers.QuatevioRemoteSignature)
        {
            // FromXElement also uses -1 as the default when expectedOtpId is missing.
            ExpectedOtpId = -1;
        }

        public string Token { get; set; }
        public string Hash { get; set; }
        public Enums.HashAlgorithms? HashAlgorithm { get; set; }
        public string ExpectedCertificateBase64 { get; set; }
        public string DeviceId { get; set; }
        public string UserId { get; set; }
        public string ExpectedDeviceId { get; set; }
        public string ExpectedUserId { get; set; }
        public int ExpectedOtpId { get; set; }
        public override bool NeedsToPrepare => true;
        public override bool CanRequestPrepareAuthenticationInformation => true;
        /// <summary>
        /// A new list is built on every access, so adding to the returned list changes nothing the
        /// instance keeps.
        /// </summary>
        public override List<string> NecessaryPrepareData => new List<string>{XmlDeviceId, XmlUserId, "otpId", "otpDeviceType"};
        /// <summary>
        /// Only the user ID is needed to request prepare information.
        /// </summary>
        public override List<string> NecessaryRequestPrepareInformationData => new List<string>{XmlUserId};

        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("Authentication method");
                writer.WriteComment("Attribute 'provider': Defines the provider for the authentication");
            }

            writer.WriteStartElement(XmlRoot);

            AppendInnerElementsToDocument(writer, outputDefinition);

            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("The virtual devices ID from the Quatevio Firma Certa service");
            }

            // DeviceId and UserId are written whatever the audience.
            WorkstepConfigurationParser.WriteElement(writer, XmlDeviceId, DeviceId);

            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("The UserId which belongs to the certificate used for authentication and where the OTP will be sent");
            }

            WorkstepConfigurationParser.WriteElement(writer, XmlUserId, UserId);

            // Everything in this block, including the hash element, is left out for non-manager
            // output or when Token is blank.
            if (outputDefinition.IsManager && !string.IsNullOrWhiteSpace(Token))
            {
                if (outputDefinition.AddXmlComments)
                {
                    writer.WriteComment("The token which will be hashed and signed later on");
                }

                WorkstepConfigurationParser.WriteElement(writer, XmlToken, Token);

                if (outputDefinition.AddXmlComments)
                {
                    writer.WriteComment("The thumbprint of the certificate which will be expected after signing");
                }

                WorkstepConfigurationParser.WriteElement(writer, XmlExpectedCertificateBase64, ExpectedCertificateBase64);

                if (outputDefinition.AddXmlComments)
                {
                    writer.WriteComment("The expected virtual device ID for signing");
                }

                WorkstepConfigurationParser.WriteElement(writer, XmlExpectedDeviceId, ExpectedDeviceId);

                if (outputDefinition.AddXmlComments)
                {
                    writer.WriteComment("The expected userId for signing");
                }

                WorkstepConfigurationParser.WriteElement(writer, XmlExpectedUserId, ExpectedUserId);

                if (outputDefinition.AddXmlComments)
                {
                    writer.WriteComment("The expected userId for signing");
                }

                // XmlConvert produces culture-independent integer text, for example -1 as "-1".
                WorkstepConfigurationParser.WriteElement(writer, XmlExpectedOtpId, System.Xml.XmlConvert.ToString(ExpectedOtpId));

                if (outputDefinition.AddXmlComments)
                {
                    writer.WriteComment("The hash of the token. The hashAlgorithm attribute describes the used algorithm to generate the hash of the signature");
                }

                writer.WriteStartElement(XmlHash);
                // A null algorithm is written as an empty attribute, which is read back as no
                // algorithm.
                writer.WriteAttributeString(XmlHashAlgorithmAttribute, HashAlgorithm.ToString());
                writer.WriteString(Hash);
                writer.WriteEndElement();
            }

            writer.WriteEndElement();
        }

        public static AuthenticationMethodWithQuatevioRemoteSignature FromXElement(XElement root)
        {
            if (root == null)
            {
                return null;
            }

            // Token, user ID and device ID are read unconditionally, and each is empty when
            // missing.
            var obj = new AuthenticationMethodWithQuatevioRemoteSignature{Token = WorkstepConfigurationParser.GetValue(root, XmlToken, string.Empty), UserId = WorkstepConfigurationParser.GetValue(root, XmlUserId, string.Empty), DeviceId = WorkstepConfigurationParser.GetValue(root, XmlDeviceId, string.Empty)};
            // The token-dependent values are read only when a token is present, matching how
            // AppendToDocument writes them only with a token. Without one they stay null and
            // ExpectedOtpId stays -1.
            if (!string.IsNullOrWhiteSpace(obj.Token))
            {
                obj.Hash = WorkstepConfigurationParser.GetValue(root, XmlHash, false);
                // Parsing ignores case; an unknown algorithm name makes reading throw, an empty one leaves it unset.
                var hashAlgorithm = WorkstepConfigurationParser.GetAttributeValue(root.Element(XmlHash), XmlHashAlgorithmAttribute);
                obj.HashAlgorithm = string.IsNullOrEmpty(hashAlgorithm) ? (Enums.HashAlgorithms?)null : (Enums.HashAlgorithms)System.Enum.Parse(typeof(Enums.HashAlgorithms), hashAlgorithm, true);
                obj.ExpectedCertificateBase64 = WorkstepConfigurationParser.GetValue(root, XmlExpectedCertificateBase64, false);
                obj.ExpectedDeviceId = WorkstepConfigurationParser.GetValue(root, XmlExpectedDeviceId, false);
                obj.ExpectedUserId = WorkstepConfigurationParser.GetValue(root, XmlExpectedUserId, false);
                // -1 when the element is missing.
                obj.ExpectedOtpId = WorkstepConfigurationParser.GetIntValue(root, XmlExpectedOtpId, -1);
            }

            // If the base overload returns an object of another type, the as cast turns it into
            // null.
            return FromXElement(root, obj) as AuthenticationMethodWithQuatevioRemoteSignature;
        }
    }
}
