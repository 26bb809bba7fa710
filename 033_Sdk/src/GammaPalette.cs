using System;
using System.Drawing;

/// <summary>
/// Provides color palettes 
/// </summary>
internal sealed class GammaPalette
{
    private Color[] _colors;
    /// <summary>
    /// Initializes a new instance of the <see cref="GammaPalette"/> class.
    /// </summary>
    /// <param name="backColor">Color of the back.</param>
    public GammaPalette(Color backColor)
    {
        // One entry per step from 0 to 1024, so valid indexer arguments are 0 through 1024.
        _colors = new Color[1025];
        this.SetColorTransition(backColor);
    }

    /// <summary>
    /// Gets the <see cref="System.Drawing.Color"/> with the specified indexer.
    /// </summary>
    /// <value>
    /// This color holds the appropriate color from the pre-generated array
    /// </value>
    [System.Runtime.CompilerServices.IndexerName("auz")]
    public Color this[int indexer] => _colors[indexer];

    /// <summary>
    /// Returns the pregenerated colors
    /// </summary>
    public Color[] GetTable()
    {
        if (this._colors == null)
        {
            this._colors = new Color[1025];
            this.SetColorTransition(Color.Black);
        }

        // The live array is returned, not a copy.
        return _colors;
    }

    /// <summary>
    /// Sets the color palette according to the specified back color.
    /// </summary>
    /// <param name="backColor">Color of the back.</param>
    private void SetColorTransition(Color backColor)
    {
        double sqrtVal;

        var r = backColor.R;
        var g = backColor.G;
        var b = backColor.B;

        for (var i = 0; i < 1025; i++)
        {
            // The weight is (i/1024)^0.225, so i=0 gives the back color, i=1024 gives white, and
            // i=256 gives about 0.73.
            sqrtVal = Math.Pow(Math.Sqrt((double) i / 1024.0), 0.45);
            // Each channel is a blend toward 255, so it stays within 0..255; on black, i=256 gives
            // 187.
            var lR = (int) Math.Round((255.0 * sqrtVal) + ((1.0 - sqrtVal) * r));
            var lG = (int) Math.Round((255.0 * sqrtVal) + ((1.0 - sqrtVal) * g));
            var lB = (int) Math.Round((255.0 * sqrtVal) + ((1.0 - sqrtVal) * b));

            _colors[i] = Color.FromArgb(lR, lG, lB);
        }
    }
}
