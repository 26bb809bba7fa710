/*
 * Finds the file path of an installed font for a System.Drawing.Font. It prefers an entry of the
 * same family whose bold and italic flags match, then falls back to any entry of that family, and
 * returns null if there is none.
 */
using System.Drawing;
using System.Linq;

namespace quateza.Sdk.Utilities.Font
{
    public static class FontExtension
    {
        public static string GetPath(this System.Drawing.Font font)
        {
            var installedFont = InstalledFontCollection.InstalledFonts
                .Where(v => v?.FontFamily != null && v.FontFamily.Equals(font?.FontFamily?.Name))
                .ToList();

            var result = installedFont.FirstOrDefault(v => v.Equals(font)) ??
                         installedFont.FirstOrDefault();

            return result?.FontPath;
        }
    }
}
