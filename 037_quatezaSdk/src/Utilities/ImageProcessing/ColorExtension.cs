/*
 * Packs a Color into a 16-bit 5-6-5 value by dropping the low bits of each channel: red takes bits
 * 11–15, green 5–10 and blue 0–4.
 */
using System.Drawing;

namespace quateza.Sdk.Utilities.ImageProcessing
{
    public static class ColorExtension
    {
        public static int ConverToRgb565(this Color color)
        {
            int r = color.R >> 3;
            int g = color.G >> 2;
            int b = color.B >> 3;

            return (r << 11) | (g << 5) | b;
        }
    }
}
