using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security.Cryptography.X509Certificates;
using quateza.Sdk.Crypto.Utilities.Digests;

namespace quateza.Sdk.Pdf.PdfSignature
{
	[Serializable]
	public class SignaturePreparationResultHash : SignatureSerializationData
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="SignaturePreparationResultHash"/> class.
		/// </summary>
		public SignaturePreparationResultHash()
		{
		}

		/// <summary>
		/// Takes over the serialization data of another result; the hash values are set by the caller.
		/// </summary>
		protected SignaturePreparationResultHash(SignatureSerializationData data)
			: base(data)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="SignaturePreparationResultHash"/> class.
		/// </summary>
		/// <param name="info">Serialization info.</param>
		/// <param name="context">Streaming context.</param>
		public SignaturePreparationResultHash(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			PreparedCms = (byte[])info.GetValue("PreparedCms", typeof(byte[]));
			// Hash is stored under "Hash", apart from the base's "DocumentHash". The keys here must
			// match AddObjectData.
			Hash = (byte[])info.GetValue("Hash", typeof(byte[]));
			// Certificates round-trip as raw DER bytes and are parsed again on reading, so only
			// the public part is kept.
			SigningCertificate = quateza.Sdk.Certificate.CertificateHelper.ParseCertificate((byte[])info.GetValue("SigningCertificate", typeof(byte[])), null, X509KeyStorageFlags.DefaultKeySet);

			var surrogates = (List<byte[]>)info.GetValue("CertificateChain", typeof(List<byte[]>));
			// A null chain is written as null and read back as null, not as an empty list.
			if (surrogates != null)
			{
				CertificateChain = new List<X509Certificate2>();
				foreach (var surrogate in surrogates)
				{
					CertificateChain.Add(quateza.Sdk.Certificate.CertificateHelper.ParseCertificate(surrogate, null, X509KeyStorageFlags.DefaultKeySet));
				}
			}

			HashAlgorithm = (Digest.DigestAlgorithms)info.GetValue("HashAlgorithm", typeof(Digest.DigestAlgorithms));
		}

		///	Serialized CMS data prepared for signing
		public byte[] PreparedCms { get; set; }

		/// Hash to be signed
		public byte[] Hash { get; set; }

		///	the certificate which is used for signing => required to build the final signature
		public X509Certificate2 SigningCertificate { get; set; }

		///	Hash algorithm that was used for calculating the hash. This is important because the client 
		///	must verify the hash that was provided by the signing certificate against the calculated hash 
		///	and must therefore know the algorithm.
		public Digest.DigestAlgorithms HashAlgorithm { get; set; }

		///	the certificate chain of the signing certificate
		public List<X509Certificate2> CertificateChain { get; set; }

		///	<inheritdoc />
		protected override void AddObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("PreparedCms", PreparedCms);
			info.AddValue("Hash", Hash);
			// SigningCertificate must be set before serialization; RawData is read without a null
			// check.
			info.AddValue("SigningCertificate", SigningCertificate.RawData);

			List<byte[]> certificateBytes = null;
			if (CertificateChain != null)
			{
				certificateBytes = new List<byte[]>();
				foreach (var cert in CertificateChain)
				{
					certificateBytes.Add(cert.RawData);
				}
			}

			info.AddValue("CertificateChain", certificateBytes);
			info.AddValue("HashAlgorithm", this.HashAlgorithm);
		}
	}
}
