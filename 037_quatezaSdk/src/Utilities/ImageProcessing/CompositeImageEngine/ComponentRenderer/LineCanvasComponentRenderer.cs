/*
 * Draws straight line segments inside the area that the layout assigns to a line canvas component.
 * By default each segment's endpoints are points, converted to pixels at the renderer's DPI. When
 * the size type is Percent, they are percentages of the area's width and height instead. Either
 * way the endpoints are offsets from the area's top-left corner, and measuring claims the whole
 * area it is given.
 */
using System;
using System.Drawing;
using quateza.Sdk.Utilities.ImageProcessing.CompositeImageEngine.Component;
using quateza.Sdk.Utilities.ImageProcessing.CompositeImageEngine.ComponentRenderer.Types;
using quateza.Sdk.Utilities.Conversion;

namespace quateza.Sdk.Utilities.ImageProcessing.CompositeImageEngine.ComponentRenderer
{
  public class LineCanvasComponentRenderer : AbstractSealGraphicComponentRenderer
  {
    public LineCanvasComponentRenderer(int dpi, Graphics graphics)
      : base(dpi, graphics)
    {
    }

    protected override void ValidateComponent(AbstractSealGraphicComponent component)
    {
      if (component == null) throw new ArgumentNullException("component");
      if (!(component as LineCanvasComponent != null)) throw new ArgumentException(InternalStringRes.lngUnexpectedType);

      // A negative thickness is written back to the component as zero, so the clamp stays on the
      // caller's object, not only for this draw.
      if (((component as LineCanvasComponent).LineThicknessInPoints < 0.0f)) (component as LineCanvasComponent).LineThicknessInPoints = 0.0f;
    }

    protected override RectangleF MeasureInternalInPixels(AbstractSealGraphicComponent component, RectangleF areaInPixels)
    {
      // there is nothing to do here as the line canvas component has no dimension...
      // so we just return the provided area
      return areaInPixels;
    }

    protected override void RenderInternal(AbstractSealGraphicComponent component, RectangleF areaInPixels)
    {
      LineCanvasComponent lineCanvasComponent = component as LineCanvasComponent;

      // Key holds the start point and Value the end point of one segment.
      foreach (var linePointArray in lineCanvasComponent.Lines)
      {
        var pointFrom = MetricConversion.PointsToPixels(linePointArray.Key, (float)this.Dpi);
        var pointTo = MetricConversion.PointsToPixels(linePointArray.Value, (float)this.Dpi);

        if (lineCanvasComponent.LineSizeType == Component.Types.PlacedComponentSizeType.Percent)
        {
          // In Percent mode the raw values are percentages: in a 200 x 100 pixel area, a Key of
          // (50, 25) gives an offset of (100, 25) pixels.
          pointFrom = new PointF(areaInPixels.Width / 100 * linePointArray.Key.X, areaInPixels.Height / 100 * linePointArray.Key.Y);
          pointTo = new PointF(areaInPixels.Width / 100 * linePointArray.Value.X, areaInPixels.Height / 100 * linePointArray.Value.Y);
        }

        // A pen is created and disposed for each segment; its width is the thickness in points
        // converted at the same DPI as the endpoints.
        using (var pen = new Pen(lineCanvasComponent.LineColor, MetricConversion.PointsToPixels(lineCanvasComponent.LineThicknessInPoints, (float)this.Dpi)))
        {
          this.Graphics.DrawLine(pen, new PointF(areaInPixels.X + pointFrom.X, areaInPixels.Y + pointFrom.Y), new PointF(areaInPixels.X + pointTo.X, areaInPixels.Y + pointTo.Y));
        }
      }
    }
  }
}
