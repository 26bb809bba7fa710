/*
 * Carries a Base64 signature value and the hash algorithm named with it, and converts them to and
 * from XML. The signature is the text of an EL_SIGNATURE element whose AT_HASH_ALGORITHM attribute
 * holds the algorithm name, all inside an XmlRoot element. AppendToDocument writes that shape and
 * FromXElement reads it back, rejecting input that has no signature element.
 */
using System;
using System.Xml;
using System.Xml.Linq;
using static quateza.WorkstepController.Types.Enums;
using quateza.WorkstepController.Types.Exceptions;
using quateza.WorkstepController.Types.Log;

namespace quateza.WorkstepController.Types.SignAnyWhere.AuthenticationMethods.Parameters
{
    public partial class AuthenticationMethodWithCertificateInformation : ConfigElement
    {
        public const string XmlRoot = "AuthenticationMethodWithSignatureHashInformation";


        private string signatureBase64Encoded;
        private HashAlgorithms hashAlgorithm;

        public AuthenticationMethodWithCertificateInformation()
        {
        }

        /// <summary>
        ///     Hash of the signature
        /// </summary>
        public string SignatureBase64Encoded
        {
            get => signatureBase64Encoded;
            set => signatureBase64Encoded = value;
        }

        public HashAlgorithms HashAlgorithm
        {
            get => hashAlgorithm;
            set => hashAlgorithm = value;
        }

        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            // A null writer produces no output and no error.
            if (writer != null)
            {
                // convert the parameters
                writer.WriteStartElement(XmlRoot);

                //hash
                writer.WriteStartElement(quateza.WorkstepController.Types.SignAnyWhere.AuthenticationMethods.Parameters.AuthenticationMethodWithCertificateInformation.EL_SIGNATURE);
                // The enum member name is written, which FromXElement parses back into the same
                // member.
                writer.WriteAttributeString(quateza.WorkstepController.Types.SignAnyWhere.AuthenticationMethods.Parameters.AuthenticationMethodWithCertificateInformation.AT_HASH_ALGORITHM, HashAlgorithm.ToString());
                writer.WriteString(SignatureBase64Encoded);
                writer.WriteEndElement();

                writer.WriteEndElement();
            }
        }

        public static AuthenticationMethodWithCertificateInformation FromXElement(XElement root)
        {
            if (root == null)
                return null;

            var signature = XmlUtils.GetValue(root, quateza.WorkstepController.Types.SignAnyWhere.AuthenticationMethods.Parameters.AuthenticationMethodWithCertificateInformation.EL_SIGNATURE, false);

            var signatureElement = root.Element(quateza.WorkstepController.Types.SignAnyWhere.AuthenticationMethods.Parameters.AuthenticationMethodWithCertificateInformation.EL_SIGNATURE);
            // The signature element is mandatory; its absence raises
            // WorkstepConfigurationException instead of returning a partial object.
            if (signatureElement == null)
            {
                throw new WorkstepConfigurationException(MutableWscTypesExceptionLogMessage.ConfigMustNotBeNull(quateza.WorkstepController.Types.SignAnyWhere.AuthenticationMethods.Parameters.AuthenticationMethodWithCertificateInformation.EL_SIGNATURE));
            }


            var hasg = XmlUtils.GetAttributeValue(signatureElement, quateza.WorkstepController.Types.SignAnyWhere.AuthenticationMethods.Parameters.AuthenticationMethodWithCertificateInformation.AT_HASH_ALGORITHM);
            return new AuthenticationMethodWithCertificateInformation()
            {
                HashAlgorithm = (HashAlgorithms)Enum.Parse(typeof(HashAlgorithms), hasg, true),
                SignatureBase64Encoded = signature
            };
        }
    }
}
