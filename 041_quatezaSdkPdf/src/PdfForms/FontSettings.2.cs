/*
 * Holds the font name, size, style, alignment and text colour for a form widget, with a looser
 * equality test used to decide whether two settings match.
 */
using System;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace quateza.Sdk.Pdf.PdfForms
{
    public class FontSettings
    {
        public FontSettings()
        {
            // Text colour defaults to black, and the other properties keep their type defaults.
            TextColor = Color.Black;
        }

        public string FontName { get; set; }

        public string FontFamily { get; set; }

        public double FontSize { get; set; }

        public bool FontStyleItalic { get; set; }

        public bool FontStyleBold { get; set; }

        public HorizontalAlignment Align { get; set; }

        public Color TextColor { get; set; }

        internal bool IsEquivalentTo(object obj)
        {
            if (!(obj is FontSettings))
            {
                return false;
            }
            FontSettings fontSettings = (FontSettings)obj;
            // Sizes within 0.1 of each other count as equal, so 12.0 matches 12.05 but not 12.2.
            // Colours compare by ARGB value, and FontFamily is not compared.
            if (Math.Abs(FontSize - fontSettings.FontSize) < 0.1 && FontStyleItalic == fontSettings.FontStyleItalic && FontStyleBold == fontSettings.FontStyleBold && Align == fontSettings.Align && string.Equals(FontName, fontSettings.FontName) && TextColor.ToArgb() == fontSettings.TextColor.ToArgb())
            {
                return true;
            }
            return false;
        }
    }
}
