/*
 * Turns Centerm signature text into a header plus strokes. The header comes from the first
 * three-field match. Each four-field match goes through CentermSignatureStroke and
 * CentermSignaturePacket, and null or empty strokes are dropped.
 */
namespace quateza.Sdk.Biometric.Signature.Devices.Centerm.Native
{
  using System.Collections.Generic;
  using System.Linq;
  using System.Text.RegularExpressions;

  public class CentermSignature : List<CentermSignatureStroke>
  {
    internal static readonly Regex HeaderPattern = new Regex(@"(\d+|\d\/\d),(\d+|\d\/\d),(\d+|\d\/\d)");
    internal static readonly Regex StrokePattern = new Regex(@"(\d+|\d\/\d),(\d+|\d\/\d),(\d+|\d\/\d),(\d+|\d\/\d)");
    /// <summary>
    /// Built from the text of StrokePattern, so it matches exactly the same four fields.
    /// </summary>
    internal static readonly Regex PacketPattern = new Regex(string.Format(@"{0}", StrokePattern));

    private CentermSignatureHeader _header;
    public CentermSignatureHeader Header
    {
      get { return _header; }
      set { _header = value; }
    }

    public static CentermSignature FromSignatureString(string centermSignatureString)
    {
      try
      {
        if (!string.IsNullOrEmpty(centermSignatureString))
        {
          // When nothing matches the header pattern, Value is empty, so the header keeps its
          // defaults.
          var centermSignature = new CentermSignature { Header = CentermSignatureHeader.FromSignatureString(HeaderPattern.Match(centermSignatureString).Value) };
          var strokeMatches = PacketPattern.Matches(centermSignatureString);

          centermSignature.AddRange(strokeMatches.Cast<Match>().Select(each => CentermSignatureStroke.FromSignatureString(each.Value)).Where(each => each != null && each.Any()));

          return centermSignature;
        }
      }
      catch
      {
      }
      
      // Reached for null or empty input and whenever parsing throws.
      return null;
    }
  }
}
