/*
 * Carries a single clicked clickable area in both directions between the host and the device.
 * Serializing writes only the area's own fields, so the message body is exactly the area's
 * representation. Deserializing replaces the held area with a new one and fills it from the list.
 */
using System.Collections.Generic;
using quateza.Sdk.Biometric.Signature.Types;
using quateza.Sdk.Utilities.SignificantTransportProtocol.Content;

namespace quateza.Sdk.Biometric.Signature.Devices.AndroidUsbDevice.Native.Connection.Data
{
    public class ClickableAreaClickedAccessoryData : AbstractAccessoryData
    {
        private ClickableArea _clickableArea;

        public ClickableAreaClickedAccessoryData(ClickableArea clickableArea) : base(AccessoryType.ClickableAreaClickedAccessoryData)
        {
            SetValues(clickableArea);
        }

        public ClickableArea ClickableArea => _clickableArea;

        private void SetValues(ClickableArea data)
        {
            _clickableArea = data;
        }

        #region Overrides of SerializableObjectList
        /// <summary>
        ///     see <see cref="SerializableObject.SerializeTo"/>
        /// </summary>
        public override void SerializeTo(List<DataType> dataTypeList)
        {
            // A null area writes nothing, which leaves an empty message body.
            ClickableArea?.SerializeTo(dataTypeList);
        }

        /// <summary>
        ///     see <see cref="SerializableObject.DeserializeFrom"/>
        /// </summary>
        public override int DeserializeFrom(List<DataType> dataTypeList, int startIdx)
        {
            // Returns the index that the area's own deserialization returns, so the caller
            // continues reading from that position.
            SetValues(new ClickableArea());
            return ClickableArea.DeserializeFrom(dataTypeList, startIdx);
        }
        #endregion
    }
}
