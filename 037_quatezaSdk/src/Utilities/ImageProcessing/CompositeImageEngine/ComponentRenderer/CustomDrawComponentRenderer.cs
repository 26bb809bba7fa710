/*
 * Lays out a component whose drawing is done by the caller: it computes a target rectangle inside
 * the given area and hands it, with the Graphics and Dpi, to the component's custom draw event.
 * Stretch uses the whole area, Zoom keeps the aspect ratio of PreferedSizeInPoints, and any other
 * scaling uses the preferred size converted to pixels; the last two let FitIntoArea position the
 * result.
 */
using System;
using System.Drawing;
using quateza.Sdk.Utilities.Conversion;
using quateza.Sdk.Utilities.ImageProcessing.CompositeImageEngine.Component;
using quateza.Sdk.Utilities.ImageProcessing.CompositeImageEngine.Component.Types;
using quateza.Sdk.Utilities.ImageProcessing.CompositeImageEngine.ComponentRenderer.Types;

namespace quateza.Sdk.Utilities.ImageProcessing.CompositeImageEngine.ComponentRenderer
{
	public class CustomDrawComponentRenderer : AbstractSealGraphicComponentRenderer
	{
		public CustomDrawComponentRenderer(int dpi, Graphics graphics)
			: base(dpi, graphics)
		{
		}

		protected override void ValidateComponent(AbstractSealGraphicComponent component)
		{
			if (component == null)
				throw new ArgumentNullException(nameof(component));

			if (!(component is CustomDrawComponent))
				throw new ArgumentException($"CustomDrawComponentRenderer only accepts components of type CustomDrawComponent");
		}

		protected override RectangleF MeasureInternalInPixels(AbstractSealGraphicComponent component, RectangleF areaInPixels)
		{
			if (((CustomDrawComponent)component).ContentScaling == Scaling.Stretch)
				return areaInPixels;

			SizeF sizeNeededInPoints;
			float widthPixels;
			float heightPixels;
			// The ratio comes from the preferred size: area 200x100 with preferred 40x10 (ratio 4)
			// yields 200x50; preferred 10x20 (ratio 0.5) first gives height 400, which exceeds
			// 100, so it becomes 50x100.
			if (((CustomDrawComponent)component).ContentScaling == Scaling.Zoom)
			{
				sizeNeededInPoints = ((CustomDrawComponent)component).PreferedSizeInPoints;
				var imageRatio = (float)((double)sizeNeededInPoints.Width / sizeNeededInPoints.Height);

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
				sizeNeededInPoints = ((CustomDrawComponent)component).PreferedSizeInPoints;
				// Only here is the preferred size used as an absolute size, converted from points
				// to pixels at the renderer's Dpi.
				widthPixels = MetricConversion.PointsToPixels(sizeNeededInPoints.Width, Dpi);
				heightPixels = MetricConversion.PointsToPixels(sizeNeededInPoints.Height, Dpi);
				return ComponentRendererUtils.FitIntoArea(areaInPixels, new SizeF(widthPixels, heightPixels), (AbstractSealGraphicComponent)component);
			}
		}

		protected override void RenderInternal(AbstractSealGraphicComponent component, RectangleF areaInPixels)
		{
			var comp = (CustomDrawComponent)component;
			// RenderInternal calls the public MeasureInPixels, so the component is validated a
			// second time before the rectangle is computed.
			var drawRect = MeasureInPixels(comp, areaInPixels);
			comp.RaiseCustomDraw(Graphics, drawRect, Dpi);
		}
	}
}
