/*
 * Fixed colour set for the user interface: a teal scale from pale to darkest, slate and grey
 * neutrals, white and three reds. Colours built from three components get alpha 255, so every
 * entry is fully opaque.
 */
using System.Drawing;

internal static class Palette
{
    public static readonly Color Teal = Color.FromArgb(0x00, 0xA6, 0x9D);
    public static readonly Color TealLight = Color.FromArgb(0x33, 0xB8, 0xB1);
    public static readonly Color TealSoft = Color.FromArgb(0x80, 0xD3, 0xCE);
    public static readonly Color TealPale = Color.FromArgb(0xCC, 0xED, 0xEB);
    public static readonly Color TealDark = Color.FromArgb(0x00, 0x85, 0x7E);
    public static readonly Color TealDarker = Color.FromArgb(0x00, 0x64, 0x5E);
    public static readonly Color TealDarkest = Color.FromArgb(0x00, 0x42, 0x3F);
    public static readonly Color Slate = Color.FromArgb(0x35, 0x36, 0x4A);
    public static readonly Color Ink = Color.FromArgb(0x11, 0x18, 0x20);
    /// <summary>
    /// Static field initializers run in textual order, so Primary copies Slate only because it is
    /// declared below it. If it were moved above Slate, it would hold an empty Color.
    /// </summary>
    public static readonly Color Primary = Slate;
    public static readonly Color SlateMid = Color.FromArgb(0x55, 0x56, 0x67);
    public static readonly Color GreyMid = Color.FromArgb(0x94, 0x94, 0x9F);
    public static readonly Color GreyLight = Color.FromArgb(0xCD, 0xCD, 0xD2);
    public static readonly Color GreyPale = Color.FromArgb(0xEB, 0xEB, 0xED);
    public static readonly Color GreyFaint = Color.FromArgb(0xF7, 0xF7, 0xF8);
    public static readonly Color White = Color.White;
    public static readonly Color Red = Color.FromArgb(0xB5, 0x06, 0x00);
    public static readonly Color RedPale = Color.FromArgb(0xF0, 0xCD, 0xCC);
    public static readonly Color RedDark = Color.FromArgb(0x91, 0x05, 0x00);
}
