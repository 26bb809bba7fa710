using Org.BouncyCastle.Asn1.Ocsp;

namespace Org.BouncyCastle.Ocsp
{
    /// <summary>
    /// Good is null, so a null status means good; test with == null.
    /// </summary>
    public abstract class CertificateStatus
    {
        /// <remarks>
        /// Return status for a certificate that hasn't been &quot;revoked&quot; - the return value
        /// is <code>null</code>.
        /// </remarks>
        public static readonly CertificateStatus Good = null;
    }
}
