/*
 * Builds a 1025-entry color ramp, indexed 0 to 1024, that blends a base color toward white. The
 * constructor fills it once, and the indexer and GetColorTable read it.
 */
using System;
using System.Drawing;

// ReSharper disable once CheckNamespace
sealed class GammaTable
{
    private const int TableSize = 1025;

    private Color[] colorTable;

    public GammaTable(Color baseColor)
    {
        colorTable = new Color[TableSize];
        FillTable(baseColor);
    }

    public Color this[int index]
    {
        get { return colorTable[index]; }
    }

    public Color[] GetColorTable()
    {
        if (colorTable == null)
        {
            colorTable = new Color[TableSize];
            FillTable(Color.Black);
        }

        return colorTable;
    }

    private void FillTable(Color baseColor)
    {
        int red = baseColor.R;
        int green = baseColor.G;
        int blue = baseColor.B;

        for (int i = 0; i < TableSize; i++)
        {
            // The weight works out to (i/1024)^0.225. Index 0 gives the base color and 1024 gives
            // white. For i = 256 the weight is about 0.732, so a red of 0 becomes 187.
            double gamma = Math.Pow(Math.Sqrt(i / 1024d), 0.45);
            int r = (int)Math.Round(255d * gamma + (1d - gamma) * red);
            int g = (int)Math.Round(255d * gamma + (1d - gamma) * green);
            int b = (int)Math.Round(255d * gamma + (1d - gamma) * blue);
            colorTable[i] = Color.FromArgb(r, g, b);
        }
    }
}
