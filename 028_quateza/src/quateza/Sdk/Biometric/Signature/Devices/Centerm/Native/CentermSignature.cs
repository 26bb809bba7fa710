/*
 * Parses the device's signature text into a header and a list of strokes, each stroke parsed by
 * CentermSignatureStroke. Any exception during parsing yields null rather than a partial result.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace quateza.Sdk.Biometric.Signature.Devices.Centerm.Native
{
    public class CentermSignature : List<CentermSignatureStroke>
    {
        /// <summary>
        /// Matches only at the start of the text, in the form "(w,h,Pn)" with digits. Without that
        /// prefix the match value is empty and the header keeps its defaults.
        /// </summary>
        internal static readonly Regex HeaderPattern = new Regex(@"^\(\d+\,\d+\,[P]{1}\d+\)");

        internal static readonly Regex PacketPattern = new Regex(@"([0-9]|,|\-|D|U)");
        /// <summary>
        /// A stroke match is an opening bracket, then any run of single characters from
        /// PacketPattern, then one character that is not a closing bracket, repeated one or more
        /// times.
        /// </summary>
        internal static readonly Regex StrokePattern = new Regex($@"(\(({PacketPattern})*[^\)])+");

        private CentermSignatureHeader header;

        public CentermSignatureHeader Header
        {
            get => this.header;
            set => this.header = value;
        }

        public static CentermSignature FromSignatureString(string centermSignatureString)
        {
            try
            {
                if (!string.IsNullOrEmpty(centermSignatureString))
                {
                    var signature = new CentermSignature { Header = CentermSignatureHeader.FromSignatureString(HeaderPattern.Match(centermSignatureString).Value) };
                    var strokes = StrokePattern.Matches(centermSignatureString);

                    signature.AddRange(strokes.Cast<Match>()
                        .Select(x => CentermSignatureStroke.FromSignatureString(x.Value))
                        .Where(x => x != null && x.Any()));

                    return signature;
                }
            }
            catch
            {
            }

            // Reached for null or empty text and after any exception during parsing.
            return null;
        }
    }
}
