using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace quateza.Sdk.Signing.XmlDSig
{
    /// <summary>
    /// DecodeStoreKey class.
    /// </summary>
    public class DecodeStoreKey
    {
        #region DECLARE ALL VARIABLES AND ARRAYS

        // Defines.
        private static uint LEN = 65537;

        private const uint RSA_CSP_PUBLICKEYBLOB = 19;


        #endregion

        #region PUBLIC METHODS

        /// <summary>
        /// This function taked an "X509Certificate" and returns the public key as "RSAParameters".
        /// </summary>
        /// <param name="cert"></param>
        /// <returns></returns>
        public virtual RSAParameters GetCertPublicKey(X509Certificate cert)
        {
            // Prepare return value.
            RSAParameters parms = new RSAParameters();

            // Create ASN object.
            Asn1Sequence.Asn1Sequence seq = new Asn1Sequence.Asn1Sequence(cert.GetPublicKey());
            // DER encodes the modulus as a signed integer, so a 0x00 byte is prepended when its
            // top bit is set. A 1024-bit modulus arrives as 129 bytes and is cut back to 128 here.
            parms.Modulus = this.RemoveNullBitFromModulus(seq[0].GetBytes());
            // The exponent is kept as encoded (big-endian, untrimmed).
            parms.Exponent = seq[1].GetBytes();
            return (parms);
        }

        /// <summary>
        ///  Removing (0x00) zero first bits from modulus instead of system are already appending extra bits,
        ///   and it will increase 1025-bits modulus size,
        ///   although it is 1024-bit modulus. 
        ///   Normally, modulus of actual public key size is "0x00" for first bit, but if you import key modulus,
        ///   it will increase length
        ///   hardly to find, becasue 1024-bit already exceeding the max. 1025 bits.
        ///   Although a 1025-bit modulus has no valid use and will not actually work for RSA,
        ///   the layer of the Crypto API that calls this function isn't actually checking
        ///   the validity of the modulus, but it does check that it is exactly twice the
        ///   size of one of its Primes.  Since we are deliberately supplying only a public
        ///   key, the Primes data will be absent, so the length check will fail with 1025.
        ///   This needed to be filted out when moving modulus into an RSA key without primes.
        ///   This is occurring because  (Take some Care is for RSA/OEAP Padding)
        /// 
        ///   1. Remove the zero first bit
        ///   2. Copy the new byte block
        ///   3. Exit
        /// 
        /// </summary>
        /// <param name="oldModulus">Old modulus as byte array</param>
        /// <returns>Processed modulus as byte array</returns>
        private byte[] RemoveNullBitFromModulus(byte[] oldModulus)
        {
            // Only a single leading zero byte is removed. An empty array throws
            // IndexOutOfRangeException here.
            if (oldModulus[0] == 0)
            {
                int oldLength = oldModulus.Length - 1;
                byte[] newModulus = new byte[oldLength];
                Buffer.BlockCopy(oldModulus, 1, newModulus, 0, oldLength);
                return newModulus;
            }
            else
            {
                return oldModulus;
            }
        }

        /// <summary>
        /// Method that retrieves an "RSACryptoServiceProvider" instance from a certificate.
        /// </summary>
        /// <param name="cert"> Input "X509Certificate" from which to retrieve the key. </param>
        /// <returns> An "RSACryptoServiceProvider" value, which is null if the retrieval fails. </returns>
        public RSACryptoServiceProvider GetRSAKey(X509Certificate cert)
        {
            // A null certificate returns null, as do the decode and copy failures below.
            if (cert == null)
            {
                return null;
            }

            // Decode public key blob.
            byte[] encodedPublicKey = cert.GetPublicKey();
            // The first call passes a null buffer only to learn the required length. The second
            // call fills a buffer of that size.
            uint decodedPublicKeyLength = 0;
            byte[] decodedPublicKey;
            if (Win32.CryptDecodeObject(LEN, RSA_CSP_PUBLICKEYBLOB,
                encodedPublicKey, (uint)encodedPublicKey.Length, 0, null,
                ref decodedPublicKeyLength))
            {
                decodedPublicKey = new byte[decodedPublicKeyLength];
            }
            else
            {
                return null;
            }

            if (!Win32.CryptDecodeObject(LEN, RSA_CSP_PUBLICKEYBLOB,
                encodedPublicKey, (uint)encodedPublicKey.Length, 0, decodedPublicKey,
                ref decodedPublicKeyLength))
            {
                return null;
            }

            // The leading bytes of the decoded blob are mapped onto PUBKEYBLOBHEADERS through
            // unmanaged memory. The modulus starts right after pubHeaderSize bytes.
            PUBKEYBLOBHEADERS pubHeader = new PUBKEYBLOBHEADERS();
            int pubHeaderSize = Marshal.SizeOf(pubHeader);
            IntPtr pHeaderBytes = Marshal.AllocHGlobal(pubHeaderSize);
            Marshal.Copy(decodedPublicKey, 0, pHeaderBytes, pubHeaderSize);
            pubHeader = (PUBKEYBLOBHEADERS)Marshal.PtrToStructure(pHeaderBytes, typeof(PUBKEYBLOBHEADERS));
            Marshal.FreeHGlobal(pHeaderBytes);

            // Get exponent.
            byte[] exponent = BitConverter.GetBytes(pubHeader.pubexp);
            // The blob holds values little-endian, but RSAParameters expects big-endian. On a
            // little-endian host, 65537 gives 01 00 01 00, which is reversed to 00 01 00 01.
            Array.Reverse(exponent);

            // Get modulus.
            int modulusSize = (int)pubHeader.bitlen / 8;
            // bitlen counts bits, so a 2048-bit key gives 256 modulus bytes.
            byte[] modulus = new byte[modulusSize];
            try
            {
                // If the blob is shorter than the header plus modulusSize, Array.Copy throws, and
                // the method then returns null.
                Array.Copy(decodedPublicKey, pubHeaderSize, modulus, 0, modulusSize);
                Array.Reverse(modulus);
            }
            catch (Exception)
            {
                return null;
            }

            // Only the modulus and exponent are imported, so the returned provider holds a public
            // key alone.
            RSACryptoServiceProvider rsaKey = new RSACryptoServiceProvider();
            RSAParameters parameters = new RSAParameters();
            parameters.Modulus = modulus;
            parameters.Exponent = exponent;
            rsaKey.ImportParameters(parameters);

            return rsaKey;
        }

        #endregion
    }
}
