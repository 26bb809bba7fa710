/*
 * Builds one stroke from packet text. Each four-field match becomes a CentermSignaturePacket,
 * all-zero packets are dropped, and a closing packet is added. Null or empty input gives null, and
 * text with no usable packets gives an empty stroke.
 */
namespace quateza.Sdk.Biometric.Signature.Devices.Centerm.Native
{
  using System.Collections.Generic;
  using System.Linq;

  public class CentermSignatureStroke : List<CentermSignaturePacket>
  {
    public static CentermSignatureStroke FromSignatureString(string centermSignatureStrokeString)
    {
      if (!string.IsNullOrEmpty(centermSignatureStrokeString))
      {
        var centermSignatureStroke = new CentermSignatureStroke();

        var packetMatches = CentermSignature.StrokePattern.Matches(centermSignatureStrokeString);

        centermSignatureStroke.AddRange(packetMatches.Cast<System.Text.RegularExpressions.Match>().Select(each => CentermSignaturePacket.FromSignatureString(each.Value)).Where(each => !each.Equals(new CentermSignaturePacket())));

        if (centermSignatureStroke.Any())
        {
          var lastPacket = centermSignatureStroke.Last();
          // The closing packet repeats the last position with pressure 0 and time offset 1.
          centermSignatureStroke.Add(new CentermSignaturePacket { X = lastPacket.X, Y = lastPacket.Y, TimeOffset = 1, Pressure = 0 });
        }

        return centermSignatureStroke;
      }

      return null;
    }
  }
}
