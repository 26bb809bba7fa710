/*
 * Carries the clicked clickable area over the accessory connection in both directions. The host
 * builds one from a ClickableArea to send, and the byte[] constructor reads one back through the
 * base class under the ClickableAreaClickedAccessoryData type id.
 */
using quateza.Sdk.Biometric.Signature.Types;
using quateza.Sdk.Utilities.SignificantTransportProtocol.Content;

namespace quateza.Sdk.Biometric.Signature.Devices.AndroidUsbDevice.Native.Connection.Data
{
    public class ClickableAreaClickedAccessoryData : AbstractAccessoryData
    {
        #region fields

        private ClickableArea _clickableArea;

        #endregion

        #region constructor

        public ClickableAreaClickedAccessoryData(ClickableArea clickableArea)
            : base(AccessoryType.ClickableAreaClickedAccessoryData)
        {
            SetClickableArea(clickableArea);
        }

        public ClickableAreaClickedAccessoryData(byte[] data)
            : base(data, 0, AccessoryType.ClickableAreaClickedAccessoryData)
        {
        }

        #endregion

        #region Data

        public ClickableArea ClickableArea { get { return _clickableArea; } }

        private void SetClickableArea(ClickableArea value)
        {
            _clickableArea = value;
        }

        #endregion

        #region serialization

        public override void SerializeTo(System.Collections.Generic.List<DataType> dataTypeList)
        {
            // Writes only the area's own fields; with a null area nothing is written.
            _clickableArea?.SerializeTo(dataTypeList);
        }

        public override int DeserializeFrom(System.Collections.Generic.List<DataType> dataTypeList, int startIdx)
        {
            // A fresh ClickableArea is created before reading, so any area set earlier is
            // replaced; the returned index comes from the area's own deserialization.
            SetClickableArea(new ClickableArea());

            return ClickableArea.DeserializeFrom(dataTypeList, startIdx);
        }

        #endregion
    }
}
