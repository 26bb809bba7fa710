/*
 * Issues self-signed X.509 version 3 certificates with one RSA key pair that is generated once,
 * when the class is first used, and shared by every call. The public CreateCertificate passes that
 * pair as both subject and issuer to the private builder. The builder takes the next value from a
 * shared serial counter, sets a 100-day validity and adds key identifier and basic constraint
 * extensions. It then signs the certificate and checks it before returning it. GetKeyPair exposes
 * the same pair, so certificates and any signatures made with it share one key.
 */
using System;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;

internal sealed class CertificateFactory
{
  /// <summary>
  /// Created once in the static constructor and never replaced; GetKeyPair hands out this same
  /// instance.
  /// </summary>
  private static readonly AsymmetricCipherKeyPair certKeyPair;
  /// <summary>
  /// Next serial number to issue; it is public and writable, so outside code can change which
  /// number comes next.
  /// </summary>
  public static BigInteger SerialCounter;

  /// <summary>
  /// Key generation runs once, on first use of the type, so that first access pays the cost of
  /// finding two large primes.
  /// </summary>
  static CertificateFactory()
  {
    // create key pair
    var kpGen = GeneratorUtilities.GetKeyPairGenerator("RSA");
    // Public exponent 65537, 2048-bit modulus, certainty 25 for the prime tests.
    kpGen.Init(new RsaKeyGenerationParameters(BigInteger.ValueOf(65537), new SecureRandom(), 2048, 25));
    certKeyPair = kpGen.GenerateKeyPair();
    // Serials start at 1, so the first certificate gets 1, the second 2, and so on.
    SerialCounter = BigInteger.One; 
  }

  public static X509Certificate CreateCertificate()
  {
    return CreateCertificate(certKeyPair, "CN=SignatureSealCertificate", certKeyPair, "CN=SignatureSealCertificate");
  }
  public static AsymmetricCipherKeyPair GetKeyPair() { return certKeyPair; }
  
  // Generator for unique serial numbers inside of a given instance
  private static BigInteger SerialNumberGenerator()
  {
    BigInteger sn = SerialCounter;
    SerialCounter = SerialCounter.Add(BigInteger.One);
    return sn;
  }
  internal static SubjectKeyIdentifier CreateSubjectKeyIdentifier(AsymmetricKeyParameter publicKey)
  {
    return new SubjectKeyIdentifier(Org.BouncyCastle.X509.SubjectPublicKeyInfoFactory.CreateSubjectPublicKeyInfo(publicKey));
  }

  private static AuthorityKeyIdentifier CreateAuthorityKeyId(AsymmetricKeyParameter publicKey)
  {
    return new AuthorityKeyIdentifier(Org.BouncyCastle.X509.SubjectPublicKeyInfoFactory.CreateSubjectPublicKeyInfo(publicKey));
  }

  private static X509Certificate CreateCertificate(AsymmetricCipherKeyPair subjectKeyPair, string subjectDN, AsymmetricCipherKeyPair issuerKeyPair, string issuerDN)
  {
    var subjectPublicKey = subjectKeyPair.Public;
    var issuerPrivateKey = issuerKeyPair.Private;
    var issuerPublicKey = issuerKeyPair.Public;

    var certGen = new X509V3CertificateGenerator();
    certGen.Reset();

    // Each call consumes one serial, even when signing or the checks below then throw.
    certGen.SetSerialNumber(SerialNumberGenerator());
    certGen.SetIssuerDN(new X509Name(issuerDN));
    certGen.SetNotBefore(DateTime.UtcNow);
    certGen.SetNotAfter(DateTime.UtcNow.AddDays(100));
    certGen.SetSubjectDN(new X509Name(subjectDN));
    certGen.SetPublicKey(subjectPublicKey);

    ISignatureFactory signatureFactory = null;
    
    // The signature algorithm follows the issuer key type; with the built-in RSA key this is
    // always SHA256withRSA.
    if (issuerPublicKey is RsaKeyParameters) signatureFactory = new Asn1SignatureFactory("SHA256withRSA", issuerPrivateKey);
    else if (issuerPublicKey is ECPublicKeyParameters)
    {
      if (((ECKeyParameters) issuerPublicKey).AlgorithmName == "DSTU4145") signatureFactory = new Asn1SignatureFactory("GOST3411withDSTU4145", issuerPrivateKey);
      else signatureFactory = new Asn1SignatureFactory("ECDSAWITHSHA512", issuerPrivateKey);
    }
    else signatureFactory = new Asn1SignatureFactory("SignatureAlgorithm", issuerPrivateKey);
      
    certGen.AddExtension(X509Extensions.SubjectKeyIdentifier, false, CreateSubjectKeyIdentifier(subjectPublicKey));
    certGen.AddExtension(X509Extensions.AuthorityKeyIdentifier, false, CreateAuthorityKeyId(issuerPublicKey));
    certGen.AddExtension(X509Extensions.BasicConstraints, false, new BasicConstraints(false));

    var cert = certGen.Generate(signatureFactory);
    cert.CheckValidity();
    cert.Verify(issuerPublicKey);
    return cert;
  }
}
