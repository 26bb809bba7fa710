/*
 * Serializable styling for a PIN input form: accept and cancel button descriptions, color strings
 * for the header, text, errors, PIN input border, side bar and outer border, plus integer widths
 * and a corner radius.
 */
using System.Runtime.Serialization;

namespace quateza.DeviceService.DataTypes.Types.PinInput
{
    [DataContract]
    public sealed class PinInputFormDefinition_v1
    {
        [DataMember]
        public Button_v1 AcceptButton;

        [DataMember]
        public Button_v1 CancelButton;

        [DataMember]
        public string HeaderTextColor;

        [DataMember]
        public string TextColor;

        [DataMember]
        public string ErrorColorHighlight;

        [DataMember]
        public string ErrorColor;

        [DataMember]
        public string PinInputBorderColorHighlight;

        [DataMember]
        public string PinInputBorderColor;

        [DataMember]
        public string SideBarColor;

        [DataMember]
        public int SideBarWidth;

        [DataMember]
        public string BorderColor;

        [DataMember]
        public int BorderWidth;

        [DataMember]
        public int BorderRoundingRadius;
    }

}
