using System;
using System.Collections.Generic;
using System.Text;

using quateza.Sdk.Biometric.Signature.Types.Signature;

namespace quateza.Sdk.Biometric.Signature.Devices.VpSignDevice
{
    public static class VpSignConverter
    {
        /// <summary>
        /// Turns a raw vPortXY buffer into signature points. A 20-byte header (offset, signature,
        /// size, count) is followed by 14-byte records starting at offset. The device axes are
        /// swapped and flipped against the given maxima.
        /// </summary>
        public static SignaturePacket[] DecodePackets(byte[] rawPackets, int maxHorizontalDigitizerValue, int maxVerticalDigitizerValue)
        {
            // # First 4 bytes of packets are offset to "Signature block".
            // # Bytes 4 to 12 are "XYVP" signature.
            // # Bytes 12 to 16 are to the size of the packet
            var offset = BitConverter.ToInt32(rawPackets, 0);
            // Eight bytes are read, but only the first four must match.
            var signature = Encoding.ASCII.GetString(rawPackets, 4, 8);
            var size = BitConverter.ToInt32(rawPackets, 12); 
            var numberOfPackets = BitConverter.ToInt32(rawPackets, 16);

            if (!signature.StartsWith("XYVP"))
                throw new ApplicationException(string.Format("VP signature data packet does not start with expected code [{0}], was [{1}].", "XYVP", signature));

            // The size field must equal the whole buffer, because the loop below reads records up
            // to the buffer's end.
            if (size != rawPackets.Length)
                throw new ApplicationException(string.Format("VP signature data packet had different size [{0}] than write size [{1}], aborting.", size, rawPackets.Length));

            var packets = new List<SignaturePacket>();

            var firstTime = 0U;

            SignaturePacket previousPacket = null;
            var readPackets = 0;

            // Each record is an Int32 X, an Int32 Y, a UInt32 time and an Int16 pressure, 14 bytes
            // in machine byte order. The records must fill the buffer exactly from offset; a
            // partial last record makes BitConverter throw ArgumentException.
            for (var offsetPointer = offset; offsetPointer < rawPackets.Length; offsetPointer += 14)
            {
                // Pen-up records are counted too, so the announced count must include them.
                readPackets++;

                var posX = BitConverter.ToInt32(rawPackets, offsetPointer);
                var posY = BitConverter.ToInt32(rawPackets, offsetPointer + 4); 
                var time = BitConverter.ToUInt32(rawPackets, offsetPointer + 8);
                var pressure = BitConverter.ToInt16(rawPackets, offsetPointer + 12);

                // # posY less zero signals a pen up.
                if (posY < 0)
                {
                    // # A pen-up is signaled by the pressure with value 0, a new packet is always produced with 
                    //[1.] the position of the last point
                    //[2.] the timestamp of the last point
                    //[3.] the pressure is always zero.
                    if (previousPacket != null)
                    {
                        // Two pen-ups in a row, or one before any point, add nothing, because
                        // previousPacket is then null.
                        packets.Add(new SignaturePacket
                            {
                                X = previousPacket.X,
                                Y = previousPacket.Y,
                                Time = previousPacket.Time,
                                Pressure = 0
                            });
                    }

                    previousPacket = null;

                    continue;
                }

                // # First packet, store first timestamp.
                if (packets.Count == 0)
                {
                    // Example: a first time of 1000 and a later time of 1250 give Time 250.
                    firstTime = time;
                }

                // # Create actual signature packet and inverse x and y coordinates as the device in vertical and horizontal positions is
                // # opposite to the pre-defined max device size.
                var currentPacket = new SignaturePacket
                {
                    X = (maxHorizontalDigitizerValue - posY),  
                    Y = (maxVerticalDigitizerValue - posX),
                    // # Make sure the recordings always start with 0 time, the device actually provides an internal time-stamp that increments from the 
                    // # time the device is switch on.
                    Time = (int) (time - firstTime), 
                    Pressure = pressure
                };

                // Example of the flip: with maxHorizontal 1000 and a raw Y of 200, X becomes 800;
                // a raw X of 300 with maxVertical 600 gives Y 300. The lift point above reuses
                // these already flipped values.
                previousPacket = currentPacket;
                packets.Add(currentPacket);
            }

            if (readPackets != numberOfPackets)
                throw new ApplicationException(string.Format("VP signature data packet was announcing [{0}] but in fact contained [{1}] signature packets.", 
                    numberOfPackets, readPackets));
            
            return packets.ToArray();
        }
    }
}
