using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using quateza.Sdk.Biometric.Signature.Devices.RemoteChannelDevice.RemoteChannel.Channel;
using quateza.Sdk.Biometric.Signature.Types.Signature;
using quateza.Sdk.Licensing.ChallengeResponse;
using quateza.Sdk.Utilities.Conversion;
using quateza.Sdk.Utilities.SignificantTransportProtocol.Content;

/// <summary>
/// Draws scaled pen points onto a canvas the size given at construction. A pixel is only replaced
/// when it still matches the back colour or the new shade is darker by weighted luminance, so
/// overlapping points keep the darkest value.
/// </summary>
internal sealed class StrokeRenderer
{
    private readonly Bitmap canvas;
    private readonly GammaTable gammaTable;
    private Bitmap overlay;
    private int width;
    private int height;
    private Color backColor;

    public StrokeRenderer(int width, int height, GammaTable gammaTable, Color backColor)
    {
      this.gammaTable = gammaTable;
      this.SetWidth(width);
      this.SetHeight(height);
      this.SetBackColor(backColor);
      this.canvas = new Bitmap(width, height);
      using (Graphics graphics = Graphics.FromImage((Image) this.canvas))
        graphics.Clear(backColor);
      this.overlay = (Bitmap) null;
    }

    public Bitmap GetCanvas()
    {
      return this.canvas;
    }

    public void SetWidth(int value)
    {
      this.width = value;
    }

    public int GetWidth()
    {
      return this.width;
    }

    public void SetHeight(int value)
    {
      this.height = value;
    }

    public int GetHeight()
    {
      return this.height;
    }

    public void SetBackColor(Color value)
    {
      this.backColor = value;
    }

    public Color GetBackColor()
    {
      return this.backColor;
    }

    public void SetOverlay(Bitmap image, Rectangle bounds)
    {
      // The overlay is always a fresh full-canvas bitmap, so any area outside bounds stays
      // transparent and Composite leaves the canvas below it unchanged there.
      this.overlay = new Bitmap(this.GetWidth(), this.GetHeight());
      using (Graphics graphics = Graphics.FromImage((Image) this.overlay))
        graphics.DrawImage((Image) image, bounds.X, bounds.Y, bounds.Width, bounds.Height);
    }

    /// <summary>
    /// With an overlay the canvas is not cleared first, so strokes already drawn stay under the
    /// transparent parts of the overlay. Without one the canvas is reset to the back colour.
    /// </summary>
    public void Composite()
    {
      if (this.overlay != null)
      {
        using (Graphics graphics = Graphics.FromImage((Image) this.canvas))
          graphics.DrawImage((Image) this.overlay, 0, 0);
      }
      else
      {
        using (Graphics graphics = Graphics.FromImage((Image) this.canvas))
          graphics.Clear(this.GetBackColor());
      }
    }

    /// <summary>
    /// Maps source coordinates to canvas pixels with separate X and Y scales. Example: a 1000x500
    /// source on a 500x250 canvas gives scaleX = scaleY = 0.5. A source size of zero makes the
    /// scale infinite.
    /// </summary>
    public void Render(PixelCanvas source, bool redraw, double penWidth)
    {
      double radius = penWidth / 2.0;
      int sourceWidth = source.GetWidth();
      int sourceHeight = source.GetHeight();
      double scaleX = (double) this.canvas.Width / (double) sourceWidth;
      double scaleY = (double) this.canvas.Height / (double) sourceHeight;
      // Compositing happens before the loop so the new points land on top of the background or
      // overlay.
      if (redraw)
        this.Composite();
      foreach (LayoutNode node in source.GetNodes())
      {
        double top = node.Top;
        double bottom = node.Bottom;
        // The node's Top is passed as the x coordinate and Bottom as the y coordinate.
        this.DrawPoint(top, bottom, scaleX, scaleY, radius);
      }
    }

    private void DrawPoint(double x, double y, double scaleX, double scaleY, double radius)
    {
      // The loops cover reach + 1 pixels on each side of the centre, so partly covered edge pixels
      // are still tested.
      int reach = (int) Math.Ceiling(radius);
      double scaleArea = scaleX * scaleY;
      double radiusSquared = radius * radius;
      int centerX = (int) Math.Truncate(x * scaleX);
      int centerY = (int) Math.Truncate(y * scaleY);
      // Pixels outside the canvas are skipped rather than clipped, so points near or beyond the
      // edge draw only their visible part.
      for (int dx = -reach - 1; dx <= reach + 1; ++dx)
      {
        int px = dx + centerX;
        double sourceX = (double) px / scaleX;
        if (px >= 0 && px < this.GetWidth())
        {
          double distanceX = (x - sourceX) * (x - sourceX);
          for (int dy = -reach - 1; dy <= reach + 1; ++dy)
          {
            int py = dy + centerY;
            double sourceY = (double) py / scaleY;
            if (py >= 0 && py < this.GetHeight())
            {
              Color current = this.canvas.GetPixel(px, py);
              // Pure black pixels (R, G and B all zero) are never repainted, whatever the shade.
              if ((int) current.R > 0 || (int) current.G > 0 || (int) current.B > 0)
              {
                // The squared distance is measured in source units and multiplied by scaleX *
                // scaleY to get canvas units. This is exact only when both scales are equal.
                double distanceSquared = (distanceX + (y - sourceY) * (y - sourceY)) * scaleArea;
                if (distanceSquared <= radiusSquared)
                {
                  double ratio;
                  // Pixels within one scaleX of the centre, or every pixel when the radius is no
                  // more than scaleX, get ratio 0 and so take the first table entry. This keeps
                  // thin pens solid.
                  if (Math.Sqrt(distanceSquared) <= scaleX || radius <= scaleX)
                    ratio = 0.0;
                  else
                    ratio = Math.Sqrt(distanceSquared) / radius;
                  // Sqrt and division by a positive radius cannot go below zero. This clamp only
                  // guards the table index.
                  if (ratio < 0.0)
                    ratio = 0.0;
                  double ratioSquared = ratio * ratio;
                  // The index is ratio squared times 1024, so it runs from 0 at the centre to 1024
                  // at the rim. Example: ratio 0.5 gives index 256. The gamma table must therefore
                  // accept indices 0 to 1024.
                  Color shade = this.gammaTable[(int) Math.Round(ratioSquared * 1024.0)];
                  if (this.IsBackground(current) || this.GetLuminance(shade) < this.GetLuminance(current))
                    this.canvas.SetPixel(px, py, shade);
                }
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Compares R, G and B only. Alpha is ignored, so a colour that differs from the back colour
    /// only in alpha still counts as background.
    /// </summary>
    private bool IsBackground(Color color)
    {
      bool flag = true;
      Color background = this.GetBackColor();
      if ((int) background.R != (int) color.R || (int) background.G != (int) color.G || (int) background.B != (int) color.B)
        flag = false;
      return flag;
    }

    private double GetLuminance(Color color)
    {
      // Weighted luminance with weights 0.3, 0.59 and 0.11. Example: pure white gives 255 and pure
      // black gives 0.
      return (double) color.R * 0.3 + (double) color.G * 0.59 + (double) color.B * 0.11;
    }
}

internal sealed class RemoteChannelCalls2
{
    public static object[] InitializeSession(AbstractRemoteChannel channel)
    {
      // The first argument is this assembly's version, so the remote side sees the caller's build.
      Utf8StringDataType param0 = new Utf8StringDataType(Assembly.GetExecutingAssembly().GetName().Version.ToString());
      // The reply is read as one integer followed by two strings. The cast order of results
      // depends on this type list.
      return channel.CallMethod(StringResourceCache.GetCachedString(-1440409776), new DataType[4]
      {
        (DataType) param0,
        (DataType) new Utf8StringDataType(StringResourceCache.GetCachedString(-1440411463)),
        (DataType) new Utf8StringDataType(StringResourceCache.GetCachedString(-1440411510)),
        (DataType) new Utf8StringDataType(StringResourceCache.GetCachedString(-1440411493))
      }, new Type[3]
      {
        typeof (SignedInt32DataType),
        typeof (Utf8StringDataType),
        typeof (Utf8StringDataType)
      });
    }

    public static bool SetSignatureEnabled(AbstractRemoteChannel channel, bool enabled)
    {
      string str = StringResourceCache.GetCachedString(-1440411176);
      DataType[] dataTypeArray = new DataType[1];
      dataTypeArray[0] = (DataType) new BoolDataType(enabled);
      return (bool) channel.CallMethod(str, dataTypeArray, typeof (BoolDataType));
    }

    public static void ResetDevice(AbstractRemoteChannel channel)
    {
      channel.CallMethod(StringResourceCache.GetCachedString(-1440411354), (DataType[]) null, typeof (VoidDataType));
    }

    public static void SetCaptureRegion(AbstractRemoteChannel channel, bool enabled, int left, int top)
    {
      BoolDataType param0 = new BoolDataType(enabled);
      SignedInt32DataType param1 = new SignedInt32DataType(left);
      SignedInt32DataType param2 = new SignedInt32DataType(top);
      channel.CallMethod(StringResourceCache.GetCachedString(-1440411343), new DataType[3]
      {
        (DataType) param0,
        (DataType) param1,
        (DataType) param2
      }, typeof (VoidDataType));
    }

    public static int GetStatusCode(AbstractRemoteChannel channel)
    {
      return (int) channel.CallMethod(StringResourceCache.GetCachedString(-1440411361), (DataType[]) null, typeof (SignedInt32DataType));
    }

    public static string[] GetLicenseInfo(AbstractRemoteChannel channel)
    {
      object[] results = channel.CallMethod(StringResourceCache.GetCachedString(-1440411293), (DataType[]) null, new Type[5]
      {
        typeof (Utf8StringDataType),
        typeof (Utf8StringDataType),
        typeof (Utf8StringDataType),
        typeof (Utf8StringDataType),
        typeof (Utf8StringDataType)
      });
      string[] values = new string[results.Length];
      for (int index = 0; index < results.Length; ++index)
        values[index] = (string) results[index];
      // An empty first field is replaced by a challenge built from fields 3 and 1. This assumes
      // the reply holds at least four entries.
      if (values[0].Length == 0)
        values[0] = ChallengeResponseLicense.CreateChallenge((byte) 1, values[3], values[1]);
      return values;
    }

    public static string GetDisplayText(AbstractRemoteChannel channel, int index)
    {
      string str = StringResourceCache.GetCachedString(-1440411275);
      DataType[] dataTypeArray = new DataType[1];
      dataTypeArray[0] = (DataType) new SignedInt32DataType(index);
      return (string) channel.CallMethod(str, dataTypeArray, typeof (Utf8StringDataType));
    }

    public static string GetDeviceName(AbstractRemoteChannel channel)
    {
      return (string) channel.CallMethod(StringResourceCache.GetCachedString(-1440411302), (DataType[]) null, typeof (Utf8StringDataType));
    }

    public static void SendSignatureData(AbstractRemoteChannel channel, byte[] data, int width, int height, string name, bool enabled, int left, int top)
    {
      ByteArrayDataType param0 = new ByteArrayDataType(data);
      SignedInt32DataType param1 = new SignedInt32DataType(width);
      SignedInt32DataType param2 = new SignedInt32DataType(height);
      Utf8StringDataType param3 = new Utf8StringDataType(name);
      BoolDataType param4 = new BoolDataType(enabled);
      SignedInt32DataType param5 = new SignedInt32DataType(left);
      SignedInt32DataType param6 = new SignedInt32DataType(top);
      // The argument order here must match the seven values the remote method expects. Reordering
      // the array changes their meaning on the device.
      channel.CallMethod(StringResourceCache.GetCachedString(-1440410969), new DataType[7]
      {
        (DataType) param0,
        (DataType) param1,
        (DataType) param2,
        (DataType) param3,
        (DataType) param4,
        (DataType) param5,
        (DataType) param6
      }, typeof (VoidDataType));
    }

    public static Bitmap GetSignatureImage(AbstractRemoteChannel channel, int signatureIndex, bool includeBackground, Size size, int penWidth, int margin, bool antialias, Color penColor, Color backColor)
    {
      SignedInt32DataType param0 = new SignedInt32DataType(signatureIndex);
      BoolDataType param1 = new BoolDataType(includeBackground);
      SignedInt32DataType param2 = new SignedInt32DataType(size.Width);
      SignedInt32DataType param3 = new SignedInt32DataType(size.Height);
      SignedInt32DataType param4 = new SignedInt32DataType(penWidth);
      SignedInt32DataType param5 = new SignedInt32DataType(margin);
      BoolDataType param6 = new BoolDataType(antialias);
      // Each colour is sent as four separate ints in A, R, G, B order, pen colour first and then
      // back colour.
      SignedInt32DataType param7 = new SignedInt32DataType((int) penColor.A);
      SignedInt32DataType param8 = new SignedInt32DataType((int) penColor.R);
      SignedInt32DataType param9 = new SignedInt32DataType((int) penColor.G);
      SignedInt32DataType param10 = new SignedInt32DataType((int) penColor.B);
      SignedInt32DataType param11 = new SignedInt32DataType((int) backColor.A);
      SignedInt32DataType param12 = new SignedInt32DataType((int) backColor.R);
      SignedInt32DataType param13 = new SignedInt32DataType((int) backColor.G);
      SignedInt32DataType param14 = new SignedInt32DataType((int) backColor.B);
      // The returned bytes are decoded and copied into a new Bitmap before the stream is disposed,
      // so the result does not depend on the stream.
      using (MemoryStream memoryStream = new MemoryStream((byte[]) channel.CallMethod(StringResourceCache.GetCachedString(-1440410956), new DataType[15]
      {
        (DataType) param0,
        (DataType) param1,
        (DataType) param2,
        (DataType) param3,
        (DataType) param4,
        (DataType) param5,
        (DataType) param6,
        (DataType) param7,
        (DataType) param8,
        (DataType) param9,
        (DataType) param10,
        (DataType) param11,
        (DataType) param12,
        (DataType) param13,
        (DataType) param14
      }, typeof (ByteArrayDataType))))
        return new Bitmap(System.Drawing.Image.FromStream((Stream) memoryStream));
    }

    public static SignatureRealSize GetRealSize(AbstractRemoteChannel channel, int signatureIndex)
    {
      SignedInt32DataType param0 = new SignedInt32DataType(signatureIndex);
      object[] results = channel.CallMethod(StringResourceCache.GetCachedString(-1440410978), new DataType[1]
      {
        (DataType) param0
      }, new Type[5]
      {
        typeof (SignedInt32DataType),
        typeof (SignedFloat64DataType),
        typeof (SignedFloat64DataType),
        typeof (SignedFloat64DataType),
        typeof (SignedFloat64DataType)
      });
      // Result 0 is cast to the unit enum and results 1 to 4 are narrowed from double to float.
      // DevicePhysicalSize is never filled here.
      return new SignatureRealSize()
      {
        MetricUnit = (MetricUnits) (int) results[0],
        PhysicalPosition = new PointF((float) (double) results[1], (float) (double) results[2]),
        PhysicalSize = new SizeF((float) (double) results[3], (float) (double) results[4]),
        DevicePhysicalSize = SizeF.Empty
      };
    }
}
