/*
 * Serializable button appearance: name, caption and border rounding radius, then border,
 * background and text colors for the highlight, enabled and disabled states, an extra border color
 * for focus, and a font.
 */
using System.Runtime.Serialization;

namespace quateza.DeviceService.DataTypes.Types
{
    /// <summary>
    /// KnownType lets a FormButton_v1 be sent wherever Button_v1 is declared.
    /// </summary>
    [DataContract]
    [KnownType(typeof(FormButton_v1))]
    public class Button_v1
    {
        [DataMember]
        public string Name;

        [DataMember]
        public string Caption;

        [DataMember]
        public double BorderRoundingRadius;

        /// <summary>
        /// The colors are plain strings; this type neither parses nor validates them.
        /// </summary>
        [DataMember]
        public string BorderColorHighlight;

        [DataMember]
        public string BorderColorEnabled;

        [DataMember]
        public string BorderColorDisabled;

        /// <summary>
        ///     Defines the color of a border when a button is focused.
        /// </summary>
        [DataMember]
        public string BorderColorFocused;

        [DataMember]
        public string BackColorHighlight;

        [DataMember]
        public string BackColorEnabled;

        [DataMember]
        public string BackColorDisabled;

        [DataMember]
        public string TextColorHighlight;

        [DataMember]
        public string TextColorEnabled;

        [DataMember]
        public string TextColorDisabled;

        [DataMember]
        public Font_v1 Font;
    }
}
