using System;
using System.Runtime.Serialization;
using quateza.Sdk.Crypto.Utilities.Digests;

namespace quateza.Sdk.Pdf.PdfSignature
{
	[Serializable]
	public class SignaturePreparationResultDocumentHash : SignatureSerializationData
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="SignaturePreparationResultDocumentHash"/> class.
		/// </summary>
		public SignaturePreparationResultDocumentHash()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="SignaturePreparationResultDocumentHash"/> class.
		/// </summary>
		/// <param name="info">Serialization info.</param>
		/// <param name="context">Streaming context.</param>
		public SignaturePreparationResultDocumentHash(SerializationInfo info, StreamingContext context)
		  : base(info, context)
		{
			// Keys are read by enumeration, so a missing key leaves the property at its default
			// instead of throwing.
			var enumerator = info.GetEnumerator();
			while (enumerator.MoveNext())
			{
				switch (enumerator.Current.Name)
				{
					case "DocumentHash":
						var docHash = (byte[])enumerator.Current.Value;
						// A null DocumentHash keeps whatever value is already set.
						if (docHash != null)
						{
							DocumentHash = docHash;
						}

						break;
					case "HashAlgorithm":
						HashAlgorithm = (Digest.DigestAlgorithms)enumerator.Current.Value;
						break;
				}
			}
		}

		/// Hash algorithm that was used for calculating the hash. This is important because the client must verify the hash that was 
		/// provided by the signing certificate against the calculated hash and must therefore know the algorithm.
		public Digest.DigestAlgorithms HashAlgorithm { get; set; }

		/// <inheritdoc />
		protected override void AddObjectData(SerializationInfo info, StreamingContext context)
		{
			// The enum is stored as a value and cast back on reading, so its numeric values must
			// stay stable.
			info.AddValue("HashAlgorithm", HashAlgorithm);
		}
	}
}
