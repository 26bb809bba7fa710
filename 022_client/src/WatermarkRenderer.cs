/*
 * Draws a translated banner text centred inside an inset of the given rectangle, using the largest
 * font, stepping down from 30 pt by half a point, whose measured width fits. Fonts are cached per
 * rectangle width in a static dictionary, so later calls with that width skip measuring.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Text;

/// <summary>
/// Class that handles watermarks.
/// </summary>
internal static class WatermarkRenderer
{
    #region Private Fields

    private static readonly StringFormat m_vWatermarkFormat;
    private static readonly string m_vWatermarkText;
    private static readonly Dictionary<int, Font> m_vWatermarkFonts;

    #endregion


    #region Constructor/Destructor

    static WatermarkRenderer()
    {
        m_vWatermarkFonts = new Dictionary<int, Font>();

        m_vWatermarkFormat = new StringFormat()
        {
            Alignment = StringAlignment.Center,
            LineAlignment = StringAlignment.Center,
        };

        m_vWatermarkText = Translator.Translate("SIGNIFICANT_BANNER_TEXT", "SIGNificant banner");
    }

    #endregion


    #region Public Methods

    public static void DrawWatermark(Graphics aGraphics, Rectangle aRect)
    {
        // Inset 5% at each side and 10% at top and bottom: a 200 by 100 rectangle at the origin
        // gives 10, 10, 180, 80.
        var watermarkRectangle = new Rectangle((int)(aRect.X + (aRect.Width * 0.05)),
            (int)(aRect.Y + (aRect.Height * 0.1)),
            (int)(aRect.Width * 0.9),
            (int)(aRect.Height * 0.8));

        Font watermarkFont;
        // The cache key is only the width, so a later call with the same width but another height
        // or Graphics reuses the stored font.
        if (!m_vWatermarkFonts.ContainsKey(aRect.Width))
        {
            var fontSize = 30f;
            SizeF textSize;
            Font testFont;

            do
            {
                testFont = new Font(FontFamily.GenericSansSerif, fontSize, FontStyle.Regular, GraphicsUnit.Point);
                textSize = aGraphics.MeasureString(m_vWatermarkText, testFont);
                // The size drops after each try, so the loop ends after measuring 4.5 pt at the
                // smallest, and that last font is kept even if still too wide.
                fontSize -= 0.5f;
            } while (textSize.Width >= watermarkRectangle.Width && fontSize > 4);

            m_vWatermarkFonts.Add(aRect.Width, testFont);
        }

        watermarkFont = m_vWatermarkFonts[aRect.Width];

        using (var brush = new SolidBrush(SkinDocument.GetColorOrDefault("DarkRed", SkinDocument.Ink)))
        {
            aGraphics.DrawString(m_vWatermarkText, watermarkFont, brush, watermarkRectangle, m_vWatermarkFormat);
        }
    }

    #endregion
}
