using System.Runtime.Serialization;
using quateza.Sdk.Utilities.Types;

namespace quateza.WorkstepController.Types.RenderingConfiguration
{
	/// <summary>
	/// Rendering configuration for Workstep Controller used for picture on paper renderings.
	/// </summary>
	[DataContract]
	public class PictureSignatureImageRenderConfig : SignatureImageRenderConfig
	{
		/// <summary>
		/// Optional area for the picture; null means no position is given.
		/// </summary>
		[DataMember]
		public RectangleD? Position { get; set; }
	}
}
