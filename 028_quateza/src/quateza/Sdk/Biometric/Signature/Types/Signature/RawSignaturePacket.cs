using System;

namespace quateza.Sdk.Biometric.Signature.Types.Signature
{
    /// <summary>
    /// One pen sample: position, pressure, reserved bulk id and two timestamps, each of which may
    /// be selected as the sample's time.
    /// </summary>
    public class RawSignaturePacket
    {
        /// <summary>
        /// Reserved - set to 0.
        /// </summary>
        private byte _mBulkId;
        public byte BulkId
        {
            get { return _mBulkId; }
            set { _mBulkId = value; }
        }

        private Int16 _mPressure;

        /// <summary>
        /// Pressure value of captured sample.
        /// Value range: {0..1024}
        /// </summary>
        public Int16 Pressure
        {
            get { return _mPressure; }
            set { _mPressure = value; }
        }

        private int _mX;

        /// <summary>
        /// X coordinate of captured sample [pixel].
        /// </summary>
        public int X
        {
            get { return _mX; }
            set { _mX = value; }
        }

        private int _mY;

        /// <summary>
        /// Y coordinate of captured sample [pixel].
        /// </summary>
        public int Y
        {
            get { return _mY; }
            set { _mY = value; }
        }

        private long _mDeviceTime;

        /// <summary>
        /// Timestamp of captured sample (device time) [ms].
        /// </summary>
        public long DeviceTime
        {
            get { return _mDeviceTime; }
            set { _mDeviceTime = value; }
        }

        private long _mTimerTime;

        /// <summary>
        /// Timestamp of captured sample (timer time) [ms].
        /// </summary>
        public long TimerTime
        {
            get { return _mTimerTime; }
            set { _mTimerTime = value; }
        }

        /// <summary>
        /// Gets the time of the signature packet.
        /// </summary>
        /// <param name="useDeviceTime">Indicates whether to use the device time (true) or the timer time (false) of the signature packets.</param>
        /// <returns>The time value of the signature packet.</returns>
        public long GetTime(bool useDeviceTime)
        {
            if (useDeviceTime)
                return DeviceTime;
            else
                return TimerTime;
        }

        /// <summary>
        /// Creates a clone of an instance.
        /// </summary>
        /// <returns>The cloned instance.</returns>
        public RawSignaturePacket Clone()
        {
            // Every field is a value type, so the clone shares no state with the original.
            var clone = new RawSignaturePacket() {
                BulkId = BulkId,
                DeviceTime = DeviceTime,
                Pressure = Pressure,
                TimerTime = TimerTime,
                X = X,
                Y = Y,
            };
            return clone;
        }

        /// <summary>
        /// Converts the raw signature packet to a signature packet.
        /// </summary>
        /// <param name="useDeviceTime">Indicates whether to use the device time (true) or the timer time (false) of the signature packets.</param>
        /// <returns>The converted signature packet.</returns>
        public SignaturePacket ToSignaturePacket(bool useDeviceTime)
        {
            // SignaturePacket.Time is an int, so the chosen timestamp must fit in 0 to
            // Int32.MaxValue; any other value throws instead of being truncated.
            var x = GetTime(useDeviceTime);

            if (x < 0)
                throw new ApplicationException("Lower value of range");

            if (x > Int32.MaxValue)
                throw new ApplicationException("Upper value of range");

            var signaturePacket = new SignaturePacket()
            {
                X = X,
                Y = Y,
                Pressure = Pressure,
                Time = (int)x,
            };

            return signaturePacket;
        }

        public override string ToString()
        {
            return string.Format("BulkId: {0}, X: {1}, Y: {2}, Pressure: {3}, DeviceTime: {4}, TimerTime: {5}", BulkId, X, Y, Pressure, DeviceTime, TimerTime);
        }
    }
}
