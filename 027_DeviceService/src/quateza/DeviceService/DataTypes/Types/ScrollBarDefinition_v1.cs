/*
 * Serializable scroll bar track with a color, a position and a size. FillScrollBar maps a scrolled
 * range onto that track and paints it.
 */
using System;
using System.Drawing;
using System.Runtime.Serialization;

namespace quateza.DeviceService.DataTypes.Types
{
	[DataContract]
	public sealed class ScrollBarDefinition_v1
	{
		public ScrollBarDefinition_v1() { }
		
		[DataMember]
		public string Color { get; set; }
		[DataMember]
		public Point_v1 LocationInPixelsFromUpperLeft;
		[DataMember]
		public Size_v1 SizeInPixels;



		public void FillScrollBar(Graphics i_Graphics, Int32 i_TotalScrollHeight, Int32 i_NewScrollTop, Int32 i_NewScrollBottom)
		{
			using (SolidBrush SB = new SolidBrush(ImageHelper.ParseColor(Color)))
			{
				Point Location = LocationInPixelsFromUpperLeft.ToPoint();
				Size AreaSize = SizeInPixels.ToDrawingSize();
				// Scales content units to track pixels. For example, a 200-pixel track over 1000
				// units with top 250 and bottom 500 gives offsets 50 and 100 from Location.Y, so
				// the filled height is 50. Each offset is cast to Int32 separately, which
				// truncates it.
				double ScrollBarHeightModifier = (double)AreaSize.Height / i_TotalScrollHeight;
				Int32 NewScrollTopTranslated = Location.Y + (Int32)(i_NewScrollTop * ScrollBarHeightModifier);
				Int32 NewScrollBottomTranslated = Location.Y + (Int32)(i_NewScrollBottom * ScrollBarHeightModifier);

				i_Graphics.FillRectangle(SB,
					new Rectangle(Location.X, NewScrollTopTranslated, AreaSize.Width, NewScrollBottomTranslated - NewScrollTopTranslated));
			}
		}
	}
}
