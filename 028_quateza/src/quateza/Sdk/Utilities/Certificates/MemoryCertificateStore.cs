/*
 * Hands the base store a caller-supplied certificate collection, held by reference rather than
 * copied, with no cache configured; a null argument leaves an empty list in place.
 */
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;

namespace quateza.Sdk.Certificate
{
    public class MemoryCertificateStore : AbstractCertificateStore
    {
        private readonly ICollection<X509Certificate2> certificates = new List<X509Certificate2>();

        public MemoryCertificateStore(ICollection<X509Certificate2> certificates) : base(null, null)
        {
            if (certificates != null)
            {
                this.certificates = certificates;
            }
        }

        protected override ICollection<X509Certificate2> GetCertificatesFromStore()
        {
            return certificates;
        }
    }
}
