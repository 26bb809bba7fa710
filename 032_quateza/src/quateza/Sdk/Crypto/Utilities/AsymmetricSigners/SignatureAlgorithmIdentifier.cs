/*
 * Translates between dotted OID strings, the SignatureAlgorithm enum, digest OIDs from Digest and
 * .NET HashAlgorithmName values for RSA, DSA and ECDSA signatures. The constants serve as both
 * return values and switch case labels, so an OID string must match one exactly to be recognised.
 * mapOidToSignatureAlgorithm and MapSignatureAlgorithmToOid convert in opposite directions.
 * GetDigest and ToHashAlgorithmName extract the hash from a combined algorithm.
 * MapSignatureAndHashToOid builds a combined OID from a key-algorithm OID and a digest OID.
 * Nothing keeps state, and every method throws ArgumentException or a subclass for input it does
 * not map.
 */
using System;
using System.Security.Cryptography;
using quateza.Sdk.Crypto.Utilities.Digests;

namespace quateza.Sdk.Crypto.Utilities.AsymmetricSigners
{
    public class SignatureAlgorithmIdentifier
    {
        /// <summary>
        /// Rsa, Dsa and Ecdsa are key-algorithm OIDs that callers pass in. The combined
        /// signature-and-hash OIDs are what the mapping methods return.
        /// </summary>
        public const string Rsa = "1.2.840.113549.1.1.1";
        public const string RsaSha1 = "1.2.840.113549.1.1.5";
        public const string RsaSha256 = "1.2.840.113549.1.1.11";
        public const string RsaSha384 = "1.2.840.113549.1.1.12";
        public const string RsaSha512 = "1.2.840.113549.1.1.13";
        public const string RsaMd5 = "1.2.840.113549.1.1.4";
        public const string RsaSha1_160 = "1.3.14.3.2.29";
        public const string Dsa = "1.2.840.10040.4.1";
        public const string DsaSha1 = "1.2.840.10040.4.3";
        /// <summary>
        /// Second OID for DSA with SHA-1. mapOidToSignatureAlgorithm accepts it, but
        /// MapSignatureAlgorithmToOid always returns DsaSha1, so a round trip does not keep it.
        /// </summary>
        public const string DsaSha1_alt = "1.0.14888.3.0.1";
        public const string Ecdsa = "1.2.840.10045.2.1";
        public const string EcdsaSha1 = "1.2.840.10045.4.1";
        public const string EcdsaSha256 = "1.2.840.10045.4.3.2";
        public const string EcdsaSha384 = "1.2.840.10045.4.3.3";
        public const string EcdsaSha512 = "1.2.840.10045.4.3.4";

        /// <summary>
        /// Members without an initialiser take the previous value plus one. The numbers are
        /// RsaWithSha1 0, RsaWithSha1_160 1, RsaWithSha256 3, RsaWithSha384 4, RsaWithSha512 5,
        /// RsaWithMd5 8, DsaWithSha1 10, EcdsaWithSha1 11, and 13 to 15 for the ECDSA SHA-2
        /// members. Reordering or inserting members changes any number that is cast or stored.
        /// </summary>
        public enum SignatureAlgorithm
        {
            RsaWithSha1,
            RsaWithSha1_160,
            RsaWithSha256 = 3,
            RsaWithSha384,
            RsaWithSha512,
            RsaWithMd5 = 8,
            DsaWithSha1 = 10,
            EcdsaWithSha1,
            EcdsaWithSha256 = 13,
            EcdsaWithSha384,
            EcdsaWithSha512
        }

        /// <summary>
        /// Returns the Digest OID for the hash part, e.g. EcdsaWithSha384 gives Digest.Sha384.
        /// RsaWithSha1_160 throws ArgumentException, and a cast value outside the enum throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public static string GetDigest(SignatureAlgorithm signatureAlgorithm)
        {
            switch (signatureAlgorithm)
            {
                case SignatureAlgorithm.RsaWithSha1:
                case SignatureAlgorithm.DsaWithSha1:
                case SignatureAlgorithm.EcdsaWithSha1:
                    return Digest.Sha1;
                case SignatureAlgorithm.RsaWithMd5:
                    return Digest.Md5;
                case SignatureAlgorithm.RsaWithSha256:
                case SignatureAlgorithm.EcdsaWithSha256:
                    return Digest.Sha256;
                case SignatureAlgorithm.RsaWithSha384:
                case SignatureAlgorithm.EcdsaWithSha384:
                    return Digest.Sha384;
                case SignatureAlgorithm.RsaWithSha512:
                case SignatureAlgorithm.EcdsaWithSha512:
                    return Digest.Sha512;
                case SignatureAlgorithm.RsaWithSha1_160:
                    throw new ArgumentException("not supported");
                default:
                    throw new ArgumentOutOfRangeException("signatureAlgorithm");
            }
        }

        /// <summary>
        /// Only the key-algorithm OIDs Ecdsa and Rsa are recognised. The Dsa OID, combined OIDs and
        /// null fall to the default and throw.
        /// </summary>
        public static string MapOidToSignatureAlgorithmName(string oid)
        {
            switch (oid)
            {
                case Ecdsa:
                    return "id-ecPublicKey";
                case Rsa:
                    return "RSA";
                default:
                    throw new ArgumentException("Signature algorithm not supported: " + oid);
            }
        }

        public static string MapSignatureAndHashToOid(string hashAlgorithmOid, string signatureAlgorithmOid)
        {
            // Checking both arguments first keeps null away from Equals below, which would
            // otherwise throw NullReferenceException.
            if (string.IsNullOrEmpty(hashAlgorithmOid) || string.IsNullOrEmpty(signatureAlgorithmOid))
                throw new ArgumentException("Hash algorithm OID and/or Signature algorithm OID is empty");

            // The code picks a branch by key algorithm, then matches the hash. A pair with no
            // case, such as Dsa with Digest.Sha256 or Ecdsa with Digest.Md5, falls through to the
            // final throw. Example: (Digest.Sha256, Rsa) returns RsaSha256.
            if (signatureAlgorithmOid.Equals(Rsa))
            {
                switch (hashAlgorithmOid)
                {
                    case Digest.Md5:
                        return RsaMd5;
                    case Digest.Sha1:
                        return RsaSha1;
                    case Digest.Sha256:
                        return RsaSha256;
                    case Digest.Sha384:
                        return RsaSha384;
                    case Digest.Sha512:
                        return RsaSha512;
                }
            }
            else if (signatureAlgorithmOid.Equals(Dsa))
            {
                if (hashAlgorithmOid == Digest.Sha1)
                    return DsaSha1;
            }
            else if (signatureAlgorithmOid.Equals(Ecdsa))
            {
                switch (hashAlgorithmOid)
                {
                    case Digest.Sha1:
                        return EcdsaSha1;
                    case Digest.Sha256:
                        return EcdsaSha256;
                    case Digest.Sha384:
                        return EcdsaSha384;
                    case Digest.Sha512:
                        return EcdsaSha512;
                }
            }

            throw new ArgumentException("Not supported signature algorithm: " + signatureAlgorithmOid + ", hashAlgorithmOid=" + hashAlgorithmOid + ".");
        }

        /// <summary>
        /// Tests combined OIDs in order with ordinal equality. Key-only OIDs such as Rsa, and the
        /// empty string, throw ArgumentException. Only null gives ArgumentNullException.
        /// </summary>
        public static SignatureAlgorithm mapOidToSignatureAlgorithm(string oid)
        {
            if (oid == null)
                throw new ArgumentNullException("oid", "Unsupported algorithm");

            if (oid.Equals(RsaMd5)) return SignatureAlgorithm.RsaWithMd5;
            if (oid.Equals(RsaSha1)) return SignatureAlgorithm.RsaWithSha1;
            if (oid.Equals(RsaSha1_160)) return SignatureAlgorithm.RsaWithSha1_160;
            if (oid.Equals(RsaSha256)) return SignatureAlgorithm.RsaWithSha256;
            if (oid.Equals(RsaSha384)) return SignatureAlgorithm.RsaWithSha384;
            if (oid.Equals(RsaSha512)) return SignatureAlgorithm.RsaWithSha512;
            if (oid.Equals(DsaSha1) || oid.Equals(DsaSha1_alt)) return SignatureAlgorithm.DsaWithSha1;

            if (oid.Equals(EcdsaSha1)) return SignatureAlgorithm.EcdsaWithSha1;
            if (oid.Equals(EcdsaSha256)) return SignatureAlgorithm.EcdsaWithSha256;
            if (oid.Equals(EcdsaSha384)) return SignatureAlgorithm.EcdsaWithSha384;
            if (oid.Equals(EcdsaSha512)) return SignatureAlgorithm.EcdsaWithSha512;

            throw new ArgumentException("Not a supported signature algorithm: " + oid);
        }

        /// <summary>
        /// Each member maps to exactly one OID. Only values outside the defined members reach the
        /// throw.
        /// </summary>
        public static string MapSignatureAlgorithmToOid(SignatureAlgorithm sigAlg)
        {
            if (sigAlg == SignatureAlgorithm.RsaWithMd5)
                return RsaMd5;
            if (sigAlg == SignatureAlgorithm.RsaWithSha1)
                return RsaSha1;
            if (sigAlg == SignatureAlgorithm.RsaWithSha1_160)
                return RsaSha1_160;
            if (sigAlg == SignatureAlgorithm.RsaWithSha256)
                return RsaSha256;
            if (sigAlg == SignatureAlgorithm.RsaWithSha384)
                return RsaSha384;
            if (sigAlg == SignatureAlgorithm.RsaWithSha512)
                return RsaSha512;
            if (sigAlg == SignatureAlgorithm.DsaWithSha1)
                return DsaSha1;
            if (sigAlg == SignatureAlgorithm.EcdsaWithSha1)
                return EcdsaSha1;
            if (sigAlg == SignatureAlgorithm.EcdsaWithSha256)
                return EcdsaSha256;
            if (sigAlg == SignatureAlgorithm.EcdsaWithSha384)
                return EcdsaSha384;
            if (sigAlg == SignatureAlgorithm.EcdsaWithSha512)
                return EcdsaSha512;

            throw new ArgumentException("Not a supported signature algorithm: " + sigAlg.ToString());
        }

        /// <summary>
        /// Only the five RSA members with a named .NET hash map here. RsaWithSha1_160, DsaWithSha1
        /// and every ECDSA member reach the default and throw, even though GetDigest resolves the
        /// DSA and ECDSA ones.
        /// </summary>
        public static HashAlgorithmName ToHashAlgorithmName(SignatureAlgorithm digestAlgorithm)
        {
            switch (digestAlgorithm)
            {
                case SignatureAlgorithm.RsaWithMd5:
                    return HashAlgorithmName.MD5;
                case SignatureAlgorithm.RsaWithSha1:
                    return HashAlgorithmName.SHA1;
                case SignatureAlgorithm.RsaWithSha256:
                    return HashAlgorithmName.SHA256;
                case SignatureAlgorithm.RsaWithSha384:
                    return HashAlgorithmName.SHA384;
                case SignatureAlgorithm.RsaWithSha512:
                    return HashAlgorithmName.SHA512;
                default:
                    throw new ArgumentOutOfRangeException("cdigestAlgorithm", digestAlgorithm, "Not supported");
            }
        }
    }
}
