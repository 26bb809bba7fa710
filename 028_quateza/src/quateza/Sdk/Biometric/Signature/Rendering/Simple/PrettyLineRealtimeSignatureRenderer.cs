/*
 * Draws live signature strokes whose thickness follows pen pressure. Each device packet becomes a
 * control-pixel position, and its pressure is compared with the previous packet's to tell
 * pen-down, a continued stroke and pen-up apart. Segments are drawn only between two consecutive
 * pressured packets, and a stroke that never got a segment is shown as a dot at pen-up. The last
 * position, pressure and segment count carry over between calls, so packets must arrive in capture
 * order; Reset clears them.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using quateza.Sdk.Biometric.Signature.Types.Device;
using quateza.Sdk.Biometric.Signature.Types.Signature;

namespace quateza.Sdk.Biometric.Signature.Rendering.Simple
{
  public class PrettyLineRealtimeSignatureRenderer : RealtimeSignatureRenderer
  {
    private int _lastX;
    private int _lastY;
    /// <summary>
    /// Zero after Reset, so the first pressured packet is always handled as a pen-down.
    /// </summary>
    private short _lastPressure;
    private long _totalSignatureCoordinatesByPenDown;

    /// <summary>
    /// Initalizes a new instance of the PrettyLineRealtimeSignatureRenderer class
    /// </summary>
    /// <param name="penColor">The color of the pen used to draw the signature.</param>
    public PrettyLineRealtimeSignatureRenderer(Color penColor) : base(penColor)
    {
    }

    protected override void OnDrawSignaturePacketToRealtimeImage(RawSignaturePacket signaturePacket, DeviceInformation deviceInformation)
    {
      short pressure;
      int destinationX;
      int destinationY;
      float width;
      var x = signaturePacket.X;
      var y = deviceInformation.SignatureArea.Top - signaturePacket.Y;
      pressure = signaturePacket.Pressure;
      if (deviceInformation.SignatureArea.Width <= 0 || deviceInformation.SignatureArea.Height <= 0)
        return;

      // Integer scaling with Y counted down from the area's top; for example, x 500 in an area
      // 1000 wide on a control 400 wide gives 200.
      destinationX = x * ControlDimension.Width / deviceInformation.SignatureArea.Width;
      destinationY = y * ControlDimension.Height / deviceInformation.SignatureArea.Height;
      var supportsPressure = deviceInformation.Pressure.Supported;
      var maxPressure = deviceInformation.Pressure.Maximum;

      // A pen-down only records the start point and clears the segment count; nothing is drawn
      // until the next pressured packet.
      if (pressure > 0 && _lastPressure <= 0)
      {
        RealtimeSignatureImageGraphics.SmoothingMode = SmoothingMode.HighQuality;
        _totalSignatureCoordinatesByPenDown = 0;
        SetRectangleBounds(destinationX, destinationY);
        // draw points, too, where only one coordinate is...
      }

      if (pressure > 0 && _lastPressure > 0)
      {
        // Width is the pressure's share of LineWidth, floored at 0.5; for example, pressure 512 of
        // a 1024 maximum with LineWidth 2 gives 1.0.
        float pressureThickness = supportsPressure ? System.Math.Max(0.5f, pressure * LineWidth / (float)maxPressure) : LineWidth;
        SetRectangleBounds(_lastX, _lastY);
        using (var pen = new Pen(PenColor, pressureThickness))
        {
          RealtimeSignatureImageGraphics.DrawLine(pen, _lastX, _lastY, destinationX, destinationY);
        }
        _totalSignatureCoordinatesByPenDown++;
        SetRectangleBounds(destinationX, destinationY);
      }
      else if (pressure <= 0 && _lastPressure > 0)
      {
        // A count still at zero means the pen went down and up with no segment between, so a dot
        // is drawn at the pen-up packet's position, sized from the last pressure.
        if (_totalSignatureCoordinatesByPenDown <= 0)
        {
          // only one coordinate pair: draw only one point with the line thickness
          width = supportsPressure ? System.Math.Max(0.5f, _lastPressure * LineWidth / (float)maxPressure) : LineWidth;
          using (var brush = new SolidBrush(PenColor))
          {
            RealtimeSignatureImageGraphics.FillEllipse(brush, destinationX - width / 2.0f, destinationY - width / 2.0f, width, width);
          }
        }
        SetRectangleBounds(destinationX, destinationY);
      }
      _lastPressure = pressure;
      _lastX = destinationX;
      _lastY = destinationY;
    }

    protected override void Reset()
    {
      _totalSignatureCoordinatesByPenDown = 0;
      _lastPressure = 0;
      _lastX = 0;
      _lastY = 0;
    }
  }
}
