using System.Security.Cryptography;

/// <summary>
/// Signature algorithm OIDs as .NET names them; ECDSA with SHA-256 is reported as the ECDSA key OID.
/// </summary>
internal static class DotNetOid
{
    internal static readonly Oid EncryptionAlgID_ECDSA = new Oid("1.2.840.10045.2.1");
    internal static readonly Oid EncryptionAlgID_ECDSA256 = new Oid("1.2.840.10045.4.3.2");
}
