using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using quateza.Sdk.Biometric.Signature.Types.Binding;
using quateza.Sdk.Crypto.Utilities.Digests;
using quateza.Sdk.Signing.SignedResponse;
using quateza.Sdk.Signing.SignedResponse.BankId;
using quateza.Sdk.Signing.SignedResponse.BiometricServer;
using quateza.Sdk.Signing.SignedResponse.BiometricServer.Results;
using quateza.Sdk.Signing.SignedResponse.IdentityServer;
using Xunit;

namespace quateza.Sdk.Signing.Tests
{
    public class XmlTests
    {
        private static readonly byte[] Data = Encoding.UTF8.GetBytes("bound document");
        private static TestPki Pki => TestPki.Instance;

        [Fact]
        public void XmlIsSignedVerifiedAndUnsigned()
        {
            var xml = XmlDSig.LoadXmlFromString("<order><item>1</item></order>");
            XmlDSig.Sign(xml, Pki.Signer, XmlDSig.Digests.Sha256, XmlDSig.Digests.Sha256);

            Assert.True(XmlDSig.VerifyWithSignatureContainedCertificates(Encoding.UTF8.GetBytes(xml.OuterXml)).Valid);
            var prepared = XmlDSig.VerifyPrepare(xml);
            prepared.Signatures[0].Certificate = Pki.Signer;
            Assert.True(XmlDSig.VerifyFinish(xml, prepared).Valid);
            Assert.Throws<ApplicationException>(() => XmlDSig.Sign(xml, Pki.Signer, XmlDSig.Digests.Sha1, XmlDSig.Digests.Sha1));

            xml.DocumentElement.FirstChild.InnerText = "2";
            Assert.False(XmlDSig.VerifyWithSignatureContainedCertificates(xml).Valid);
            XmlDSig.RemoveSignature(xml);
            Assert.False(XmlDSig.VerifyPrepare(xml).Signed);
        }

        [Fact]
        public void EachSignatureOfADocumentReadsItsOwnCertificate()
        {
            var xml = XmlDSig.LoadXmlFromString("<order><item>1</item></order>");
            XmlDSig.Sign(xml, Pki.Signer, XmlDSig.Digests.Sha256, XmlDSig.Digests.Sha256);
            var second = XmlDSig.LoadXmlFromString("<item>2</item>");
            XmlDSig.Sign(second, Pki.SecondSigner, XmlDSig.Digests.Sha1, XmlDSig.Digests.Sha1);
            xml.DocumentElement.AppendChild(xml.ImportNode(second.DocumentElement.LastChild, true));

            var signatures = XmlDSig.VerifyPrepare(xml).Signatures;

            Assert.Equal(Pki.Signer, signatures[0].ReadCertificateFromSignatureNode());
            Assert.Equal(Pki.SecondSigner, signatures[1].ReadCertificateFromSignatureNode());
            Assert.Equal(XmlDSig.SignSha1, signatures[1].SignatureMethod);
        }

        [Fact]
        public void BiometricServerResponsesAreSignedParsedAndVerified()
        {
            var response = new BiometricServerResponse("bioserver", new DateTime(2024, 1, 2, 3, 4, 5, DateTimeKind.Utc), "audit-1",
                new BiometricServerResponse.RequestInformation { Operation = "Verify", UserID = "user-1", ProfileID = "profile-1", ProfileName = "Profile 1" },
                new BiometricServerResponse.VerifyResultInfo { verifyResult = VerifyResult.VerifyResultEnum.VerifyNoMatch, score = 12 },
                new BiometricServerResponse.BioData
                {
                    BioDataHash = SHA256.Create().ComputeHash(Data), HashAlgOid = Digest.Sha256, EncryptedData = Data,
                    SymEncrAlgName = "AES", SymEncrBlockMode = "CBC", SymEncrPadding = "PKCS7", SymEncrKeyLength = 256, SymEncrIVLength = 128,
                    AsymEncryptionInformation = new List<BiometricServerResponse.BioData.AsymEncryptionInfo>
                    {
                        new BiometricServerResponse.BioData.AsymEncryptionInfo { EncryptedSessionKey = new byte[] { 1, 2 }, AsymPaddingMode = "OAEP", EncryptionCertificate = Pki.Ca }
                    }
                });

            XmlDocument signed = SignedResponseBuilder<BiometricServerResponse>.CreateFromContent(response, Pki.Signer, XmlDSig.Digests.Sha256);
            var verified = SignedResponseBuilder<BiometricServerResponse>.Verify(signed.OuterXml);

            Assert.Equal("audit-1", verified.Key.AuditLogRequestID);
            Assert.Equal(response.Time, verified.Key.Time);
            Assert.True(response.Request.Equals(verified.Key.Request));
            Assert.True(response.Result.Equals(verified.Key.Result));
            Assert.True(response.EncryptedBiometricDataV1.Equals(verified.Key.EncryptedBiometricDataV1));
            Assert.Equal(Pki.Signer, verified.Value.ReadCertificateFromSignatureNode());
            Assert.Equal(XmlDSig.SignSha256, verified.Value.SignatureMethod);

            signed.DocumentElement["AuditLogRequestID"].InnerText = "audit-2";
            Assert.Throws<System.Security.VerificationException>(() => SignedResponseBuilder<BiometricServerResponse>.Verify(signed));
            Assert.Equal("audit-2", SignedResponseBuilder<BiometricServerResponse>.ParseContent(signed.OuterXml).AuditLogRequestID);
        }

        [Fact]
        public void BankIdAndIdentityServerResponsesCarryTheirBinding()
        {
            string binding = Convert.ToBase64String(Encoding.UTF8.GetBytes(new TransactionBinding { TransactionIdentifier = "tx-1" }.ToXmlDocument().OuterXml));
            var bankId = SignedResponseBuilder<BankIdResponse>.ParseContent("<BankIdResponse><BindingData>" + binding + "</BindingData></BankIdResponse>");
            Assert.Equal("tx-1", ((TransactionBinding)bankId.Binding).TransactionIdentifier);

            var identity = new IdentityServerResponse { ServerName = "ids", TimeInUtc = DateTime.UtcNow, TransactionId = "tx-2", Binding = HashBinding.FromData(Data, Digest.DigestAlgorithms.Sha256) };
            var parsed = SignedResponseBuilder<IdentityServerResponse>.Verify(SignedResponseBuilder<IdentityServerResponse>.CreateFromContent(identity, Pki.Signer, XmlDSig.Digests.Sha256)).Key;
            Assert.Equal("tx-2", parsed.TransactionId);
            Assert.Equal(((HashBinding)identity.Binding).Hash, ((HashBinding)parsed.Binding).Hash);
        }

        [Theory]
        [InlineData("hash")]
        [InlineData("transaction")]
        [InlineData("multi")]
        public void BindingsGoToXmlAndBack(string kind)
        {
            var hash = HashBinding.FromData(Data, Digest.DigestAlgorithms.Sha256, 2, 5);
            IBinding binding = kind == "hash" ? hash
                : kind == "transaction" ? (IBinding)new TransactionBinding { TransactionIdentifier = "tx-3" }
                : new MultiBinding { Bindings = { hash, HashBinding.FromData(Data, Digest.DigestAlgorithms.Sha1) } };

            IBinding parsed = BindingParser.LoadFromXml(binding.ToXmlDocument().DocumentElement);

            Assert.Equal(binding.ToXmlDocument().OuterXml, parsed.ToXmlDocument().OuterXml);
            Assert.Equal(binding.GetType(), parsed.GetType());
        }

        [Fact]
        public void BindingRangesAndRootsAreChecked()
        {
            Assert.Throws<ArgumentOutOfRangeException>(() => HashBinding.FromData(Data, Digest.DigestAlgorithms.Sha256, 10, Data.Length));
            Assert.Throws<NotSupportedException>(() => BindingParser.LoadFromXml(XmlDSig.LoadXmlFromString("<Other/>").DocumentElement));
            var alternative = HashBinding.FromXmlAlternativeFormat(XmlDSig.LoadXmlFromString(
                "<GetDocumentBinding><DigestValueBase64Binary>AQI=</DigestValueBase64Binary><DigestMethodAlgorithm>SHA256</DigestMethodAlgorithm><Offset>0</Offset><Length>2</Length></GetDocumentBinding>").DocumentElement);
            Assert.Equal(new byte[] { 1, 2 }, alternative.Hash);
        }
    }
}
