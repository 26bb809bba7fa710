using System;

// ReSharper disable once CheckNamespace
namespace quateza.Sdk.Biometric.Signature.Types.Signature
{
    /// <summary>
    /// the SignaturePacket represents a single signature packet
    /// </summary>
    public class RawSignaturePacket
    {
        #region fields

        /// <summary>
        /// One pen sample carrying two timestamps from different clocks. All fields are value
        /// types, so Clone yields a fully independent copy.
        /// </summary>
        private byte bulkId;
        private short pressure;
        private int x;
        private int y;
        private long deviceTime;
        private long timerTime;

        #endregion fields

        #region properties

        /// <summary>
        /// Raw Signature: Id of the bulk transaction
        /// </summary>
        public byte BulkId
        {
            get { return bulkId; }
            set { bulkId = value; }
        }

        /// <summary>
        /// Sig Packet: PressurePerPoint
        /// </summary>
        public short Pressure
        {
            get { return pressure; }
            set { pressure = value; }
        }

        /// <summary>
        /// Sig Packet: X
        /// </summary>
        public int X
        {
            get { return x; }
            set { x = value; }
        }

        /// <summary>
        /// Sig Packet: Y
        /// </summary>
        public int Y
        {
            get { return y; }
            set { y = value; }
        }

        /// <summary>
        /// Sig Packet: Device Timestamp of capturing
        /// </summary>
        public long DeviceTime
        {
            get { return deviceTime; }
            set { deviceTime = value; }
        }

        /// <summary>
        /// Sig Packet: Local PC Timestamp of capturing
        /// </summary>
        public long TimerTime
        {
            get { return timerTime; }
            set { timerTime = value; }
        }

        #endregion properties

        /// <summary>
        /// Gets the time.
        /// </summary>
        /// <param name="useDeviceTime">if set to <c>true</c> [use device time].</param>
        /// <returns>Time</returns>
        public long GetTime(bool useDeviceTime)
        {
            // Selects which of the two clocks feeds conversions such as ToSignaturePacket.
            return useDeviceTime ? DeviceTime : TimerTime;
        }

        /// <summary>
        /// Clones the Object
        /// </summary>
        /// <returns>Clone of Object</returns>
        public RawSignaturePacket Clone()
        {
            return new RawSignaturePacket
            {
                BulkId = BulkId,
                DeviceTime = DeviceTime,
                Pressure = Pressure,
                TimerTime = TimerTime,
                X = X,
                Y = Y
            };
        }

        /// <summary>
        /// Converts the raw signature packet to a SignaturePacket.
        /// </summary>
        /// <param name="useDeviceTime">if set to <c>true</c> [use device time].</param>
        /// <returns>The converted signature packet.</returns>
        public SignaturePacket ToSignaturePacket(bool useDeviceTime)
        {
            // SignaturePacket holds the time as an int, so the long value must lie in
            // 0..int.MaxValue. Values outside that range throw rather than being truncated; for
            // example, 2147483648 throws.
            long t = GetTime(useDeviceTime);
            if (t < 0)
            {
                throw new ApplicationException(Sdk.Xyres.Message.BiometricSignatureTimestampIsBelowZero);
            }
            if (t > int.MaxValue)
            {
                throw new ApplicationException(Sdk.Xyres.Message.BiometricSignatureTimestampIsExceedingIntMax);
            }
            // BulkId and the timestamp that was not chosen are dropped in the conversion.
            return new SignaturePacket
            {
                X = X,
                Y = Y,
                Pressure = Pressure,
                Time = (int)t
            };
        }
        /// <summary>
        /// Returns a <see cref="System.String"/> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String"/> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            var ret = String.Format("bulkID: {0} X:{1} Y:{2} Pressure:{3} DeviceTime:{4} timerTime:{5}", BulkId, X, Y, Pressure, DeviceTime, TimerTime);
            return ret;
        }
    }
}
