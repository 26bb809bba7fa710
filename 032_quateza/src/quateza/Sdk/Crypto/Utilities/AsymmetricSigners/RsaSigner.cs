/*
 * Produces and checks PKCS#1 v1.5 RSA signatures for the certificate given to the base class, or
 * for a caller-supplied RSACryptoServiceProvider, using BouncyCastle. Each public method maps the
 * algorithm enum to a BouncyCastle digest, gets a key, and hands off to a private worker. Signing
 * exports the private key from the certificate; if that export throws CryptographicException, it
 * signs through the .NET RSA object instead. The ByHash variants take a ready-made hash, wrap it
 * in a DER DigestInfo and apply raw PKCS#1 padding. Verification returns false rather than
 * throwing on any failure.
 */
using Org.BouncyCastle.Crypto;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Org.BouncyCastle.Crypto.Digests;
using Org.BouncyCastle.Crypto.Encodings;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Crypto.Signers;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.X509;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.Math;
using DigestAlgorithmIdentifier = quateza.Sdk.Crypto.Utilities.Digests.Digest.DigestAlgorithms;


namespace quateza.Sdk.Crypto.Utilities.AsymmetricSigners
{
    public class RsaSigner : AsymmetricSigner
    {
        public RsaSigner(X509Certificate2 certificate) : base(certificate)
        {
        }

        /// <summary>
        /// Returns the modulus length in bits, not bytes, so a 2048-bit key gives 2048.
        /// </summary>
        public override int GetSignatureSize() => 
            ((RsaKeyParameters)Certificate.GetPublicKey()).Modulus.BitLength;

        public byte[] SignData(byte[] dataToSign, SignatureAlgorithmIdentifier.SignatureAlgorithm sigAlg)
        {
            AsymmetricCipherKeyPair asymmetricKeyPair;
            IDigest hashAlg = GetHashAlgorithm(sigAlg);
            // GetRSAPrivateKey returns null when the certificate has no RSA private key; a null
            // key makes GetRsaKeyPair throw ArgumentException, which the catch below does not
            // handle.
            RSA msCertRSAPrivKey = MsCertificate.GetRSAPrivateKey();
            try
            {
                // Picks the AsymmetricAlgorithm overload, which exports the private parameters;
                // that export is what can throw here.
                asymmetricKeyPair = GetRsaKeyPair(msCertRSAPrivKey);
            }
            catch (CryptographicException ce)
            {
                SdkLogging.Log("Failed to get the Cert data, trying another method to extract the Asymmetric key", ce);

                // The fallback signs inside the .NET key object, so the key never has to leave it;
                // both paths give PKCS#1 v1.5 signatures.
                return SignWithRsaParameters(msCertRSAPrivKey, dataToSign, sigAlg);
            }

            return SignHash(dataToSign, hashAlg, asymmetricKeyPair.Private);
        }

        public byte[] SignData(byte[] dataToSign, SignatureAlgorithmIdentifier.SignatureAlgorithm sigAlg, System.Security.Cryptography.RSACryptoServiceProvider key)
        {
            IDigest hashAlg = GetHashAlgorithm(sigAlg);
            // The static type RSACryptoServiceProvider selects the XML round-trip overload of
            // GetRsaKeyPair rather than the AsymmetricAlgorithm one.
            AsymmetricKeyParameter privateKey = GetRsaKeyPair(key).Private;
            return SignHash(dataToSign, hashAlg, privateKey);
        }

        public byte[] SignDataByHash(byte[] dataHash, SignatureAlgorithmIdentifier.SignatureAlgorithm sigAlg)
        {
            // Turns the signature enum into a digest enum, so both enum forms reach the same
            // signing path.
            return SignDataByHash(dataHash, GetHashAlgName(sigAlg));
        }

        public byte[] SignDataByHash(byte[] dataHash, DigestAlgorithmIdentifier digestAlgorithm)
        {
            AsymmetricCipherKeyPair asymmetricKeyPair;
            IDigest hashAlg = GetHashAlgorithm(digestAlgorithm);
            RSA msCertRSAPrivKey = MsCertificate.GetRSAPrivateKey();
            try
            {
                asymmetricKeyPair = GetRsaKeyPair(msCertRSAPrivKey);
            }
            catch (CryptographicException ce)
            {
                SdkLogging.Log("Failed to get the Cert data, trying another method to extract the Asymmetric key", ce);
                // The fallback uses RSA.SignHash, which takes the hash as given, matching the
                // BouncyCastle path that also does not rehash.
                return SignDataByHashWithRsaParameters(msCertRSAPrivKey, dataHash, digestAlgorithm);
            }

            return SignDataByHash(dataHash, hashAlg, asymmetricKeyPair.Private);
        }

        public byte[] SignDataByHash(
            byte[] dataHash,
            SignatureAlgorithmIdentifier.SignatureAlgorithm sigAlg, 
            System.Security.Cryptography.RSACryptoServiceProvider key)
        {
            return SignDataByHash(dataHash, GetHashAlgName(sigAlg), key);
        }

        public byte[] SignDataByHash(
            byte[] dataHash, 
            DigestAlgorithmIdentifier digestAlg, 
            System.Security.Cryptography.RSACryptoServiceProvider key)
        {
            // This overload gets its digest from DigestComputer; the sibling without a key uses
            // GetHashAlgorithm.
            IDigest hashAlg = (new DigestComputer(digestAlg)).GetDigest();
            AsymmetricKeyParameter privateKey = GetRsaKeyPair(key).Private;
            return SignDataByHash(dataHash, hashAlg, privateKey);
        }


        public bool VerifyData(byte[] dataToVerify, byte[] signature, SignatureAlgorithmIdentifier.SignatureAlgorithm sigAlg)
        {
            IDigest hashAlg = GetHashAlgorithm(sigAlg);
            RsaKeyParameters publicKey = (RsaKeyParameters)Certificate.GetPublicKey();
            // dataToVerify is the raw message; VerifyHash hashes it itself.
            return VerifyHash(dataToVerify, signature, hashAlg, publicKey);
        }

        public bool VerifyData(
            byte[] dataToVerify, 
            byte[] signature, 
            SignatureAlgorithmIdentifier.SignatureAlgorithm sigAlg, 
            System.Security.Cryptography.RSACryptoServiceProvider key)
        {
            IDigest hashAlg = GetHashAlgorithm(sigAlg);
            RsaKeyParameters publicKey = (RsaKeyParameters)GetPublicKeyFromCryptoServiceProvider(key);
            return VerifyHash(dataToVerify, signature, hashAlg, publicKey);
        }

        public bool VerifyDataByHash(
            byte[] dataHash,
            byte[] signature, 
            SignatureAlgorithmIdentifier.SignatureAlgorithm sigAlg)
        {
            IDigest hashAlg = GetHashAlgorithm(sigAlg);
            RsaKeyParameters publicKey = (RsaKeyParameters)Certificate.GetPublicKey();
            return VerifyDataByHash(dataHash, signature, hashAlg, publicKey);
        }

        public bool VerifyDataByHash(byte[] dataHash, byte[] signature, DigestAlgorithmIdentifier digestAlg)
        {
            IDigest hashAlg = (new DigestComputer(digestAlg)).GetDigest();
            RsaKeyParameters publicKey = (RsaKeyParameters)Certificate.GetPublicKey();
            return VerifyDataByHash(dataHash, signature, hashAlg, publicKey);
        }

        public bool VerifyDataByHash(
            byte[] dataHash,
            byte[] signature, 
            SignatureAlgorithmIdentifier.SignatureAlgorithm sigAlg, 
            System.Security.Cryptography.RSACryptoServiceProvider key)
        {
            IDigest hashAlg = GetHashAlgorithm(sigAlg);
            RsaKeyParameters publicKey = (RsaKeyParameters)GetPublicKeyFromCryptoServiceProvider(key);
            return VerifyDataByHash(dataHash, signature, hashAlg, publicKey);
        }


        /// <summary>
        /// Unknown values throw ArgumentException. RsaWithSha1_160 and RsaWithSha1 both give SHA-1.
        /// The method is virtual, so subclasses can change the mapping.
        /// </summary>
        protected virtual IDigest GetHashAlgorithm(SignatureAlgorithmIdentifier.SignatureAlgorithm sigAlg) =>
            sigAlg switch
            {
                SignatureAlgorithmIdentifier.SignatureAlgorithm.RsaWithMd5 => new MD5Digest(),
                SignatureAlgorithmIdentifier.SignatureAlgorithm.RsaWithSha1 => new Sha1Digest(),
                SignatureAlgorithmIdentifier.SignatureAlgorithm.RsaWithSha1_160 => new Sha1Digest(),
                SignatureAlgorithmIdentifier.SignatureAlgorithm.RsaWithSha256 => new Sha256Digest(),
                SignatureAlgorithmIdentifier.SignatureAlgorithm.RsaWithSha384 => new Sha384Digest(),
                SignatureAlgorithmIdentifier.SignatureAlgorithm.RsaWithSha512 => new Sha512Digest(),
                _ => throw new System.ArgumentException("Unkown hash function id " + sigAlg.ToString())
            };

        protected virtual IDigest GetHashAlgorithm(DigestAlgorithmIdentifier sigAlg) =>
            sigAlg switch
            {
                DigestAlgorithmIdentifier.Md5 => new MD5Digest(),
                DigestAlgorithmIdentifier.Sha1 => new Sha1Digest(),
                DigestAlgorithmIdentifier.Sha256 => new Sha256Digest(),
                DigestAlgorithmIdentifier.Sha384 => new Sha384Digest(),
                DigestAlgorithmIdentifier.Sha512 => new Sha512Digest(),
                _ => throw new System.ArgumentOutOfRangeException("Invalid Digest Algorithm")
            };

        /// <summary>
        /// Maps to the .NET names needed by RSA.SignHash in the fallback path.
        /// </summary>
        private System.Security.Cryptography.HashAlgorithmName GetHashAlgName(DigestAlgorithmIdentifier val) => val switch
        {
            DigestAlgorithmIdentifier.Md5 => System.Security.Cryptography.HashAlgorithmName.MD5,
            DigestAlgorithmIdentifier.Sha1 => System.Security.Cryptography.HashAlgorithmName.SHA1,
            DigestAlgorithmIdentifier.Sha256 => System.Security.Cryptography.HashAlgorithmName.SHA256,
            DigestAlgorithmIdentifier.Sha384 => System.Security.Cryptography.HashAlgorithmName.SHA384,
            DigestAlgorithmIdentifier.Sha512 => System.Security.Cryptography.HashAlgorithmName.SHA512,
            _ => throw new System.ArgumentOutOfRangeException(nameof(val), val, "Invalid Digest Algorithm"),
        };

        /// <summary>
        /// Same overload name as above but different parameter type; overload resolution picks it
        /// by the enum passed in.
        /// </summary>
        private DigestAlgorithmIdentifier GetHashAlgName(SignatureAlgorithmIdentifier.SignatureAlgorithm sigAlg) =>
            sigAlg switch
            {
                SignatureAlgorithmIdentifier.SignatureAlgorithm.RsaWithMd5 => DigestAlgorithmIdentifier.Md5,
                SignatureAlgorithmIdentifier.SignatureAlgorithm.RsaWithSha1 => DigestAlgorithmIdentifier.Sha1,
                SignatureAlgorithmIdentifier.SignatureAlgorithm.RsaWithSha1_160 => DigestAlgorithmIdentifier.Sha1,
                SignatureAlgorithmIdentifier.SignatureAlgorithm.RsaWithSha256 => DigestAlgorithmIdentifier.Sha256,
                SignatureAlgorithmIdentifier.SignatureAlgorithm.RsaWithSha384 => DigestAlgorithmIdentifier.Sha384,
                SignatureAlgorithmIdentifier.SignatureAlgorithm.RsaWithSha512 => DigestAlgorithmIdentifier.Sha512,
                _ => throw new System.ArgumentException("Unkown hash function id " + sigAlg.ToString())
            };

        private byte[] SignWithRsaParameters(RSA msCertRsaPrivKey, byte[] dataToSign, SignatureAlgorithmIdentifier.SignatureAlgorithm sigAlg) =>
            msCertRsaPrivKey.SignData(dataToSign, SignatureAlgorithmIdentifier.ToHashAlgorithmName(sigAlg), RSASignaturePadding.Pkcs1);

        private byte[] SignDataByHashWithRsaParameters(RSA msCertRsaPrivKey, byte[] dataHash, DigestAlgorithmIdentifier digest) =>
            msCertRsaPrivKey.SignHash(dataHash, GetHashAlgName(digest), RSASignaturePadding.Pkcs1);

        /// <summary>
        /// Any AsymmetricAlgorithm that is not RSA, null included, ends in ArgumentException.
        /// </summary>
        private AsymmetricCipherKeyPair GetRsaKeyPair(AsymmetricAlgorithm key)
        {
            RSA rsaKey;
            if ((rsaKey = key as RSA) != null)
            {
                return Utilities.GetRsaKeyPair(rsaKey.ExportParameters(true));
            }
            throw new System.ArgumentException("Unknown RSA private key type", "key");
        }

        private AsymmetricCipherKeyPair GetRsaKeyPair(RSACryptoServiceProvider csp)
        {
            RSA rsaKey = RSA.Create();
            // Copies the key, private parts included, through its XML form into a fresh RSA
            // object, then exports it as BouncyCastle parameters.
            rsaKey.FromXmlString(csp.ToXmlString(true));
            var retval = Utilities.GetRsaKeyPair(rsaKey.ExportParameters(true));
            return retval;
        }

        private AsymmetricKeyParameter GetPublicKeyFromCryptoServiceProvider(RSACryptoServiceProvider csp)
        {
            RSA rsaKey = RSA.Create();
            // Passing false copies only the modulus and exponent, so no private key is needed to
            // verify.
            rsaKey.FromXmlString(csp.ToXmlString(false));
            RSAParameters RSAKeyInfo = rsaKey.ExportParameters(false);

            BigInteger Modules, Exponent;
            // Sign 1 reads the big-endian bytes as a positive number; without it a leading byte of
            // 0x80 or above would yield a negative modulus.
            Modules = new BigInteger(1, RSAKeyInfo.Modulus);
            Exponent = new BigInteger(1, RSAKeyInfo.Exponent);
            var retVal = new RsaKeyParameters(false, Modules, Exponent);
            return retVal;
        }

        /// <summary>
        /// RsaDigestSigner hashes the input itself and then applies PKCS#1 v1.5 padding to the
        /// DigestInfo, so callers pass the message, not a hash.
        /// </summary>
        private byte[] SignHash(byte[] dataToSign, IDigest hashAlg, AsymmetricKeyParameter privateParam)
        {
            RsaDigestSigner sigCalc = new RsaDigestSigner(hashAlg);
            sigCalc.Init(true, privateParam);
            sigCalc.BlockUpdate(dataToSign, 0, dataToSign.Length);
            return sigCalc.GenerateSignature();
        }

        /// <summary>
        /// Does by hand what RsaDigestSigner does after hashing: the caller's hash goes straight
        /// into a DigestInfo, so dataHash must already have been made with hashAlg. The digest
        /// object only supplies the algorithm OID.
        /// </summary>
        private byte[] SignDataByHash(byte[] dataHash, IDigest hashAlg, AsymmetricKeyParameter privateParam)
        {
            AlgorithmIdentifier algID;
            byte[] dataToSign;
            // In BouncyCastle, PKCS#1 encoding with a private key for encryption applies block
            // type 1 padding, which makes the output a signature; the blinded engine varies each
            // private-key operation with a random factor.
            Pkcs1Encoding cipher = new Pkcs1Encoding(new RsaBlindedEngine());

            // Parameters are written as an explicit DER NULL, the form the verifier below builds
            // as its reference.
            algID = new AlgorithmIdentifier(GetOidFromDigest(hashAlg), DerNull.Instance);
            if (!privateParam.IsPrivate)
                throw new InvalidKeyException("Signing requires private key.");

            hashAlg.Reset();

            cipher.Init(true, privateParam);

            dataToSign = new DigestInfo(algID, dataHash).GetDerEncoded();

            // Output length equals the modulus size in bytes; a DigestInfo too long for the key
            // makes ProcessBlock throw.
            return cipher.ProcessBlock(dataToSign, 0, dataToSign.Length);
        }

        /// <summary>
        /// Catching every exception means a wrong-length signature, a mismatched key or bad input
        /// all return false.
        /// </summary>
        private bool VerifyHash(byte[] dataToVerify, byte[] signature, IDigest hashAlg, RsaKeyParameters publicParam)
        {
            try
            {
                RsaDigestSigner sigCalc = new RsaDigestSigner(hashAlg);
                sigCalc.Init(false, publicParam);
                sigCalc.BlockUpdate(dataToVerify, 0, dataToVerify.Length);
                return sigCalc.VerifySignature(signature);
            }
            catch (System.Exception)
            {
                return false;
            }
        }

        private bool VerifyDataByHash(byte[] dataHash, byte[] signature, IDigest hashAlg, RsaKeyParameters publicParam)
        {
            byte[] check, decSignature;
            AlgorithmIdentifier algID;

            try
            {
                Pkcs1Encoding cipher = new Pkcs1Encoding(new RsaBlindedEngine());

                algID = new AlgorithmIdentifier(GetOidFromDigest(hashAlg), DerNull.Instance);
                if (publicParam.IsPrivate)
                    throw new InvalidKeyException("Verifying requires public key.");

                hashAlg.Reset();

                cipher.Init(false, publicParam);
                // Public-key decryption removes the padding and gives back the DigestInfo that was
                // signed.
                decSignature = cipher.ProcessBlock(signature, 0, signature.Length);

                check = new DigestInfo(algID, dataHash).GetDerEncoded();

                // The equal-length case expects the signer to have written the explicit NULL
                // parameters; every byte must match.
                if (decSignature.Length == check.Length)
                {
                    for (int i = 0; i < decSignature.Length; i++)
                    {
                        if (decSignature[i] != check[i])
                        {
                            return false;
                        }
                    }
                }
                else if (decSignature.Length == check.Length - 2)
                {
                    // The tail is the OCTET STRING tag and length plus the hash. For SHA-256 the
                    // full form is 51 bytes and the short form 49, so sigOffset is 49 - 32 - 2 =
                    // 15 and offset is 51 - 32 - 2 = 17.
                    int sigOffset = decSignature.Length - dataHash.Length - 2;
                    int offset = check.Length - dataHash.Length - 2;

                    // Bytes 1 and 3 are the lengths of the outer SEQUENCE and of the
                    // AlgorithmIdentifier; each loses 2 without the NULL, for example 0x31 to 0x2f
                    // and 0x0d to 0x0b. This only works while both use the one-byte length form.
                    check[1] -= 2;
                    check[3] -= 2;

                    for (int i = 0; i < dataHash.Length + 2; i++)
                    {
                        if (decSignature[sigOffset + i] != check[offset + i])
                        {
                            return false;
                        }
                    }

                    // The first sigOffset bytes, the two SEQUENCE headers and the OID, match check
                    // directly, since the removed NULL came after them.
                    for (int i = 0; i < sigOffset; i++)
                    {
                        if (decSignature[i] != check[i])
                        {
                            return false;
                        }
                    }
                }
                else
                {
                    return false;
                }
            }
            catch (System.Exception)
            {
                // As in VerifyHash, a decoding error, a private key passed in or any other
                // exception gives false instead of an error.
                return false;
            }

            return true;
        }
    }
}
