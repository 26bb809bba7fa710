/*
 * Serializable button area on the signature screen. It converts to the internal
 * ActiveClickableArea with a pixel rectangle and flags.
 */
using System.Drawing;
using System.Runtime.Serialization;
using quateza.DeviceService.DataTypes.Types;

namespace quateza.DeviceService.DataTypes.Types
{
	[DataContract]
	public sealed class SignatureClickableArea_v1
	{
		[DataMember]
		public string Name;
		[DataMember]
		public Point_v1 LocationInPixelsFromUpperLeft;
		[DataMember]
		public Size_v1 SizeInPixels;
		[DataMember]
		public bool NeedsSignatureData;
		[DataMember]
		public bool IsRetryButton;

		internal ActiveClickableArea ToClickableArea()
		{
			// A retry button always needs signature data, even when NeedsSignatureData is false.
			ActiveClickableArea ClickableArea = new ActiveClickableArea
			{
				Name = Name,
				Area = new Rectangle(LocationInPixelsFromUpperLeft.ToPoint(), SizeInPixels.ToDrawingSize()),
				NeedsSignatureData = NeedsSignatureData || IsRetryButton
			};
			// SetActive is passed IsRetryButton, so only a retry button is set active here.
			ClickableArea.SetActive(IsRetryButton);
			return ClickableArea;
		}
	}
}
