/*
 * Holds a z-axis capability record, made of a 32-bit maximum and minimum plus a support flag. It
 * writes the record to a flat transport item list, or reads it back, in the fixed order Maximum,
 * Minimum, Supported.
 */
using System.Collections.Generic;
using quateza.Sdk.Utilities.SignificantTransportProtocol.Content;

namespace quateza.Sdk.Biometric.Signature.Types.Device
{
    public class zAxisInformation : SerializableObjectList
    {
        private int m_maximum;
        private int m_minimum;
        private bool m_supported;

        public int Maximum
        {
            get { return m_maximum; }
            set { m_maximum = value; }
        }

        public int Minimum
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
        /// Maximum goes before Minimum, and DeserializeFrom relies on that order. A null list makes
        /// this a no-op.
        /// </summary>
        public override void SerializeTo(List<DataType> dataTypeList)
        {
            dataTypeList?.Add(new SignedInt32DataType(Maximum));
            dataTypeList?.Add(new SignedInt32DataType(Minimum));
            dataTypeList?.Add(new BoolDataType(Supported));
        }

        /// <summary>
        /// Consumes three items and returns the index after them, so a startIdx of 2 returns 5.
        /// </summary>
        public override int DeserializeFrom(List<DataType> dataTypeList, int startIdx)
        {
            Maximum     = (int)dataTypeList[startIdx++].GetValue();
            Minimum     = (int)dataTypeList[startIdx++].GetValue();
            Supported   = (bool)dataTypeList[startIdx++].GetValue();
            return startIdx;
        }
    }
}
