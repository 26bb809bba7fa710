/*
 * Adds text settings to the picture signature render settings, all as data contract members:
 * colour, font family, font size, the text itself and a right-to-left flag. The colour is kept as
 * a hex string, black by default. GetTextFontColor turns that string back into a Color and falls
 * back to a default whenever the string is null or cannot be converted.
 */
using System.Drawing;
using System.Runtime.Serialization;
using quateza.WorkstepController.Types.Extensions;

namespace quateza.WorkstepController.Types.RenderingConfiguration
{
    [DataContract]
    public class Type2SignImageRenderConfig : PictureSignatureImageRenderConfig
    {
        /// <summary>
        /// Starts as black written without the leading hash, so a new instance always has a colour
        /// string that can be converted.
        /// </summary>
        private string m_TextFontColor = Color.Black.ToHexString(withLeadingHash: false);

        [DataMember]
        public string TextFontColor { get => m_TextFontColor; set => m_TextFontColor = value; }

        /// <summary>
        /// Yields the fallback, or black when none is given, in two cases: the stored string is
        /// null, or converting it throws. Either way, callers get a Color and never an exception.
        /// </summary>
        public Color GetTextFontColor(Color? fallbackColor = null)
        {
            try
            {
                var textFontColor = TextFontColor;
                return textFontColor == null
                    ? (fallbackColor ?? Color.Black)
                    : ColorExtension.FromHexString(textFontColor);
            }
            catch
            {
                // Any exception from the conversion ends up here, so a malformed colour string
                // degrades to the fallback instead of failing the rendering.
                return fallbackColor ?? Color.Black;
            }
        }

        [DataMember]
        public string TextFontFamily { get; set; }

        [DataMember]
        public int TextFontSize { get; set; }

        [DataMember]
        public string Text { get; set; }

        [DataMember]
        public bool IsRTL { get; set; }
    }
}
