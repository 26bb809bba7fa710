using System;
using System.Drawing;

/// <summary>
/// Draws a processed <see cref="SignatureCanvas"/> into a bitmap of the output size; the coverage of
/// each output pixel picks its colour from the gamma palette of the pen.
/// </summary>
internal sealed class SignatureBitmapBuilder
{
    private readonly Bitmap image;
    private readonly GammaPalette pen;
    private readonly Color backgroundColor;

    public SignatureBitmapBuilder(int width, int height, GammaPalette pen, Color backgroundColor)
    {
        this.image = new Bitmap(Math.Max(width, 1), Math.Max(height, 1));
        this.pen = pen;
        this.backgroundColor = backgroundColor;
    }

    /// <summary>
    /// Fills the bitmap; the coverage of an output pixel is the highest coverage within half the pen
    /// width around it, so strokes get the pen width.
    /// </summary>
    public void CreateOptimizedImage(SignatureCanvas canvas, bool antiAliased, int penWidth)
    {
        int radius = Math.Max(0, penWidth / 2);
        double scaleX = (double)canvas.ProcessedWidth / image.Width;
        double scaleY = (double)canvas.ProcessedHeight / image.Height;
        for (int x = 0; x < image.Width; x++)
        {
            for (int y = 0; y < image.Height; y++)
            {
                int coverage = 0;
                for (int dx = -radius; dx <= radius; dx++)
                {
                    for (int dy = -radius; dy <= radius; dy++)
                    {
                        int sx = (int)((x + dx) * scaleX);
                        int sy = (int)((y + dy) * scaleY);
                        if (sx >= 0 && sy >= 0 && sx < canvas.ProcessedWidth && sy < canvas.ProcessedHeight)
                            coverage = Math.Max(coverage, canvas.GetCoverage(sx, sy));
                    }
                }
                if (!antiAliased && coverage > 0)
                    coverage = 1024;
                image.SetPixel(x, y, coverage == 0 ? backgroundColor : pen[1024 - coverage]);
            }
        }
    }

    public Bitmap GetOptimizedImage()
    {
        return image;
    }
}
