using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace quateza.Sdk.Biometric.Signature.Devices.Centerm.Native
{
    /// <summary>
    /// This Class represents a Centerm signature object that contains a RichInformation header and a list of
    /// signature strokes.
    /// </summary>
    public class CentermSignature : List<CentermSignatureStroke>
    {
        /// <summary>
        /// Finds the header fields that follow "PE,"; FromSignatureString reads the first three
        /// comma-separated parts of the matched text after the "PE" marker.
        /// </summary>
        internal static readonly Regex _richInformationRegex = new Regex(@"PE,.*,.*");
        internal static readonly Regex _richInformationSignatureStrokeRegex = new Regex(@"(\[(GN|EN),.*?,\.\])");
        /// <summary>
        /// The whole signature must start with "PS," followed by one or more stroke groups, each
        /// starting with "GN" or "EN" and ending with ",.]".
        /// </summary>
        internal static readonly Regex _richInformationSignatureRegex = new Regex(string.Format(@"^PS,{0}+", _richInformationSignatureStrokeRegex));

        private CentermSignatureHeader _header;

        /// <summary>
        /// Gets or sets the <see cref="Header"/>.
        /// </summary>
        public CentermSignatureHeader Header
        {
            get { return _header; }
            set { _header = value; }
        }

        /// <summary>
        /// Parses a Centerm signature string into an <see cref="CentermSignature"/> object. Returns null if the
        /// string is empty or invalid.
        /// </summary>
        /// <param name="centermSignatureString">The Centerm signature string to be parsed.</param>
        /// <returns>A new <see cref="CentermSignature"/> object</returns>
        public static CentermSignature FromSignatureString(string centermSignatureString)
        {
            try
            {
                if (!string.IsNullOrEmpty(centermSignatureString))
                {
                    // A missing or unreadable header still yields a header object holding the
                    // default screen size and pressure limit.
                    var resultCentermSignature = new CentermSignature
                    {
                        Header = CentermSignatureHeader.FromSignatureString(
                            string.Join(",", _richInformationRegex.Match(centermSignatureString).Value.Split(',').Skip(1)))
                    };

                    var strokeMatches = _richInformationSignatureStrokeRegex.Matches(centermSignatureString);
                    // Strokes that parse to null or to no packets are dropped, so the list holds
                    // only non-empty strokes.
                    resultCentermSignature.AddRange(
                        strokeMatches.Cast<Match>().Select(m => CentermSignatureStroke.FromSignatureString(m.Value))
                                     .Where(s => s != null && s.Any()));

                    return resultCentermSignature;
                }
            }
            catch
            {
            }

            return null;
        }
    }
}
