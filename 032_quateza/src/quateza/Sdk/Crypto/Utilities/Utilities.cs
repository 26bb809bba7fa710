/*
 * Bridges .NET key and certificate types to BouncyCastle key objects, and builds a PKCS#10
 * certificate request from a new RSA key. The RSA, DSA and EC converters each read .NET parameter
 * byte arrays into BouncyCastle big integers and wrap them as key parameters or public/private
 * pairs. The request builder uses the RSA pair converter to sign the request.
 */
using System;
using System.Security.Cryptography;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.Pkcs;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Asn1.X9;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.X509;
using System.Security.Cryptography.X509Certificates;

namespace quateza.Sdk.Crypto.Utilities
{
    public class Utilities
    {
        /// <summary>
        /// Creates a 2048-bit RSA key and hands its full private parameters back through rsaParams.
        /// It then builds a request for subject, signed with SHA1withRSA, and returns its DER
        /// encoding as Base64. Any failure along the way is rethrown as a BouncyCastle
        /// CryptoException that wraps the original exception.
        /// </summary>
        public static string GeneratePkcs10Request(string subject, out RSAParameters rsaParams)
        {
            try
            {
                // The false argument keeps the subject's components in the order they are written.
                var x509Name = new X509Name(false, subject);

                var csp = new RSACryptoServiceProvider(2048);

                rsaParams = csp.ExportParameters(true);

                // The parameters were already exported, so clearing the provider here does not
                // lose the key that is used to sign below.
                csp.Clear();

                var keyPair = Utilities.GetRsaKeyPair(rsaParams);

                var pkcs10 = new Pkcs10CertificationRequest("SHA1WITHRSA", x509Name, keyPair.Public, null, keyPair.Private);
                return Convert.ToBase64String(pkcs10.GetEncoded());
            }
            catch (Exception ex)
            {
                throw new Org.BouncyCastle.Crypto.CryptoException("error generating pkcs10 request", ex);
            }
        }

        /// <summary>
        /// Converts native .NET DSA key parameters to the
        /// crypto AsymmetricCipherKeyPair object.
        /// </summary>
        /// <param name="dp">Native .NET DSA key to recast</param>
        /// <returns>An AsymmetricCipherKeyPair object</returns>
        public static AsymmetricCipherKeyPair GetDsaKeyPair(DSAParameters dp)
        {
            DsaPrivateKeyParameters piv;
            // The seed and counter are optional in .NET DSA parameters, so validation data is only
            // attached when a seed exists.
            DsaValidationParameters vp = dp.Seed != null ? new DsaValidationParameters(dp.Seed, dp.Counter) : null;
            // The sign argument 1 reads each array as an unsigned big-endian magnitude, so a
            // leading byte with its high bit set still gives a positive number.
            DsaParameters p = new DsaParameters(new BigInteger(1, dp.P), new BigInteger(1, dp.Q), new BigInteger(1, dp.G), vp);
            DsaPublicKeyParameters puk = new DsaPublicKeyParameters(new BigInteger(1, dp.Y), p);
            piv = new DsaPrivateKeyParameters(new BigInteger(1, dp.X), p);
            AsymmetricCipherKeyPair cipherPair = new AsymmetricCipherKeyPair(puk, piv);
            return cipherPair;
        }

        public static AsymmetricCipherKeyPair GetRsaKeyPair(X509Certificate2 exportableMsCert)
        {
            var rsaCsp = new RSACryptoServiceProvider();
            // Copies the private key into a fresh provider through its XML form, so that full
            // parameters can be exported from it.
            rsaCsp.FromXmlString(exportableMsCert.PrivateKey.ToXmlString(true));
            return GetRsaKeyPair(rsaCsp.ExportParameters(true));
        }

        public static AsymmetricCipherKeyPair GetRsaKeyPair(RSAParameters rp)
        {
            AsymmetricKeyParameter pubkeyparam = GetRsaPublicKey(rp);
            AsymmetricKeyParameter privkeyparam = GetRsaPrivateKey(rp);
            AsymmetricCipherKeyPair keypair = new AsymmetricCipherKeyPair(pubkeyparam, privkeyparam);
            return keypair;
        }

        public static RSAParameters GetRsaParametersFromCertificate(X509Certificate2 certificate, bool includePrivateParameters)
        {
            var rsaCsp = new RSACryptoServiceProvider();
            // With a private key present, the flag decides whether private parts are copied.
            // Without one, only the public key is loaded, so asking for private parameters then
            // fails at the export below.
            if (certificate.HasPrivateKey)
            {
                rsaCsp.FromXmlString(certificate.PrivateKey.ToXmlString(includePrivateParameters));
            }
            else
            {
                rsaCsp.FromXmlString(certificate.PublicKey.Key.ToXmlString(false));
            }

            return rsaCsp.ExportParameters(includePrivateParameters);
        }

        public static AsymmetricKeyParameter GetRsaPrivateKey(RSAParameters rp)
        {
            // All eight CRT components must be present. A key that holds only a modulus and
            // exponent is rejected with ArgumentException.
            if (rp.Modulus != null &&
                rp.Exponent != null &&
                rp.D != null &&
                rp.P != null &&
                rp.Q != null &&
                rp.DP != null &&
                rp.DQ != null &&
                rp.InverseQ != null)
            {
                return new RsaPrivateCrtKeyParameters(
                    new BigInteger(1, rp.Modulus),
                    new BigInteger(1, rp.Exponent),
                    new BigInteger(1, rp.D),
                    new BigInteger(1, rp.P),
                    new BigInteger(1, rp.Q),
                    new BigInteger(1, rp.DP),
                    new BigInteger(1, rp.DQ),
                    new BigInteger(1, rp.InverseQ)
                );
            }
            throw new ArgumentException("Invalid RSA Private Key.");
        }
        public static AsymmetricKeyParameter GetRsaPublicKey(RSAParameters rp)
        {
            if (rp.Modulus != null && rp.Exponent != null)
            {
                var modulus = new BigInteger(1, rp.Modulus);
                var exponent = new BigInteger(1, rp.Exponent);
                // The false flag marks these parameters as a public key.
                return new RsaKeyParameters(false, modulus, exponent);
            }
            throw new ArgumentException("Invalid RSA Private Key.");
        }

        public static AsymmetricCipherKeyPair GetECDsaKeyPair(ECParameters ep)
        {
            AsymmetricKeyParameter pubkeyparam = GetECDsaPublicKey(ep);
            AsymmetricKeyParameter privkeyparam = GetECDsaPrivateKey(ep);
            AsymmetricCipherKeyPair keypair = new AsymmetricCipherKeyPair(pubkeyparam, privkeyparam);
            return keypair;
        }

        public static AsymmetricKeyParameter GetECDsaPrivateKey(ECParameters ep)
        {
            // Only the curve and the scalar D are needed for the private key. Q is not read here.
            var dp = new ECDomainParameters(GetNamedCurve(ep.Curve.Oid));
            return new ECPrivateKeyParameters(new BigInteger(1, ep.D), dp);
        }

        public static AsymmetricKeyParameter GetECDsaPublicKey(ECParameters ep)
        {
            var dp = new ECDomainParameters(GetNamedCurve(ep.Curve.Oid));
            // Builds the public point from its affine X and Y coordinates on the named curve.
            return new ECPublicKeyParameters(dp.Curve.CreatePoint(new BigInteger(1, ep.Q.X), new BigInteger(1, ep.Q.Y)), dp);
        }

        private static X9ECParameters GetNamedCurve(Oid oid)
        {
            // Looks the curve up by its OID first. If the OID is null or not in the table, the
            // lookup falls back to the curve's friendly name.
            X9ECParameters x9 = oid.Value != null ? ECNamedCurveTable.GetByOid(new DerObjectIdentifier(oid.Value)) : null;
            return x9 ?? ECNamedCurveTable.GetByName(oid.FriendlyName);
        }
    }
}
