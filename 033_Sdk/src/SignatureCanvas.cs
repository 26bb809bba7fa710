using System.Collections.Generic;

/// <summary>
/// One bit per pad pixel of a StepOver signature image; the processed image holds one node per inked
/// pixel, and each scaling pass doubles the size and splits every node into its four quarters, so the
/// pen points that <see cref="SignatureBitmapBuilder"/> draws for the nodes lie closer together.
/// </summary>
internal sealed class SignatureCanvas
{
    private readonly BitMatrix pixels;
    private List<QuadNode> nodes;
    private int width;
    private int height;

    public SignatureCanvas(int width, int height)
    {
        this.width = width;
        this.height = height;
        this.pixels = new BitMatrix(width, height);
        this.nodes = new List<QuadNode>();
    }

    public int ProcessedWidth
    {
        get { return this.width; }
    }

    public int GetWidth()
    {
        return this.width;
    }

    public int GetHeight()
    {
        return this.height;
    }

    public List<QuadNode> GetNodes()
    {
        return this.nodes;
    }

    public void DrawPixel(int x, int y)
    {
        this.pixels.SetCell(true, x, y);
    }

    /// <summary>
    /// Makes a node of every inked pixel; with <paramref name="fillGaps"/> a pixel between two inked
    /// neighbours (horizontally or vertically) gets ink as well.
    /// </summary>
    public void CreateProcessedImage(bool fillGaps)
    {
        this.nodes = new List<QuadNode>();
        for (int x = 0; x < this.width; x++)
        {
            for (int y = 0; y < this.height; y++)
            {
                bool ink = this.pixels.GetCell(x, y);
                if (!ink && fillGaps)
                {
                    ink = (x > 0 && x < this.width - 1 && this.pixels.GetCell(x - 1, y) && this.pixels.GetCell(x + 1, y))
                          || (y > 0 && y < this.height - 1 && this.pixels.GetCell(x, y - 1) && this.pixels.GetCell(x, y + 1));
                }
                if (ink)
                    this.nodes.Add(Cell(x, y));
            }
        }
    }

    public void ScaleImageDown()
    {
        var quarters = new List<QuadNode>();
        foreach (QuadNode node in this.nodes)
        {
            for (int i = 0; i < 4; i++)
                quarters.Add(Cell(node.MinX * 2 + i % 2, node.MinY * 2 + i / 2));
        }
        this.nodes = quarters;
        this.width *= 2;
        this.height *= 2;
    }

    private static QuadNode Cell(double x, double y)
    {
        return new QuadNode { MinX = x, MinY = y, MaxX = x + 1, MaxY = y + 1 };
    }
}
