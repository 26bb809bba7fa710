/*
 * Serializable button description that builds a WinForms FormButtonControl, copying name, caption
 * and corner rounding and parsing each color string for the highlight, enabled, disabled and
 * focused states. The control keeps a reference back to this descriptor, so the NeedsSignatureData
 * and IsRetryButton flags stay reachable from the created control.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.Serialization;

namespace quateza.DeviceService.DataTypes.Types
{
    [DataContract]
    public sealed class FormButton_v1 : Button_v1
    {
        [DataMember]
        public bool NeedsSignatureData;

        [DataMember]
        public bool IsRetryButton;

        internal FormButtonControl CreateButton()
        {
            var result = new FormButtonControl();
            result.Name = this.Name;
            result.Text = this.Caption;
            // GrowAndShrink lets the button size itself to its caption and font in both
            // directions.
            result.AutoSize = true;
            result.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            result.Anchor = AnchorStyles.Left;
            // Back-reference from the control to this descriptor, the only link to the two flags
            // declared here.
            result.button = this;
            result.SetCornerRegion(this.BorderRoundingRadius);

            result.SetBorderColorHighlight(ImageHelper.ParseColor(this.BorderColorHighlight));
            result.SetBackColorHighlight(ImageHelper.ParseColor(this.BackColorHighlight));
            result.SetTextColorHighlight(ImageHelper.ParseColor(this.TextColorHighlight));

            result.SetBorderColorEnabled(ImageHelper.ParseColor(this.BorderColorEnabled));
            result.SetBackColorEnabled(ImageHelper.ParseColor(this.BackColorEnabled));
            result.SetTextColorEnabled(ImageHelper.ParseColor(this.TextColorEnabled));

            result.SetBorderColorDisabled(ImageHelper.ParseColor(this.BorderColorDisabled));
            result.SetBackColorDisabled(ImageHelper.ParseColor(this.BackColorDisabled));
            result.SetTextColorDisabled(ImageHelper.ParseColor(this.TextColorDisabled));

            result.SetBorderColorFocused(ImageHelper.ParseColor(this.BorderColorFocused));

            // The font comes from the stored Size; an unknown family name makes CreateFont throw a
            // CodedException, so no button is returned.
            result.Font = this.Font.CreateFont();
            return result;
        }
    }
}
