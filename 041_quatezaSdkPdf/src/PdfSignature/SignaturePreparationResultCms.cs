using System.Runtime.Serialization;

namespace quateza.Sdk.Pdf.PdfSignature
{
	/// Holds the info which must be transferred from the preparation to the insertion process
	public class SignaturePreparationResultCms : SignatureSerializationData
	{
		public SignaturePreparationResultCms()
		{
		}

		protected SignaturePreparationResultCms(SignatureSerializationData data)
			: base(data)
		{
		}

		public SignaturePreparationResultCms(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			// The key "rawPdf" must match AddObjectData. The value is only the joined byte ranges,
			// not the whole document.
			Data = (byte[])info.GetValue("rawPdf", typeof(byte[]));
		}

		public byte[] Data { get; set; }

		protected override void AddObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("rawPdf", Data);
		}
	}
}
