using System.Security.Cryptography.X509Certificates;
using Org.BouncyCastle.X509;

namespace quateza.Sdk.Certificate
{
	/// <summary>
	/// The members of CertificateHelper that its callers use besides those of the older merged
	/// build.
	/// </summary>
	public partial class CertificateHelper
	{
		/// <summary>
		/// Location name given to certificates found in the Windows certificate store.
		/// </summary>
		public const string WindowsCertificateStoreLocationName = "WinCertStore";

		/// <summary>
		/// Location name given to certificates found on a smart card through the FCX service.
		/// </summary>
		public const string CertificateLocationFcx = "Fcx";

		/// <summary>
		/// Lower-case hash algorithm names, as compared against requested algorithms.
		/// </summary>
		public const string SHA256 = "sha256";
		public const string SHA384 = "sha384";
		public const string SHA512 = "sha512";

		public CertificateHelper(X509Certificate2 certificate)
			: this(new X509CertificateParser(), certificate)
		{
		}
	}
}
