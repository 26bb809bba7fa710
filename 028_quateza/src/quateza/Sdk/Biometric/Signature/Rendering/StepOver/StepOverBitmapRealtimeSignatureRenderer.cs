using System.Drawing;
using System.Drawing.Drawing2D;
using System;
using quateza.Sdk.Biometric.Signature.Types.Device;
using quateza.Sdk.Biometric.Signature.Types.Signature;

namespace quateza.Sdk.Biometric.Signature.Rendering.StepOver
{
  /// <summary>
  /// Paints each sample as a scaled cell plus a translucent halo. The source grid size must be set
  /// through CreateSignatureImage first.
  /// </summary>
  public class StepOverBitmapRealtimeSignatureRenderer : RealtimeSignatureRenderer
  {
    private int _signatureHeight;
    private int _signatureWidth;

    /// <summary>
    /// Initalizes a new instance of the StepOverBitmapRealtimeSignatureRenderer class
    /// </summary>
    /// <param name="penColor">The color of the pen used to draw the signature.</param>
    public StepOverBitmapRealtimeSignatureRenderer(Color penColor) : base(penColor)
    {
    }

    /// <summary>
    /// This creates no image. It only records the source grid size used as the scaling divisor, and
    /// a zero value yields infinite scale factors.
    /// </summary>
    public void CreateSignatureImage(int width, int height)
    {
      _signatureWidth = width;
      _signatureHeight = height;
    }

    /// <summary>
    /// Draws a circle around the signature point
    /// </summary>
    /// <param name="graphics">graphics object where signature is drawn to</param>
    /// <param name="x">x coordinate</param>
    /// <param name="y">y coordinate</param>
    /// <param name="width">width of the circle</param>
    /// <param name="height">height of the circle</param>
    /// <param name="color">color of the circle and its fill color</param>
    private void PaintPoint(Graphics graphics, int x, int y, int width, int height, Color color)
    {
      // The halo extends half a cell, rounded up, on each side. A cell width of 3 gives 2 and a
      // diameter of 7.
      float newWidth = (float)Math.Ceiling(width / 2.0f);
      float diameterWidth = 2 * newWidth + width;
      float newHeight = (float)Math.Ceiling(height / 2.0f);
      float diameterHeight = 2 * newHeight + height;
      // The halo uses a quarter of the pen's alpha.
      using (SolidBrush sb = new SolidBrush(Color.FromArgb(color.A / 4, color)))
      {
        using (Pen p = new System.Drawing.Pen(color, 1.0f))
        {
          float diameterX = x - newWidth;
          float diameterY = y - newHeight;
          graphics.FillEllipse(sb, diameterX, diameterY, diameterWidth, diameterHeight);
          graphics.DrawRectangle(p, x, y, width, height);
          SetRectangleBounds(diameterX, diameterY);
          SetRectangleBounds(diameterX + diameterWidth, diameterY + diameterHeight);
          SetRectangleBounds(x, y);
          SetRectangleBounds(x + width, y + height);
        }
      }
    }

    protected override void OnDrawSignaturePacketToRealtimeImage(RawSignaturePacket signaturePacket, DeviceInformation deviceInformation)
    {
      if (RealtimeSignatureImage == null)
      {
        return;
      }

      using (Graphics g = Graphics.FromImage(RealtimeSignatureImage))
      {
        var signaturePacket2 = signaturePacket as SignaturePacket2;

        if (signaturePacket2 == null || signaturePacket2.GetIsTimerPacket())
          return;

        if (RealtimeSignatureImage != null)
        {
          // Scales source grid units to control pixels. For a 640 control over a 320 grid, each
          // cell is 2 pixels wide.
          var xScalingFactor = (double)ControlDimension.Width / (double)_signatureWidth;
          var yScalingFactor = (double)ControlDimension.Height / (double)_signatureHeight;
          // This dereferences signaturePacket2; a packet that is not a SignaturePacket2 has already
          // returned above.
          int x = (int)Math.Ceiling(signaturePacket2.X * xScalingFactor);
          // The Z coordinate, not Y, supplies the vertical position.
          int y = (int)Math.Ceiling(signaturePacket2.GetZCoordinate() * yScalingFactor);
          PaintPoint(
              g,
              x,
              y,
              (int)Math.Ceiling(xScalingFactor),
              (int)Math.Ceiling(yScalingFactor),
              PenColor);
        }
      }
    }

    protected override void Reset()
    {
      //nothing to do here
    }
  }
}
