/*
 * Maps digest algorithms between the DigestAlgorithms enum, dotted OID strings and names, and
 * wraps a hashing object chosen once at construction. The OID constants are also case labels in
 * SignatureAlgorithmIdentifier, so editing one changes what both classes recognise. Instances hand
 * every hashing call to the wrapped object. Callers use either ComputeHash on a whole array, or
 * BlockUpdate on buffer slices followed by DoFinal.
 */
using System;

namespace quateza.Sdk.Crypto.Utilities.Digests
{
    public class Digest
    {
        /// <summary>
        /// The explicit values 2, 4, 6, 7 and 8 fix each member's number regardless of order.
        /// MapOidToName returns these member names, e.g. "Sha256".
        /// </summary>
        public enum DigestAlgorithms
        {
            Md5 = 2,
            Sha1 = 4,
            Sha256 = 6,
            Sha384 = 7,
            Sha512 = 8
        }

        public const string Md5 = "1.2.840.113549.2.5";
        public const string Sha1 = "1.3.14.3.2.26";
        public const string Sha256 = "2.16.840.1.101.3.4.2.1";
        public const string Sha384 = "2.16.840.1.101.3.4.2.2";
        public const string Sha512 = "2.16.840.1.101.3.4.2.3";

        /// <summary>
        /// Set only in the constructor. It is DotNetDigestComputer when IsSupported accepts the
        /// algorithm, otherwise DigestComputer.
        /// </summary>
        private readonly IByteBuffer _internalDigestImplementation;

        public Digest(DigestAlgorithms algorithm)
        {
            if (DotNetDigestComputer.IsSupported(algorithm))
            {
                _internalDigestImplementation = new DotNetDigestComputer(algorithm);
            }
            else
            {
                _internalDigestImplementation = new DigestComputer(algorithm);
            }
        }

        public static string MapDigestAlgorithmToOid(DigestAlgorithms digestAlgorithms)
        {
            switch (digestAlgorithms)
            {
                case DigestAlgorithms.Md5:
                    return Md5;
                case DigestAlgorithms.Sha1:
                    return Sha1;
                case DigestAlgorithms.Sha256:
                    return Sha256;
                case DigestAlgorithms.Sha384:
                    return Sha384;
                case DigestAlgorithms.Sha512:
                    return Sha512;
                default:
                    throw new ArgumentOutOfRangeException("palgorithm");
            }
        }

        public static string MapNameToOid(string signatureName)
        {
            // Lowercases the name and removes hyphens and underscores before matching, so
            // "SHA-256", "sha_256" and "Sha256" all give the Sha256 OID. A null name throws
            // NullReferenceException from ToLower.
            switch (signatureName.ToLower().Replace("-", string.Empty).Replace("_", string.Empty))
            {
                case "md5":
                    return Md5;
                case "sha1":
                    return Sha1;
                case "sha256":
                    return Sha256;
                case "sha384":
                    return Sha384;
                case "sha512":
                    return Sha512;
            }

            throw new ArgumentException("Not supported signature: " + signatureName + ". Supported are: MD5, SHA-1, SHA-256, SHA-384, SHA-512");
        }

        public static DigestAlgorithms MapOidToDigestAlgorithm(string oid)
        {
            // Null and empty both give ArgumentNullException. Any other unknown OID gives
            // ArgumentException.
            if (string.IsNullOrEmpty(oid))
                throw new ArgumentNullException("oid");
            switch (oid)
            {
                case Md5:
                    return DigestAlgorithms.Md5;
                case Sha1:
                    return DigestAlgorithms.Sha1;
                case Sha256:
                    return DigestAlgorithms.Sha256;
                case Sha384:
                    return DigestAlgorithms.Sha384;
                case Sha512:
                    return DigestAlgorithms.Sha512;
                default:
                    throw new ArgumentException("Not a supported signature algorithm: " + oid);
            }
        }

        public static string MapOidToName(string signatureOid)
        {
            // A null OID matches no case and reaches the ArgumentException below.
            switch (signatureOid)
            {
                case Md5:
                    return Enum.GetName(typeof(DigestAlgorithms), DigestAlgorithms.Md5);
                case Sha1:
                    return Enum.GetName(typeof(DigestAlgorithms), DigestAlgorithms.Sha1);
                case Sha256:
                    return Enum.GetName(typeof(DigestAlgorithms), DigestAlgorithms.Sha256);
                case Sha384:
                    return Enum.GetName(typeof(DigestAlgorithms), DigestAlgorithms.Sha384);
                case Sha512:
                    return Enum.GetName(typeof(DigestAlgorithms), DigestAlgorithms.Sha512);
            }

            throw new ArgumentException("Not a supported digest algorithm: " + signatureOid);
        }

        public byte[] ComputeHash(byte[] dataToHash)
        {
            return _internalDigestImplementation.Transform(dataToHash);
        }

        /// <summary>
        /// Passes the slice data[offset] to data[offset + length - 1] to the wrapped object's
        /// Write. DoFinal then returns that object's ToArray result.
        /// </summary>
        public void BlockUpdate(byte[] data, int offset, int length)
        {
            _internalDigestImplementation.Write(data, offset, length);
        }

        public byte[] DoFinal()
        {
            return _internalDigestImplementation.ToArray();
        }

        public int GetHashSize()
        {
            return _internalDigestImplementation.GetLength();
        }
    }
}
