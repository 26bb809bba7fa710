/*
 * Returns the colour with its alpha replaced by newAlpha; a newAlpha of 0 returns the colour
 * unchanged.
 */
namespace quateza.client.Classes.Utils.Extensions
{
    using System.Drawing;

    #region Using Directives


    #endregion
    public static class ColorExtensions
    {
        #region Class Methods

        public static Color ToColorWithFixedAlpha(this Color color, byte newAlpha) => (newAlpha <= 0 ? color : Color.FromArgb(newAlpha, color.R, color.G, color.B));

        #endregion 
    }
}
