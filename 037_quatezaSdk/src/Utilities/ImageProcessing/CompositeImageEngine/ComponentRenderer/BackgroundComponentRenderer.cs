/*
 * Draws a background: a rounded rectangle filled with BackColor and optionally outlined in
 * BorderColor, then renders each placed child inside the same area. Children are positioned
 * relative to the background's area, in points or in percent of it, and each is drawn by the
 * renderer its own component returns, so nesting recurses through Render. Measuring always returns
 * the whole given area.
 */
using System;
using System.Drawing;
using quateza.Sdk.Utilities.Conversion;
using quateza.Sdk.Utilities.ImageProcessing.CompositeImageEngine.Component;
using quateza.Sdk.Utilities.ImageProcessing.CompositeImageEngine.Component.Types;
using quateza.Sdk.Utilities.ImageProcessing.CompositeImageEngine.ComponentRenderer.Types;

namespace quateza.Sdk.Utilities.ImageProcessing.CompositeImageEngine.ComponentRenderer
{
	public class BackgroundComponentRenderer : AbstractSealGraphicComponentRenderer
	{
		public BackgroundComponentRenderer(int dpi, Graphics graphics)
			: base(dpi, graphics)
		{
		}

		/// <summary>
		/// Validation also repairs the component: a negative BorderRoundingRadiusInPoints is set to
		/// 0 on the caller's object, on every measure and every render.
		/// </summary>
		protected override void ValidateComponent(AbstractSealGraphicComponent component)
		{
			if (component == null)
				throw new ArgumentNullException(nameof(component));

			if (!(component is BackgroundComponent))
				throw new ArgumentException($"BackgorundComponentRenderer only accepts components of type BackgroundComponent");

			// assert values which would break the stuff
			if (((BackgroundComponent)component).BorderRoundingRadiusInPoints < 0)
				((BackgroundComponent)component).BorderRoundingRadiusInPoints = 0;
		}

		protected override RectangleF MeasureInternalInPixels(AbstractSealGraphicComponent component, RectangleF areaInPixels)
		{
			return areaInPixels;
		}

		protected override void RenderInternal(AbstractSealGraphicComponent component, RectangleF areaInPixels)
		{
			var comp = (BackgroundComponent)component;

			// assure, border has at least 1 pixel
			float borderThickness = MetricConversion.PointsToPixels(comp.BorderThicknessInPoints, Dpi);
			// A negative thickness disables the border, and a positive thickness under one pixel
			// is raised to exactly 1.
			if (borderThickness < 0)
				borderThickness = 0;
			else if (borderThickness > 0 && borderThickness < 1)
				borderThickness = 1;

			// as we will draw the border centered around the path, we need to shift the path by 1/2 the thickness
			float pathSelfAdjust = borderThickness / 2;

			// With a 4-pixel border on area (0,0,100,50) the path rectangle is (2,2,95,45): inset
			// by half the thickness on each side, plus one more pixel off width and height.
			using (var path = ComponentRendererUtils.RoundedRect(new RectangleF(areaInPixels.X + pathSelfAdjust, areaInPixels.Y + pathSelfAdjust, areaInPixels.Width - 2 * pathSelfAdjust - 1, areaInPixels.Height - 2 * pathSelfAdjust - 1), comp, Dpi))
			{
				using (var backgroundBrush = new SolidBrush(comp.BackColor))
				{
					Graphics.FillPath(backgroundBrush, path);
				}

				// draw border only, if its thickness is greater than 0  
				if (borderThickness > 0)
				{
					using (var borderPen = new Pen(comp.BorderColor, borderThickness))
					{
						Graphics.DrawPath(borderPen, path);
					}
				}
			}

			// Children are drawn after the background and border, so they paint over them.
			if (comp.Childs != null && comp.Childs.Length > 0)
			{
				foreach (var child in comp.Childs)
				{
					// This conversion serves Absolute children; for Percent it is replaced below.
					var areaInPixelsChild = MetricConversion.PointsToPixels(child.AreaInPercentOrPoints, Dpi);

					if (child.SizeType == PlacedComponentSizeType.Percent)
					{
						// Percent values scale the parent's pixel size: parent (10,20,200,100)
						// with child (10,10,50,50) gives (20,10,100,50) here.
						areaInPixelsChild = new RectangleF(
							areaInPixels.Width / 100f * child.AreaInPercentOrPoints.X,
							areaInPixels.Height / 100f * child.AreaInPercentOrPoints.Y,
							areaInPixels.Width / 100f * child.AreaInPercentOrPoints.Width,
							areaInPixels.Height / 100f * child.AreaInPercentOrPoints.Height
							);
					}

					// The child rectangle is relative to the parent, so the parent's origin is
					// added; the example above becomes (30,30,100,50).
					areaInPixelsChild = new RectangleF(
						areaInPixelsChild.X + areaInPixels.X,
						areaInPixelsChild.Y + areaInPixels.Y,
						areaInPixelsChild.Width, areaInPixelsChild.Height
						);

					// The child goes through the public Render, so its own renderer validates it
					// and may in turn render its own children.
					child.Component.GetRenderer(Dpi, Graphics).Render(child.Component, areaInPixelsChild);
				}
			}
		}
	}
}
