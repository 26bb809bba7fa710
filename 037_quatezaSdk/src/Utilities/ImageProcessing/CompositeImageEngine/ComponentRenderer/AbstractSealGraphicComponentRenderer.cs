/*
 * Base for renderers that measure and draw one kind of graphic component at a fixed DPI on a given
 * Graphics. Each public entry point first calls the subclass's ValidateComponent and only then the
 * matching internal method, so subclasses may cast the component without checking. MeasureInPoints
 * wraps the pixel measurement with unit conversions on both sides.
 */
using System;
using System.Drawing;
using quateza.Sdk.Utilities.Conversion;
using quateza.Sdk.Utilities.ImageProcessing.CompositeImageEngine.Component;

namespace quateza.Sdk.Utilities.ImageProcessing.CompositeImageEngine.ComponentRenderer
{
	public abstract class AbstractSealGraphicComponentRenderer
	{
		private readonly int dpi;
		private readonly Graphics graphics;

		protected AbstractSealGraphicComponentRenderer(int dpi, Graphics graphics)
		{
			this.dpi = dpi;
			this.graphics = graphics;

			// DpiX and DpiY must agree within 0.01, because one Dpi value is used for both axes.
			if (Math.Abs(graphics.DpiX - graphics.DpiY) > 0.01f)
				throw new ArgumentException($"Graphics object for rendering requires DpiX=DpiY", "graphics");

			// DpiX is truncated before comparing: a Graphics at 95.9 DPI fails for dpi 96, while
			// 96.0 passes.
			if (dpi != (int)graphics.DpiX)
				throw new ArgumentException($"Graphics object for rendering requires matching DpiX to {nameof(dpi)}", "graphics");
		}

		public int Dpi => dpi;
		public Graphics Graphics => graphics;

		public RectangleF MeasureInPixels(AbstractSealGraphicComponent component, RectangleF areaInPixels)
		{
			ValidateComponent(component);
			return MeasureInternalInPixels(component, areaInPixels);
		}

		public void Render(AbstractSealGraphicComponent component, RectangleF areaInPixels)
		{
			ValidateComponent(component);
			RenderInternal(component, areaInPixels);
		}

		public RectangleF MeasureInPoints(AbstractSealGraphicComponent component, RectangleF areaInPoints)
		{
			// The points area is turned into pixels at Dpi, measured, and the pixel result is
			// turned back into points.
			return MetricConversion.PixelsToPoints(
				this.MeasureInPixels(component, MetricConversion.PointsToPixels(areaInPoints, Dpi)),
				Dpi
				);
		}

		protected abstract void ValidateComponent(AbstractSealGraphicComponent component);
		protected abstract RectangleF MeasureInternalInPixels(AbstractSealGraphicComponent component, RectangleF areaInPixels);
		protected abstract void RenderInternal(AbstractSealGraphicComponent component, RectangleF areaInPixels);
	}
}
