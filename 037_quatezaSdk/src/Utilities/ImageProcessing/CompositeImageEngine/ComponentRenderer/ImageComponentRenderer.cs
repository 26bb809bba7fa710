/*
 * Draws a bitmap into a rectangle computed from its scaling mode: Stretch fills the given area,
 * Zoom keeps the image's pixel aspect ratio and fits it, and any other mode keeps a size derived
 * from the image's own resolution. The rectangle from MeasureInPixels is rounded to whole pixels
 * and the whole source image is drawn into it. Validation rejects a component without an Image
 * before any of this runs.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using quateza.Sdk.Utilities.Conversion;
using quateza.Sdk.Utilities.ImageProcessing.CompositeImageEngine.Component;
using quateza.Sdk.Utilities.ImageProcessing.CompositeImageEngine.Component.Types;
using quateza.Sdk.Utilities.ImageProcessing.CompositeImageEngine.ComponentRenderer.Types;

namespace quateza.Sdk.Utilities.ImageProcessing.CompositeImageEngine.ComponentRenderer
{
	public class ImageComponentRenderer : AbstractSealGraphicComponentRenderer
	{
		public ImageComponentRenderer(int dpi, Graphics graphics)
			: base(dpi, graphics)
		{
		}

		protected override void ValidateComponent(AbstractSealGraphicComponent component)
		{
			if (component == null)
				throw new ArgumentNullException(nameof(component));

			if (!(component is ImageComponent))
				throw new ArgumentException($"ImageComponentRenderer only accepts components of type ImageComponent");

			if (((ImageComponent)component).Image == null)
				throw new ArgumentNullException("component.Image is null");
		}

		protected override RectangleF MeasureInternalInPixels(AbstractSealGraphicComponent component, RectangleF areaInPixels)
		{
			if (((ImageComponent)component).ImageScaling == Scaling.Stretch)
				return areaInPixels;

			float widthPixels;
			float heightPixels;
			if (((ImageComponent)component).ImageScaling == Scaling.Zoom)
			{
				// The ratio comes from the image's pixel width and height; the same
				// fit-by-width-then-height rule as for custom drawing applies.
				var imageRatio = (float)((double)((ImageComponent)component).Image.Width / (double)((ImageComponent)component).Image.Height);

				widthPixels = areaInPixels.Size.Width;
				heightPixels = widthPixels / imageRatio;
				if (heightPixels > areaInPixels.Size.Height)
				{
					heightPixels = areaInPixels.Size.Height;
					widthPixels = heightPixels * imageRatio;
				}
				return ComponentRendererUtils.FitIntoArea(areaInPixels, new SizeF(widthPixels, heightPixels), (AbstractSealGraphicComponent)component);
			}
			else
			{
				// The width goes from pixels to points at the image's HorizontalResolution (cast
				// to int), then back to pixels at Dpi, so the result follows the resolution stored
				// in the image; the height uses VerticalResolution the same way.
				widthPixels = MetricConversion.PointsToPixels(MetricConversion.PixelsToPoints(((ImageComponent)component).Image.Width, (int)((ImageComponent)component).Image.HorizontalResolution), Dpi);
				heightPixels = MetricConversion.PointsToPixels(MetricConversion.PixelsToPoints(((ImageComponent)component).Image.Height, (int)((ImageComponent)component).Image.VerticalResolution), Dpi);
				return ComponentRendererUtils.FitIntoArea(areaInPixels, new SizeF(widthPixels, heightPixels), (AbstractSealGraphicComponent)component);
			}
		}

		protected override void RenderInternal(AbstractSealGraphicComponent component, RectangleF areaInPixels)
		{
			var comp = (ImageComponent)component;
			var drawRect = MeasureInPixels(comp, areaInPixels);

			using (var ia = new ImageAttributes())
			{
				// TileFlipXY makes GDI+ mirror the edge pixels when sampling past the image border
				// during scaling, instead of blending them with what lies outside the image.
				ia.SetWrapMode(System.Drawing.Drawing2D.WrapMode.TileFlipXY);
				// Position is rounded up and size down, so drawRect (10.4, 5.2, 99.7, 49.9)
				// becomes (11, 6, 99, 49); the whole source image, in its own pixels, is scaled
				// into it.
				Graphics.DrawImage(
					comp.Image,
					new Rectangle(
						(int)Math.Ceiling(drawRect.X),
						(int)Math.Ceiling(drawRect.Y),
						(int)Math.Floor(drawRect.Width),
						(int)Math.Floor(drawRect.Height)
						),
					0,
					0,
					comp.Image.Width,
					comp.Image.Height,
					GraphicsUnit.Pixel,
					ia
					);
			}
		}
	}
}
