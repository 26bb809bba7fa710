using System;
using System.Runtime.Serialization;
using System.Security.Cryptography.X509Certificates;
using quateza.Sdk.Utilities.Types;

namespace quateza.WorkstepController.Types.RenderingConfiguration
{
	/// <summary>
	/// Rendering configuration for Workstep Controller used for known certificates.
	/// </summary>
	[DataContract]
	public class CertificateSignatureImageRenderConfig : SignatureImageRenderConfig
	{
		/// <summary>
		/// The process will parse the provided certificate, and execute the generic signature image generation process.
		/// </summary>
		public X509Certificate2 X509Certificate { get; set; }

		/// <summary>
		/// The process will use the certificate in base64 format as provided, and execute the generic signature image generation process.
		/// </summary>
		[DataMember]
		public string Certificate { get; set; }

		/// <summary>
		/// The CommonName of the subject of the certificate. When Certificate or X509Certificate is provided, this field will be ignored.
		/// </summary>
		[DataMember]
		public String SubjectCN { get; set; }

		/// <summary>
		/// The CommonName of the issuer of the certificate. When Certificate or X509Certificate is provided, this field will be ignored.
		/// </summary>
		[DataMember]
		public String IssuerCN { get; set; }
	}
}
