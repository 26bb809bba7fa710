using System.IO;
using System.Linq;
using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using quateza.Sdk.Crypto.Utilities.Digests;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Crypto.Signers;
using Org.BouncyCastle.Math;

namespace quateza.Sdk.Crypto.Utilities.AsymmetricSigners
{
    /// <summary>
    /// EcdsaSignatureValues. Encapsulates the r and s values.
    /// </summary>
    public class EcdsaSignatureValues
    {
        private byte[] _r;
        private byte[] _s;

        /// <summary>
        /// Constructor from the values for r and s
        /// </summary>
        /// <param name="r">The r value.</param>
        /// <param name="s">The s value.</param>
        public EcdsaSignatureValues(byte[] r, byte[] s)
        {
            this.SignatureR = r;
            this.SignatureS = s;
        }

        /// <summary>
        /// Constructor from the signature-bytes
        /// </summary>
        /// <param name="rs">Concatenated bytes of r + s.</param>
        public EcdsaSignatureValues(byte[] rs)
        {
            // An empty or odd-length input is rejected, because r and s must each take exactly
            // half of the bytes. For example, 64 bytes give a 32-byte r and a 32-byte s.
            if (rs == null || rs.Length == 0 || (rs.Length % 2) != 0)
            {
                ///invalid important parameter
                throw new System.ArgumentException(ResourceStrings.GetString(-68613478));
            }
            System.IO.MemoryStream stream = new System.IO.MemoryStream(rs);
            int rs_half_len = rs.Length / 2; // R len is half of rs-len
            byte[] r = new byte[rs_half_len];
            byte[] s = new byte[rs_half_len];
            // Reading from a MemoryStream returns every requested byte, so r gets the first half
            // and s the second half.
            stream.Read(r, 0, rs_half_len);
            stream.Read(s, 0, rs_half_len);
            this.SignatureR = r;
            this.SignatureS = s;
        }

        /// <summary>
        /// The value for r.
        /// </summary>
        public byte[] SignatureR 
        { 
            get { return this._r; }
            set { this._r = value; } 
        }

        /// <summary>
        /// The value for s.
        /// </summary>
        public byte[] SignatureS 
        { 
            get { return this._s; } 
            set { this._s = value; } 
        }
    }


    /// <summary>
    /// EcdsaSigner. Class for signing with the private key or verifying with the public key.
    /// </summary>
    public class EcdsaSigner : AsymmetricSigner
    {
        public EcdsaSigner(X509Certificate2 certificate) : base(certificate)
        {
        }

        #region public methods
        /// <summary>
        /// Calculates how large the signature might become in bytes.
        /// </summary>
        /// <returns>The calculated size in bytes.</returns>
        public override int GetSignatureSize()
        {
            // The curve's FieldSize is in bits; rounded up to bytes and doubled, it covers one
            // field-sized r and one field-sized s.
            return (((ECPublicKeyParameters)Certificate.GetPublicKey()).Parameters.Curve.FieldSize + 7) / 8 * 2;
        }

        /// <summary>
        /// Signs the given data.
        /// </summary>
        /// <param name="dataToSign">The data to sign.</param>
        /// <param name="sigAlg">The signature algorithm identifier.</param>
        /// <returns>The signature.</returns>
        public byte[] SignData(byte[] dataToSign, SignatureAlgorithmIdentifier.SignatureAlgorithm sigAlg)
        {
            try
            {
                // Hashing happens inside the try, so a CryptographicException raised while hashing
                // also sends the call to the operating-system signer.
                byte[] hash = this.GetHash(sigAlg, dataToSign);
                return this.SignHashWithBouncyCastle(hash);
            }
            catch (System.Security.Cryptography.CryptographicException exc)
            {
                SdkLogging.Log(ResourceStrings.GetString(-68613427), exc);
                // This fallback hashes the raw data itself, using the .NET name that matches
                // sigAlg. Other exception types are not caught here and reach the caller.
                return MsCertificate.GetECDsaPrivateKey().SignData(dataToSign, this.GetHashAlgorithmName(sigAlg));
            }
        }

        /// <summary>
        /// Directly signs the given hash.
        /// </summary>
        /// <param name="hash">The hash to sign.</param>
        /// <returns>The signature.</returns>
        public byte[] SignDataByHash(byte[] hash)
        {
            try
            {
                return this.SignHashWithBouncyCastle(hash);
            }
            catch (System.Security.Cryptography.CryptographicException exc)
            {
                SdkLogging.Log(ResourceStrings.GetString(-68613427), exc);
                // The platform signer receives the hash unchanged. Only a CryptographicException
                // leads here.
                return MsCertificate.GetECDsaPrivateKey().SignHash(hash);
            }
        }

        private byte[] SignHashWithBouncyCastle(byte[] dataToSign)
        {
            AsymmetricCipherKeyPair keyPair;
            // The private key is exported with its private parameters on every call and converted
            // into a BouncyCastle key pair. Nothing is cached between calls.
            keyPair = Utilities.GetECDsaKeyPair(MsCertificate.GetECDsaPrivateKey().ExportParameters(true));

            // create signer instance and sign
            ECDsaSigner signer = new ECDsaSigner();
            signer.Init(true, keyPair.Private);
            // GenerateSignature returns r then s. Each is turned into unsigned big-endian bytes,
            // left-padded with zeros to the field byte size, so both parts have the same length.
            int partLen = (((ECPrivateKeyParameters)keyPair.Private).Parameters.Curve.FieldSize + 7) / 8;
            System.Collections.Generic.List<byte[]> list = signer.GenerateSignature(dataToSign).Select(x => Org.BouncyCastle.Utilities.BigIntegers.AsUnsignedByteArray(partLen, x)).ToList();

            // write to memory stream
            using (MemoryStream ms = new MemoryStream(list.Sum(x => x.Length)))
            {
                // The signature is r's bytes followed directly by s's bytes, in that order, with
                // no length prefix or separator between them.
                foreach (byte[] ba in list)
                {
                    ms.Write(ba, 0, ba.Length);
                }

                return ms.ToArray();
            }
        }

        #region Signature Verification

        /// <summary>
        /// Verifies the data and the signature.
        /// </summary>
        /// <param name="dataToVerify">The data to verify.</param>
        /// <param name="signature">The signature to verify.</param>
        /// <param name="sigAlg">The signature algorithm identifier.</param>
        /// <returns>True if the signature is valid, false otherwise.</returns>
        public bool VerifyData(byte[] dataToVerify, EcdsaSignatureValues signature, SignatureAlgorithmIdentifier.SignatureAlgorithm sigAlg)
        {
            byte[] hash = this.GetHash(sigAlg, dataToVerify);
            return this.VerifyHash(hash, signature);
        }

        /// <summary>
        /// Directly verifies the hash and the signature.
        /// </summary>
        /// <param name="hashToVerify">The hash to verify.</param>
        /// <param name="signature">The signature to verify.</param>
        /// <returns>True if the signature is valid, false otherwise.</returns>
        public bool VerifyHash(byte[] hashToVerify, EcdsaSignatureValues signature)
        {
            // The sign argument 1 reads the bytes as an unsigned big-endian magnitude, so a
            // leading high bit does not make r or s negative.
            BigInteger r = new BigInteger(1, signature.SignatureR);
            BigInteger s = new BigInteger(1, signature.SignatureS);

            // This cast sits outside the try, so a certificate whose public key is not an EC key
            // throws an exception instead of returning false.
            var key = (ECPublicKeyParameters)Certificate.GetPublicKey();

            try
            {
                ECDsaSigner signer = new ECDsaSigner();
                signer.Init(false, key);
                return signer.VerifySignature(hashToVerify, r, s);
            }
            catch (System.Exception)
            {
                return false;
            }
        }

        #endregion

        #endregion

        #region protected methods

        /// <summary>
        /// Gets the correct hash instance for the given signature algorithm (like SHA1 for ECDSA-SHA1, SHA256 for ECDSA-SHA256).
        /// </summary>
        /// <param name="sigAlg">The signature algo identifier.</param>
        /// <returns>The correct hash instance.</returns>
        protected virtual byte[] GetHash(SignatureAlgorithmIdentifier.SignatureAlgorithm sigAlg, byte[] data)
        {
            // A new Digest instance is created on every call, so no hashing state is shared
            // between calls.
            Digest hashAlg = this.GetHashAlgorithm(sigAlg);

            return hashAlg.ComputeHash(data);
        }

        /// <summary>
        /// Gets the correct hash algorithm for the given signature algorithm (like SHA1 for ECDSA-SHA1, SHA256 for ECDSA-SHA256).
        /// </summary>
        /// <param name="sigAlg">The signature algo identifier.</param>
        /// <returns>The correct hash algo.</returns>
        protected virtual Digest GetHashAlgorithm(SignatureAlgorithmIdentifier.SignatureAlgorithm sigAlg)
        {
            switch (sigAlg)
            {
                case SignatureAlgorithmIdentifier.SignatureAlgorithm.EcdsaWithSha1:
                    return new Digest(Digest.DigestAlgorithms.Sha1);
                case SignatureAlgorithmIdentifier.SignatureAlgorithm.EcdsaWithSha256:
                    return new Digest(Digest.DigestAlgorithms.Sha256);
                case SignatureAlgorithmIdentifier.SignatureAlgorithm.EcdsaWithSha384:
                    return new Digest(Digest.DigestAlgorithms.Sha384);
                case SignatureAlgorithmIdentifier.SignatureAlgorithm.EcdsaWithSha512:
                    return new Digest(Digest.DigestAlgorithms.Sha512);
                default:
                    // An unsupported algorithm throws an ArgumentException here before any signing
                    // or verifying starts.
                    throw new System.ArgumentException(ResourceStrings.GetString(-68613615) + sigAlg.ToString());
            }
        }

        /// <summary>
        /// This must map each algorithm to the same digest as GetHashAlgorithm, so that the
        /// fallback signs the same hash that BouncyCastle would have signed.
        /// </summary>
        private HashAlgorithmName GetHashAlgorithmName(SignatureAlgorithmIdentifier.SignatureAlgorithm sigAlg)
        {
            switch (sigAlg)
            {
                case SignatureAlgorithmIdentifier.SignatureAlgorithm.EcdsaWithSha1:
                    return HashAlgorithmName.SHA1;
                case SignatureAlgorithmIdentifier.SignatureAlgorithm.EcdsaWithSha256:
                    return HashAlgorithmName.SHA256;
                case SignatureAlgorithmIdentifier.SignatureAlgorithm.EcdsaWithSha384:
                    return HashAlgorithmName.SHA384;
                case SignatureAlgorithmIdentifier.SignatureAlgorithm.EcdsaWithSha512:
                    return HashAlgorithmName.SHA512;
                default:
                    // Not reached from SignData for an unsupported algorithm, because GetHash has
                    // already thrown by then.
                    throw new System.ArgumentOutOfRangeException(ResourceStrings.GetString(-68613573), sigAlg, ResourceStrings.GetString(-68613562));
            }
        }

        #endregion
    }
}
