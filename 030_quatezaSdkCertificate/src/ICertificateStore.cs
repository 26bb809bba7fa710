/*
 * Declares certificate lookups that filter by private-key presence, date validity, thumbprint or
 * subject, with an option to compare only the simple name. One overload returns Certificate
 * objects limited to supported algorithms for a given location, and the thumbprint and subject
 * lookups each return one newest match.
 */
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;

namespace quateza.Sdk.Certificate
{
	public interface ICertificateStore
	{
		ICollection<X509Certificate2> FindCertificates(bool requiresPrivateKey);

		ICollection<X509Certificate2> FindCertificates(bool requiresPrivateKey, bool requiresValidDate);

		ICollection<Certificate> FindCertificatesWithSupportedAlgorithms(bool requiresPrivateKey, bool requiresValidDate,
			string certificateLocation);

		X509Certificate2 FindNewestCertificateByThumbprint(string thumbprint, bool requiresPrivateKey);

		X509Certificate2 FindNewestCertificateBySubject(string subject, bool compareSimpleNameOnly,
			bool requiresPrivateKey);

		List<X509Certificate2> FindCertificatesBySubject(string subject, bool compareSimpleNameOnly,
			bool requiresPrivateKey);
	}
}
