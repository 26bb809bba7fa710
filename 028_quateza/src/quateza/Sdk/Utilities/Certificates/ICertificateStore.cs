using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;

namespace quateza.Sdk.Utilities.Certificates
{
    /// <summary>
    /// Interface to common functions that are used to access certificates that are stored on a certificate store.
    /// </summary>
    public interface ICertificateStore
    {
        /// <summary>
        /// Finds all certificates.
        /// </summary>
        /// <param name="requiresPrivateKey">Whether or not the certiicate has to have a private key.</param>
        /// <returns>returns the certificates found.</returns>
        ICollection<X509Certificate2> FindCertificates(bool requiresPrivateKey);

        /// <summary>
        /// Finds a certificate by its thumbint.
        /// </summary>
        /// <param name="thumbprint">the thumbint that shall be compared</param>
        /// <param name="requiresPrivateKey">Whether or not the certiicate has to have a private key.</param>
        /// <returns>returns certificate if found otherwise it returns null.</returns>
        X509Certificate2 FindNewestCertificateByThumbprint(string thumbprint, bool requiresPrivateKey);

        /// <summary>
        /// Finds the newest certificate by its subject.
        /// </summary>
        /// <param name="subject">the subject that shall be compared</param>
        /// <param name="compareSimpleNameOnly">Only compare "CN=", or the whole subject</param>
        /// <param name="requiresPrivateKey">Whether or not the certiicate has to have a private key.</param>
        /// <returns>returns certificate if found otherwise it returns null.</returns>
        X509Certificate2 FindNewestCertificateBySubject(string subject, bool compareSimpleNameOnly, bool requiresPrivateKey);

        /// <summary>
        /// Finds a certificate by its subject.
        /// </summary>
        /// <param name="subject">the subject that shall be compared</param>
        /// <param name="compareSimpleNameOnly">Only compare "CN=", or the whole subject</param>
        /// <param name="requiresPrivateKey">Whether or not the certiicate has to have a private key.</param>
        /// <returns>returns certificate if found otherwise it returns null.</returns>
        List<X509Certificate2> FindCertificatesBySubject(string subject, bool compareSimpleNameOnly, bool requiresPrivateKey);
    }

    /// <summary>
    /// Interface to common functions that are needed to define cache behaviour of <code>ICertificateStore</code>
    /// </summary>
    public interface ICache
    {
        /// <summary>
        /// Provides a function to completely reloa the cache.
        /// </summary>
        void Reload();
    }
}
