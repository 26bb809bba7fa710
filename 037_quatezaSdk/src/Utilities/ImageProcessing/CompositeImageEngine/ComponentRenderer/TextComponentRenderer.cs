/*
 * Measures and draws a text component with GDI+. Validation requires a font and replaces null text
 * with an empty string on the component itself. Measuring asks Graphics.MeasureString for the
 * text's size within the area, using a StringFormat built from the component, then fits that size
 * into the area. Rendering draws the text in the component's color into the given rectangle, using
 * a format built the same way.
 */
using System;
using System.Drawing;
using quateza.Sdk.Utilities.ImageProcessing.CompositeImageEngine.Component;
using quateza.Sdk.Utilities.ImageProcessing.CompositeImageEngine.ComponentRenderer.Types;

namespace quateza.Sdk.Utilities.ImageProcessing.CompositeImageEngine.ComponentRenderer
{
  public class TextComponentRenderer : AbstractSealGraphicComponentRenderer
  {
    public TextComponentRenderer(int dpi, Graphics graphics)
      : base(dpi, graphics)
    {
    }

    protected override void ValidateComponent(AbstractSealGraphicComponent component)
    {
      if (component == null) throw new ArgumentNullException("component");
      if (!(component as TextComponent != null)) throw new ArgumentException(InternalStringRes.lngUnexpectedType);
      if ((component as TextComponent).Font == null) throw new ArgumentNullException("Font");

      if ((component as TextComponent).Text == null) (component as TextComponent).Text = String.Empty;
    }

    protected override RectangleF MeasureInternalInPixels(AbstractSealGraphicComponent component, RectangleF areaInPixels)
    {
      TextComponent textComponent = component as TextComponent;

      StringFormat stringFormat = ComponentRendererUtils.CreateStringFormat(textComponent);
      // Passing the area's size as the layout box lets MeasureString wrap the text to the area's
      // width, as far as the format allows.
      SizeF textSize = this.Graphics.MeasureString(textComponent.Text, textComponent.Font, new SizeF(areaInPixels.Width, areaInPixels.Height), stringFormat);

      var resultRect = ComponentRendererUtils.FitIntoArea(areaInPixels, textSize, textComponent);

      return resultRect;
    }

    protected override void RenderInternal(AbstractSealGraphicComponent component, RectangleF areaInPixels)
    {
      TextComponent textComponent = component as TextComponent;

      // The brush is disposed once the text is drawn.
      using (Brush brush = new SolidBrush(textComponent.Color))
      {
        StringFormat stringFormat = ComponentRendererUtils.CreateStringFormat(textComponent);

        this.Graphics.DrawString(
          textComponent.Text,
          textComponent.Font,
          brush,
          new RectangleF(areaInPixels.X, areaInPixels.Y, areaInPixels.Width, areaInPixels.Height),
          stringFormat);
      }

    }
  }
}
