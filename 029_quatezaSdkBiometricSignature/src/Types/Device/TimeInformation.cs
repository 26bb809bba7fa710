/*
 * Holds a device's timing capabilities: whether it samples at a fixed rate, the rate as points per
 * second in a 16-bit value, and two support flags. It flattens them into a transport item list or
 * restores them from one. Both directions walk the fields in the same order, and the returned
 * index lets the caller go on reading the next object from the same list.
 */
using System;
using System.Collections.Generic;
using quateza.Sdk.Utilities.SignificantTransportProtocol.Content;

namespace quateza.Sdk.Biometric.Signature.Types.Device
{
    public class TimeInformation : SerializableObjectList
    {
        private bool    m_fixedSamplingRate;
        private Int16   m_samplingRatePointsPerSecond;
        private bool m_supported;
        private bool    m_timeSupportDuringAirmoves;

        public bool FixedSamplingRate
        {
            get { return m_fixedSamplingRate; }
            set { m_fixedSamplingRate = value; }
        }

        public Int16 SamplingRatePointsPerSecond
        {
            get { return m_samplingRatePointsPerSecond; }
            set { m_samplingRatePointsPerSecond = value; }
        }

        public bool Supported
        {
            get { return m_supported; }
            set { m_supported = value; }
        }

        public bool TimeSupportDuringAirmoves
        {
            get { return m_timeSupportDuringAirmoves; }
            set { m_timeSupportDuringAirmoves = value; }
        }

        /// <summary>
        /// The order is FixedSamplingRate, SamplingRatePointsPerSecond, Supported,
        /// TimeSupportDuringAirmoves, and any change here needs the same change in DeserializeFrom.
        /// A null list makes this a no-op.
        /// </summary>
        public override void SerializeTo(List<DataType> dataTypeList)
        {
            dataTypeList?.Add(new BoolDataType(FixedSamplingRate));
            dataTypeList?.Add(new SignedInt16DataType(SamplingRatePointsPerSecond));
            dataTypeList?.Add(new BoolDataType(Supported));
            dataTypeList?.Add(new BoolDataType(TimeSupportDuringAirmoves));
        }

        /// <summary>
        /// Consumes four items, so a startIdx of 0 returns 4. A shorter list makes the indexer
        /// throw.
        /// </summary>
        public override int DeserializeFrom(List<DataType> dataTypeList, int startIdx)
        {
            FixedSamplingRate               = (bool)dataTypeList[startIdx++].GetValue();
            SamplingRatePointsPerSecond     = (short) dataTypeList[startIdx++].GetValue();
            Supported                       = (bool)dataTypeList[startIdx++].GetValue();
            TimeSupportDuringAirmoves       = (bool)dataTypeList[startIdx++].GetValue();
            return startIdx;
        }
    }
}
