using System.Collections.Generic;
using System.Linq;

namespace quateza.Sdk.Biometric.Signature.Devices.Centerm.Native
{
    /// <summary>
    /// This class represents a <see cref="CentermSignatureStroke"/> which is composed out of a series of
    /// <see cref="CentermSignaturePacket"/>s.
    /// </summary>
    public class CentermSignatureStroke : List<CentermSignaturePacket>
    {
        /// <summary>
        /// Parses a <see cref="CentermSignatureStroke"/> object from a RichInformation stroke string.
        /// </summary>
        /// <param name="centermSignatureStrokeString">The RichInformation Strokestring to be parsed.</param>
        /// <returns>A new <see cref="CentermSignatureStroke"/> object.</returns>
        public static CentermSignatureStroke FromSignatureString(string centermSignatureStrokeString)
        {
            if (!string.IsNullOrEmpty(centermSignatureStrokeString))
            {
                var resultCentermSignatureStroke = new CentermSignatureStroke();

                var strokeCoordinates =
                    CentermSignature._richInformationSignatureStrokeRegex.Matches(
                        centermSignatureStrokeString);

                // Packets whose fields are all zero are treated as unparsed and dropped, so a real
                // pen point at 0,0 with zero time and pressure is lost as well.
                resultCentermSignatureStroke.AddRange(strokeCoordinates.Cast<System.Text.RegularExpressions.Match>()
                    .Select(m => CentermSignaturePacket.FromSignatureString(m.Value))
                                                                       .Where(
                                                                           p => !p.Equals(new CentermSignaturePacket())));

                // A closing point with zero pressure is added at the last position, 1 ms later, to
                // mark pen-up. A stroke with no packets gets no closing point and is returned
                // empty.
                if (resultCentermSignatureStroke.Any())
                {
                    var lastPacket = resultCentermSignatureStroke.Last();

                    resultCentermSignatureStroke.Add(new CentermSignaturePacket
                    {
                        X = lastPacket.X,
                        Y = lastPacket.Y,
                        TimeOffset = 1,
                        Pressure = 0
                    });
                }
                return resultCentermSignatureStroke;
            }

            // Only a null or empty input gives null; unmatched text gives an empty stroke.
            return null;
        }
    }
}
