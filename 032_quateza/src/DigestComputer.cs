/*
 * Wraps a BouncyCastle hash as a byte buffer, choosing MD5, SHA-1, SHA-256, SHA-384 or SHA-512
 * from an enum value or an OID. Data is hashed either in one call with Transform or in pieces
 * through Write, finished with ToArray. Finishing resets the digest, so an instance can be reused.
 */
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Digests;
using System;
using quateza.Sdk.Common.Resources;
using quateza.Sdk.Crypto.Utilities.Digests;

internal sealed class DigestComputer : IByteBuffer
{
  private IDigest _digest;

  public DigestComputer(Digest.DigestAlgorithms algorithm)
  {
    this.SetDigest(this.MapDigestAlgorithmToIDigest(algorithm));
  }

  public DigestComputer(string oid)
  {
    Digest.DigestAlgorithms digestAlgorithm = Digest.MapOidToDigestAlgorithm(oid);
    this.SetDigest(this.MapDigestAlgorithmToIDigest(digestAlgorithm));
  }

  internal IDigest GetDigest()
  {
    return this._digest;
  }

  private void SetDigest(IDigest digest)
  {
    this._digest = digest;
  }

  public byte[] Transform(byte[] data)
  {
    // Sized by GetLength, e.g. 32 bytes for SHA-256, so DoFinal fills it exactly.
    byte[] numArray = new byte[this.GetLength()];
    this.GetDigest().BlockUpdate(data, 0, data.Length);
    this.GetDigest().DoFinal(numArray, 0);
    return numArray;
  }

  public void Write(byte[] buffer, int offset, int length)
  {
    this.GetDigest().BlockUpdate(buffer, offset, length);
  }

  public byte[] ToArray()
  {
    byte[] numArray = new byte[this.GetLength()];
    // Any bytes passed to earlier Write calls since the last finish are all hashed together here.
    this.GetDigest().DoFinal(numArray, 0);
    return numArray;
  }

  public int GetLength()
  {
    return this.GetDigest().GetDigestSize();
  }

  private IDigest MapDigestAlgorithmToIDigest(Digest.DigestAlgorithms algorithm)
  {
    switch (algorithm)
    {
      case Digest.DigestAlgorithms.Md5:
        return new MD5Digest();
      case Digest.DigestAlgorithms.Sha1:
        return new Sha1Digest();
      case Digest.DigestAlgorithms.Sha256:
        return new Sha256Digest();
      case Digest.DigestAlgorithms.Sha384:
        return new Sha384Digest();
      case Digest.DigestAlgorithms.Sha512:
        return new Sha512Digest();
      default:
        // The message appends the enum name of the unsupported value to the resource text.
        throw new ArgumentException(Strings.ExceptionDigestAlgorithmNotSupported + algorithm.ToString());
    }
  }
}
