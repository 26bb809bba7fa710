/*
 * Holds one sampled pen point, with position, time offset since the previous point and pressure,
 * and parses it from comma-separated text.
 */
using System;

namespace quateza.Sdk.Biometric.Signature.Devices.Centerm.Native
{
    public struct CentermSignaturePacket
    {
        private int x;
        private int y;
        private int timeOffset;
        private short pressure;

        public int X { get => this.x; set => this.x = value; }

        public int Y { get => this.y; set => this.y = value; }

        public int TimeOffset { get => this.timeOffset; set => this.timeOffset = value; }

        public short Pressure { get => this.pressure; set => this.pressure = value; }

        /// <summary>
        /// Expects at least four comma-separated fields, x,y,offset,pressure, with one trailing
        /// character on the pressure field. For example, "10,20,7,512D" gives X 10, Y 20,
        /// TimeOffset 7 and Pressure 512. Fewer fields throw IndexOutOfRangeException, and an
        /// unparsable x, y or pressure stays 0.
        /// </summary>
        public static CentermSignaturePacket FromSignatureString(string centermSignaturePacketString)
        {
            var packet = new CentermSignaturePacket();

            if (!string.IsNullOrEmpty(centermSignaturePacketString))
            {
                var parts = centermSignaturePacketString.Split(new[] { ',' });

                if (int.TryParse(parts[0], out var x))
                {
                    packet.X = x;
                }

                if (int.TryParse(parts[1], out var y))
                {
                    packet.Y = y;
                }

                // An unparsable offset becomes 1 rather than 0.
                packet.TimeOffset = int.TryParse(parts[2], out var offset) ? offset : 1;

                // An empty fourth field makes Substring throw, because its length minus one is
                // negative.
                if (short.TryParse(parts[3].Substring(0, parts[3].Length - 1), out var pressure))
                {
                    packet.Pressure = pressure;
                }
            }

            return packet;
        }
    }
}
