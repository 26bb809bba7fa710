/*
 * Builds the bitmap shown for signing and records where the sign area falls on it. A cached image
 * is rendered at SizeInPixels. An optional overlay is drawn into the sign area. The whole image is
 * then tinted and the sign area redrawn untinted. Finally a border and text overlays are added.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.Caching;
using System.Runtime.Serialization;

namespace quateza.DeviceService.DataTypes.Types
{
	[DataContract]
	public sealed class SignImageDescriptor_v1 : ImageDescriptorWithText_v1
	{
		public SignImageDescriptor_v1() { }

		[DataMember]
		public string BackgroundColor { get; set; }
		[DataMember]
		public Rectangle_v1 SignAreaOnCachedImageInPixels { get; set; }
		[DataMember]
		public OverlayImageDescriptor_v1 OptionalSignAreaOverlay { get; set; }
		[DataMember]
		public string BackgroundOverlayColor { get; set; }
		[DataMember]
		public Int32 SignAreaBorderWidth { get; set; }
		[DataMember]
		public string SignAreaBorderColor { get; set; }



		/// <summary>
		/// The caller owns the returned bitmap. The cached bitmap is disposed when the method
		/// returns. The out rectangle is the sign area on the new image.
		/// </summary>
		public Bitmap ComposeSignedImage(out Rectangle i_SignAreaOnCreatedImageInPixels)
		{
			using (Bitmap CachedImage = ResourceStore.Instance.LoadBitmap(CacheName))
			{
				// When no source area is given, the whole cached image is used.
				Rectangle AreaOnCachedImage =
					AreaOnCachedImageInPixels != null
						? AreaOnCachedImageInPixels.ToRectangle()
						: new Rectangle(0, 0, CachedImage.Width, CachedImage.Height);

				// The rectangle this helper returns places the overlay, the mask, the border and
				// the returned out value.
				Bitmap CreatedImage = ImageHelper.RenderBitmap(
						SizeInPixels.ToDrawingSize(),
						ImageHelper.ParseColor(BackgroundColor),
						CachedImage, AreaOnCachedImage,
						SignAreaOnCachedImageInPixels.ToRectangle(), true,
						out i_SignAreaOnCreatedImageInPixels);
				using (Graphics G = Graphics.FromImage(CreatedImage))
				{
					if (OptionalSignAreaOverlay != null)
						using (Bitmap SignOverlay = OptionalSignAreaOverlay.RenderOverlayBitmap())
							G.DrawImage(SignOverlay, i_SignAreaOnCreatedImageInPixels, new Rectangle(0, 0, SignOverlay.Width, SignOverlay.Height),
								GraphicsUnit.Pixel);

					// The sign area is copied from CreatedImage before the full-image fill.
					// Drawing the copy back afterwards leaves only the area outside it covered by
					// BackgroundOverlayColor.
					using (Bitmap SignMask = ImageHelper.RenderBitmap(i_SignAreaOnCreatedImageInPixels.Size,
						Color.Transparent, CreatedImage, i_SignAreaOnCreatedImageInPixels, false))
					using (SolidBrush BackgroundOverlayBrush = new SolidBrush(ImageHelper.ParseColor(BackgroundOverlayColor)))
					{
						G.FillRectangle(BackgroundOverlayBrush, 0, 0, CreatedImage.Width, CreatedImage.Height);
						G.DrawImage(SignMask, i_SignAreaOnCreatedImageInPixels, new Rectangle(0, 0, SignMask.Width, SignMask.Height),
							GraphicsUnit.Pixel);
					}

					// A width of zero or less skips the border.
					if (SignAreaBorderWidth > 0)
						using (Pen Outline = new Pen(ImageHelper.ParseColor(SignAreaBorderColor), SignAreaBorderWidth))
						{
							Outline.Alignment = PenAlignment.Outset;
							G.DrawRectangle(Outline, i_SignAreaOnCreatedImageInPixels);
						}

					// Texts are drawn last, so they sit on top of the tint and the border. A null
					// list draws none.
					if (Texts != null)
						foreach (TextOverlay_v1 Text in Texts)
							Text.Draw(G);
				}

				return CreatedImage;
			}
		}
	}
}
