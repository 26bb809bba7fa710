/*
 * Holds a pressure capability record, made of two flags and a 16-bit range, and turns it into a
 * flat list of transport items or back again. SerializeTo appends four items and DeserializeFrom
 * reads the same four in the same order. The index it returns lets several objects be read one
 * after another from a single list.
 */
using System.Collections.Generic;
using quateza.Sdk.Utilities.SignificantTransportProtocol.Content;

namespace quateza.Sdk.Biometric.Signature.Types.Device
{
    public class PressureInformation : SerializableObjectList
    {
        private bool m_airmovesSupported;
        private short m_maximum;
        private short m_minimum;
        private bool m_supported;

        public bool AirmovesSupported
        {
            get { return m_airmovesSupported; }
            set { m_airmovesSupported = value; }
        }

        public short Maximum
        {
            get { return m_maximum; }
            set { m_maximum = value; }
        }

        public short Minimum
        {
            get { return m_minimum; }
            set { m_minimum = value; }
        }

        public bool Supported
        {
            get { return m_supported; }
            set { m_supported = value; }
        }

        /// <summary>
        /// The order is AirmovesSupported, Maximum, Minimum, Supported, and DeserializeFrom depends
        /// on it. A null list makes this a no-op.
        /// </summary>
        public override void SerializeTo(List<DataType> dataTypeList)
        {
            dataTypeList?.Add(new BoolDataType(AirmovesSupported));
            dataTypeList?.Add(new SignedInt16DataType(Maximum));
            dataTypeList?.Add(new SignedInt16DataType(Minimum));
            dataTypeList?.Add(new BoolDataType(Supported));
        }

        /// <summary>
        /// Reads positions startIdx to startIdx + 3, so a startIdx of 5 returns 9. If fewer than
        /// four items remain, the list indexer throws.
        /// </summary>
        public override int DeserializeFrom(List<DataType> dataTypeList, int startIdx)
        {
            AirmovesSupported = (bool)dataTypeList[startIdx++].GetValue();
            Maximum = (short)dataTypeList[startIdx++].GetValue();
            Minimum = (short)dataTypeList[startIdx++].GetValue();
            Supported = (bool)dataTypeList[startIdx++].GetValue();
            return startIdx;
        }
    }
}
