using System;

namespace quateza.Sdk.Biometric.Signature.Devices.Centerm.Native
{
    /// <summary>
    /// Represents a RichInformation (RI) Signature Packet which holds one <see cref="X"/> and one <see cref="Y"/> coordinateand the associatedsignature <see cref="Pressure"/> and the
    /// <see cref="TimeOffset"/> of the packet.
    /// </summary>
    public struct CentermSignaturePacket
    {
        #region Properties

        private int _x;

        /// <summary>
        /// Gets or sets the <see cref="X"/> coordinate.
        /// </summary>
        public int X { get { return _x; } set { _x = value; } }

        private int _y;

        /// <summary>
        /// Gets or sets the <see cref="Y"/> coordinate.
        /// </summary>
        public int Y { get { return _y; } set { _y = value; } }

        private int _timeOffset;

        /// <summary>
        /// Gets or sets the <see cref="TimeOffset"/> of the packet.
        /// </summary>
        public int TimeOffset { get { return _timeOffset; } set { _timeOffset = value; } }

        private short _pressure;

        /// <summary>
        /// Gets or sets the <see cref="Pressure"/> of the packet.
        /// </summary>
        public short Pressure { get { return _pressure; } set { _pressure = value; } }

        #endregion

        #region Methods

        /// <summary>
        /// Parses a <see cref="CentermSignaturePacket"/> object from a Signature Packet string.
        /// </summary>
        /// <param name="centermSignaturePacketString">The Signature Packet string to be parsed.</param>
        /// <returns>A new <see cref="CentermSignaturePacket"/> object.</returns>
        public static CentermSignaturePacket FromSignatureString(string centermSignaturePacketString)
        {
            var centermSignaturePacket = new CentermSignaturePacket();

            if (!string.IsNullOrEmpty(centermSignaturePacketString))
            {
                // Fields are read in the order x, y, time offset, pressure; fewer than four parts
                // throws, and the caller turns that into a null signature.
                var splittedStrokePacketSignatureString = centermSignaturePacketString.Split(',');

                int x;
                if (int.TryParse(splittedStrokePacketSignatureString[0], out x))
                    centermSignaturePacket.X = x;

                int y;
                if (int.TryParse(splittedStrokePacketSignatureString[1], out y))
                    centermSignaturePacket.Y = y;

                int timeOffset;
                // An unreadable time offset becomes 1 ms instead of 0, so the packet is not all
                // zeros and later timing code gets a positive value.
                centermSignaturePacket.TimeOffset = int.TryParse(splittedStrokePacketSignatureString[2],
                                                                 out timeOffset)
                                                        ? timeOffset
                                                        : 1; // fallback to 1 ms to prevent exceptions

                short pressure;
                // The last character of the pressure part is cut off, so "512]" parses as 512. If
                // the pressure part is empty, Substring throws.
                if (
                    short.TryParse(
                        splittedStrokePacketSignatureString[3].Substring(0,
                                                                         splittedStrokePacketSignatureString[3].Length -
                                                                         1), out pressure))
                    centermSignaturePacket.Pressure = pressure;
            }

            return centermSignaturePacket;
        }

        #endregion
    }
}
