using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using quateza.Sdk.Biometric.Signature.Types.Device;
using quateza.Sdk.Biometric.Signature.Types.Signature;
using quateza.Sdk.Licensing;
using quateza.Sdk.Licensing.Components;
using quateza.Sdk.Licensing.Tools;

namespace quateza.Sdk.Biometric.Signature.Rendering
{
  /// <summary>
  /// Base for live signature drawing. It owns one bitmap and its Graphics, both sized to the bound
  /// control, and tracks a dirty rectangle of what was drawn. Subclasses only implement packet
  /// drawing and Reset.
  /// </summary>
  public abstract class RealtimeSignatureRenderer
  {
    /// <summary>
    /// This lock is static, so drawing, clearing and resetting are serialized across every renderer
    /// instance, not just this one.
    /// </summary>
    public static readonly object RealtimeSignatureRendererPaintLock = new object();

    private int _lineWidth;
    private Image _realtimeSignatureImage;
    private Graphics _realtimeSignatureImageGraphics;
    private Color _penColor;
    private bool _hasRectangleChanged;
    /// <summary>
    /// The sentinels start the bounds empty, so the first SetRectangleBounds call replaces every
    /// edge.
    /// </summary>
    private int _top = int.MaxValue;
    private int _left = int.MaxValue;
    private int _bottom = int.MinValue;
    private int _right = int.MinValue;
    private Control _realtimeRenderingControl;

    protected Size ControlDimension;

    /// <summary>
    /// Initializes a new instance of the RealtimeSignatureRenderer class
    /// </summary>
    /// <param name="penColor">The color of the pen used to draw the signature.</param>
    protected RealtimeSignatureRenderer(Color penColor)
    {
      PenColor = penColor;
      LineWidth = 1;
    }

    /// <summary>
    /// Gets the image on which the realtime signature is drawn on.
    /// </summary>
    public Image RealtimeSignatureImage => _realtimeSignatureImage;

    private void SetRealtimeSignatureImage(Image image)
    {
      this._realtimeSignatureImage = image;
    }

    /// <summary>
    /// Gets the graphics object of the image on which the realtime signature is drawn on.
    /// </summary>
    protected Graphics RealtimeSignatureImageGraphics => _realtimeSignatureImageGraphics;

    private void SetRealtimeSignatureImageGraphics(Graphics realtimeSignatureImageGraphics)
    {
      this._realtimeSignatureImageGraphics = realtimeSignatureImageGraphics;
    }

    /// <summary>
    /// Gets or sets the color of the pen used to draw the signature in real-time.
    /// </summary>
    /// <returns>The color of the pen used to draw the signature in real-time.</returns>
    public Color PenColor
    {
      get
      {
        return _penColor;
      }
      set
      {
        _penColor = value;
      }
    }

    /// <summary>
    /// Gets or sets the line thickness in pixels used to draw the real-time signature
    /// </summary>
    /// <returns>The line thickness in pixels used to draw the real-time signature</returns>
    public int LineWidth
    {
      get
      {
        return _lineWidth;
      }
      set
      {
        // Zero and negative widths are rejected because subclasses pass this value straight to Pen
        // and to pressure scaling.
        if (value <= 0)
          throw new ArgumentException(StringResource.ErrorLineWidthZeroOrNegative);
        _lineWidth = value;
      }
    }

    private Control RealtimeRenderingControl_Internal => _realtimeRenderingControl;

    private void SetRealtimeRenderingControl(Control realtimeRenderingControl)
    {
      this._realtimeRenderingControl = realtimeRenderingControl;
    }

    /// <summary>
    /// Clears the real-time signature image.
    /// </summary>
    public void ClearRealtimeImage()
    {
      lock (RealtimeSignatureRendererPaintLock)
      {
        if (RealtimeSignatureImage == null)
          return;
        // The Graphics is disposed before the image it was created from, and both fields are
        // nulled so RenderFirstScreen builds fresh ones.
        RealtimeSignatureImageGraphics.Dispose();
        SetRealtimeSignatureImageGraphics(null);
        RealtimeSignatureImage.Dispose();
        SetRealtimeSignatureImage(null);
        // This throws if InitRealtimeRenderingForControl was never called, because the control is
        // then null.
        RenderFirstScreen();
      }
    }

    /// <summary>
    /// Draws a <see cref="RawSignaturePacket"/> onto the realtime image with the parameters specified in <paramref name="deviceInformation"/>
    /// </summary>
    /// <param name="signaturePacket"><see cref="RawSignaturePacket"/> to draw onto the realtime image</param>
    /// <param name="deviceInformation"><see cref="DeviceInformation"/> class containing the parameters of the device the signature packets come from</param>
    public void DrawSignaturePacketToRealtimeImage(RawSignaturePacket signaturePacket, DeviceInformation deviceInformation)
    {
      lock (RealtimeSignatureRendererPaintLock)
      {
        OnDrawSignaturePacketToRealtimeImage(signaturePacket, deviceInformation);
      }
    }

    /// <summary>
    /// Draws a <see cref="RawSignaturePacket"/> collection onto the realtime image with the parameters specified in <paramref name="deviceInformation"/>
    /// </summary>
    /// <param name="signaturePackets"><see cref="RawSignaturePacket"/> collection to draw onto the realtime image</param>
    /// <param name="deviceInformation"><see cref="DeviceInformation"/> class containing the parameters of the device the signature packets come from</param>
    public void DrawSignaturePacketsToRealtimeImage(IEnumerable<RawSignaturePacket> signaturePackets, DeviceInformation deviceInformation)
    {
      lock (RealtimeSignatureRendererPaintLock)
      {
        foreach (var signaturePacket in signaturePackets)
        {
          OnDrawSignaturePacketToRealtimeImage(signaturePacket, deviceInformation);
        }
      }
    }

    protected abstract void OnDrawSignaturePacketToRealtimeImage(RawSignaturePacket signaturePacket, DeviceInformation deviceInformation);

    /// <summary>
    /// Resets all processed data.
    /// </summary>
    protected abstract void Reset();

    /// <summary>
    /// Gets information if the changing area during determining signature object has changed
    /// </summary>
    public bool HasRectangleChanged => _hasRectangleChanged;

    private void SetHasRectangleChanged(bool hasRectangleChanged)
    {
      this._hasRectangleChanged = hasRectangleChanged;
    }

    /// <summary>
    /// initializes variables which are necessary for drawing signature
    /// </summary>
    public void ResetPoints()
    {
      lock (RealtimeSignatureRendererPaintLock)
      {
        _top = int.MaxValue;
        _left = int.MaxValue;
        _bottom = int.MinValue;
        _right = int.MinValue;
        SetHasRectangleChanged(false);
      }
    }

    /// <summary>
    /// gets the rectangle which was saved during determining signature
    /// </summary>
    /// <returns>rectangle which was saved during determining signature</returns>
    public Rectangle GetChangingRectangle()
    {
      // This pads 5 pixels on each side so anti-aliased edges and pen width fall inside the
      // rectangle. If no points were recorded since ResetPoints, the sentinel values overflow and
      // the result is meaningless, so check HasRectangleChanged first.
      return new Rectangle(_left - 5, _top - 5, _right - _left + 10, _bottom - _top + 10);
    }

    /// <summary>
    /// determines a rectangle which contains all points of the signature
    /// </summary>
    /// <param name="x">x coordinate</param>
    /// <param name="y">y coordinate</param>
    protected void SetRectangleBounds(float x, float y)
    {
      // The float values are truncated toward zero, not rounded.
      SetRectangleBounds((int)x, (int)y);
    }

    protected void SetRectangleBounds(int x, int y)
    {
      // This is marked changed even when the point lies inside the current bounds.
      SetHasRectangleChanged(true);
      if (x < _left)
        _left = x;
      if (x > _right)
        _right = x;
      if (y < _top)
        _top = y;
      if (y > _bottom)
        _bottom = y;
    }

    /// <summary>
    /// Builds or reuses a bitmap the size of the control, then paints the background and the
    /// watermark. Callers hold the paint lock.
    /// </summary>
    private void RenderFirstScreen()
    {
      // create new signature image
      if (RealtimeRenderingControl_Internal.Width <= 0 || RealtimeRenderingControl_Internal.Height <= 0)
        return;
      if (RealtimeSignatureImageGraphics != null)
      {
        RealtimeSignatureImageGraphics.Dispose();
        SetRealtimeSignatureImageGraphics(null);
      }
      if (RealtimeSignatureImage == null)
      {
        SetRealtimeSignatureImage(new Bitmap(RealtimeRenderingControl_Internal.Width, RealtimeRenderingControl_Internal.Height));
      }
      else if (RealtimeSignatureImage.Width != RealtimeRenderingControl_Internal.Width || RealtimeSignatureImage.Height != RealtimeRenderingControl_Internal.Height)
      {
        RealtimeSignatureImage.Dispose();
        SetRealtimeSignatureImage(new Bitmap(RealtimeRenderingControl_Internal.Width, RealtimeRenderingControl_Internal.Height));
      }
      // This marks the whole control as changed so the next repaint covers the fresh background.
      SetRectangleBounds(0, 0);
      SetRectangleBounds(RealtimeRenderingControl_Internal.Width, RealtimeRenderingControl_Internal.Height);

      // make fine lines
      SetRealtimeSignatureImageGraphics(Graphics.FromImage(RealtimeSignatureImage));
      RealtimeSignatureImageGraphics.SmoothingMode = SmoothingMode.AntiAlias;
      RealtimeSignatureImageGraphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
      RealtimeSignatureImageGraphics.PixelOffsetMode = PixelOffsetMode.HighQuality;
      RealtimeSignatureImageGraphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
      // background
      RealtimeSignatureImageGraphics.Clear(RealtimeRenderingControl_Internal.BackColor);
      if (RealtimeRenderingControl_Internal.BackgroundImage != null)
      {
        RealtimeSignatureImageGraphics.DrawImage(RealtimeRenderingControl_Internal.BackgroundImage, 0, 0, RealtimeRenderingControl_Internal.Width, RealtimeRenderingControl_Internal.Height);
      }
      // The watermark is drawn into the bitmap itself, so it appears under every stroke and on
      // every copy of RealtimeSignatureImage.
      if (!SdkLicense.IsLicensed(LicensedComponent.DeviceSdk))
      {
        // watermark the image to show unlicensed status
        UnlicensedWatermarkRenderer.RenderUnlicensedText(RealtimeSignatureImageGraphics, RealtimeRenderingControl_Internal.Size, Color.Red);
      }
      // Refresh forces an immediate synchronous repaint of the control.
      RealtimeRenderingControl_Internal.Refresh();
    }

    /// <summary>
    /// initializes the real-time signature rendering for a given control
    /// </summary>
    /// <param name="realtimeRenderingControl">control where the signature rendering takes place. i.e. sigCtrl</param>
    public void InitRealtimeRenderingForControl(Control realtimeRenderingControl)
    {
      SetRealtimeRenderingControl(realtimeRenderingControl);
      // The size is captured once here. Later control resizes do not update the scaling that
      // subclasses do with ControlDimension.
      ControlDimension = realtimeRenderingControl.Size;
      // lock signature drawing
      lock (RealtimeSignatureRendererPaintLock)
      {
        // Reset runs before the first screen so subclass pen state never links a stroke to an
        // earlier session.
        Reset();
        SetRectangleBounds(0, 0);
        SetRectangleBounds(ControlDimension.Width, ControlDimension.Height);
        // render signature background etc.
        RenderFirstScreen();
      }
    }
  }
}
