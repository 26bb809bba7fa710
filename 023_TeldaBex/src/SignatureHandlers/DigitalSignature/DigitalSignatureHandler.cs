using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Xml.Linq;
using TeldaBex.Localization;

namespace TeldaBex.SignatureHandlers.DigitalSignature
{
    /// <summary>
    /// Signs a workstep with a certificate of the user's store: the server prepares the document
    /// hash, the certificate's key signs it and the server finalizes the signature. With an
    /// eSignature URL the signer first authenticates for the workstep with the same certificate.
    /// </summary>
    public class DigitalSignatureHandler
    {
        private const string Provider = "Certificate";

        private readonly string workstepId;
        private readonly string thumbprint;
        private readonly string url;
        private readonly string eSigUrl;
        private readonly string language;

        public DigitalSignatureHandler(string workstepId, string thumbprint, string url, string eSigUrl, string language)
        {
            this.workstepId = workstepId;
            this.thumbprint = thumbprint;
            this.url = url;
            this.eSigUrl = eSigUrl;
            this.language = language;
        }

        private X509Certificate2 Certificate
        {
            get
            {
                X509Certificate2 certificate = DriverUtil.StoreCertificates().FirstOrDefault(x => string.Equals(x.Thumbprint, thumbprint, StringComparison.OrdinalIgnoreCase));
                if (certificate == null || !certificate.HasPrivateKey)
                {
                    throw new TeldaBexException(1, "ERROR: Certificate not found!");
                }
                return certificate;
            }
        }

        /// <summary>
        /// The image of the signature as a base64 PNG: who signed, with the date.
        /// </summary>
        public string GetSignatureImage()
        {
            X509Certificate2 certificate = Certificate;
            using (var bitmap = new Bitmap(400, 120))
            using (var graphics = Graphics.FromImage(bitmap))
            using (var small = new Font(FontFamily.GenericSansSerif, 11))
            using (var large = new Font(FontFamily.GenericSansSerif, 16, FontStyle.Bold))
            using (var stream = new MemoryStream())
            {
                graphics.Clear(Color.Transparent);
                graphics.DrawString(Translations.Get("signedBy", language), small, Brushes.Black, 5, 5);
                graphics.DrawString(certificate.GetNameInfo(X509NameType.SimpleName, false), large, Brushes.Black, 5, 35);
                graphics.DrawString(Translations.Get("date", language) + ": " + DateTime.Now.ToString("yyyy-MM-dd HH:mm"), small, Brushes.Black, 5, 85);
                bitmap.Save(stream, ImageFormat.Png);
                return Convert.ToBase64String(stream.ToArray());
            }
        }

        /// <summary>
        /// Builds the chain of the certificate with online revocation checking of the certificate.
        /// </summary>
        public CertificateResult CheckCertificate()
        {
            using (var chain = new X509Chain())
            {
                chain.ChainPolicy.RevocationMode = X509RevocationMode.Online;
                chain.ChainPolicy.RevocationFlag = X509RevocationFlag.EndCertificateOnly;
                chain.Build(Certificate);
                X509ChainStatusFlags flags = chain.ChainStatus.Aggregate(X509ChainStatusFlags.NoError, (all, x) => all | x.Status);
                return new CertificateResult
                {
                    Revoked = flags.HasFlag(X509ChainStatusFlags.Revoked),
                    CrlChecked = flags.HasFlag(X509ChainStatusFlags.Revoked) || (flags & (X509ChainStatusFlags.RevocationStatusUnknown | X509ChainStatusFlags.OfflineRevocation)) == 0
                };
            }
        }

        public void Sign()
        {
            X509Certificate2 certificate = Certificate;
            string signingCert = Convert.ToBase64String(certificate.RawData);
            if (eSigUrl != null)
            {
                byte[] challenge = SspConnection.Base64(SspConnection.Call(eSigUrl, client => client.PrepareAuthentication_v1(workstepId, Provider,
                    new XElement("prepareAuthentication", new XElement("signingCert", signingCert)).ToString(), SspConnection.TransactionInformation)), "challenge");
                string authentication = new XElement("AuthenticationMethodWithSignatureHashInformation",
                    new XElement("signature", new XAttribute("hashAlgorithm", "Sha256"), Convert.ToBase64String(SignHash(certificate, SHA256.Create().ComputeHash(challenge))))).ToString();
                SspConnection.Call(eSigUrl, client => client.AuthenticateForWorkstep_v1(workstepId, Provider, authentication, SspConnection.TransactionInformation));
            }
            byte[] documentHash = SspConnection.Base64(SspConnection.Call(url, client => client.PrepareSignWorkstepDocument_v2(workstepId,
                new XElement("signature", new XElement("signingCert", signingCert), new XElement("sigHashAlgorithm", "Sha256")).ToString(), SspConnection.TransactionInformation)), "documentHash");
            string signature = new XElement("signature", new XElement("signingCert", signingCert),
                new XElement("signatureValue", Convert.ToBase64String(SignHash(certificate, documentHash)))).ToString();
            SspConnection.Call(url, client => client.FinalizeSignWorkstepDocument_v2(workstepId, signature, SspConnection.TransactionInformation));
        }

        private static byte[] SignHash(X509Certificate2 certificate, byte[] hash)
        {
            // not disposed: on Mono the key is the certificate's own, used again for the next hash
            return certificate.GetRSAPrivateKey().SignHash(hash, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
        }
    }
}
