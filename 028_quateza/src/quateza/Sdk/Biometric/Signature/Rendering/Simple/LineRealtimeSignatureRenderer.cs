using System.Drawing;
using quateza.Sdk.Biometric.Signature.Types.Device;

namespace quateza.Sdk.Biometric.Signature.Rendering.Simple
{
  /// <summary>
  /// Draws straight line segments at a fixed width. A zero-pressure packet lifts the pen, and -1 in
  /// the last-point fields means no previous point.
  /// </summary>
  public class LineRealtimeSignatureRenderer : RealtimeSignatureRenderer
  {
    private int _lastX = -1;
    private int _lastY = -1;

    /// <summary>
    /// Initalizes a new instance of the LineRealtimeSignatureRenderer class
    /// </summary>
    /// <param name="penColor">The color of the pen used to draw the signature.</param>
    public LineRealtimeSignatureRenderer(Color penColor) : base(penColor)
    {

    }

    /// <summary>
    /// Draws a signature packet onto a ControlImage with the device parameters given
    /// <param name="signaturePacket">packet from device</param>
    /// <param name="deviceInformation">parameter informations to device</param>
    /// </summary>
    protected override void OnDrawSignaturePacketToRealtimeImage(Types.Signature.RawSignaturePacket signaturePacket, DeviceInformation deviceInformation)
    {
      int x = signaturePacket.X;
      // This flips Y, because device Y grows upward and image Y grows downward.
      int y = deviceInformation.SignatureArea.Top - signaturePacket.Y;

      var pressure = signaturePacket.Pressure;

      // A pen-up ends the stroke, so the next pen-down starts a new segment and is not joined to
      // this point.
      if (pressure <= 0)
      {
        _lastX = -1;
        _lastY = -1;
        return;
      }

      var signatureArea = deviceInformation.SignatureArea;
      // This maps the device area onto the bitmap with integer math. For example, x=Left+500,
      // Width=1000 and a 400-pixel-wide image give 200. A zero area width throws
      // DivideByZeroException.
      int destinationX = (x - signatureArea.Left) * RealtimeSignatureImage.Width / signatureArea.Width;
      int destinationY = (y - signatureArea.Bottom) * RealtimeSignatureImage.Height / signatureArea.Height;
      using (var pen = new Pen(PenColor, LineWidth))
      {
        // On the first point of a stroke, the line is drawn from the point to itself.
        if (_lastX < 0 || _lastY < 0)
        {
          if (pressure > 0)
          {
            _lastX = destinationX;
            _lastY = destinationY;
          }
          else
            return;
        }
        RealtimeSignatureImageGraphics.DrawLine(pen, new Point(_lastX, _lastY), new Point(destinationX, destinationY));
        SetRectangleBounds(_lastX, _lastY);
        SetRectangleBounds(destinationX, destinationY);
        _lastX = destinationX;
        _lastY = destinationY;
      }
    }

    /// <summary>
    /// Clears the lastX and lastY variables
    /// </summary>
    protected override void Reset()
    {
      _lastX = -1;
      _lastY = -1;
    }
  }
}
