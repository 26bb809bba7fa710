/*
 * Accumulates written bytes in one growing array and hashes them with a .NET HashAlgorithm chosen
 * at construction from the SDK's digest enum. Write appends to that array, and ToArray hashes
 * everything written so far without clearing it, so later writes extend the same input.
 * IsSupported probes the same factory the constructor uses.
 */
using System;
using System.Security.Cryptography;
using quateza.Sdk;
using quateza.Sdk.Crypto.Utilities.Digests;



internal sealed class DotNetDigestComputer : IByteBuffer {
   private byte[] buffer = null;
   private HashAlgorithm digest;

   public DotNetDigestComputer(Digest.DigestAlgorithms pDigestAlgorithm) {
      this.digest = GetDigest(pDigestAlgorithm);
   }

   internal HashAlgorithm GetAlgorithm() {
      return digest;
   }

   public void Write(byte[] objByteArray, int offset, int length) {
      int oldLength = (buffer != null) ? buffer.Length : 0;
      // Each call allocates a new array sized old length plus length and copies both parts into
      // it, so 10 buffered bytes followed by a 4-byte write give a 14-byte array with the new
      // bytes starting at index 10.
      byte[] arrNewByteArray = new byte[length + oldLength];
      int destinationOffset = 0;
      if (this.buffer != null) {
         Array.Copy(this.buffer, arrNewByteArray, this.buffer.Length);
         destinationOffset = this.buffer.Length;
      }
      Array.Copy(objByteArray, offset, arrNewByteArray, destinationOffset, length);
      this.buffer = arrNewByteArray;
   }



   public byte[] ToArray () {
      byte[] retByte = Transform(this.buffer);
      return retByte;
   }

   /**
     * return the size, in bytes, of the hash produced by this message digest.
     *
     * @return the size, in bytes, of the hash produced by this message digest.
     */
   public int GetLength () {
      // HashSize is in bits, so SHA-256 gives 256 / 8 = 32.
      return GetAlgorithm().HashSize / 8;
   }


   // NET wrapper methods
   private static HashAlgorithm GetDigest (Digest.DigestAlgorithms digestAlgorithm) {
      switch (digestAlgorithm) {
         case Digest.DigestAlgorithms.Md5: return new MD5CryptoServiceProvider();
         case Digest.DigestAlgorithms.Sha1: return new SHA1CryptoServiceProvider();
         case Digest.DigestAlgorithms.Sha256: return new SHA256CryptoServiceProvider();
         case Digest.DigestAlgorithms.Sha384: return new SHA384CryptoServiceProvider();
         case Digest.DigestAlgorithms.Sha512: return new SHA512CryptoServiceProvider();
      }
      // Any enum value without a case yields null, which IsSupported reads as unsupported.
      return null;
   }



   public byte[] Transform (byte[] objByteArray) {
      return GetAlgorithm().ComputeHash(objByteArray);
   }

   public static bool IsSupported (Digest.DigestAlgorithms digestAlgorithm) {
      try {
         return GetDigest(digestAlgorithm) != null; 
      }
      catch (Exception Exception) {
         // If creating the provider throws, the error is logged and the algorithm is reported as
         // unsupported.
         SdkLogging.Log("Failed to detect support for algorithm (" +  Enum.GetName(typeof(Digest.DigestAlgorithms), digestAlgorithm) + ") using native methods!", Exception);
      }
      return false;
   }
}
