using System.Collections.Generic;
using quateza.Sdk.Biometric.Signature.Types;
using quateza.Sdk.Utilities.SignificantTransportProtocol.Content;

namespace quateza.Sdk.Biometric.Signature.Devices.AndroidUsbDevice.Native.Connection.Data
{
    /// <summary>
    /// Models a sent clicked event from the client to the device.
    /// </summary>
    public class ClickableAreaClickedAccessoryData : AbstractAccessoryData
    {
        private ClickableArea _clickableArea;

        /// <summary>
        /// Constructor. Requires a clickable area.
        /// </summary>
        /// <param name="clickableArea">The clickable area.</param>
        public ClickableAreaClickedAccessoryData(ClickableArea clickableArea)
            : base(AccessoryType.ClickableAreaClickedAccessoryData)
        {
            SetClickableArea(clickableArea);
        }

        /// <summary>
        /// The clicked area of this event.
        /// </summary>
        public ClickableArea ClickableArea
        {
            get { return _clickableArea; }
        }

        /// <summary>
        /// Sets the clickable area.
        /// </summary>
        /// <param name="clickableArea">The clickable area.</param>
        private void SetClickableArea(ClickableArea clickableArea)
        {
            _clickableArea = clickableArea;
        }

        /// <summary>
        /// Without a clickable area nothing is written, so the message carries no area data.
        /// </summary>
        public override void SerializeTo(List<DataType> dataTypeList)
        {
            if (ClickableArea == null)
                return;
            ClickableArea.SerializeTo(dataTypeList);
        }

        public override int DeserializeFrom(List<DataType> dataTypeList, int startIdx)
        {
            // Deserializing always replaces the current area with a new one filled from the list.
            // The returned index is the one reported by the area.
            SetClickableArea(new ClickableArea());
            return ClickableArea.DeserializeFrom(dataTypeList, startIdx);
        }
    }
}
