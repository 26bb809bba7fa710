/*
 * Builds one stroke from its text by parsing PacketPattern matches into packets, then closes it
 * with a zero-pressure copy of the last point.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace quateza.Sdk.Biometric.Signature.Devices.Centerm.Native
{
    public class CentermSignatureStroke : List<CentermSignaturePacket>
    {
        public static CentermSignatureStroke FromSignatureString(string centermSignatureStrokeString)
        {
            if (!string.IsNullOrEmpty(centermSignatureStrokeString))
            {
                var stroke = new CentermSignatureStroke();
                var packets = CentermSignature.PacketPattern.Matches(centermSignatureStrokeString);

                // Packets equal to the default value, with every field zero, are dropped. Because
                // an unparsable offset becomes 1, only a packet with a parsed zero offset can
                // match.
                stroke.AddRange(packets.Cast<Match>().Select(x => CentermSignaturePacket.FromSignatureString(x.Value)).Where(x => !x.Equals(new CentermSignaturePacket())));

                // add fake packet to have correct datetime
                if (stroke.Any())
                {
                    var lastPacket = stroke.Last();
                    // The extra packet repeats the last position with pressure 0 and offset 1, so
                    // the stroke ends one time unit later at zero pressure.
                    stroke.Add(new CentermSignaturePacket { X = lastPacket.X, Y = lastPacket.Y, TimeOffset = 1, Pressure = 0});
                }

                return stroke;
            }

            // Null or empty text gives null, which CentermSignature filters out.
            return null;
        }
    }
}
