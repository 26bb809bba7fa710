using System.Drawing;
using System.Globalization;

namespace quateza.WorkstepController.Types.Extensions
{
    /// <summary>
    /// Colors as hex text "RRGGBB", with or without a leading '#'.
    /// </summary>
    public static class ColorExtension
    {
        public static string ToHexString(this Color color, bool withLeadingHash = true)
        {
            return (withLeadingHash ? "#" : string.Empty) + color.R.ToString("X2") + color.G.ToString("X2") + color.B.ToString("X2");
        }

        public static Color FromHexString(string hexString)
        {
            int rgb = int.Parse(hexString.TrimStart('#'), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            return Color.FromArgb((rgb >> 16) & 0xFF, (rgb >> 8) & 0xFF, rgb & 0xFF);
        }
    }
}
