using System;
using System.Runtime.Serialization;
using quateza.Sdk.Utilities.Types;

namespace quateza.WorkstepController.Types.RenderingConfiguration
{
	/// <summary>
	/// Rendering configuration for Workstep Controller used for specific picture on paper renderings.
	/// </summary>
	[DataContract]
	public class Draw2SignImageRenderConfig : PictureSignatureImageRenderConfig
	{
		/// <summary>
		/// The signature image is rendered within the parameterized SignatureImageSize. If not set, the signature image is rendered within the width of 150px.
		/// </summary>
		[DataMember]
		public String SignatureImage { get; set; }
	}
}
