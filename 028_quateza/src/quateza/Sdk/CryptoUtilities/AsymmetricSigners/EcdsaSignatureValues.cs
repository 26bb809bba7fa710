using System;
using System.IO;

namespace quateza.Sdk.CryptoUtilities.AsymmetricSigners
{
    /// <summary>
    /// Class to create signature values (r,s) from a buffer for a signature created by the <see cref="Org.BouncyCastle"/> library <see cref="Org.BouncyCastle.Crypto.Signers.DsaSigner"/>.
    /// Just pass the bytes of the complete signature and the two values are returned in the ComponentR and ComponentS properties.
    /// </summary>
    public class EcdsaSignatureValues
    {
        /// <summary>
        /// The initial value for R. Not intended to be modified after construction.
        /// </summary>
        public byte[] ComponentR { get; set; }
        /// <summary>
        /// The initial value for S. Not intended to be modified after construction.
        /// </summary>
        public byte[] ComponentS { get; set; }

        /// <summary>
        /// Just sets the passed properties.
        /// </summary>
        public EcdsaSignatureValues(byte[] r, byte[] s)
        {
            this.ComponentR = r;
            this.ComponentS = s;
        }

        /// <summary>
        /// Creates a new instance of the class by copying the initial values from the provided buffer.
        /// </summary>
        public EcdsaSignatureValues(byte[] rs)
        {
            // Expects the fixed-width concatenation r||s rather than a DER sequence, so the length
            // must be even and non-zero.
            if (rs == null || rs.Length == 0 || rs.Length % 2 != 0)
                throw new ArgumentException("Argument has to be an EcdsaSignature");

            MemoryStream memStream = new MemoryStream(rs);
            // Both halves are equal in size. For example, a 64-byte input gives r = bytes 0..31
            // and s = bytes 32..63.
            int len = rs.Length / 2;
            byte[] r = new byte[len];
            byte[] s = new byte[len];

            // Two reads from a MemoryStream over the whole array fill each half in order; the
            // second read continues where the first stopped.
            memStream.Read(r, 0, len);
            memStream.Read(s, 0, len);

            this.ComponentR = r;
            this.ComponentS = s;
        }
    }
}
