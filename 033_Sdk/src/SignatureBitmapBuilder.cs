using System;
using System.Drawing;

/// <summary>
/// Draws scaled pen points onto a canvas the size given at construction. A pixel is only replaced
/// when it still matches the back colour or the new shade is darker by weighted luminance, so
/// overlapping points keep the darkest value.
/// </summary>
internal sealed class SignatureBitmapBuilder
{
    private readonly Bitmap canvas;
    private readonly GammaPalette gammaTable;
    private Bitmap overlay;
    private int width;
    private int height;
    private Color backColor;

    public SignatureBitmapBuilder(int width, int height, GammaPalette gammaTable, Color backColor)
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

    public Bitmap GetOptimizedImage()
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
    public void CreateOptimizedImage(SignatureCanvas source, bool redraw, double penWidth)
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
      foreach (QuadNode node in source.GetNodes())
      {
        double x = node.MinX;
        double y = node.MinY;
        this.DrawPoint(x, y, scaleX, scaleY, radius);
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
      bool isBackground = true;
      Color background = this.GetBackColor();
      if ((int) background.R != (int) color.R || (int) background.G != (int) color.G || (int) background.B != (int) color.B)
        isBackground = false;
      return isBackground;
    }

    private double GetLuminance(Color color)
    {
      // Weighted luminance with weights 0.3, 0.59 and 0.11. Example: pure white gives 255 and pure
      // black gives 0.
      return (double) color.R * 0.3 + (double) color.G * 0.59 + (double) color.B * 0.11;
    }
}
