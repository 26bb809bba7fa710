using System;

/// <summary>
/// One bit per pad pixel of a StepOver signature image; the processed image holds a coverage of
/// 0 (empty) to 1024 (ink) per pixel and is doubled in size by each scaling pass, which smoothes it.
/// </summary>
internal sealed class SignatureCanvas
{
    private readonly BitMatrix pixels;
    private readonly int width;
    private readonly int height;
    private int[,] processed;

    public SignatureCanvas(int width, int height)
    {
        this.width = width;
        this.height = height;
        this.pixels = new BitMatrix(width, height);
    }

    public int ProcessedWidth
    {
        get { return processed.GetLength(0); }
    }

    public int ProcessedHeight
    {
        get { return processed.GetLength(1); }
    }

    public void DrawPixel(int x, int y)
    {
        if (x >= 0 && y >= 0 && x < width && y < height)
            pixels.SetCell(true, x, y);
    }

    /// <summary>
    /// Copies the pixels into the processed image; with <paramref name="fillGaps"/> a pixel between two
    /// inked neighbours (horizontally or vertically) gets ink as well.
    /// </summary>
    public void CreateProcessedImage(bool fillGaps)
    {
        processed = new int[width, height];
        for (int x = 0; x < width; x++)
        {
            for (int y = 0; y < height; y++)
            {
                bool ink = pixels.GetCell(x, y);
                if (!ink && fillGaps)
                {
                    ink = (x > 0 && x < width - 1 && pixels.GetCell(x - 1, y) && pixels.GetCell(x + 1, y))
                          || (y > 0 && y < height - 1 && pixels.GetCell(x, y - 1) && pixels.GetCell(x, y + 1));
                }
                processed[x, y] = ink ? 1024 : 0;
            }
        }
    }

    /// <summary>
    /// Doubles the processed image; each new pixel is the mean of the source pixels it lies between.
    /// </summary>
    public void ScaleImageDown()
    {
        int sourceWidth = ProcessedWidth;
        int sourceHeight = ProcessedHeight;
        var scaled = new int[sourceWidth * 2, sourceHeight * 2];
        for (int x = 0; x < sourceWidth * 2; x++)
        {
            for (int y = 0; y < sourceHeight * 2; y++)
            {
                int x0 = Math.Min(x / 2, sourceWidth - 1);
                int y0 = Math.Min(y / 2, sourceHeight - 1);
                int x1 = Math.Min(x0 + (x % 2), sourceWidth - 1);
                int y1 = Math.Min(y0 + (y % 2), sourceHeight - 1);
                scaled[x, y] = (processed[x0, y0] + processed[x1, y0] + processed[x0, y1] + processed[x1, y1]) / 4;
            }
        }
        processed = scaled;
    }

    public int GetCoverage(int x, int y)
    {
        return processed[x, y];
    }
}
